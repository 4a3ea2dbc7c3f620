/*
 * Tests the level and part controllers through Program's Load, Step and Press against the stub
 * engine. Play seeds the saved level index and number, loads the Track scene and runs one frame at
 * x 0 so that Awake and Start have run. Each test then reads Program's static fields and the shown
 * level.
 */
using UnityEngine;
using Unity.VisualScripting;
using Xunit;
using static JALVAVEL.Program;

namespace JALVAVEL.Tests;

// The engine is static, so one class runs these in turn.
public class SceneTests
{
    /// <summary>
    /// Gives the name of the first active Level-tagged object, or null when none is active.
    /// </summary>
    private static string Shown => GameObject.FindWithTag("Level")?.name;

    private static LevelController Play(int index = 0, string order = null, string partOrder = null)
    {
        PlayerPrefs.SetInt("Track_level", index);
        // The saved number is kept one above the index, so Play(7) saves index 7 and number 8.
        PlayerPrefs.SetInt("Track_level_num", index + 1);
        Load(order, partOrder);
        Step(0);
        return levelController;
    }

    [Fact]
    public void LevelStart()
    {
        Assert.Same(Play(), Variables.ActiveScene.Get<LevelController>("levelController"));
        Assert.All(levelController.levels, level => Assert.False(level.gameObject.activeSelf));
        Assert.Equal("Level 1", Shown);
        // With three levels, the shown level must match whatever index the controller settles on
        // from a saved 7.
        Assert.Equal("Level " + (Play(7).levelIndex + 1), Shown);

        var error = new System.IO.StringWriter();
        // The error stream stays redirected, so later tests also write into this writer.
        System.Console.SetError(error);
        Load(null, null);
        // Emptying the levels before the first frame checks that no level is shown and an error is
        // written.
        levelController.levels = new Transform[0];
        Step(0);
        Assert.Null(Shown);
        Assert.NotEmpty(error.ToString());
    }

    [Fact]
    public void LevelComplete()
    {
        var controller = Play();
        Assert.True(controller.LevelComplete() && controller.LevelComplete());
        Assert.False(controller.LevelComplete());
        // Starting from index 0 and number 1, the two completions reach index 2 and number 3, and
        // the saved number follows.
        Assert.Equal((2, 3, 3), (controller.levelIndex, controller.levelNumber, PlayerPrefs.GetInt("Track_level_num", 0)));

        foreach (var order in new[] { "Random", "SequentialThenRandom" })
        {
            controller = Play(0, order);
            for (int number = 2; number < 20; number++)
            {
                int last = controller.levelIndex;
                Assert.True(controller.LevelComplete());
                Assert.NotEqual(last, controller.levelIndex);
                // The sequential start must visit indexes 1 and 2 before any random pick.
                if (order != "Random" && number <= 3)
                    Assert.Equal(number - 1, controller.levelIndex);
            }
        }
    }

    [Fact]
    public void NextLevelAndRestart()
    {
        Play();
        Press();
        Assert.Equal((2, "Level 2"), (levelController.levelNumber, Shown));
        Play(2);
        Press();
        // From saved index 2, a press shows Level 1 again, with number 1.
        Assert.Equal((1, "Level 1"), (levelController.levelNumber, Shown));
    }

    [Fact]
    public void PartSpawning()
    {
        Play();
        Step(15);
        Assert.Equal(2, partsController.transform.childCount);

        Play(0, null, "SequentialThenRandom");
        Step(15);
        float attach = 0;
        foreach (Transform part in partsController.transform)
        {
            // Each part must start where the previous one ended, starting from 0 and going on
            // until an end point reaches 45.
            Assert.True(attach < 45);
            Assert.Equal(attach, part.Find("Start Point").position.x);
            attach = part.Find("End Point").position.x;
        }
        Assert.True(attach >= 45);
    }

    [Fact]
    public void PartRemoval()
    {
        Play();
        var parts = partsController.transform;
        var second = parts.GetChild(1);
        Step(40);
        Assert.NotSame(second, parts.GetChild(0));
        // By x 100 the first part is removed, so the original second part moves to index 0.
        Step(100);
        Assert.Same(second, parts.GetChild(0));
    }
}
