using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Shows the banner ad. Both games ask for it shortly after start, and BubblePopMain again when
/// the screen turns, so each call replaces the banner shown before.
/// </summary>
public class GoogleMobileAdsScript : MonoBehaviour
{
    // Set in the scene.
    public string adUnitId;

    BannerView bannerView;

    public void StartShowingAds()
    {
        if (bannerView != null)
        {
            bannerView.Destroy();
        }

        bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Bottom);
        bannerView.LoadAd(new AdRequest());
    }
}
