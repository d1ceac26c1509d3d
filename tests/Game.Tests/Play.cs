using System;
using System.IO;
using System.Linq;
using FyberPlugin;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

// The engine is one static world: the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Boots the game through the example's scenes and drives it with the host's calls.
public static class Play
{
    /// <summary>
    /// The data folder of the last boot; pass it to Boot to restart on the same save.
    /// </summary>
    public static string Data { get; private set; }

    static string made;

    /// <summary>
    /// A fixed seed keeps Random, and so bursts and enemies, the same on every run.
    /// </summary>
    public static void Boot(bool _debug = false, bool _android = false, string _data = null, bool _test = false, int _seed = 1)
    {
        // Reset comes first; the settings below would otherwise be lost.
        Engine.Reset();
        Fyber.AdsAvailableForTesting = true;
        UnityPurchasing.PayForTesting(false, null);
        Engine.Platform = _android ? RuntimePlatform.Android : RuntimePlatform.WindowsPlayer;
        if (_data == null)
        {
            // A fresh data folder; the one the previous fresh boot made goes.
            if (made != null && Directory.Exists(made))
            {
                Directory.Delete(made, true);
            }
            made = _data = Directory.CreateTempSubdirectory("switchme").FullName;
        }
        Data = _data;
        Engine.DataPath = Data;
        UnityEngine.Random.InitState(_seed);
        Scenes.Register(_debug, _test);
        SceneManager.LoadScene(0);
        // Ten frames are enough for the boot scene to load the menu and the arcade.
        Engine.Frames(10);
    }

    public static void Frames(int _count)
    {
        Engine.Frames(_count);
    }

    public static void Seconds(float _seconds)
    {
        // 30 frames a second, truncated: 0.5 s gives 15 frames, 0.01 s none.
        Engine.Frames((int)(_seconds * 30));
    }

    // A click that the event system must accept, then a frame to see it.
    public static void Click(string _name, int _index = 0)
    {
        Assert.True(Engine.Click(_name, _index), "refused: " + _name);
        Engine.Frames(1);
    }

    public static bool TryClick(string _name, int _index = 0)
    {
        bool accepted = Engine.Click(_name, _index);
        Engine.Frames(1);
        return accepted;
    }

    // The visible text of that object, or null when none shows.
    public static string Text(string _name)
    {
        // The first visible text of that name wins when several share it.
        return Engine.VisibleTexts().Where(t => t.Key == _name).Select(t => t.Value).FirstOrDefault();
    }

    public static bool Shows(string _name)
    {
        GameObject go = GameObject.Find(_name);
        return go != null && go.activeInHierarchy;
    }

    // Runs frames until the condition holds; fails after the given seconds.
    public static void Until(Func<bool> _condition, float _seconds, string _what)
    {
        // Checks before each frame, so a condition already true costs no frame; 5 s allows up to
        // 150 frames, then one last check.
        for (int i = 0; i < _seconds * 30; i++)
        {
            if (_condition())
            {
                return;
            }
            Engine.Frames(1);
        }
        Assert.True(_condition(), "never: " + _what);
    }

    // Starts a run from the menu and waits for the PLAY state.
    public static void StartRun()
    {
        Click("Play");
        Until(() => GameController.Instance.isGameStateAs(GameController.GameStates.PLAY), 5, "PLAY");
    }

    public static void NoExceptions()
    {
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
