/*
 * Plays the rope-climbing scene through host clicks, waits and keys, then reads sprites, audio
 * sources, the time bar and saved preferences. Each test clears preferences and seeds the random
 * generator with 11, then builds the scene with Start; calling Start again rebuilds it while
 * keeping preferences, which is how remembered settings are checked. Buttons are found in the last
 * frame's GUI draw list, and taps go to one of three 360-pixel columns near the bottom of the
 * screen. Hit and Miss find which column holds the rope on row 4 and tap on it or beside it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

public class OldRCMTests
{
    /// <summary>
    /// Host output is dropped; these tests check state, not printed messages.
    /// </summary>
    readonly Host host = new Host(TextWriter.Null);
    OldRCM game;

    public OldRCMTests()
    {
        PlayerPrefs.DeleteAll();
        UnityEngine.Random.InitState(11);
    }

    // A fresh scene, as when the app starts; PlayerPrefs stay.
    void Start()
    {
        game = Scenes.OldRCM();
        host.Run("wait 0.04");
    }

    // Clicks the centre of a GUI button drawn in the last frame.
    void Press(string texture)
    {
        Rect button = GUI.drawn.Single(d => d.Key == "button " + texture).Value;
        // GUI rectangles measure y from the top and clicks measure it from the bottom, so the
        // centre's y is flipped against the screen height.
        host.Run("click " + (int)button.center.x + " " + (int)(Screen.height - button.center.y));
    }

    void Play()
    {
        Start();
        Press("texturePlay");
        host.Run("wait 0.7");
    }

    // The column whose rope is on row 4, the row a tap is tested against.
    int RopeColumn()
    {
        SpriteRenderer[][] columns = { game.screenSectionsRenderers0, game.screenSectionsRenderers1, game.screenSectionsRenderers2 };
        // Indexes 0, 1 and 2 are the columns Tap clicks, left to right.
        return Array.FindIndex(columns, c => c[4].enabled && c[4].sprite == game.rope);
    }

    void Tap(int column)
    {
        // Column centres are x 180, 540 and 900, 100 pixels up from the bottom; column 2 clicks
        // (900, 100).
        host.Run("click " + (180 + 360 * column) + " 100");
    }

    // A tap on the rope, then the frames the rungs take to slide down.
    void Hit()
    {
        Tap(RopeColumn());
        // 0.13 seconds lets the rungs finish sliding before the next tap reads the rope's column.
        host.Run("wait 0.13");
    }

    void Miss()
    {
        // The next column round, so rope 2 taps column 0; it never holds the rope on row 4.
        Tap((RopeColumn() + 1) % 3);
        host.Run("wait 0.1");
    }

    float TimeBar()
    {
        // The bar's x scale is the fraction of time left; the bonus test treats 1.0 as ten
        // seconds.
        return game.timeBarLeftScaler.localScale.x;
    }

    void AssertDigits(int n, Sprite[] numbers, params SpriteRenderer[] digits)
    {
        // Maps each decimal digit of n to its sprite and compares them in order with the renderers
        // that show a sprite; 40 needs numbers[4] then numbers[0], and blank slots are skipped.
        Assert.Equal(n.ToString().Select(c => numbers[c - '0']), digits.Select(d => d.sprite).Where(s => s != null));
    }

    [Fact]
    public void R1_TheMenuShowsTheTitleTheWavingKittyDriftingCloudsAndTheButtons()
    {
        Start();
        Assert.True(game.title.activeSelf);
        Assert.True(game.title.transform.position == new Vector3(0.0f, 0.8f));
        Assert.Equal((Color)new Color32(67, 164, 255, 255), game.mainCamera.backgroundColor);
        // Exactly these four buttons, in this order, make up the menu.
        Assert.Equal(new[] { "button texturePlay", "button textureInfo", "button textureMusic", "button textureFX" }, GUI.drawn.Select(d => d.Key));

        float[] cloudsX = game.cloudTransforms.Select(t => t.position.x).ToArray();
        host.Run("wait 1");
        // The kitty shows the second waving frame after a second and the first again after two.
        Assert.Same(game.sitWave[1], game.spriteRendererKittyOnGround.sprite);
        Assert.All(game.cloudTransforms.Zip(cloudsX), pair => Assert.NotEqual(pair.Second, pair.First.position.x));
        host.Run("wait 1");
        Assert.Same(game.sitWave[0], game.spriteRendererKittyOnGround.sprite);

        // Clouds that wrap round many times keep to their band of heights.
        host.Run("wait 120");
        // After two more minutes the clouds have wrapped many times, and each is still between 3
        // and 4 high.
        Assert.All(game.cloudTransforms, cloud => Assert.InRange(cloud.position.y, 3.0f, 4.0f));
    }

    [Fact]
    public void R2_PlaySlidesTheTitleOffThenShowsTheHintsScoresAndTimeBar()
    {
        Start();
        Press("texturePlay");
        host.Run("wait 0.3");
        // Midway through the slide, 0.34 seconds after Play, the title is between 1 and 9.9 high
        // and the tap hint is hidden; by 0.74 seconds the title rests at 10.
        Assert.InRange(game.title.transform.position.y, 1.0f, 9.9f);
        Assert.False(game.taps.activeSelf);
        host.Run("wait 0.4");
        Assert.Equal(10.0f, game.title.transform.position.y);
        Assert.True(game.taps.activeSelf);
        Assert.Equal("taps bounce", game.animatorTaps.stateName);
        Assert.True(game.titleScore.activeSelf && game.titleBest.activeSelf && game.timeBarLeftParent.activeSelf);
        // A new game starts with half a bar.
        Assert.Equal(0.5f, TimeBar());
        Assert.Same(game.stand, game.spriteRendererKittyOnGround.sprite);
    }

    [Fact]
    public void R3_ATapOnTheRopeScoresSlidesTheRungsAndMovesTheKitty()
    {
        Play();
        int rope = RopeColumn();
        Tap(rope);
        // The score changes on the tap itself, before any wait.
        AssertDigits(1, game.numbersBlack, game.playerScoreDigit1, game.playerScoreDigit2, game.playerScoreDigit3);
        Assert.Same(game.swooshes[3], game.audioSourceSoundEffects.lastClipPlayed);
        host.Run("wait 0.17");
        // Kitty x for columns 0, 1 and 2 is -2.4, 0 and 2.4.
        Assert.Equal(new[] { -2.4f, 0.0f, 2.4f }[rope], game.kittyClimbTransform.position.x);
        Assert.True(game.kittyClimbSpriteRenderer.enabled);
        float bar = TimeBar();
        host.Run("wait 0.5");
        // The bar drains once the first hit is made.
        Assert.True(TimeBar() < bar);

        // Climbing to a rope in another column is a jump.
        while (RopeColumn() == rope)
        {
            Hit();
        }

        rope = RopeColumn();
        Tap(rope);
        Assert.Same(game.kittyJump, game.kittyClimbSpriteRenderer.sprite);
        Assert.Contains(game.audioSourceSoundEffects.lastClipPlayed, new[] { game.swooshes[2], game.swooshes[4] });
        host.Run("wait 0.17");
        Assert.Equal(new[] { -2.4f, 0.0f, 2.4f }[rope], game.kittyClimbTransform.position.x);
        Assert.Contains(game.kittyClimbSpriteRenderer.sprite, game.kittyClimbSprites);
    }

    [Fact]
    public void R4_AMissShowsGameOverSavesTheBestAndRestartLeadsToTheMenu()
    {
        Play();
        int score = 0;
        // At least three points, with the rope off the middle column, so the middle click below
        // misses.
        while (score < 3 || RopeColumn() == 1)
        {
            Hit();
            score++;
        }

        // A miss on the middle column, under the restart button that the results draw at once:
        // the results show on the release, then the button fires and clicks over the meow.
        host.Run("click 540 960");
        Assert.Same(game.kittySurprised, game.kittyClimbSpriteRenderer.sprite);
        Assert.True(game.fallingStreaks.activeSelf && game.titleGameOver.activeSelf);
        Assert.True(game.audioSourceLongWind.isPlaying);
        // Preferences were cleared, so any score becomes the saved best.
        Assert.Equal(score, PlayerPrefs.GetInt("prefBestScore", 0));
        Assert.Same(game.buttonClick, game.audioSourceSoundEffects.lastClipPlayed);

        host.Run("wait 0.1");
        Assert.True(game.title.activeSelf);
        Assert.False(game.titleGameOver.activeSelf);
        AssertDigits(score, game.numbersPurple, game.bestScoreDigit1, game.bestScoreDigit2, game.bestScoreDigit3);
    }

    [Fact]
    public void R5_ReachingTwoHundredShowsTheFinaleAndSavesTheBests()
    {
        Play();
        // Two hundred hits bring the finale.
        for (int score = 0; score < 200; score++)
        {
            Hit();
        }

        host.Run("wait 0.1");
        Assert.True(game.audioSourceApplause.isPlaying);
        Assert.Same(game.finalSwoosh, game.audioSourceSoundEffects.lastClipPlayed);
        Assert.True(game.secondsTitle.activeSelf && game.bestSecondsTitle.activeSelf);
        Assert.Equal(200, PlayerPrefs.GetInt("prefBestScore", 0));
        int seconds = PlayerPrefs.GetInt("prefsBestSeconds", 999);
        // The climb takes 39 to 41 seconds at these waits; that becomes the best time and shows in
        // green.
        Assert.InRange(seconds, 39, 41);
        AssertDigits(seconds, game.numbersGreen, game.secondsDigit1, game.secondsDigit2, game.secondsDigit3);
        AssertDigits(200, game.numbersBlack, game.playerScoreDigit1, game.playerScoreDigit2, game.playerScoreDigit3);
        // No buttons are drawn at first; 1.6 seconds later Restart can be pressed.
        Assert.Empty(GUI.drawn);

        host.Run("wait 1.6");
        Press("textureRestart");
        host.Run("wait 0.1");
        Assert.True(game.title.activeSelf);
        AssertDigits(200, game.numbersPurple, game.bestScoreDigit1, game.bestScoreDigit2, game.bestScoreDigit3);
    }

    [Fact]
    public void R6_InfoShowsTheCreditsAndATapGoesBack()
    {
        Start();
        Press("textureInfo");
        host.Run("wait 0.1");
        Assert.True(game.credits.activeSelf);
        Assert.False(game.title.activeSelf);
        // The tap lands where the Play button is drawn on its release, which does not start a game.
        host.Run("click 540 490");
        host.Run("wait 0.1");
        Assert.False(game.credits.activeSelf);
        Assert.True(game.title.activeSelf);
        Assert.Contains("button texturePlay", GUI.drawn.Select(d => d.Key));
    }

    [Fact]
    public void R7_TheMusicButtonPausesOrPlaysTheMusicAndIsRemembered()
    {
        Start();
        Assert.True(game.audioSourceBackgroundMusic.isPlaying);
        Press("textureMusic");
        // The music stops on the press itself.
        Assert.False(game.audioSourceBackgroundMusic.isPlaying);

        // The choice survives a rebuild, where the button shows textureMusicOff, and pressing it
        // plays again.
        Start();
        Assert.False(game.audioSourceBackgroundMusic.isPlaying);
        Press("textureMusicOff");
        Assert.True(game.audioSourceBackgroundMusic.isPlaying);
        Start();
        Assert.True(game.audioSourceBackgroundMusic.isPlaying);
    }

    [Fact]
    public void R8_TheEffectsButtonSilencesEffectsAndIsRemembered()
    {
        Start();
        Press("textureFX");
        Start();
        // The effects-off choice survives the rebuild.
        Assert.Contains("button textureFXOff", GUI.drawn.Select(d => d.Key));
        Press("texturePlay");
        host.Run("wait 0.7");
        Hit();
        Miss();
        // With effects off, neither the hit nor the miss plays a clip, and the long wind stays
        // silent.
        Assert.Null(game.audioSourceSoundEffects.lastClipPlayed);
        Assert.False(game.audioSourceLongWind.isPlaying);
    }

    [Fact]
    public void R9_EscapeQuits()
    {
        Start();
        host.Run("key escape");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void R10_TheBannerIsAskedForAfterAQuarterSecondAndTheLanguageIsTheSystems()
    {
        // Built without Start so the language can be set before the first frame runs.
        game = Scenes.OldRCM();
        Application.systemLanguage = SystemLanguage.French;
        host.Run("wait 0.2");
        Assert.Empty(BannerView.asked);
        host.Run("wait 0.1");
        Assert.True(Assert.Single(BannerView.asked).loaded);
        // Reads the private field lo by reflection to check the language it picked up.
        Lo lo = (Lo)typeof(OldRCM).GetField("lo", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(game);
        Assert.Equal(SystemLanguage.French, lo.currentLanguage);
    }

    [Fact]
    public void BonusTimeShrinksEachTwentyAndTimeLeftIsCappedAtTenSeconds()
    {
        Play();
        // The first hit; each later hit is compared with the bar just after the hit before.
        Tap(RopeColumn());
        float bar = TimeBar();
        float time = Time.time;
        bool capped = false;
        for (int score = 2; score <= 80; score++)
        {
            host.Run("wait 0.13");
            Tap(RopeColumn());
            // The bar after each hit is the one after the last hit, less the time since, plus the bonus.
            float bonus = 0.30f - 0.02f * (score / 20);
            // Worked: bar 0.6, 0.13 seconds since the last hit and bonus 0.30 give 0.6 + 0.17 / 10
            // = 0.617, capped at 1.0.
            Assert.Equal(Math.Min(bar + (bonus - (Time.time - time)) / 10.0f, 1.0f), TimeBar(), 0.0005f);
            bar = TimeBar();
            time = Time.time;
            capped |= bar == 1.0f;
        }

        // Some hit in the run reaches the cap.
        Assert.True(capped);
    }

    [Fact]
    public void ALevelTitleSlidesInEachTwentyAndTheSkyFadesToBlackFromFortyTo106()
    {
        Play();
        Color sky = new Color32(67, 164, 255, 255);
        for (int score = 1; score <= 106; score++)
        {
            Hit();
            if (score % 20 == 0)
            {
                // Each twentieth point plays the level title with level score / 20 + 1, so 40
                // shows 3.
                Assert.Equal("slide in and out", game.animatorLevelTitle.stateName);
                AssertDigits(score / 20 + 1, game.numbersGreen, game.levelTitleDigit1, game.levelTitleDigit2, game.levelTitleDigit3);
            }
            else if (score < 20)
            {
                // Before 20 no level title has played.
                Assert.Null(game.animatorLevelTitle.stateName);
            }

            if (score <= 40)
            {
                Assert.Equal(sky, game.mainCamera.backgroundColor);
            }
            else if (score == 73)
            {
                // Score 73 lies halfway from 40 to 106 and shows the colour halfway from sky to
                // black.
                Assert.Equal(Color.Lerp(sky, new Color32(0, 0, 0, 255), 0.5f), game.mainCamera.backgroundColor);
            }
        }

        // By 106 the sky is fully black.
        Assert.Equal(new Color(0.0f, 0.0f, 0.0f, 1.0f), game.mainCamera.backgroundColor);
    }

    [Fact]
    public void ALossMeowsAndKeepsTheBestScoreUnlessBeaten()
    {
        PlayerPrefs.SetInt("prefBestScore", 5);
        Play();
        Hit();
        Hit();
        Miss();
        Assert.Contains(game.audioSourceSoundEffects.lastClipPlayed, game.meows);
        // A score of 2 leaves the saved 5 as it is, and the menu shows 5.
        Assert.Equal(5, PlayerPrefs.GetInt("prefBestScore", 0));
        AssertDigits(5, game.numbersPurple, game.bestScoreDigit1, game.bestScoreDigit2, game.bestScoreDigit3);
    }

    [Fact]
    public void TheTimeBarRunsFromTheFirstHitAndEndsTheGameWhenEmpty()
    {
        Play();
        // Six seconds with no hit do not end the game, since the bar waits for the first hit.
        host.Run("wait 6");
        Assert.False(game.titleGameOver.activeSelf);
        Hit();
        host.Run("wait 4.5");
        Assert.False(game.titleGameOver.activeSelf);
        // Counting Hit's 0.13-second wait, the bar empties between 4.63 and 5.13 seconds after the
        // tap and ends the game with the surprised kitty.
        host.Run("wait 0.5");
        Assert.True(game.titleGameOver.activeSelf);
        Assert.Equal(0.0f, TimeBar());
        Assert.Same(game.kittySurprised, game.kittyClimbSpriteRenderer.sprite);
    }

    [Fact]
    public void TheBestSecondsAreKeptUnlessLower()
    {
        // A saved 30 is lower than the 39 to 41 seconds a full run takes here, so it stays and
        // shows in purple.
        PlayerPrefs.SetInt("prefsBestSeconds", 30);
        Play();
        for (int score = 0; score < 200; score++)
        {
            Hit();
        }

        host.Run("wait 0.1");
        Assert.Equal(30, PlayerPrefs.GetInt("prefsBestSeconds", 999));
        AssertDigits(30, game.numbersPurple, game.bestSecondsDigit1, game.bestSecondsDigit2, game.bestSecondsDigit3);
    }
}
