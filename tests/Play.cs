using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the example's scenes as the start program does, and reads what they show.</summary>
static class Play
{
    static StringWriter log;

    public static void Menu()
    {
        log = new StringWriter();
        Console.SetOut(log);
        Program.Start();
        Runtime.Frame();
    }

    // Opens a level from the menu, without the fade, and runs its first frame.
    public static void Level(int scene = 2)
    {
        Menu();
        SceneManager.LoadScene(scene);
        Runtime.Frames(2);
    }

    public static void Do(params string[] commands)
    {
        foreach (var command in commands) Program.Run(command);
    }

    public static void Launch() => Do("down 400 300", "up");

    // Drops a pillow 3 units right of and below the teddy, off its flight, and lifts the finger.
    public static Platform DropAside()
    {
        Do("down 580 120", "up");
        return LevelController.Instance.pillow.GetComponent<Platform>();
    }

    public static void Until(Func<bool> done, int frames = 400)
    {
        for (int i = 0; i < frames && !done(); i++) Runtime.Frame();
        Assert.True(done());
    }

    public static int Heard(string sound) => log.ToString().Split('\n').Count(line => line.Trim() == "Sound: " + sound);
    public static string Log => log.ToString();

    public static T One<T>(string name = null) where T : Component
        => Object.FindObjectsOfType<T>().FirstOrDefault(c => name == null || c.name == name);

    public static Character Teddy => LevelController.Instance.character;
    public static Rigidbody2D Body => Teddy.GetComponent<Rigidbody2D>();
    public static UiController Ui => UiController.getInstance();
    public static int Scene => SceneManager.GetActiveScene().buildIndex;
}
