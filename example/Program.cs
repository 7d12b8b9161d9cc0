// Plays the engine's part: loads the first scene, then runs one command a line from standard
// input and prints, after each, the state that the command changed.
using System;
using System.Collections.Generic;
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// The state printed last, by key. Show prints only the entries that are new or changed against
    /// it, so the first call prints everything. Keys that disappear are never reported.
    /// </summary>
    static Dictionary<string, string> shown = new Dictionary<string, string>();

    public static void Main()
    {
        // Makes the ToString calls for slider values, mass and drag print with a dot as the
        // decimal mark on any machine.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        bool quit = false;
        // Application.Quit raises this event, and the flag stops the loop before it reads another
        // line.
        Application.quitting += () => quit = true;
        // Install must come first, because it hooks the scene builder to sceneLoaded. LoadScene
        // only records index 0; the Frame below builds that scene and calls Start.
        Scenes.Install();
        SceneManager.LoadScene(0);
        Engine.Frame();
        Show();
        // Show runs as the loop step, after every command, unknown ones included.
        for (string line; !quit && (line = Console.ReadLine()) != null; Show())
        {
            Console.WriteLine("> " + line);
            // An object name missing from the current scene is reported here, such as 'enter' on
            // the menu, which has no Ball. Other exceptions, such as a word that is not a number,
            // end the program.
            try { Run(line); }
            catch (KeyNotFoundException) { Console.WriteLine("  not in this scene"); }
        }
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    static void Frames(float seconds, Action each = null)
    {
        // Rounds seconds / deltaTime to whole frames: 1 second at 0.02 gives 50 frames. Zero or a
        // negative time runs none.
        for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++)
        {
            // Runs before each frame because Input.EndFrame clears the mouse movement after every
            // frame.
            each?.Invoke();
            Engine.Frame();
        }
    }

    // The ball's contact with a named object, as the physics engine would report it.
    static void Touch(string message, string name)
    {
        GameObject ball = Scenes.Named["Ball"], other = Scenes.Named[name];
        // Both sides get the message, the named object first, and each receives the other's
        // collider.
        other.SendMessage(message, ball.GetComponent<Collider>());
        ball.SendMessage(message, other.GetComponent<Collider>());
    }

    public static void Run(string line)
    {
        var words = line.Split(' ');
        string word = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "click": Scenes.Named[word].GetComponent<Button>().onClick.Invoke(); break;
            case "type":
                var field = Scenes.Named["NameField"].GetComponent<TMP_InputField>();
                // Takes everything after 'type' with the ends trimmed, so inner spaces stay.
                // Setting text fires nothing, so onEndEdit is raised by hand, as a finished edit
                // would raise it.
                field.text = line.Substring(4).Trim();
                field.onEndEdit.Invoke(field.text);
                break;
            case "slide": Scenes.Named["DifficultySlider"].GetComponent<Slider>().value = Number(word); break;
            case "hold":
                // The key is held for words[2] seconds of frames but counts as pressed only in the
                // first of them, since EndFrame clears the pressed set.
                Input.PressKey(word);
                Frames(Number(words[2]));
                Input.ReleaseKey(word);
                break;
            case "press":
                Input.PressKey(word);
                // Runs one frame with the key down; the frame at the end of Run sees it released.
                Engine.Frame();
                Input.ReleaseKey(word);
                break;
            case "mouse": Frames(Number(words[3]), () => Input.MoveMouse(Number(word), Number(words[2]))); break;
            case "wait": Frames(Number(word)); break;
            case "enter": Touch("OnTriggerEnter", word); break;
            case "leave": Touch("OnTriggerExit", word); break;
            case "hit":
                // As reported to the bumper: the normal points from the ball into it.
                GameObject ball = Scenes.Named["Ball"], other = Scenes.Named[word];
                // Only the named object gets the collision, and the ball's velocity serves as the
                // relative velocity.
                other.SendMessage("OnCollisionEnter", new Collision
                {
                    gameObject = ball,
                    contacts = new[] { new ContactPoint { normal = (other.transform.position - ball.transform.position).normalized } },
                    relativeVelocity = ball.GetComponent<Rigidbody>().velocity,
                });
                break;
            case "progress": Scenes.Named["Loading"].SendMessage("UpdateLoadingProgress", Number(word)); break;
            // Returns before the closing frame, so an unknown command runs no frame at all.
            default: Console.WriteLine("  unknown command"); return;
        }
        // A scene asked for in this command loads here.
        Engine.Frame();
    }

    static string Describe(GameObject o)
    {
        var parts = new List<string>();
        // The loading panel always reports shown or hidden, so both changes print. Other objects
        // report only when hidden, and Show leaves out an empty description.
        if (o.name == "LoadingPanel") parts.Add(o.activeSelf ? "shown" : "hidden");
        else if (!o.activeSelf) parts.Add("hidden");
        if (o.GetComponent<TMP_Text>() is TMP_Text text) parts.Add($"\"{text.text.Replace("\n", "\\n")}\"");
        if (o.GetComponent<TMP_InputField>() is TMP_InputField field) parts.Add($"\"{field.text}\"");
        if (o.GetComponent<Slider>() is Slider slider) parts.Add(slider.value.ToString());
        if (o.GetComponent<Image>() is Image image) parts.Add(image.sprite?.name ?? "none");
        if (o.GetComponent<Rigidbody>() is Rigidbody body)
            parts.Add($"position {o.transform.position} velocity {body.velocity} mass {body.mass} drag {body.drag}");
        if (o.GetComponent<CameraFollowController>() != null) parts.Add($"position {o.transform.position} rotation {o.transform.rotation}");
        if (o.GetComponent<GroundTiltController>() != null) parts.Add($"rotation {o.transform.rotation}");
        return string.Join(" ", parts);
    }

    static void Show()
    {
        var scene = SceneManager.GetActiveScene();
        var state = new Dictionary<string, string>
        {
            ["scene"] = $"{scene.name} ({scene.buildIndex})",
            ["lives"] = GameController.playerLives.ToString(),
            ["name"] = GameController.playerName,
            ["difficulty"] = GameController.gameDifficulty.ToString(),
        };
        foreach (var (name, o) in Scenes.Named)
            if (Describe(o) is string description && description != "") state[name] = description;
        foreach (var (key, value) in state)
            if (!shown.TryGetValue(key, out var old) || old != value) Console.WriteLine($"  {key}: {value}");
        shown = state;
    }
}
