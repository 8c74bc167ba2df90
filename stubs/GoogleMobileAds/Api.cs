// Stand-in for the Google Mobile Ads Unity API, an ad service that is not rebuilt here: it shows
// no ad, but keeps each banner that was asked for, so that a run can show it.
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
        Top,
        Bottom
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize { name = "banner 320x50" };

        public string name;
    }

    public class AdRequest
    {
    }

    public class BannerView
    {
        public static readonly List<BannerView> asked = new List<BannerView>();

        public readonly string adUnitId;
        public readonly AdSize adSize;
        public readonly AdPosition position;
        public bool loaded;
        public bool destroyed;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.adUnitId = adUnitId;
            this.adSize = adSize;
            this.position = position;
            asked.Add(this);
        }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
        }

        public void Destroy()
        {
            destroyed = true;
        }

        public override string ToString()
        {
            return adSize.name + " " + adUnitId + " at the " + position + (loaded ? ", loaded" : "") + (destroyed ? ", destroyed" : "");
        }
    }
}
