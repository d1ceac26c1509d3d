using System;
using System.IO;
using System.Linq;
using FyberPlugin;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using States = GameController.GameStates;

public class RunTests
{
    static PlayerController Player => Object.FindObjectOfType<PlayerController>();

    static ThingController[] Things => Object.FindObjectsOfType<ThingController>();

    /// <summary>
    /// Sum of the RGB differences; alpha is ignored.
    /// </summary>
    static bool Near(Color _a, Color _b) => Mathf.Abs(_a.r - _b.r) + Mathf.Abs(_a.g - _b.g) + Mathf.Abs(_a.b - _b.b) < 0.01f;

    static bool Is(States _state) => GameController.Instance.isGameStateAs(_state);

    // Interstitials shown so far, as the ads stand-in prints them.
    static int Ads(StringWriter _log) => _log.ToString().Split("[Fyber] showing INTERSTITIAL").Length - 1;

    // The finger goes where the player (finger + its offset) must be, kept on the screen.
    static void Touch(Vector3 _world)
    {
        Vector3 finger = _world - Player.positionOffset;
        // Only y is clamped to 0..1280. A world y of 6 with no offset would be 1408 pixels, held
        // at 1280.
        Engine.Touch(360 + finger.x * 128, Mathf.Clamp(640 + finger.y * 128, 0, 1280));
    }

    // Chases with the finger the nearest thing of that mode on screen until the condition holds.
    static void Chase(ThingController.Mode _mode, Func<bool> _done, float _seconds = 15)
    {
        Play.Until(() =>
        {
            // The target is picked again every frame, since things move and vanish.
            ThingController target = Things.Where(t => t.mode == _mode && t.transform.position.y < 5)
                .OrderBy(t => Vector3.Distance(t.transform.position, Player.transform.position)).FirstOrDefault();
            if (target != null && !_done())
            {
                Touch(target.transform.position);
            }
            // Checked again after the touch, so a hit this frame ends the wait.
            return _done();
        }, _seconds, "chasing " + _mode);
        // Released so the next step starts with no finger down.
        Engine.Release();
    }

    // Keeps the finger on that item until the condition holds.
    static void Catch(Component _item, Func<bool> _done)
    {
        Play.Until(() =>
        {
            // A destroyed item converts to false, so the finger stops following it once caught.
            if (_item && !_done())
            {
                Touch(_item.transform.position);
            }
            return _done();
        }, 10, "catching " + _item.name);
        Engine.Release();
    }

    // Meets an obstacle; the panels show two frames later.
    static void Die()
    {
        Chase(ThingController.Mode.OBSTACLE, () => !Is(States.PLAY));
        // Two frames for the continue panel to show.
        Play.Frames(2);
    }

    // Dies, says no to the ad and waits for the game finish to count.
    static void Finish()
    {
        Die();
        Play.Click("NoThanks");
        Play.Until(() => Is(States.DEFEAT), 3, "DEFEAT");
        // The finish panel counts its amounts up over this time.
        Play.Seconds(1.5f);
    }

    // The player follows the finger, things fall in lanes, a vulnerable thing met pays coins, an obstacle kills.
    [Fact]
    public void ARunFollowsTheFingerPaysForPreyAndStopsOnAnObstacle()
    {
        Play.Boot();
        Play.StartRun();

        // Finger at world (-1, -2); the player ends at (-1, -1), so the assertion holds only with
        // an offset of one unit up.
        Engine.Touch(360 - 128, 640 - 2 * 128);
        Play.Frames(5);
        Assert.True(Vector3.Distance(new Vector3(-1, -1, 0), Player.transform.position) < 0.001f);

        float[] lanes = AnchorsManager.instance.Anchors.Select(a => a.transform.position.x).ToArray();
        bool weaved = false;
        for (int i = 0; i < 120; i++)
        {
            Play.Frames(1);
            foreach (ThingController thing in Things)
            {
                float x = thing.transform.position.x;
                if (thing.movementType == ThingController.MovementType.LINEAL)
                {
                    // Lineal things stay exactly on a lane's x.
                    Assert.Contains(lanes, l => Mathf.Abs(l - x) < 0.001f);
                }
                else
                {
                    // Other things swing within their amplitude around an inner lane only, never
                    // the two edge lanes.
                    Assert.Contains(lanes.Skip(1).Take(lanes.Length - 2), l => Mathf.Abs(l - x) <= thing.amplitude + 0.001f);
                    // Proves some thing really left every lane by more than 0.1.
                    weaved |= lanes.All(l => Mathf.Abs(l - x) > 0.1f);
                }
            }
        }
        Assert.True(weaved);

        GameResourceManager resources = Object.FindObjectOfType<GameResourceManager>();
        Chase(ThingController.Mode.VULNERABLE, () => ThingManager.Instance.EnemiesDefeatedSingleMatch == 1);
        // The defeat and the coins arriving are separate moments, so wait for the coins.
        Play.Until(() => ArcadeGameMode.Instance.Coins == resources.numCoinsPerThing, 3, "coins picked up");
        Play.Frames(1);
        Assert.Equal(resources.numCoinsPerThing.ToString(), Play.Text("Score"));

        Chase(ThingController.Mode.OBSTACLE, () => !Is(States.PLAY));
        Play.Frames(2);
        Assert.True(Is(States.ASK_TO_CONTINUE));
        Assert.True(Play.Shows("ContinuePanel"));
        Assert.False(Play.Shows("GameUI"));
        Play.NoExceptions();
    }

    // The switcher met flips the layer: the things change mode, the background turns round and swaps its colours.
    [Fact]
    public void TheSwitcherFlipsTheLayer()
    {
        Play.Boot(_debug: true);
        Play.StartRun();
        Engine.PressGui("Invencible");
        Play.Until(() => Object.FindObjectOfType<SwitcherController>() != null, 20, "a switcher");
        SpriteRenderer[] stripes = BackgroundManager.Instance.GetComponentsInChildren<SpriteRenderer>();
        // Colours kept from before the flip to check that they swap.
        Color first = stripes[0].color, second = stripes[1].color;
        float y = stripes[0].transform.position.y;
        Play.Frames(1);
        // In the first layer the background scrolls down; after the flip it goes up.
        Assert.True(stripes[0].transform.position.y < y);
        Assert.True(GameController.Instance.isLayerAs(GameController.LayerModes.FIRST));

        SwitcherController switcher = Object.FindObjectOfType<SwitcherController>();
        Catch(switcher, () => GameController.Instance.isLayerAs(GameController.LayerModes.SECOND));
        // Modes recorded right after the catch, before the flip takes effect.
        var modes = Things.Where(t => t.transform.position.y < 6).ToDictionary(t => t, t => t.mode);
        y = stripes[0].transform.position.y;
        Play.Frames(2);
        Assert.True(stripes[0].transform.position.y > y);
        // The switcher caught is destroyed.
        Assert.False(switcher);
        // Only things still active count; a pooled one may come back with a fresh mode.
        var stay = modes.Where(p => p.Key.gameObject.activeInHierarchy).ToList();
        Assert.NotEmpty(stay);
        Assert.All(stay, p => Assert.NotEqual(p.Value, p.Key.mode));
        var heights = stay.ToDictionary(p => p.Key, p => p.Key.transform.position.y);
        Play.Seconds(2);
        // Guards the swap check from passing on two equal colours.
        Assert.False(Near(first, second));
        Assert.True(Near(second, stripes[0].color) && Near(first, stripes[1].color));

        //Flipped back, as the next switcher does: the things that saw both flips (not pooled and sent again) are as they were
        ArcadeGameMode.Instance.ChangeLayer();
        Play.Frames(2);
        // Still lower than at the first flip means the same trip, not a send from the pool.
        stay = stay.Where(p => p.Key.gameObject.activeInHierarchy && p.Key.transform.position.y < heights[p.Key]).ToList();
        Assert.NotEmpty(stay);
        Assert.All(stay, p => Assert.Equal(p.Value, p.Key.mode));
        Play.NoExceptions();
    }

    // A bubble met follows the player and shields it from one obstacle; a bomb met explodes and defeats the things around.
    [Fact]
    public void TheBubbleShieldsAndTheBombExplodes()
    {
        Play.Boot(_debug: true);
        Play.StartRun();
        Play.Until(() => Object.FindObjectOfType<BubbleController>() != null, 10, "a bubble");
        BubbleController bubble = Object.FindObjectOfType<BubbleController>();
        // A caught bubble is parented to the player.
        Catch(bubble, () => bubble.transform.parent == Player.transform);
        Assert.Equal(1, ItemManager.Instance.BubblesActivatedSingleRun);

        //The obstacle bursts the bubble: the player lives on and blinks while invincible
        bool blinked = false;
        Chase(ThingController.Mode.OBSTACLE, () => !bubble || !Is(States.PLAY));
        // Alpha is 0 only on some frames, so the blink is latched with |=.
        Play.Until(() => (blinked |= Player.mySpriteRenderer.color.a == 0) && !bubble, 3, "a blink, the bubble gone");
        Assert.True(Is(States.PLAY));

        //A bomb comes with many obstacles: the debug cheat keeps the player alive until then
        int defeated = -1;
        // Stays -1 until the event fires, so an explosion defeating none still reads 0.
        ThingManager.Instance.OnThingsDestroyedSingleBomb += _count => defeated = _count;
        Engine.PressGui("Invencible");
        Play.Until(() => Object.FindObjectOfType<BombController>() != null, 30, "a bomb");
        int before = ThingManager.Instance.EnemiesDefeatedSingleMatch;
        BombController bomb = Object.FindObjectOfType<BombController>();
        Catch(bomb, () => defeated >= 0);
        Assert.True(defeated > 0);
        // At least, since other things may be defeated in the same frames.
        Assert.True(ThingManager.Instance.EnemiesDefeatedSingleMatch >= before + defeated);
        Assert.Equal(1, ItemManager.Instance.BombsActivatedSingleRun);
        Play.NoExceptions();
    }

    // A diamond caught in a run shows on the HUD and is credited at the game finish.
    [Fact]
    public void ADiamondCaughtIsCreditedAtTheFinish()
    {
        Play.Boot(_debug: true);
        Play.StartRun();
        Engine.PressGui("Invencible");
        Play.Until(() => Object.FindObjectOfType<DiamondController>() != null, 15, "a diamond");
        // Null: the run's diamond text does not show until a diamond is caught.
        Assert.Null(Play.Text("RunDiamonds"));
        Catch(Object.FindObjectOfType<DiamondController>(), () => ArcadeGameMode.Instance.Diamonds == 1);
        Play.Frames(1);
        Assert.Equal("1", Play.Text("RunDiamonds"));

        // Invincibility off so Finish can die.
        Engine.PressGui("Invencible");
        Finish();
        Assert.Equal("1", Play.Text("FinishDiamonds"));
        Assert.Equal(1, SingletonMonobehaviour<GameEconomy>.Instance.Diamonds);
        Play.NoExceptions();
    }

    // The pause button stops the run and shows the pause panel, resume goes on; the back key pauses, then goes home.
    [Fact]
    public void PauseStopsTheRunAndTheBackKeyGoesHome()
    {
        Play.Boot();
        Play.StartRun();
        Play.Seconds(1);
        Play.Click("Pause");
        Assert.True(Is(States.PAUSE));
        Assert.Equal(0, Time.timeScale);
        Assert.True(Play.Shows("PausePanel"));
        // One frame for the pause to settle before taking the snapshot.
        Play.Frames(1);
        Vector3[] where = Things.Select(t => t.transform.position).ToArray();
        string time = Play.Text("Time");
        Play.Seconds(2);
        Assert.Equal(where, Things.Select(t => t.transform.position).ToArray());
        Assert.Equal(time, Play.Text("Time"));

        Play.Click("Resume");
        Play.Frames(2);
        Assert.True(Is(States.PLAY));
        Assert.Equal(1, Time.timeScale);
        Assert.False(Play.Shows("PausePanel"));
        Assert.NotEqual(where, Things.Select(t => t.transform.position).ToArray());

        // The first back press pauses; the second from pause goes home.
        Engine.Back();
        Play.Frames(2);
        Assert.True(Is(States.PAUSE));
        Engine.Back();
        Play.Frames(2);
        Assert.True(Is(States.READY));
        Assert.Equal(1, Time.timeScale);
        Assert.True(Play.Shows("MainButtons"));
        Assert.False(Play.Shows("PausePanel") || Play.Shows("GameUI"));
        // Going home clears every thing from the run.
        Assert.Empty(Things);
        Play.NoExceptions();
    }

    // After a death a seen ad lets the run go on once; no, the countdown or no ad end it; the next death gets the whole countdown.
    [Theory]
    [InlineData(false, "WatchAd")]
    [InlineData(true, "WatchAd")]
    [InlineData(false, "NoThanks")]
    [InlineData(false, null)]
    [InlineData(true, "NoAd")]
    public void ContinueByWatchingAnAdOrNot(bool _android, string _answer)
    {
        Play.Boot(_android: _android);
        // Only the NoAd case runs with no ad available.
        Fyber.AdsAvailableForTesting = _answer != "NoAd";
        Play.StartRun();
        Die();
        Assert.True(Is(States.ASK_TO_CONTINUE));
        Assert.True(Play.Shows("ContinuePanel"));

        if (_answer == "WatchAd")
        {
            Play.Click("WatchAd");
            // Both the game and the player must be back in play.
            Play.Until(() => Is(States.PLAY) && Player.State == PlayerController.PlayerStates.PLAY, 3, "run goes on");
            Assert.False(Play.Shows("ContinuePanel"));
            Die();
            // The second death skips the offer: continuing is allowed once.
            Assert.True(Is(States.PLAYER_LOSE));
        }
        else if (_answer == null)
        {
            // Still asking at 4 s, and done within 3 s more, so the countdown runs between 4 and 7
            // seconds.
            Play.Seconds(4);
            Assert.True(Is(States.ASK_TO_CONTINUE));
        }
        else
        {
            if (_answer == "NoAd")
            {
                // With no ad available, the click leaves the panel asking.
                Play.Click("WatchAd");
            }
            Play.Seconds(2);
            Assert.True(Is(States.ASK_TO_CONTINUE));
            Play.Click("NoThanks");
        }
        Play.Until(() => Is(States.DEFEAT), 3, "game finish");
        Play.Frames(2);
        Assert.True(Play.Shows("GameFinishPanel"));
        Assert.False(Play.Shows("ContinuePanel"));

        if (_answer != "WatchAd")
        {
            Play.Click("Retry");
            Play.Until(() => Is(States.PLAY), 3, "PLAY again");
            Die();
            // Still asking at 4 s again: the countdown restarts whole on a new game.
            Play.Seconds(4);
            Assert.True(Is(States.ASK_TO_CONTINUE));
            Play.Until(() => Is(States.DEFEAT), 3, "countdown over");
        }
        Play.NoExceptions();
    }

    // The game finish shows the result and the record, credits and saves the coins; retry and home; an interstitial every few games.
    [Fact]
    public void TheGameFinishCreditsTheResultAndOffersRetryAndHome()
    {
        Play.Boot(_android: true);
        StringWriter log = new StringWriter();
        TextWriter console = Console.Out;
        // Console output is captured to count interstitials; the finally block restores it.
        Console.SetOut(log);
        try
        {
            Play.StartRun();
            Chase(ThingController.Mode.VULNERABLE, () => ArcadeGameMode.Instance.Coins == 3);
            Finish();
            Assert.Equal("3", Play.Text("Result"));
            Assert.Equal("3", Play.Text("Record"));
            Assert.Equal(3, GamePersistance.Instance.userGameResultRecord);
            Assert.Equal(3, SingletonMonobehaviour<GameEconomy>.Instance.Coins);
            Assert.True(File.Exists(Path.Combine(Play.Data, "gameData.dat")));

            // One ad on leaving the third finish and one on leaving the sixth, whether by Retry or
            // Home: 0 before game 4, 1 through game 6, then 2.
            for (int game = 2; game <= 6; game++)
            {
                if (game == 5)
                {
                    Play.Click("FinishHome");
                    Play.Frames(2);
                    Assert.True(Is(States.READY));
                    Play.StartRun();
                }
                else
                {
                    Play.Click("Retry");
                    Play.Until(() => Is(States.PLAY), 3, "PLAY again");
                }
                Assert.Equal(game > 3 ? 1 : 0, Ads(log));
                Assert.Equal("0", Play.Text("Score"));
                Finish();
                // Later games catch nothing, so the result is 0 and the record stays 3.
                Assert.Equal("0", Play.Text("Result"));
                Assert.Equal("3", Play.Text("Record"));
            }
            Play.Click("FinishHome");
            Play.Frames(2);
            Assert.Equal(2, Ads(log));
            Assert.True(Is(States.READY));
            Assert.True(Play.Shows("MainButtons"));
            Assert.False(Play.Shows("GameFinishPanel"));
            Play.NoExceptions();
        }
        finally
        {
            Console.SetOut(console);
        }
        // A fresh boot on the same data folder reads the coins back from the save.
        Play.Boot(_data: Play.Data);
        Assert.Equal("3", Play.Text("Coins"));
        Play.NoExceptions();
    }

    // In debug mode the buttons make the player invincible and add coins and diamonds; without it they do nothing.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void DebugCheatsOnlyInDebugMode(bool _debug)
    {
        Play.Boot(_debug: _debug);
        Engine.PressGui("COINS");
        Engine.PressGui("DIAMONDS");
        Play.Frames(2);
        // One press each gives 50,000 coins, with a thousands separator, and 20 diamonds.
        Assert.Equal(_debug ? "50,000" : "0", Play.Text("Coins"));
        Assert.Equal(_debug ? "20" : "0", Play.Text("Diamonds"));

        Play.StartRun();
        Engine.PressGui("Invencible");
        // Stops at death or at contact within 0.3 units, so an invincible player is not chased
        // forever.
        Chase(ThingController.Mode.OBSTACLE, () => !Is(States.PLAY) || Things.Any(t => t.mode == ThingController.Mode.OBSTACLE
            && Vector3.Distance(t.transform.position, Player.transform.position) < 0.3f));
        Play.Frames(2);
        Assert.Equal(_debug, Is(States.PLAY));
        Play.NoExceptions();
    }

    // At the game finish the screenshot canvas holds the run's coins, time and result, as the finish panel counts them.
    [Fact]
    public void TheScreenshotCanvasHoldsTheRunAmounts()
    {
        Play.Boot();
        Play.StartRun();
        Chase(ThingController.Mode.VULNERABLE, () => ArcadeGameMode.Instance.Coins == 3);
        Finish();
        Assert.Equal("3", Play.Text("ShotCoins"));
        Assert.Equal("3", Play.Text("ShotResult"));
        // A run of a few seconds reads 0:01 to 0:09.
        Assert.Matches("^0:0[1-9]$", Play.Text("ShotTime"));
        Assert.Equal(Play.Text("FinishTime"), Play.Text("ShotTime"));
        Assert.Equal(Play.Text("FinishCoins"), Play.Text("ShotCoins"));
        Play.NoExceptions();
    }
}
