/*
 * Drives the bubble scene through the host's text commands (waits, touches, screen turns and keys)
 * and checks what the scene's objects show afterwards. Each test builds a fresh scene with cleared
 * preferences and a fixed random seed, then runs one 0.04-second frame so that start-up has
 * happened. Helpers find the pooled bubbles by their clone name, filter them by state and snapshot
 * floating positions, so a test can compare positions frame by frame. World points become touch
 * pixels at the portrait scale of 1.875 pixels a unit.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

// The engine stand-in is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class BubblePopMainTests
{
    /// <summary>
    /// Collects what the host prints, so a test can look for messages such as the quit notice.
    /// </summary>
    readonly StringWriter output = new StringWriter();
    readonly Host host;
    /// <summary>
    /// Set by the constructor; the tests read its camera, background, text and wind audio.
    /// </summary>
    BubblePopMain game;

    public BubblePopMainTests()
    {
        host = new Host(output);
        // Cleared preferences and the seed 7 give each test the same random draws, so bubble
        // counts and arrival times repeat between runs.
        PlayerPrefs.DeleteAll();
        UnityEngine.Random.InitState(7);
        game = Scenes.BubblePopMain();
        // One frame, so the scene's start-up and first update have run before any test looks.
        host.Run("wait 0.04");
    }

    /// <summary>
    /// Instantiate names each copy after its source plus "(Clone)", so this finds every bubble made
    /// from the prefab, active or retired, in the order they joined the engine's list.
    /// </summary>
    static List<BubbleScript> Bubbles()
    {
        return Engine.gameObjects.Where(g => g.name == "bubblePrefab(Clone)").Select(g => g.GetComponent<BubbleScript>()).ToList();
    }

    static List<BubbleScript> InState(int state)
    {
        return Bubbles().Where(b => b.GetCurrentState() == state).ToList();
    }

    /// <summary>
    /// Snapshot of each floating bubble's position at this moment, for comparison with later
    /// frames.
    /// </summary>
    static Dictionary<BubbleScript, Vector3> Floating()
    {
        return InState(BubbleScript.BUBBLE_STATE_FLOATING).ToDictionary(b => b, b => b.GetPosition());
    }

    // Portrait 1080x1920 shows 1024 world units high, 1.875 pixels a unit, centred on the camera.
    static string Pixel(Vector3 world)
    {
        // Worked: world (32, -288) gives 540 + 60 = 600 and 960 - 540 = 420, so "600 420"; the
        // casts truncate toward zero.
        return (int)(540 + world.x * 1.875f) + " " + (int)(960 + world.y * 1.875f);
    }

    static void AssertNear(Vector3 expected, Vector3 actual)
    {
        // Compares by distance, so the three axes together must differ by less than 0.01 world
        // units.
        Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual);
    }

    // Waits until enough bubbles of a good size float well inside the screen.
    List<BubbleScript> BigBubblesOnScreen(int count)
    {
        // Gives up after 300 frames, 12 seconds of 0.04-second waits.
        for (int frame = 0; frame < 300; frame++)
        {
            // Scale 0.1 or more gives a tap radius of at least 51.2 units, and the bounds 230 and
            // 450 sit 58 and 62 units inside the half-width 288 and half-height 512, so each
            // bubble's centre pixel is on screen.
            List<BubbleScript> found = InState(BubbleScript.BUBBLE_STATE_FLOATING).Where(b => b.transform.localScale.x >= 0.1f && Math.Abs(b.GetPosition().x) < 230 && Math.Abs(b.GetPosition().y) < 450).ToList();
            if (found.Count >= count)
            {
                return found;
            }

            host.Run("wait 0.04");
        }

        throw new Exception("too few bubbles on screen");
    }

    [Fact]
    public void B1_TheOpeningScreenIsLaidOutWithBubblesDrifting()
    {
        // A half-height of 512 makes the 1920-pixel portrait screen 1024 units tall.
        Assert.Equal(512.0f, game.camera.orthographicSize);
        Assert.Equal(1.125f, game.backgroundImageTransform.localScale.x, 3);
        AssertNear(new Vector3(0.0f, -512.0f, 0.0f), game.backgroundImageTransform.position);
        // Top-right corner: 2 * 512 / 1920 = 0.5333 units a pixel, so (1080 - 540) * 0.5333 = 288
        // and (1920 - 960) * 0.5333 = 512; the z of -10 is the camera's own, as the screen point's
        // z is 0.
        AssertNear(new Vector3(288.0f, 512.0f, -10.0f), Camera.main.ScreenToWorldPoint(new Vector3(1080, 1920)));
        // Start made 10 to 14; the first frame brought one more in from an edge.
        Dictionary<BubbleScript, Vector3> before = Floating();
        Assert.InRange(before.Count, 11, 15);
        host.Run("wait 0.04");
        // Every bubble that floated before the frame has moved after it.
        Assert.All(before, pair => Assert.True(pair.Key.GetPosition() != pair.Value));
    }

    [Fact]
    public void B2_NewBubblesDriftInFromAnEdgeAndLeaveFarOffScreen()
    {
        Dictionary<BubbleScript, Vector3> last = Floating();
        List<float> arrivals = new List<float>();
        int retired = 0;
        // About 12 seconds of frames, enough to see several arrivals and at least one bubble
        // leave.
        while (Time.time < 12.0f)
        {
            host.Run("wait 0.04");
            Dictionary<BubbleScript, Vector3> now = Floating();
            foreach (BubbleScript arrived in now.Keys.Except(last.Keys))
            {
                Vector3 p = arrived.GetPosition();
                // 258 and 482 are 30 units inside the half-width 288 and half-height 512, so a new
                // bubble first appears near or past an edge.
                Assert.True(Math.Abs(p.x) > 258 || Math.Abs(p.y) > 482, "comes in at an edge: " + p);
                arrivals.Add(Time.time);
            }

            foreach (BubbleScript gone in last.Keys.Except(now.Keys))
            {
                Vector3 p = gone.GetPosition();
                // 576 and 1024 are the view's full width and height, twice the half-extents, so a
                // bubble is retired only well off screen.
                Assert.True(Math.Abs(p.x) > 576 || Math.Abs(p.y) > 1024, "leaves far off screen: " + p);
                // A bubble that leaves the floating state is also deactivated.
                Assert.False(gone.GetMyGameObject().activeSelf);
                retired++;
            }

            last = now;
        }

        Assert.True(retired > 0);
        for (int i = 1; i < arrivals.Count; i++)
        {
            // Consecutive arrivals come 0.3 to 1.2 seconds apart; two frame lengths allow for the
            // frame in which each is first seen.
            Assert.InRange(arrivals[i] - arrivals[i - 1], 0.3f, 1.2f + 2 * Host.frameTime);
        }
    }

    [Fact]
    public void B3_ATouchPopsABubbleAndADragPopsEachOnItsPath()
    {
        List<BubbleScript> targets = BigBubblesOnScreen(3);
        host.Run("touch 1 began " + Pixel(targets[0].GetPosition()));
        Assert.Equal(BubbleScript.BUBBLE_STATE_INACTIVE, targets[0].GetCurrentState());
        Assert.False(targets[0].GetMyGameObject().activeSelf);

        // Moves of the same finger, with no new began event, pop the bubbles they land on.
        host.Run("touch 1 moved " + Pixel(targets[1].GetPosition()));
        host.Run("touch 1 moved " + Pixel(targets[2].GetPosition()));
        Assert.False(targets[1].GetMyGameObject().activeSelf);
        Assert.False(targets[2].GetMyGameObject().activeSelf);
    }

    [Fact]
    public void B4_AFingerHeldStillBlowsOneBubbleThatFollowsItAndFloatsOffWhenLifted()
    {
        // Pixel (540, 300) is world (0, (300 - 960) / 1.875) = (0, -352), checked below.
        host.Run("touch 2 began 540 300");
        // Nothing inflates after 0.24 seconds in all, and one bubble does after 0.34, so the hold
        // delay falls between them.
        host.Run("wait 0.2");
        Assert.Empty(InState(BubbleScript.BUBBLE_STATE_INFLATING));
        host.Run("wait 0.1");
        BubbleScript blown = Assert.Single(InState(BubbleScript.BUBBLE_STATE_INFLATING));
        AssertNear(new Vector3(0.0f, -352.0f, 0.0f), blown.GetPosition());
        Assert.True(blown.GetMyGameObject().activeSelf);

        float scale = blown.transform.localScale.x;
        host.Run("wait 0.5");
        Assert.True(blown.transform.localScale.x > scale);
        // (600 - 540) / 1.875 = 32 and (420 - 960) / 1.875 = -288: the blown bubble moves to the
        // finger.
        host.Run("touch 2 moved 600 420");
        AssertNear(new Vector3(32.0f, -288.0f, 0.0f), blown.GetPosition());
        host.Run("wait 1");
        // Holding longer still blows no second bubble.
        Assert.Single(InState(BubbleScript.BUBBLE_STATE_INFLATING));

        host.Run("touch 2 ended 600 420");
        // Lifting the finger sets the bubble floating at once, and half a second later it has
        // drifted.
        Assert.Equal(BubbleScript.BUBBLE_STATE_FLOATING, blown.GetCurrentState());
        host.Run("wait 0.5");
        Assert.True(blown.GetPosition() != new Vector3(32.0f, -288.0f, 0.0f));
    }

    [Fact]
    public void B5_AGustBlowsEveryBubbleAlongWithTheWindSoundRampingUpAndDown()
    {
        Dictionary<BubbleScript, Vector3> last = Floating();
        Dictionary<BubbleScript, Vector3> stepBefore = null;
        // Until the wind sound starts, each frame records the step of the bubbles seen in two
        // consecutive frames, so stepBefore ends as the last step before the gust.
        while (!game.audioSourceWind.isPlaying)
        {
            stepBefore = Floating().Where(p => last.ContainsKey(p.Key)).ToDictionary(p => p.Key, p => p.Value - last[p.Key]);
            last = Floating();
            host.Run("wait 0.04");
        }

        float started = Time.time;
        // The first gust comes between 15 and about 50 seconds in.
        Assert.InRange(started, 15.0f, 50.1f);
        // The arrival check below puts the upwind edge on the pan's side, so the pan's negated
        // sign points downwind.
        float direction = -Math.Sign(game.audioSourceWind.pan);
        Assert.Equal(0.25f, Math.Abs(game.audioSourceWind.pan));
        Assert.InRange(game.audioSourceWind.pitch, 0.45f, 1.0f);

        List<float> volumes = new List<float>();
        int arrivals = 0;
        bool pushed = false;
        last = Floating();
        // Only bubbles with a known earlier step are compared, and steady is narrowed each frame
        // to those still floating.
        HashSet<BubbleScript> steady = new HashSet<BubbleScript>(stepBefore.Keys.Intersect(last.Keys));
        while (true)
        {
            host.Run("wait 0.04");
            if (!game.audioSourceWind.isPlaying)
            {
                break;
            }

            volumes.Add(game.audioSourceWind.volume);
            Dictionary<BubbleScript, Vector3> now = Floating();
            steady.IntersectWith(now.Keys);
            foreach (BubbleScript arrived in now.Keys.Except(last.Keys))
            {
                // x times direction below -258 means at least 258 units toward the upwind side.
                Assert.True(arrived.GetPosition().x * direction < -258, "enters from the upwind edge");
                arrivals++;
            }

            // Halfway up the ramp, each bubble that was drifting before moves further downwind.
            if (!pushed && Time.time > started + 1.5f)
            {
                pushed = true;
                Assert.NotEmpty(steady);
                foreach (BubbleScript bubble in steady)
                {
                    Vector3 step = now[bubble] - last[bubble];
                    // The x step grows by more than 0.1 downwind while the y step stays within
                    // 0.01 of before, so the push is along x only.
                    Assert.True((step.x - stepBefore[bubble].x) * direction > 0.1f);
                    Assert.Equal(stepBefore[bubble].y, step.y, 0.01f);
                }
            }

            last = now;
        }

        // The gust lasts 5 to about 10 seconds, and its volume peaks between the ends: the first
        // and last samples are both below the loudest.
        Assert.InRange(Time.time - started, 5.0f, 10.1f);
        int loudest = volumes.IndexOf(volumes.Max());
        Assert.True(volumes[0] < volumes[loudest] && volumes[volumes.Count - 1] < volumes[loudest]);
        Assert.True(arrivals > 0);
    }

    [Fact]
    public void B6_TurningTheScreenLaysItOutAgainAndAsksForTheBannerAgain()
    {
        // By 0.34 seconds the first banner has been asked for, so the turn has one to replace.
        host.Run("wait 0.3");
        // Landscape 1920x1080: a half-height of 288 gives 576 units tall, again 1.875 pixels a
        // unit.
        host.Run("screen 1920 1080");
        host.Run("wait 0.04");
        Assert.Equal(288.0f, game.camera.orthographicSize, 3);
        Assert.Equal(2.0f, game.backgroundImageTransform.localScale.x, 3);
        AssertNear(new Vector3(0.0f, -576.0f, 0.0f), game.backgroundImageTransform.position);
        Assert.Equal(54, game.smallText.fontSize);
        // The earlier banner is destroyed and a second one loaded.
        Assert.Equal(2, BannerView.asked.Count);
        Assert.True(BannerView.asked[0].destroyed);
        Assert.True(BannerView.asked[1].loaded && !BannerView.asked[1].destroyed);
    }

    [Fact]
    public void B7_TheBannerIsAskedForAQuarterSecondAfterStart()
    {
        // No banner at 0.04 + 0.16 = 0.20 seconds, one by 0.30.
        host.Run("wait 0.16");
        Assert.Empty(BannerView.asked);
        host.Run("wait 0.1");
        BannerView banner = Assert.Single(BannerView.asked);
        Assert.True(banner.loaded);
        Assert.Equal(AdPosition.Bottom, banner.position);
    }

    [Fact]
    public void B8_EscapeQuits()
    {
        host.Run("key escape");
        Assert.True(Application.quitRequested);
        Assert.Contains("The game asked to quit.", output.ToString());
    }

    [Fact]
    public void RetiredBubblesAreReusedBeforeThePoolGrows()
    {
        // Retire every bubble, then wait longer than the 1.2-second largest gap between arrivals;
        // the list must hold the same objects, and the first of them is back in use.
        List<BubbleScript> pool = Bubbles();
        pool.ForEach(b => b.KillThisBubble());
        host.Run("wait 1.3");
        Assert.Equal(pool, Bubbles());
        Assert.True(pool[0].GetMyGameObject().activeSelf);
    }
}
