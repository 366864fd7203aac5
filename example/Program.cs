/*
 * The start: does the engine's part around the game's scripts. It loads the main menu, lets the
 * rate-my-app plugin ask for its dialog as it does at launch, then reads one command a line until
 * input ends or the game quits, runs it and prints the screen.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;

// One frame lasts 1/30 s, the same length Engine.Run uses, so a single-frame step and one frame of
// "wait" advance the clocks equally.
const float FrameTime = 1f / 30;
const string Usage = "commands: wait S, click NAME, tap N, slide NAME V, key escape, resize W H";

// With the invariant culture, float.TryParse reads "0.5" with a dot, and the printed numbers use a
// dot, whatever the machine's locale.
CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
Scenes.Register ();
// LoadScene only marks scene 0 as pending. The frame that follows builds it and wakes its
// behaviours, so the RateMyAppAdvanced component exists before the plugin is asked.
SceneManager.LoadScene (0);
Engine.Frame (FrameTime);
NPBinding.Utility.RateMyApp.AskForReview ();
Console.WriteLine (Usage);
PrintScreen ();

string line;
// HasQuit is tested before reading, so no further line is read once Application.Quit has run. End
// of input (null) also ends the loop.
while (!Engine.HasQuit && (line = Console.ReadLine ()) != null) {
    var words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
    // The number is the last word, or -1 when there is only one word or it doesn't parse. Every
    // ">= 0" guard in Run rejects -1, so "wait x" falls to the default message.
    var number = words.Length > 1 && float.TryParse (words[^1], out var value) ? value : -1;
    var reply = words.Length == 0 ? Usage : Run (words, number);
    // A null reply means the command ran. The screen prints unless that command quit the game.
    if (reply != null)
        Console.WriteLine (reply);
    else if (!Engine.HasQuit)
        PrintScreen ();
}

// Runs one command and, but for wait, one frame after it; a message if it can't.
static string Run (string[] words, float number) {
    switch (words[0]) {
        // Wait runs its own frames: "wait 1" runs 30 frames of 1/30 s, "wait 0" runs none, and no
        // extra frame follows.
        case "wait" when words.Length == 2 && number >= 0:
            Engine.Run (number);
            return null;
        case "click" when words.Length == 2:
            if (!Engine.Click (words[1]))
                return "no button " + words[1] + " is showing";
            break;
        // Number % 1 == 0 rejects "tap 1.5". N indexes the same list, in the same order, that
        // PrintScreen numbers the chips by.
        case "tap" when words.Length == 2 && number >= 0 && number < Chips ().Count && number % 1 == 0:
            // Engine.PointerDown may hand the tap to a showing raycast image instead of the chip.
            Engine.PointerDown (Chips ()[(int) number].gameObject);
            break;
        case "slide" when words.Length == 3 && number >= 0:
            // This takes the first showing object with that name. If that object has no Slider,
            // the result is null and the command reports it.
            var slider = Engine.Objects.FirstOrDefault (o => o.name == words[1] && o.activeInHierarchy)?.GetComponent<Slider> ();
            if (slider == null)
                return "no slider " + words[1] + " is showing";
            slider.value = number;
            break;
        case "key" when words.Length == 2 && words[1] == "escape":
            Engine.PressKey (KeyCode.Escape);
            break;
        // Width comes from the second word and height from the last. The cast truncates, so
        // "resize 720 1280.9" gives 720x1280.
        case "resize" when words.Length == 3 && int.TryParse (words[1], out var width) && width > 0 && number >= 1:
            Screen.width = width;
            Screen.height = (int) number;
            break;
        default:
            return "not understood: " + string.Join (" ", words) + " (" + Usage + ")";
    }
    // One frame after each command lets its effects, such as a scene load requested by a click,
    // take place before the screen prints.
    Engine.Frame (FrameTime);
    return null;
}

// The chips in the order the game made them.
static List<Chip> Chips () {
    // Engine.Objects holds objects in creation order because each GameObject adds itself when
    // constructed, so chip indices follow the order the chips were made.
    return Engine.Objects.Where (o => o.activeInHierarchy).Select (o => o.GetComponent<Chip> ()).Where (c => c != null).ToList ();
}

// One line for each showing object that shows something.
static void PrintScreen () {
    Console.WriteLine ("--- screen (game " + (MainController.IsGamePaused ? "paused" : "running") + ")");
    foreach (var o in Engine.Objects.Where (o => o.activeInHierarchy)) {
        var parts = new List<string> ();
        var name = o.name;
        if (o.GetComponent<Text> () is Text text)
            parts.Add ("\"" + text.text + "\"");
        if (o.GetComponent<Image> () is Image image)
            parts.Add (string.Format ("image fill {0:0.000} color {1:0.00} {2:0.00} {3:0.00} alpha {4:0.00}",
                image.fillAmount, image.color.r, image.color.g, image.color.b, image.color.a));
        if (o.GetComponent<Slider> () is Slider slider)
            parts.Add ("slider " + slider.value.ToString ("0.00"));
        if (o.GetComponent<CanvasGroup> () is CanvasGroup group)
            parts.Add ("group alpha " + group.alpha.ToString ("0.00"));
        if (o.GetComponent<Button> () != null)
            parts.Add ("[button]");
        if (o.GetComponent<AudioSource> () is AudioSource source)
            parts.Add ("volume " + source.volume.ToString ("0.00"));
        if (o.GetComponent<AspectRatioFitter> () != null)
            parts.Add ("scale " + o.transform.localScale.x.ToString ("0.00"));
        if (o.GetComponent<Chip> () is Chip chip) {
            // The chip is named by its index, the same number "tap N" takes.
            name = "Chip " + Chips ().IndexOf (chip);
            // Face is the texture on the chip's own renderer. Back is the texture on the first
            // object parented to the chip. Height is measured from the chip's StartPosition.
            parts.Add (string.Format ("{0}, face {1}, back {2}, height {3:0.00}, turned {4:0}", chip.CurrentState,
                o.GetComponent<MeshRenderer> ().material.mainTexture?.name ?? "-",
                Engine.Objects.First (c => c.transform.parent == o.transform).GetComponent<MeshRenderer> ().material.mainTexture?.name ?? "-",
                o.transform.position.y - chip.StartPosition.y, o.transform.rotation.eulerAngles.x));
        }
        // Showing objects with none of these components print nothing.
        if (parts.Count > 0)
            Console.WriteLine (name + ": " + string.Join (", ", parts));
    }
}
