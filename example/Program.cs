/*
 * Drives the level and part controllers without an engine. Load registers and loads a Track scene
 * holding a player, a level controller with three tagged levels and a parts controller given two
 * prefab parts. Step moves the player and runs one frame, and Press reports the shown level, then
 * advances or restarts. The static fields hold the objects of the latest load, which the tests
 * read.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Unity.VisualScripting;

namespace JALVAVEL;

// Plays the engine's part: builds the scene, runs frames and presses the level buttons.
public static class Program
{
    public static GameObject player;
    public static LevelController levelController;
    public static PartsController partsController;

    public static void Main(string[] args)
    {
        // ElementAtOrDefault gives null for a missing argument, so running with no arguments
        // leaves both orders at their defaults.
        Load(args.ElementAtOrDefault(0), args.ElementAtOrDefault(1));
        for (int frame = 1; frame <= 80; frame++)
        {
            Step(frame);
            // Every tenth frame prints each part's name and world x, in child order.
            if (frame % 10 == 0)
                Console.WriteLine($"player {frame}: " + string.Join(", ", from Transform part in partsController.transform select $"{part.gameObject.name} {part.position.x}"));
        }
        for (int press = 0; press < 5; press++)
            Press();
    }

    public static void Step(float x)
    {
        // The player sits at the root, so its local x is its world x; Main passes the frame
        // number, moving it one unit per frame.
        player.transform.localPosition.x = x;
        SceneManager.RunFrame();
    }

    public static void Press()
    {
        // Get throws KeyNotFoundException unless an earlier frame stored the controller under this
        // name.
        var controller = Variables.ActiveScene.Get<LevelController>("levelController");
        // The shown level is the first active Level-tagged object in hierarchy order; if none is
        // active, .name throws.
        Console.WriteLine($"level {controller.levelNumber}, index {controller.levelIndex}: {GameObject.FindWithTag("Level").name}");
        if (controller.LevelComplete())
            controller.LoadNextLevel();
        else
            controller.RestartGame();
        // This frame runs Awake and Start for new behaviours and drops objects destroyed by the
        // call.
        SceneManager.RunFrame();
    }

    public static void Load(string levelOrder, string partOrder)
    {
        // The parts are prefabs: made before the scene loads, they stay out of it.
        var parts = new[] { Part(10), Part(20) };
        // The builder runs inside LoadScene after the root is cleared, so each Load replaces the
        // player and both controllers.
        SceneManager.scenes["Track"] = () =>
        {
            player = new GameObject("Player") { tag = "Player" };
            levelController = new GameObject("Levels").AddComponent<LevelController>();
            // A null or unknown name makes TryParse fail and set order to the enum's default
            // value.
            Enum.TryParse(levelOrder, out levelController.order);
            // Three children named "Level 1" to "Level 3", tagged Level, all at x 0.
            levelController.levels = new[] { 1, 2, 3 }.Select(i => Child(levelController.transform, "Level " + i, tag: "Level")).ToArray();
            partsController = new GameObject("Parts").AddComponent<PartsController>();
            Enum.TryParse(partOrder, out partsController.order);
            partsController.parts = parts;
        };
        SceneManager.LoadScene("Track");
    }

    private static Transform Part(float length)
    {
        // Part(10) gets its Start Point at -5 and its End Point at 5, so the points are length
        // apart around the origin.
        var part = Child(null, "Part " + length);
        Child(part, "Start Point", -length / 2);
        Child(part, "End Point", length / 2);
        return part;
    }

    private static Transform Child(Transform parent, string name, float x = 0, string tag = null)
    {
        // A null parent puts the child at the root, and the tag defaults to null.
        var child = new GameObject(name) { tag = tag }.transform;
        child.SetParent(parent);
        child.localPosition.x = x;
        return child;
    }
}
