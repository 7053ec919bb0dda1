/*
 * Builds the example's scenes through Program.Register and drives them with the same text commands
 * Program reads, capturing the console by redirecting Console.Out. Open wipes Engine.objects and
 * AudioManager.instance before loading, so nothing carries over from an earlier test, then runs
 * one frame so Awake and Start have happened. Assertions read active flags, positions, TextMeshPro
 * text and AudioSource.isPlaying, which in the stub turns true once engine time reaches the play
 * start. Timing expectations count Open's frame plus the frames each command runs, 0.02 s apiece.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

// Drives the example's scenes as the program does; Engine is static, so the tests run one at a time.
public class GameTests
{
    /// <summary>
    /// xUnit builds a new instance per test, so Register runs each time; setting the same
    /// dictionary keys again just overwrites the builders.
    /// </summary>
    public GameTests() => Program.Register();

    static void Open(string scene)
    {
        // Clearing first also drops objects kept across scene loads by an earlier test, since
        // LoadScene only removes objects not in the kept set.
        Engine.objects.Clear();
        AudioManager.instance = null;
        Engine.LoadScene(scene);
        Engine.Frame(Program.frameTime);
    }

    /// <summary>
    /// Unlike a click, this finds inactive objects too, and throws if no object has the name.
    /// </summary>
    static GameObject Find(string name) => Engine.objects.First(o => o.name == name);

    static string Text(string name) => Find(name).GetComponent<TextMeshProUGUI>().text;

    static bool Playing(string name) => Find(name).GetComponent<AudioSource>().isPlaying;

    /// <summary>
    /// Returns everything written during these commands, including the stub's sound lines and
    /// warnings.
    /// </summary>
    static string Run(params string[] commands)
    {
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        foreach (string command in commands)
            Program.Command(command);
        return output.ToString();
    }

    /// <summary>
    /// Drags from the item's current centre, so the pick always hits it, and runs one frame.
    /// </summary>
    static void Drop(string item, float x, float y)
    {
        Vector3 at = Find(item).transform.position;
        Run($"drag {at.x} {at.y} {x} {y}");
    }

    [Fact]
    public void MenuPagesLeadToTheGame()
    {
        Open("MainMenu");
        GameObject[] page0 = { Find("HowToPlay"), Find("Next") }, page1 = { Find("Scoring"), Find("Play"), Find("Back") };
        AudioSource music = Find("MenuMusic").GetComponent<AudioSource>();
        Assert.True(page0.All(o => o.activeSelf) && page1.All(o => !o.activeSelf));
        Run("click Next");
        Assert.True(page1.All(o => o.activeSelf) && page0.All(o => !o.activeSelf));
        Run("click Back");
        Assert.True(page0.All(o => o.activeSelf) && page1.All(o => !o.activeSelf));
        Run("click Next", "click Play");
        Assert.True(page0.Concat(page1).All(o => !o.activeSelf) && !music.isPlaying);
        Assert.Equal("Game", Engine.scene);
    }

    [Fact]
    public void MenuClampsAtBothEnds()
    {
        Open("MainMenu");
        MainMenuController menu = Find("Menu").GetComponent<MainMenuController>();
        menu.Back();
        menu.Next();
        // One frame lets the menu apply its page changes before the check.
        Run("wait 0");
        Assert.True(Find("Scoring").activeSelf);
        menu.Next();
        menu.Next();
        menu.Back();
        Run("wait 0");
        Assert.True(Find("Scoring").activeSelf);
    }

    [Fact]
    public void OneSoundManagerSurvivesAndPlays()
    {
        Open("MainMenu");
        AudioManager first = AudioManager.instance;
        Run("click Next", "click Play", "wait 0");
        // After the switch to Game exactly one AudioManager object may exist, the one made by the
        // menu.
        Assert.Equal(new[] { first.gameObject }, Engine.objects.Where(o => o.name == "AudioManager"));
        Assert.Same(first, AudioManager.instance);
        first.PlayTrueAudio();
        Assert.True(first.trueAudio.isPlaying && !first.falseAudio.isPlaying);
        first.falseAudio = null;
        // Passes only if PlayFalseAudio returns without throwing when its source is missing.
        first.PlayFalseAudio();
    }

    [Fact]
    public void TimerCountsDownThenEndsTheGame()
    {
        Open("Game");
        SnapController snap = Find("SnapController").GetComponent<SnapController>();
        AudioSource music = Find("Music").GetComponent<AudioSource>();
        snap.timerLeft = 59.42f;
        Run("wait 0");
        // One frame takes 59.42 s to 59.40 s, which is expected to read as 01 : 00.
        Assert.Equal("01 : 00", Text("Timer"));
        snap.timerLeft = 0.03f;
        Drop("Apple", -3, 2);
        // The drop's frame takes the timer from 0.03 to about 0.01 s and these two frames run it
        // out, after the apple scored 10.
        Run("wait 0.04");
        Assert.Equal(("WinLose", false), (Engine.scene, music.isPlaying));
        Assert.Equal((10, 4), (WinLoseController.score, WinLoseController.alive));
    }

    [Fact]
    public void ItemsSpawnAtTheRightEnd_AndScrollLeft()
    {
        Open("Game");
        Run("wait 1.6");
        // Open's frame plus 80 frames is 1.62 s; exactly one clone should be active by then, on
        // the item row within 0.2 of y -4.15.
        Draggable clone = Engine.objects.Single(o => o.activeSelf && o.name.EndsWith("(Clone)")).GetComponent<Draggable>();
        Assert.InRange(clone.transform.position.y, -4.35f, -3.95f);
        Assert.InRange(clone.transform.position.x, 9.7f, 10f);
        // The apple should have moved 2 × 1.62 units left from x 6 in those 1.62 s.
        Assert.Equal(6 - 2 * 1.62f, Find("Apple").transform.position.x, 3);
        Drop(clone.name, clone.tag == "Organic" ? -3 : 3, 2);
        Assert.Equal("10", Text("Score"));
    }

    [Fact]
    public void DraggedItemKeepsTheGrabOffset_AndWarnsWithoutHandler()
    {
        Open("Sandbox");
        Vector3 at = Find("Crate").transform.position;
        // The grab is 0.3 right of and 0.2 below the crate's centre, so keeping that offset lands
        // it at (3, 2), with x a further 0.04 lower, the same drift the bottle shows in the
        // drop-rules test.
        string output = Run($"drag {at.x + 0.3f} {at.y - 0.2f} 3.3 1.8");
        Assert.Equal(3 - 0.04f, Find("Crate").transform.position.x, 3);
        Assert.Equal(2, Find("Crate").transform.position.y, 3);
        Assert.Contains("warning: dragEndedCallback is not set.", output);
    }

    [Fact]
    public void DropRules_RightBinScores_WrongBinCostsAHeart_NoBinCostsNothing_ScoreStaysAtLeastZero()
    {
        Open("Game");
        GameObject apple = Find("Apple");
        // A drop 0.3 off the bin's centre on each axis still counts as on the organic bin.
        Drop("Apple", -3.3f, 2.3f);
        Assert.Equal("10", Text("Score"));
        Assert.True(!Engine.objects.Contains(apple) && AudioManager.instance.trueAudio.isPlaying);
        float start = Find("Bottle").transform.position.x;
        // The wrong bin costs 5 points and Heart4, and sends the bottle back to where it started,
        // less 0.04 of drift over that frame.
        Drop("Bottle", -2.9f, 2);
        Assert.Equal(("5", false), (Text("Score"), Find("Heart4").activeSelf));
        Assert.True(AudioManager.instance.falseAudio.isPlaying);
        Assert.Equal(start - 0.04f, Find("Bottle").transform.position.x, 3);
        // A drop on no bin changes neither score nor hearts.
        Drop("Bottle", 0, 0);
        Assert.Equal(("5", true), (Text("Score"), Find("Heart3").activeSelf));
        Drop("Bottle", -3, 2);
        // Two more wrong drops take the score from 5 to 0, not below, and hide Heart3 and Heart2.
        Drop("Bottle", -3, 2);
        Assert.Equal(("0", false), (Text("Score"), Find("Heart2").activeSelf));
    }

    [Fact]
    public void ItemReachingTheBoxCostsAHeartAndPoints()
    {
        Open("Game");
        Drop("Apple", -3, 2);
        GameObject bottle = Find("Bottle");
        // The box's trigger fires once the bottle is at x -9 or less, so it has only 0.1 units to
        // go; the apple was scored first so the 5-point loss shows as 10 to 5.
        bottle.transform.position = new Vector3(-8.9f, -4.15f, 0);
        Run("wait 1.6");
        Assert.Equal(("5", false), (Text("Score"), Find("Heart4").activeSelf));
        Assert.DoesNotContain(bottle, Engine.objects);
    }

    [Fact]
    public void FifthHitLosesTheGame()
    {
        Open("Game");
        SnapController snap = Find("SnapController").GetComponent<SnapController>();
        for (int heart = 4; heart > 0; heart--)
        {
            // Each call should hide the highest heart still shown, Heart4 first.
            snap.DecreseHpScore();
            Run("wait 0");
            Assert.True(!Find("Heart" + heart).activeSelf && Find("Heart" + (heart - 1)).activeSelf);
        }
        snap.DecreseHpScore();
        // Two frames pass before the end scene is checked.
        Run("wait 0", "wait 0");
        Assert.Equal(("WinLose", "You Lose"), (Engine.scene, Text("Result")));
        Assert.True(Playing("LoseSound"));
    }

    [Fact]
    public void EndScreenShowsTheScore_MusicFollows_PlayAgain()
    {
        (WinLoseController.score, WinLoseController.alive) = (35, 0);
        Open("WinLose");
        Assert.Equal(("You Win", "Score : 35"), (Text("Result"), Text("Score")));
        Assert.True(Playing("WinSound") && !Playing("LoseSound"));
        Run("wait 2.9");
        // At 2.92 s after load (Open's frame plus 145) the music must still be silent, and by 3.12
        // s it must be playing.
        Assert.False(Playing("Music"));
        Run("wait 0.2");
        Assert.True(Playing("Music"));
        Run("click PlayAgain");
        Assert.Equal("Game", Engine.scene);
    }

    [Fact]
    public void ExitQuits()
    {
        foreach (string scene in new[] { "Game", "WinLose" })
        {
            Open(scene);
            // quitRequested is static and stops both Main's loop and Command's frame loop, so it
            // is cleared before each check and after the last.
            Application.quitRequested = false;
            Run("click Exit");
            Assert.True(Application.quitRequested);
        }
        Application.quitRequested = false;
    }

    [Fact]
    public void KeyCSpawnsAnItemThatLogsItsDrop()
    {
        Open("Sandbox");
        Run("key C");
        // The clone made by key C should be at the origin; its name gets "(Clone)" from
        // Instantiate.
        Assert.Equal(new Vector3(0, 0, 0), Find("Crate(Clone)").transform.position);
        // The drag starts at 0 0, which hits the clone and not the template at y 100.
        Assert.Contains("Drag ended for: Crate(Clone)", Run("drag 0 0 1 1"));
    }
}
