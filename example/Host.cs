/*
 * Drives the game from text commands. Start registers the scenes, loads one and steps a frame. Run
 * splits a command line into words, where quotes keep spaces together, then applies the matching
 * input or scene change and steps one more frame so the game reacts before anything is read. Time
 * advances only through Frames, which steps the engine by the fixed FrameTime; Wait turns seconds
 * into whole frames. Click calls game code directly by reflection, and Screen builds a text
 * picture of the active scene for printing after each command.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part for the example: runs the frame loop, turns typed commands into input,
/// and prints what the screen shows.
/// </summary>
public static class Host
{
    /// <summary>
    /// Fixed step in seconds, so one second is 50 frames; Wait and the button hold are counted in
    /// these steps.
    /// </summary>
    public const float FrameTime = 0.02f;

    /// <summary>Registers the scenes and loads the first one.</summary>
    public static void Start(string scene)
    {
        Scenes.Register();
        Engine.LoadNow(scene);
        // Steps once after loading so the first Screen is read after a frame of the new scene.
        Frames(1);
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Step(FrameTime);
    }

    /// <summary>
    /// Rounds up, so 1 s gives 50 frames and 0.01 s still gives one frame; zero or a negative time
    /// gives no frames, and the loop in Frames does nothing.
    /// </summary>
    public static void Wait(float seconds) => Frames(Mathf.CeilToInt(seconds / FrameTime));

    /// <summary>Runs one command line; see the README for the commands.</summary>
    public static void Run(string line)
    {
        string[] words = Words(line);
        if (words.Length == 0) return;
        // Parses the word at index i as a number using the invariant culture, so a decimal point
        // is '.' whatever the machine's locale. A missing word or a non-number throws, and nothing
        // here catches it.
        float F(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        switch (words[0])
        {
            case "key":
                // Everything after "key" is joined back with single spaces, so a key name made of
                // several words needs no quotes.
                Input.Press(Input.KeyFromName(string.Join(" ", words.Skip(1))));
                break;
            case "button":
                // The pad is read 0.1 s after the frame that follows the last read, every 7 frames, so
                // a button held that long is read once
                Input.PressButton(words[1]);
                Wait(0.14f);
                Input.ReleaseButton(words[1]);
                break;
            case "click":
                Click(words[1]);
                break;
            case "mouse":
                // Any third word other than "up" passes held as true, so "mouse 10 20 down"
                // presses and "mouse 10 20 up" releases at that point.
                Input.SetMouse(0, new Vector3(F(1), F(2), 0), words[3] != "up");
                break;
            case "touch":
                // The phase name is matched case-insensitively, so "began" and "Began" both parse;
                // an unknown name throws.
                var phase = (TouchPhase)Enum.Parse(typeof(TouchPhase), words[3], true);
                // The delta is measured from the previous first touch, which stays in the array
                // after each command, even after "ended". A touch at (100,100) followed by one at
                // (120,100) gives a delta of (20,0); with no earlier touch the delta is zero.
                var last = Input.touches.Length > 0 ? Input.touches[0].position : new Vector2(F(1), F(2));
                Input.touches = new[] { new Touch { position = new Vector2(F(1), F(2)), deltaPosition = new Vector2(F(1), F(2)) - last, phase = phase } };
                // The mouse position follows the touch so code that reads the pointer sees the
                // same point.
                Input.mousePosition = new Vector3(F(1), F(2), 0);
                break;
            case "axis":
                Input.SetAxis(words[1], F(2));
                break;
            case "wait":
                Wait(F(1));
                // Returns without the extra frame because the wait has already stepped.
                return;
            case "scene":
                Engine.LoadNow(words[1]);
                break;
            default:
                Console.Error.WriteLine("Unknown command: " + line);
                // An unknown command steps no frame, so the game is left as it was.
                return;
        }
        Frames(1);
    }

    /// <summary>Calls a public method on the first component of the scene with that type, as a UI button does.</summary>
    public static void Click(string target)
    {
        // The target is "Type.Method"; text after a second dot is ignored, and a target with no
        // dot throws on parts[1].
        string[] parts = target.Split('.');
        // Searches only active objects; the first component whose short type name matches wins, in
        // the order AllObjects gives, and namespaces are not compared.
        MonoBehaviour component = Engine.AllObjects().Where(g => g.activeInHierarchy)
            .SelectMany(g => g.GetComponents<MonoBehaviour>()).FirstOrDefault(c => c.GetType().Name == parts[0]);
        // Finds only a public method with no parameters; when no component matches, the
        // null-conditional leaves method null, which leads to the error line.
        MethodInfo method = component?.GetType().GetMethod(parts[1], Type.EmptyTypes);
        if (method == null) Console.Error.WriteLine("Nothing to click: " + target);
        else method.Invoke(component, null);
    }

    /// <summary>
    /// Splits on spaces outside double quotes. Quote characters are dropped and only toggle the
    /// mode, so click "a b" gives [click, a b]. Runs of spaces yield no empty words, and an
    /// unclosed quote runs to the end of the line.
    /// </summary>
    static string[] Words(string line)
    {
        var words = new List<string>();
        var current = new StringBuilder();
        bool quoted = false;
        foreach (char c in line.Trim())
        {
            if (c == '"') quoted = !quoted;
            else if (c == ' ' && !quoted) { if (current.Length > 0) words.Add(current.ToString()); current.Clear(); }
            else current.Append(c);
        }
        if (current.Length > 0) words.Add(current.ToString());
        return words.ToArray();
    }

    /// <summary>What the screen shows: scene, camera, UI texts, GUI labels, the slider and the train.</summary>
    public static string Screen()
    {
        var text = new StringBuilder();
        var scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        // When no camera is tagged main, falls back to the first enabled Camera on an active
        // object, so a scene with a switched camera still reports one.
        Camera camera = Camera.main ?? Engine.AllObjects().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
        text.AppendLine("scene: " + scene + "   camera: " + (camera ? camera.name : "none"));
        // Keeps Text components that are enabled, non-empty and on active objects, and skips those
        // whose nearest parent Canvas is disabled; each is written as name=text.
        var texts = Engine.AllObjects().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Text>())
            .Where(t => t != null && t.enabled && t.text != "" && (t.GetComponentInParent<Canvas>() == null || t.GetComponentInParent<Canvas>().enabled))
            .Select(t => t.name + "=" + t.text).ToList();
        if (texts.Count > 0) text.AppendLine("texts: " + string.Join(" | ", texts));
        if (GUI.labels.Count > 0) text.AppendLine("labels: " + string.Join(" | ", GUI.labels));
        Slider slider = UnityEngine.Object.FindObjectOfType<Slider>();
        // F1 in the invariant culture prints one decimal with a '.' point, so 12.34 becomes 12.3.
        if (slider) text.AppendLine("slider: " + slider.value.ToString("F1", CultureInfo.InvariantCulture));
        // The player train is the first TrainController not flagged as the opposite train; the
        // opposite train is left out of the picture.
        TrainController train = UnityEngine.Object.FindObjectsOfType<TrainController>().FirstOrDefault(t => !t.IsOppositeTrain);
        if (train)
            text.AppendLine(string.Format(CultureInfo.InvariantCulture, "train: engine {0} cars {1} speed {2:F1} distance {3:F1} spline {4}",
                train.SelectedEngine, train.CarIndex, train.SplineCurvy.Speed, train.SplineCurvy.Distance, train.SplineCurvy.Spline ? train.SplineCurvy.Spline.name : "none"));
        return text.ToString();
    }
}
