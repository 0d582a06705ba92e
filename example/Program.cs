/*
 * Drives the game from standard input: Start resets Runtime, registers the scene builders and
 * opens scene 0, then Main passes each line to Run until input ends. Run moves or releases the
 * pointer and steps a frame, steps several frames, fires a named button through the presses table,
 * or prints the one-line state that Show gathers from the active scene.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The example host: does the engine's part. It opens scene 0 and runs frames from the commands typed
/// on standard input, one a line; end of input ends the program.
/// </summary>
public static class Program
{
    // What each scene's button or event calls.
    static readonly Dictionary<string, Action<int>> presses = new Dictionary<string, Action<int>>
    {
        ["play"] = n => SceneSwticher.GetInstance().SwitchScene(2, true),
        ["pause"] = n => GameController.getGameController().pauseGame(),
        ["resume"] = n => GameController.getGameController().ForceResume(),
        ["menu"] = n => GameController.quitToMain(),
        ["stepback"] = n => LevelController.Instance.stepBack(n),
        ["phase"] = n => PhaseController.m_instance.switchPhase(n),
        ["next"] = n => Object.FindObjectsOfType<LevelEndScreenController>()[0].LoadNextLevel(),
        ["restart"] = n => Object.FindObjectsOfType<LevelEndScreenController>()[0].restartLevel(),
        ["tutorial"] = n => Object.FindObjectsOfType<Tutorial>()[0].SendMessage("ActivateIncreaseSlide"),
    };

    public static void Main()
    {
        Start();
        string line;
        while ((line = Console.ReadLine()) != null) Run(line);
        Runtime.Quit();
    }

    public static void Start()
    {
        Runtime.Reset();
        Scenes.Register();
        Runtime.Open(0);
    }

    public static void Run(string line)
    {
        // Splitting on null with RemoveEmptyEntries breaks on any whitespace and drops runs of it,
        // so a blank line gives no words and falls to case null.
        var words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        // Parses word i with the invariant culture, so 2.5 reads the same in any locale; a missing
        // word throws IndexOutOfRangeException and a non-number throws FormatException.
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        switch (words.FirstOrDefault())
        {
            case null: break;
            case "down":
            // down and move both put the pointer at x y with the button held, so move 3 4 drags to
            // (3, 4); then one frame runs.
            case "move": Input.SetMouse(new Vector2(Number(1), Number(2)), true); Runtime.Frame(); break;
            case "up": Input.SetMouse(Input.mousePosition, false); Runtime.Frame(); break;
            // The count is truncated, so wait 2.7 runs two frames.
            case "wait": Runtime.Frames((int)Number(1)); break;
            case "press": Press(words[1], words.Length > 2 ? (int)Number(2) : 1); break;
            case "show": Console.WriteLine(Show()); break;
            default: Console.WriteLine("unknown command: " + line); break;
        }
    }

    // A click: for that frame the pointer is over the button and selects it.
    static void Press(string name, int value)
    {
        // The button object and its presses entry are looked up by the same name, so a scene
        // button with no table entry is reported as missing.
        var button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name);
        if (button == null || !presses.ContainsKey(name)) { Console.WriteLine($"no '{name}' in this scene"); return; }
        if (!button.interactable) { Console.WriteLine($"'{name}' is disabled"); return; }
        var events = EventSystem.current;
        // Only the level scenes build an EventSystem; on the menu and end screen the action still
        // runs, but without a pointer target.
        if (events) events.SetPointer(button.gameObject);
        presses[name](value);
        Runtime.Frame();
        // The pointer is cleared only after the frame, so anything asking the EventSystem during
        // that frame sees the button under the pointer and selected.
        if (events) events.SetPointer(null);
    }

    public static string Show()
    {
        var scene = SceneManager.GetActiveScene();
        var parts = new List<string> { $"scene {scene.buildIndex} {scene.name}" };
        var level = Object.FindObjectsOfType<LevelController>().FirstOrDefault();
        if (level != null)
        {
            var body = level.character.GetComponent<Rigidbody2D>();
            var ui = UiController.getInstance();
            parts.Add($"phase {PhaseController.m_instance.currentPhase}");
            parts.Add($"character at {body.position} velocity {body.velocity} {(body.simulated ? "moving" : "still")}");
            parts.Add(GameController.getGameController().isPaused ? "paused" : "running");
            parts.Add($"'{ui.pillowText.text}' '{ui.friendText.text}'");
            parts.Add($"pillows in play {Object.FindObjectsOfType<Platform>().Length}");
        }
        var end = Object.FindObjectsOfType<LevelEndScreenController>().FirstOrDefault();
        if (end != null) parts.Add($"end screen: pillows {end.pillows.text} friends {end.friends.text}");
        // Scene indexes from 2 up are levels; getAchievement returns a fresh zero record for a
        // level never stored, so an unplayed level shows pillows 0 friends 0.
        for (int i = 2; i < SceneManager.sceneCountInBuildSettings; i++)
        {
            var achievement = UserData.GetInstance().getAchievement(i);
            parts.Add($"level {i}: pillows {achievement.pillowUsed} friends {achievement.CollectedFriends}");
        }
        return string.Join(" | ", parts);
    }
}
