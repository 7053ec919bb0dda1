// The start: the host's part. It builds the scenes in code and feeds the player's input from stdin.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;

// A UI button: clicking its active game object calls the method it was wired to.
public class Button : MonoBehaviour
{
    /// <summary>
    /// Command invokes this delegate when a click names the button's object; Clickable sets it to
    /// the method each scene builder wires to that object.
    /// </summary>
    public Action onClick;
}

public static class Program
{
    /// <summary>
    /// Seconds per simulated frame; Command turns "wait" seconds into frames with it, so "wait 1.6"
    /// runs 80 frames.
    /// </summary>
    public const float frameTime = 0.02f;

    public static void Main(string[] args)
    {
        // Register must run first, because LoadScene looks the scene up in Engine.scenes and would
        // throw for a name with no builder; the first argument picks the starting scene, otherwise
        // MainMenu.
        Register();
        Engine.LoadScene(args.Length > 0 ? args[0] : "MainMenu");
        // One frame before the first Print lets the new scene's Awake and Start run, so the
        // listing shows their effects.
        Engine.Frame(frameTime);
        Print();
        string line;
        // The loop ends when a script calls Application.Quit or when stdin ends, where ReadLine
        // gives null.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
            Command(line);
    }

    public static void Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A word that does not parse becomes NaN rather than being dropped, so numbers always has
        // one entry per word after the command; "wait abc" then fails the >= 0 test and prints the
        // usage line.
        float[] numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : float.NaN).ToArray();
        // Every accepted command except wait advances exactly one frame.
        int frames = 1;
        // An empty line gives null here and falls to the usage line.
        switch (words.FirstOrDefault())
        {
            case "click" when words.Length == 2:
                // Only active objects count, so a hidden page's button can't be clicked; if no
                // active object with that name has a Button, nothing is called but the frame still
                // runs.
                Engine.objects.Where(o => o.name == words[1] && o.activeSelf).Select(o => o.GetComponent<Button>()).FirstOrDefault(b => b != null)?.onClick();
                break;
            case "drag" when numbers.Length == 4:
                // Engine reads the start and end point in the next frame and then clears them.
                Engine.drag = new[] { new Vector3(numbers[0], numbers[1], 0), new Vector3(numbers[2], numbers[3], 0) };
                break;
            case "key" when words.Length == 2 && Enum.TryParse(words[1], out KeyCode key):
                Engine.key = key;
                break;
            case "wait" when numbers.Length == 1 && numbers[0] >= 0:
                // "wait 0" still runs one frame because of Math.Max; "wait 1.6" rounds 1.6 / 0.02
                // to 80 frames.
                frames = Math.Max(1, (int)Math.Round(numbers[0] / frameTime));
                break;
            default:
                Console.WriteLine("commands: click NAME | drag X1 Y1 X2 Y2 | key C | wait SECONDS");
                // Returning here skips both the frames and Print, so a bad command doesn't advance
                // time.
                return;
        }
        // Stops early if a handler requested quit during one of these frames.
        for (int i = 0; i < frames && !Application.quitRequested; i++)
            Engine.Frame(frameTime);
        Print();
    }

    static void Print()
    {
        Console.WriteLine("scene " + Engine.scene);
        foreach (GameObject o in Engine.objects.Where(o => o.activeSelf))
            Console.WriteLine($"  {o.name} {o.transform.position} {o.tag} {o.GetComponent<TextMeshProUGUI>()?.text}");
    }

    public static void Register()
    {
        Engine.scenes["MainMenu"] = () =>
        {
            MainMenuController menu = Make("Menu").AddComponent<MainMenuController>();
            menu.nextButton = Clickable("Next", 4, -3, menu.Next);
            // Play and Next sit at the same spot and both call menu.Next.
            menu.playButton = Clickable("Play", 4, -3, menu.Next);
            menu.backButton = Clickable("Back", -4, -3, menu.Back);
            menu.instuksiCaraBermain = Make("HowToPlay");
            menu.instuksiScore = Make("Scoring");
            menu.backgroundAudio = Music("MenuMusic");
            AddAudioManager();
        };
        Engine.scenes["Game"] = () =>
        {
            Make("Camera").AddComponent<Camera>();
            AddAudioManager();
            SnapController snap = Make("SnapController").AddComponent<SnapController>();
            // Each bin's tag matches one item's tag: OrganicBin and Apple carry Organic,
            // PlasticBin and Bottle carry Plastic.
            snap.snapPoints = new List<Transform> { Make("OrganicBin", -3, 2, "Organic").transform, Make("PlasticBin", 3, 2, "Plastic").transform };
            snap.draggableObjects = new List<Draggable> { Item("Apple", 6, -4.15f, "Organic"), Item("Bottle", 8, -4.15f, "Plastic") };
            // Five hearts, Heart0 at x -8 through Heart4 at x -4.
            snap.hpObject = Enumerable.Range(0, 5).Select(i => Make("Heart" + i, i - 8, 4.5f)).ToArray();
            snap.scoreObject = Text("Score", 0, 4.5f, "0");
            snap.timerText = Text("Timer", 5, 4.5f, "");
            snap.timerLeft = 60;
            snap.backgroundAudio = Music("Music");
            Clickable("Exit", 8, 4.5f, snap.ExitGame);
            // The box sits on the items' row at y -4.15; with Engine's overlap rule and default
            // 1-unit item boxes, an item touches this 1 by 3 trigger once its x is within 1 of
            // -10, that is at -9 or less.
            Collider2D box = Make("Box", -10, -4.15f).AddComponent<Collider2D>();
            box.isTrigger = true;
            box.size = new Vector3(1, 3, 0);
            box.gameObject.AddComponent<BoxTrigger>();
        };
        Engine.scenes["WinLose"] = () =>
        {
            WinLoseController end = Make("WinLoseController").AddComponent<WinLoseController>();
            end.winLoseText = Text("Result", 0, 2, "You Win");
            end.scoreText = Text("Score", 0, 0, "");
            end.playAgainButton = Clickable("PlayAgain", -2, -2, end.PlayAgain);
            end.exitButton = Clickable("Exit", 2, -2, end.ExitGame);
            // Unlike the other scenes' music, these sources are not started by the builder.
            end.backgroundAudio = Make("Music").AddComponent<AudioSource>();
            end.winAudio = Make("WinSound").AddComponent<AudioSource>();
            end.loseAudio = Make("LoseSound").AddComponent<AudioSource>();
        };
        Engine.scenes["Sandbox"] = () =>
        {
            Make("Camera").AddComponent<Camera>();
            // The template crate sits at y 100, away from drags near the origin, so a drag at 0 0
            // picks a clone rather than the template.
            Make("DraggableManager").AddComponent<DraggableManager>().draggablePrefab = Item("Crate", 0, 100, "Untagged").gameObject;
        };
    }

    static GameObject Make(string name, float x = 0, float y = 0, string tag = "Untagged")
    {
        // The GameObject constructor already adds a Transform and registers the object in
        // Engine.objects.
        GameObject o = new GameObject(name) { tag = tag };
        o.transform.position = new Vector3(x, y, 0);
        return o;
    }

    static GameObject Clickable(string name, float x, float y, Action click)
    {
        GameObject o = Make(name, x, y);
        o.AddComponent<Button>().onClick = click;
        return o;
    }

    static TextMeshProUGUI Text(string name, float x, float y, string text)
    {
        TextMeshProUGUI t = Make(name, x, y).AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    // Unity's "play on awake" for a scene's music.
    static AudioSource Music(string name)
    {
        AudioSource music = Make(name).AddComponent<AudioSource>();
        // Starts at once and prints a sound line, before the scene's first frame.
        music.Play();
        return music;
    }

    static Draggable Item(string name, float x, float y, string tag)
    {
        GameObject o = Make(name, x, y, tag);
        // The default collider is 1 by 1, so a drag must start within half a unit of the item's
        // centre on each axis to pick it.
        o.AddComponent<Collider2D>();
        return o.AddComponent<Draggable>();
    }

    static void AddAudioManager()
    {
        GameObject o = Make("AudioManager");
        AudioManager manager = o.AddComponent<AudioManager>();
        // Both sources sit on one object, so GetComponent<AudioSource> there returns trueAudio,
        // the first one added.
        manager.trueAudio = o.AddComponent<AudioSource>();
        manager.falseAudio = o.AddComponent<AudioSource>();
    }
}
