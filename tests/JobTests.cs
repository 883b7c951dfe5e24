/*
 * Each fact plays one feature through the real scenes or a custom map, using the Game helpers to
 * load, swipe, click and advance time. It then checks scene names, board text, PlayerPrefs keys,
 * UI components and the captured console output. PlayerPrefs, the mixer and the singletons outlive
 * a single test, so tests that depend on them first reset them, for example with ClearProgress or
 * SFXVol = -20. Unity objects are checked with their bool conversion, which turns false once they
 * have been destroyed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MapAnnotations;
using Singletons;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using Xunit;
using static Game;
using Object = UnityEngine.Object;

/// <summary>
/// One test a job of shared/JOBS.md, through the example's scenes.
/// </summary>
public class JobTests
{
    [Fact]
    public void IntroFadesStepByStepAndEntersTheMainMenuOnceOver()
    {
        Load("Intro");
        var image1 = Find<Image>("image1");
        Engine.Run(0.5f);
        // Half a second into the fade, the first image is partly visible and the last one is still
        // fully transparent.
        Assert.InRange(image1.color.a, 0.1f, 0.99f);
        Assert.Equal(0, Find<Image>("image11").color.a);
        // One click completes the current fade step, so image1 becomes fully opaque.
        Click("Continue");
        Assert.Equal(1, image1.color.a);
        // Seven more clicks finish the slides and show the hint, but the scene stays in Intro;
        // only the ninth click in all leaves for the main menu.
        for (var step = 0; step < 7; step++) Click("Continue");
        Assert.Equal(1, Find<TextMeshProUGUI>("ContinueHint").color.a);
        Assert.Equal("Intro", Scene);
        Click("Continue");
        Assert.Equal("MainMenu", Scene);
    }

    [Fact]
    public void MenuButtonsLoadScenesAndQuitEndsTheGame()
    {
        Load("MainMenu");
        Click("Play");
        Assert.Equal("LevelSelect", Scene);
        Click("Back");
        Click("Credits");
        Assert.Equal("Credits", Scene);
        Assert.Null(Find<TextMeshProUGUI>("BonusText"));
        Click("Back");
        var quit = false;
        // Subscribed before the click, so the flag shows that Quit raised Application.quitting.
        Application.quitting += () => quit = true;
        Click("Quit");
        Assert.True(quit);
    }

    [Fact]
    public void BackgroundMusicLivesOnAndLaterCopiesRemoveThemselves()
    {
        Load("MainMenu");
        var music = BackgroundMusic.theBackgroundMusic;
        Load("LevelSelect");
        Load("MainMenu");
        // The first copy is still alive after two scene loads, and it is the only BackgroundMusic
        // left.
        Assert.True(music);
        Assert.Equal(new[] { music }, Object.FindObjectsOfType<BackgroundMusic>());
    }

    [Fact]
    public void VolumeSlidersOpenAtTheMixerAndSetItPlayingTheSampleAtMostEveryHalfSecond()
    {
        void Check(string menu)
        {
            // The slider opens at the mixer's current SFXVol, set to -20 before the scene loads.
            Assert.Equal(-20, Find<Slider>("Sound").value);
            Find<Slider>("Music").value = -3;
            Assert.True(Scenes.Mixer.GetFloat("MusicVol", out var music) && music == -3);
            // Splitting at the marker gives one more piece than it has matches, so Length - 1
            // counts the samples. Exactly one sample plays here.
            Assert.Equal(1, Output(() => Find<Slider>("Sound").value = -10).Split("♪ sample").Length - 1);
            // A second change right away plays nothing, because less than half a second has
            // passed.
            Assert.Equal("", Output(() => Find<Slider>("Sound").value = -5));
            Engine.Run(0.5f);
            Assert.Contains("♪ sample", Output(() => Find<Slider>("Sound").value = -8));
            Assert.True(Scenes.Mixer.GetFloat("SFXVol", out var sound) && sound == -8, menu);
            // Resets the mixer so the pause panel check starts from -20 again.
            Scenes.Mixer.SetFloat("SFXVol", -20);
        }

        Scenes.Mixer.SetFloat("SFXVol", -20);
        Load("MainMenu");
        Check("main menu");
        Load("Bonus1");
        Click("Pause");
        Check("pause panel");
    }

    [Fact]
    public void DeveloperButtonsClearAndUnlockProgress()
    {
        Load("MainMenu");
        Click("UnlockCampaign");
        Click("UnlockBonusLevels");
        // The unlock buttons store progress 99 and campaign_finished 1.
        Assert.Equal(99, PlayerPrefs.GetInt("progress"));
        Assert.Equal(1, PlayerPrefs.GetInt("campaign_finished"));
        Click("ClearProgress");
        // After ClearProgress the keys are gone, so GetInt returns the default -1 passed in.
        Assert.Equal(-1, PlayerPrefs.GetInt("progress", -1));
        Assert.Equal(-1, PlayerPrefs.GetInt("campaign_finished", -1));
    }

    [Fact]
    public void LevelButtonsUnlockWithProgressAndBonusButtonsWithTheFinishedCampaign()
    {
        SettingsMenu.ClearProgress();
        PlayerPrefs.SetInt("progress", 4);
        Load("LevelSelect");
        // Equal compares sequences in order, so this also depends on the order FindObjectsOfType
        // returns the buttons.
        var locked = Object.FindObjectsOfType<Button>().Where(b => !b.interactable).Select(b => b.name);
        // With progress 4, exactly these three buttons are locked.
        Assert.Equal(new[] { "Level3", "Level4", "Bonus1" }, locked);
        SettingsMenu.UnlockBonusLevels();
        Load("LevelSelect");
        Assert.True(Find<Button>("Bonus1").interactable);
        Click("Level2");
        Assert.Equal("Level2", Scene);
    }

    [Fact]
    public void ASwipeRollsUntilStoppedAndCostsAMoveOnlyWhenItMoves()
    {
        // The player starts at (1, 1), counting y from the bottom row.
        Map(10, new[] { "#######", "#.....#", "#@....#", "#######" });
        Program.Swipe(100, 0);
        // The second swipe arrives while the first roll is still running and changes nothing. The
        // player stops at (5, 1) against the wall, and only one of the ten moves is spent.
        Program.Swipe(0, 100);
        Engine.Run(1.5f);
        Assert.Equal(new Vector3Int(5, 1), Player);
        Assert.Equal(9, Moves);
        // Rolling into the wall plays cant-roll, and the move count stays at 9.
        Assert.Contains("♪ cant-roll", Output(() => Roll("right")));
        Assert.Equal(9, Moves);
    }

    [Fact]
    public void CornersTurnFromTwoSidesAndBlockFromTheOthers()
    {
        // The player starts at (3, 1) and the corner is at (3, 3).
        Map(10, new[] { "######", "#..┐.#", "#....#", "#..@.#", "######" });
        Roll("up");
        // Coming from below, the corner turns the roll left, and it ends at the wall at (1, 3).
        Assert.Equal(new Vector3Int(1, 3), Player);
        Roll("right");
        // Coming from the left, the corner turns the roll down to (3, 1).
        Assert.Equal(new Vector3Int(3, 1), Player);
        Roll("right", "up", "left");
        // Right to (4, 1), up to (4, 3), then left into the corner's right side, which blocks: the
        // player stays at (4, 3).
        Assert.Equal(new Vector3Int(4, 3), Player);
    }

    [Fact]
    public void AButtonOpensItsDoorAndLeavingItClosesTheDoorAgain()
    {
        // The extra step links button b to door -, since a custom map has no links of its own.
        Map(10, new[] { "########", "#@b..-G#", "########" }, () => Scenes.Connect('b', '-'));
        Program.Swipe(100, 0);
        Engine.Run(0.15f);
        // 0.15 seconds in, the player stands on the button and the door shows open (_).
        Assert.Equal("#.@.._G#", Row(1));
        Engine.Run(1.5f);
        // Once the player rolls off the button, the door closes again and stops the roll just
        // before it, at x = 4.
        Assert.Equal("#.b.@-G#", Row(1));
    }

    [Fact]
    public void BreakableFloorCracksThenBecomesAPitThatKills()
    {
        Map(10, new[] { "#####", "#@~.#", "#####" });
        Roll("right");
        // Crossing the floor cracks it (~ becomes %).
        Assert.Equal("#.%@#", Row(1));
        Roll("left");
        // Crossing the cracked floor turns it into a pit (O).
        Assert.Equal("#@O.#", Row(1));
        var player = Statics.Player;
        Roll("right");
        Assert.False(player);
        // Rolling into the pit destroys the player, and the level comes back in its starting
        // state.
        Assert.Equal("#@~.#", Row(1));
    }

    [Fact]
    public void RollingOverAnExtraLifeTakesItOffTheMap()
    {
        Map(10, new[] { "#####", "#@+.#", "#####" });
        Roll("right");
        Assert.Equal("#..@#", Row(1));
    }

    [Fact]
    public void GuardDogsWarnBiteAndCanBeKilledFromBehind()
    {
        SettingsMenu.ClearProgress();
        Load("Level3");
        // With progress cleared, these are the top three rows of Level3: the dog D and its warning
        // cells (!).
        Assert.Equal(new[] { "###!####", "#@.D!.G#", "#..!...#" }, Board.Split('\n').Take(3));
        Roll("down", "right");
        Engine.Run(0.5f);
        // After the dog's turn, the player is at (1, 2) with 6 moves left.
        Assert.Equal(new Vector3Int(1, 2), Player);
        Assert.Equal(6, Moves);
        Roll("right");
        // The right roll from there removes every dog, and 2 seconds later Level4 is loaded.
        Assert.Empty(Object.FindObjectsOfType<GaurdDogController>());
        Engine.Run(2);
        Assert.Equal("Level4", Scene);
    }

    [Fact]
    public void ArchersShowTheirRangeShootWhoEntersItAndCanBeKilled()
    {
        Load("Level4");
        Assert.Equal(new[] { "#...!..#", "#...!.G#" }, new[] { Row(2), Row(1) });
        var head = Object.FindObjectsOfType<SpriteRenderer>().Single(r => r.sprite.name == "danger-hint-head");
        // The hint's head sits at the centre of cell (4, 1). Comparing the ToString forms rounds
        // away small float errors.
        Assert.Equal(new Vector3(4.5f, 1.5f).ToString(), head.transform.position.ToString());
        var player = Statics.Player;
        Roll("down", "right");
        Engine.Run(0.5f);
        // Entering the range destroys the player, and a new one appears at (1, 3).
        Assert.False(player);
        Assert.Equal(new Vector3Int(1, 3), Player);
        Roll("right");
        Assert.Empty(Object.FindObjectsOfType<ArcherController>());
        // With the archer gone, its range marks go too.
        Assert.DoesNotContain('!', Board);
    }

    [Fact]
    public void GuardsBarkUntilNoneIsLeft()
    {
        Load("Level3");
        Assert.Contains("♪ bark-", Output(() => Engine.Run(4.5f)));
        Object.Destroy(Object.FindObjectsOfType<GaurdDogController>()[0].gameObject);
        // The bark goes on while one guard (the archer) is still there.
        Assert.Contains("♪ bark-", Output(() => Engine.Run(4.5f)));
        Object.Destroy(Object.FindObjectsOfType<FakeArchers>()[0].gameObject);
        // Unity delays Destroy until the end of the frame, so one frame passes before the silence
        // is measured.
        Engine.Frame();
        Assert.DoesNotContain("♪ bark-", Output(() => Engine.Run(9)));
    }

    [Fact]
    public void MovesShowPunchFlashTurnToDangerAndKillAtZero()
    {
        Map(7, new[] { "####", "#@.#", "####" });
        var counter = GameObject.Find("BombCounter").transform;
        Program.Swipe(100, 0);
        Engine.Run(0.3f);
        Assert.True(counter.localScale.x > 1);
        // Seven moves minus one swipe shows 6, with a punch that scales the counter above 1.
        Assert.Equal("6", Find<Text>("Moves").text);
        Assert.Equal("bomb", Find<Image>("MovesIcon").sprite.name);
        // The swipe's output and the run's output are joined, because the fuse sound may come from
        // either one.
        var output = Output(() => Program.Swipe(-100, 0));
        output += Output(() => Engine.Run(0.3f));
        Assert.Contains("♪ fuse", output);
        // At 5 moves left the fuse plays, the player is tinted, and the icon switches to its
        // danger sprite.
        Assert.NotEqual(1, Statics.Player.GetComponent<SpriteRenderer>().color.g);
        Assert.Equal("bomb-danger", Find<Image>("MovesIcon").sprite.name);
        var player = Statics.Player;
        Roll("right", "left", "right", "left", "right");
        // Five more rolls bring the moves from 5 to 0. The player dies and the level restarts with
        // its full 7 moves.
        Assert.False(player);
        Assert.Equal(7, Moves);
    }

    [Fact]
    public void TheRestartButtonReloadsTheLevelAsItWas()
    {
        Load("Level2");
        var start = Board;
        Roll("right");
        Assert.NotEqual(start, Board);
        Click("Restart");
        Engine.Run(1.5f);
        Assert.Equal(start, Board);
        // After Restart the board and the move count (7) match the first load of Level2.
        Assert.Equal(7, Moves);
    }

    [Fact]
    public void WinningLoadsTheNextLevelSavesProgressAndEndsTheCampaignInTheCredits()
    {
        SettingsMenu.ClearProgress();
        Load("Level1");
        Roll("right", "left");
        Engine.Run(1.5f);
        Assert.Equal("Level2", Scene);
        // Winning Level1 stores progress 4 and loads Level2.
        Assert.Equal(4, PlayerPrefs.GetInt("progress"));
        Load("Level4");
        Roll("right", "down");
        Engine.Run(1.5f);
        Assert.Equal("Credits", Scene);
        // Winning the last campaign level opens the Credits, marks the campaign finished and shows
        // BonusText.
        Assert.Equal(1, PlayerPrefs.GetInt("campaign_finished"));
        Assert.NotNull(Find<TextMeshProUGUI>("BonusText"));
        Load("Bonus1");
        Roll("right");
        Engine.Run(1.5f);
        Assert.Equal("LevelSelect", Scene);
        // Winning the bonus level returns to LevelSelect and raises progress to 7.
        Assert.Equal(7, PlayerPrefs.GetInt("progress"));
    }

    [Fact]
    public void TheHudShowsTheLevelPausesGoesToTheMenuAndShowsTheTutorial()
    {
        Load("Level1", tutorial: true);
        Assert.Equal("LEVEL 1", Find<TextMeshProUGUI>("LevelName").text);
        Assert.Equal("How to roll", Find<Text>("TutorialTitle").text);
        Assert.Equal("tutorial-goal", Find<Image>("TutorialImage3").sprite.name);
        Roll("right");
        // Rolls cost nothing while the tutorial is open, and also while paused, as below.
        Assert.Equal(10, Moves);
        Click("CloseTutorial");
        Assert.Null(Find<Text>("TutorialTitle"));
        Click("Pause");
        Roll("right");
        Assert.Equal(10, Moves);
        Click("Continue");
        Roll("right");
        Assert.Equal(9, Moves);
        Click("Pause");
        Click("Menu");
        Assert.Equal("MainMenu", Scene);
        // Leaving through the menu keeps the tutorial flag set.
        Assert.True(Statics.ShouldShowTutorial);
    }

    [Fact]
    public void TheCameraSortsAlongYAndShakesOnEachMove()
    {
        Load("Level1");
        var camera = Camera.main;
        Assert.Equal(TransparencySortMode.CustomAxis, camera.transparencySortMode);
        Assert.Equal(Vector3.up, camera.transparencySortAxis);
        var rest = camera.transform.position;
        Program.Swipe(100, 0);
        // Advances frames until the move registers, with a cap of 200 frames so a stuck move
        // cannot loop forever; one more frame then lets the shake start.
        for (var frame = 0; frame < 200 && Moves == 10; frame++) Engine.Frame();
        Engine.Frame();
        Assert.NotEqual(rest, camera.transform.position);
        Engine.Run(0.5f);
        // Half a second later the camera is back exactly where it rested.
        Assert.Equal(rest, camera.transform.position);
    }

    [Fact]
    public void TheSwipeHintGoesOnTheFirstRightSwipe()
    {
        Load("Level1");
        Roll("left");
        Assert.NotNull(GameObject.Find("SwipeHint"));
        Roll("right");
        Assert.Null(GameObject.Find("SwipeHint"));
        // The hint's listener goes with it and does not pile up on the swipe across scenes.
        var calls = typeof(UnityEventBase<UnityAction>).GetField("_calls", BindingFlags.Instance | BindingFlags.NonPublic);
        // The listener list is private, so it is read through the _calls field found above. Any
        // call whose target is a SwipeHint fails the test.
        Assert.DoesNotContain((List<UnityAction>)calls.GetValue(SwipeDetectorSingleton.Instance.onSwipeRight), call => call.Target is SwipeHint);
    }

    [Fact]
    public void AnnotationTilemapsAreHidden()
    {
        Load("Level2");
        // The annotation tilemap is kept in the scene, but its renderer is switched off.
        Assert.False(Find<TilemapRenderer>("Annotations").enabled);
        Assert.NotNull(Find<Tilemap>("Annotations"));
    }

    [Fact]
    public void TheRollingEffectFollowsThePlayerUpright()
    {
        Load("Level1");
        var player = Statics.Player.transform;
        var effect = Find<RelativePosition>("RollingEffect").transform;
        player.rotation = Quaternion.Euler(0, 0, 90);
        player.position = new Vector3(3, 3);
        Engine.Frame();
        // After one frame, the effect sits 0.4 below the player and is not rotated with it. A w of
        // 1, to 5 decimals, means the identity rotation.
        Assert.Equal(new Vector3(3, 2.6f).ToString(), effect.position.ToString());
        Assert.Equal(Quaternion.identity.w, effect.rotation.w, 5);
    }

    [Fact]
    public void SoundEffectsPlayThroughTheScenesGameAudio()
    {
        Load("Level1");
        // The clip plays through GameAudio as one "♪ ding" line.
        Assert.Equal($"♪ ding{System.Environment.NewLine}", Output(() => Statics.PlayOneShot(new AudioClip { name = "ding" })));
        Assert.Same(Object.FindObjectsOfType<GameAudio>().Single(), Statics.GameAudio);
    }
}
