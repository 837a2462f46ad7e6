/*
 * Plays the game through Scene.Command as the console program does, and checks the scene's
 * objects, the prefs and the lines printed. NewScene writes known prefs into the in-memory store
 * before building, so each scene's Awake calls load that progress rather than what an earlier test
 * left; keys it does not set carry over. Output captures what the engine prints by swapping
 * Console.Out. Waits run frames of 1/64 second, so wait N runs round(N × 64) frames.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The game played on the example's scene, as the program plays it.</summary>
public class GameTests
{
    /// <summary>A scene loaded from known progress: the given currency and owned shop items.</summary>
    private static Scene NewScene(int currency = 0, params int[] owned)
    {
        // Only set in memory, not saved; the scene's Awake calls read it through GetInt.
        PlayerPrefs.SetInt("currency", currency);
        PlayerPrefs.SetInt("bestscore", 0);
        PlayerPrefs.SetInt("level", 0);
        for (int i = 0; i < 4; i++)
        {
            // An owned item has quantity 1, its maxQuantity, and this decides which levels show.
            PlayerPrefs.SetInt("shopitem_" + i + "_quantity", owned.Contains(i) ? 1 : 0);
        }
        return new Scene();
    }

    /// <summary>What the speaker, the log and the leaderboard write while the action runs.</summary>
    private static string Output(Action action)
    {
        // Restored in finally, so an action that throws still leaves the console writing normally.
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    [Fact]
    public void LaserTurnsOnWithASoundAndAnAwardThenOffWithNothing()
    {
        Scene scene = NewScene();
        // load opens the game container; effect taps are dropped until then.
        scene.Command("load");

        // Either of the two laser clips may play, so the pattern accepts both.
        Assert.Matches("^sound laser[12] ", Output(() => scene.Command("laser")));
        Assert.True(scene.laser.effectObject.activeSelf);
        // The tap that turns the beam on awards one currency and one score point.
        Assert.Equal(1, scene.shop.currency);
        Assert.Equal(1, scene.game.currentScore);

        // The second tap turns the beam off with no sound and no award.
        Assert.Equal("", Output(() => scene.Command("laser")));
        Assert.False(scene.laser.effectObject.activeSelf);
        Assert.Equal(1, scene.shop.currency);
        Assert.Equal(1, scene.game.currentScore);
    }

    [Fact]
    public void TaserLoopsAndAnimatesWhilePressedAndAwardsEachSecond()
    {
        // Owning item 1 shows level 1, the taser, whose object must be active for the tap to
        // arrive.
        Scene scene = NewScene(0, 1);
        scene.Command("load");
        UI2DSprite sprite = scene.taserButton.sprite;

        Assert.Contains("sound taser ", Output(() => scene.Command("taser down")));
        Assert.True(sprite.enabled && sprite.gameObject.activeSelf);
        // 0.1 s is 6 frames, enough to expect the animation off its first frame.
        scene.Command("wait 0.1");
        Assert.NotEqual("bolt0", sprite.sprite2D.name);
        scene.Command("wait 2");
        // 1 + 6 + 128 frames, about 2.1 pressed seconds, give two awards, one per whole second.
        Assert.Equal(2, scene.shop.currency);

        scene.Command("taser up");
        Assert.False(sprite.enabled || sprite.gameObject.activeSelf);
        scene.Command("wait 2");
        // Once released, the taser earns nothing more.
        Assert.Equal(2, scene.shop.currency);
    }

    [Fact]
    public void TaserReleasedEarlyEarnsNothingAndTheNextPressStartsFromZero()
    {
        Scene scene = NewScene(0, 1);
        scene.Command("load");

        foreach (int press in new[] { 1, 2 })
        {
            scene.Command("taser down");
            // 1 + 51 + 1 frames is about 0.83 s, under a second, and the second press must start
            // counting again rather than add up to 1.66 s.
            scene.Command("wait 0.8");
            scene.Command("taser up");
        }
        Assert.Equal(0, scene.shop.currency);
    }

    [Fact]
    public void TorchAwardsEachLitSecondAndTheIndicatorFollowsIt()
    {
        // Owning item 2 shows level 2, the torch.
        Scene scene = NewScene(0, 2);
        scene.Command("load");

        scene.Command("torch on");
        Assert.True(scene.torch.activationIndicator.activeSelf);
        // About 2.5 lit seconds give two awards.
        scene.Command("wait 2.5");
        Assert.Equal(2, scene.shop.currency);

        scene.Command("torch off");
        Assert.False(scene.torch.activationIndicator.activeSelf);
        scene.Command("wait 2");
        Assert.Equal(2, scene.shop.currency);
    }

    [Fact]
    public void FrostShowsTheBallThenThrowsFreezesTheScreenAndResets()
    {
        // Owning item 3 shows level 3, frost.
        Scene scene = NewScene(0, 3);
        scene.Command("load");
        GameObject ball = scene.frost.balls[0];
        GameObject ice = scene.frost.iceScreen;

        // The first tap shows ball 0 with the wind sound; the second throws it.
        Assert.Contains("sound wind ", Output(() => scene.Command("frost")));
        Assert.True(ball.activeSelf);

        Assert.Contains("sound throw ", Output(() => scene.Command("frost")));
        Assert.True(ball.GetComponent<TweenPosition>().enabled);
        Assert.Equal(1, scene.shop.currency);
        // The disabled collider makes Command drop frost taps until the reset.
        Assert.False(scene.frost.buttonCollider.enabled);
        Assert.True(scene.audio.loopSoundSource.isPlaying);

        // Within half a second of the throw the screen freezes and the loop sound stops.
        Assert.Contains("sound frost ", Output(() => scene.Command("wait 0.5")));
        Assert.False(scene.audio.loopSoundSource.isPlaying);
        Assert.True(ice.activeSelf && ice.GetComponent<UI2DSpriteAnimation>().isPlaying);

        // Two seconds after the throw everything is back at rest and the button takes taps again.
        scene.Command("wait 1.5");
        Assert.True(scene.frost.buttonCollider.enabled);
        Assert.False(ice.activeSelf || ball.activeSelf || ball.GetComponent<TweenPosition>().enabled);
    }

    [Fact]
    public void FrostDropsTapsWhileThrowingFliesTheSelectedBallAndWaitsOnScaledTime()
    {
        Scene scene = NewScene(0, 3);
        scene.Command("load");
        // Boost makes scaled time run 1.5 times faster, and the frost waits follow it.
        scene.Command("boost");
        GameObject[] balls = scene.frost.balls;

        scene.Command("ball 1");
        scene.Command("frost");
        Assert.True(balls[1].activeSelf);
        Assert.False(balls[0].activeSelf);
        scene.Command("frost");
        Assert.True(balls[1].GetComponent<TweenPosition>().enabled);

        // This tap falls during the throw and is dropped, so it neither throws again nor awards.
        scene.Command("frost");
        // 0.34 real seconds are about 0.5 scaled seconds at 1.5 times, when the unboosted test
        // expects the ice.
        scene.Command("wait 0.34");
        Assert.True(scene.frost.iceScreen.activeSelf);
        // About 1.34 real seconds since the throw, about 2 scaled, the time the unboosted test
        // waits for the reset.
        scene.Command("wait 1");
        Assert.True(scene.frost.buttonCollider.enabled);

        // After the reset a tap shows the selected ball 1 again, not yet thrown, and only the one
        // throw was awarded.
        scene.Command("frost");
        Assert.True(balls[1].activeSelf);
        Assert.False(balls[1].GetComponent<TweenPosition>().enabled);
        Assert.Equal(1, scene.shop.currency);
    }

    [Fact]
    public void TimeBoostRunsTimeFasterForRealSecondsThenCoolsDownAndIsReadyAgain()
    {
        Scene scene = NewScene();
        scene.Command("load");
        TimeEffect boost = scene.timeBoost;
        GameObject panel = boost.boostTimeLabel.transform.parent.gameObject;

        // After 4 real seconds the label is expected to read 06 and deltaTime to be 1.5 steps.
        scene.Command("boost");
        scene.Command("wait 4");
        Assert.Equal(1.5f * Engine.Step, Time.deltaTime);
        Assert.True(panel.activeSelf);
        Assert.Equal("06", boost.boostTimeLabel.text);

        // By 10 real seconds the boost has ended and time runs at normal speed.
        scene.Command("wait 6");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(panel.activeSelf);
        // The cooldown fill is expected near half 10 s later and full after 20, when the boost is
        // ready again.
        scene.Command("wait 10");
        Assert.InRange(boost.cooldownIndicator.fillAmount, 0.45f, 0.55f);
        scene.Command("wait 10");
        Assert.Equal(1f, boost.cooldownIndicator.fillAmount);
        Assert.False(boost.isStart);

        // A second boost starts as the first did; after 1 s the label reads 09.
        scene.Command("boost");
        scene.Command("wait 1");
        Assert.Equal(1.5f, Time.timeScale);
        Assert.True(panel.activeSelf);
        Assert.Equal("09", boost.boostTimeLabel.text);
    }

    [Fact]
    public void ShopBuysTheSelectedItemInTheDialogAndUsesIt()
    {
        // Currency 5; item 1 costs 2, leaving 3 after the purchase.
        Scene scene = NewScene(5);
        ShopItem item = scene.items[1];
        // Item 1 unlocks item 2 when bought, so item 2 is made unavailable first to see the
        // change.
        scene.items[2].available = false;
        Assert.Equal("2", item.priceLabel.text);

        scene.Command("shop 1");
        Assert.True(scene.shop.dialog.activeSelf);
        scene.Command("buy");
        Assert.False(scene.shop.dialog.activeSelf);
        Assert.Equal(3, PlayerPrefs.GetInt("currency"));
        Assert.Equal(1, PlayerPrefs.GetInt("shopitem_1_quantity"));
        Assert.Equal("1", item.quantityLabel.text);
        // At its maximum of 1 the item shows its lock and disables its buy button.
        Assert.True(item.lockUI.activeSelf);
        Assert.False(item.buyButton.isEnabled);
        Assert.True(scene.items[2].available);
        // BuySelectedItem's ChechForAvailable shows the bought level at once.
        Assert.True(scene.game.levels[1].activeSelf);

        // use works with no container open and takes the quantity down to 0.
        scene.Command("use 1");
        Assert.Equal(0, PlayerPrefs.GetInt("shopitem_1_quantity"));
        Assert.Equal("0", item.quantityLabel.text);
    }

    [Fact]
    public void ShopBuysNothingWithoutCurrencyOrAtTheMaximumAndLoadsSavedQuantities()
    {
        // Item 2 is owned at maxQuantity 1, loaded from prefs in Awake.
        Scene scene = NewScene(5, 2);
        ShopItem owned = scene.items[2];
        Assert.Equal(1, owned.currentQuantity);
        Assert.True(owned.lockUI.activeSelf);

        scene.Command("shop 1");
        // This purchase of item 1 succeeds, taking currency from 5 to 3.
        scene.Command("buy");
        // Buying the owned item again at its maximum changes nothing.
        owned.Buy();
        Assert.Equal(1, PlayerPrefs.GetInt("shopitem_2_quantity"));
        scene.Command("shop 3");
        // Item 3 costs 4 against 3, so nothing is bought and level 3 stays hidden.
        scene.Command("buy");
        Assert.Equal(3, PlayerPrefs.GetInt("currency"));
        Assert.Equal(0, PlayerPrefs.GetInt("shopitem_3_quantity"));
        Assert.False(scene.game.levels[3].activeSelf);
    }

    [Fact]
    public void LevelsShowOnlyForOwnedShopItemsAndTheFirstAlways()
    {
        Scene scene = NewScene(0, 2);

        // Level 0 shows even though item 0 is not owned; of the others only owned item 2's level
        // shows.
        Assert.Equal(new[] { true, false, true, false }, scene.game.levels.Select(level => level.activeSelf));
    }

    [Fact]
    public void LevelSelectSwitchesItemsAndContainers()
    {
        Scene scene = NewScene();
        // At load the select container is open and the game closed.
        Assert.True(scene.select.selectContainer.activeSelf);
        Assert.False(scene.select.gameContainer.activeSelf);

        // right moves from preview 0 to preview 1.
        scene.Command("right");
        Assert.True(scene.select.items[1].activeSelf);
        Assert.False(scene.select.items[0].activeSelf);

        scene.Command("load");
        Assert.False(scene.select.selectContainer.activeSelf);
        Assert.True(scene.select.gameContainer.activeSelf);
        scene.Command("select");
        Assert.True(scene.select.selectContainer.activeSelf);
        Assert.False(scene.select.gameContainer.activeSelf);
    }

    [Fact]
    public void LevelSelectWrapsAtBothEndsAndSavesTheLevel()
    {
        Scene scene = NewScene();
        // Reads the saved file, so the level line must have been written by Save during the
        // switch.
        string prefs = Path.Combine(AppContext.BaseDirectory, "playerprefs.txt");

        // left from 0 wraps to 3, and right from 3 wraps back to 0.
        scene.Command("left");
        Assert.True(scene.select.items[3].activeSelf);
        Assert.Contains("level=3", File.ReadAllLines(prefs));
        scene.Command("right");
        Assert.True(scene.select.items[0].activeSelf);
        Assert.Contains("level=0", File.ReadAllLines(prefs));
    }

    [Fact]
    public void ScoreGoesToTheBestScoreAtAutosaveAndPause()
    {
        Scene scene = NewScene();
        scene.Command("load");
        scene.Command("laser");

        // Within 10 s the autosave reports the best score, saves it and resets the current score.
        string saved = Output(() => scene.Command("wait 10"));
        Assert.Contains($"leaderboard {GPGSIds.leaderboard_infinity_glove_shot_simulator}: 1", saved);
        Assert.Equal("1", scene.bestScore.bestScoreLabel.text);
        Assert.Equal(1, PlayerPrefs.GetInt("bestscore"));
        Assert.Equal(0, scene.game.currentScore);

        // Four taps toggle the beam on, off, on and off, awarding two points.
        foreach (int tap in Enumerable.Range(0, 4))
        {
            scene.Command("laser");
        }
        // Pause saves the score as best, since 2 beats the saved 1.
        scene.Command("pause");
        Assert.Equal("2", scene.bestScore.bestScoreLabel.text);
    }

    [Fact]
    public void ScoreSavesNothingAtZeroAndALowerScoreKeepsTheBest()
    {
        Scene scene = NewScene();
        scene.Command("load");
        // With a score of 0 nothing is reported.
        Assert.DoesNotContain("leaderboard", Output(() => scene.Command("wait 10")));

        // Three taps (on, off, on) give 2 points, which the autosave saves as best.
        scene.Command("laser");
        scene.Command("laser");
        scene.Command("laser");
        scene.Command("wait 10");
        // These later taps earn at most one point, below 2, so the best stays 2.
        scene.Command("laser");
        scene.Command("laser");
        scene.Command("wait 10");
        Assert.Equal("2", scene.bestScore.bestScoreLabel.text);
        Assert.Equal(2, PlayerPrefs.GetInt("bestscore"));
    }

    [Fact]
    public void SoundsPlayByNameRawAndInLoopsWithTheLoopSettingsAndMute()
    {
        LuxAudioScript audio = NewScene().audio;
        // Clips are loaded by file name from Resources/Sounds.
        AudioClip wind = Resources.LoadAll("Sounds").Cast<AudioClip>().Single(clip => clip.name == "wind");

        // A one-shot plays at volume 1 and pitch 1.
        Assert.Equal("sound wind (volume 1, pitch 1)", Output(() => audio.PlaySound(wind)).Trim());
        Assert.Contains("sound raw ", Output(() => audio.PlaySoundRaw(new AudioClip { name = "raw" })));
        audio.SetLoopVolume(0.5f);
        audio.SetLoopPitch(2f);
        // The loop settings apply to the unnamed loop, while a named loop is expected at volume 1
        // and pitch 1.
        Assert.Contains("sound wind (volume 0.5, pitch 2)", Output(() => audio.PlayLoopSound(wind)));
        Assert.Contains("sound wind (volume 1, pitch 1)", Output(() => audio.PlayLoopSound(wind, 0f, "_named")));
        // With both loops stopped the loop source is idle, and a named loop can start again.
        audio.StopLoopSound("_named");
        audio.StopLoopSound();
        Assert.False(audio.loopSoundSource.isPlaying);
        Assert.Contains("sound wind ", Output(() => audio.PlayLoopSound(wind, 0f, "_named")));

        // Mute silences one-shots and loops alike.
        audio.MuteSounds(true);
        Assert.Equal("", Output(() => audio.PlaySound(wind)));
        Assert.Equal("", Output(() => audio.PlayLoopSound(wind, 0f, "_muted")));
    }

    [Fact]
    public void SoundsWarnOfMissingClipsKeepThePlayingLoopAndDelayLoops()
    {
        Scene scene = NewScene();
        LuxAudioScript audio = scene.audio;
        AudioClip wind = scene.frost.windSound;

        // A clip whose name was not loaded gives a warning instead of a sound.
        Assert.Equal("warning: Can't find audioclip with name : missing",
            Output(() => audio.PlaySound(new AudioClip { name = "missing" })).Trim());
        audio.PlayLoopSound(wind);
        // Playing the loop that is already playing prints nothing, as it is not restarted.
        Assert.Equal("", Output(() => audio.PlayLoopSound(wind)));
        audio.StopLoopSound();

        // With a 1 s delay the loop is silent after 0.5 s and heard by 1.1 s.
        audio.PlayLoopSound(wind, 1f);
        Assert.Equal("", Output(() => scene.Command("wait 0.5")));
        Assert.Contains("sound wind ", Output(() => scene.Command("wait 0.6")));
        audio.StopLoopSound();

        // Stopping before the delay ends cancels the delayed start.
        audio.PlayLoopSound(wind, 1f);
        scene.Command("wait 0.5");
        audio.StopLoopSound();
        Assert.Equal("", Output(() => scene.Command("wait 1")));
    }

    [Fact]
    public void SpriteAnimationShowsStepsOnUnscaledTimeHidesAndSwapsFrames()
    {
        Scene scene = NewScene();
        SpriteAnimation animation = scene.taserButton.animScript;
        UI2DSprite sprite = scene.taserButton.sprite;
        animation.framesPerSecond = 4;
        // Scaled time runs 1.5 times faster, but the animation is expected to follow real time.
        Time.timeScale = 1.5f;

        animation.Play();
        Assert.True(animation.gameObject.activeSelf);
        // 26 frames are about 0.41 real seconds, 1.6 frames at 4 per second, so frame 1 shows; on
        // scaled time it would be 2.4, frame 2.
        scene.Command("wait 0.4");
        Assert.Equal("bolt1", sprite.sprite2D.name);

        var swapped = new[] { new Sprite { name = "spark" }, new Sprite { name = "flash" } };
        // The new list shows its first sprite at once.
        animation.SetSpriteList(swapped);
        Assert.Same(swapped[0], sprite.sprite2D);
        // Stop hides the animation's object.
        animation.Stop();
        Assert.False(animation.gameObject.activeSelf);
    }

    [Fact]
    public void SpriteAnimationLoopsBackToTheFirstFrameOrHoldsTheLast()
    {
        Scene scene = NewScene();
        SpriteAnimation animation = scene.taserButton.animScript;
        UI2DSprite sprite = scene.taserButton.sprite;
        animation.framesPerSecond = 4;

        animation.Play();
        // 70 frames are about 1.09 s, 4.4 frames at 4 per second; with four sprites the count
        // wraps back to bolt0.
        scene.Command("wait 1.1");
        Assert.Equal("bolt0", sprite.sprite2D.name);

        animation.loop = false;
        // Without looping the last frame, bolt3, holds.
        scene.Command("wait 2");
        Assert.Equal("bolt3", sprite.sprite2D.name);
    }
}
