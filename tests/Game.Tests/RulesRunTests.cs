using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class RulesRunTests
{
    /// <summary>
    /// FindObjectsOfType returns only active objects, so things parked in the pool are not listed.
    /// </summary>
    static ThingController[] Things => Object.FindObjectsOfType<ThingController>();

    // A long run in which obstacles can't end it: the player waits low in the middle.
    static void InvincibleRun()
    {
        Play.Boot(_debug: true);
        Play.StartRun();
        // With the debug boot this toggles invincibility on; pressing it again turns it off.
        Engine.PressGui("Invencible");
        // Finger at world (0, -5): 640 - 5 * 128 = 0 pixels, the bottom edge of the 1280-pixel
        // screen at 128 pixels a unit.
        Engine.Touch(360, 640 - 5 * 128);
        Play.Frames(1);
        Engine.Release();
    }

    // No burst takes the turtle lane, an occupied lane or the lane the turtle booked, so a lane is always free.
    [Fact]
    public void LanesAreNeverAllTaken()
    {
        InvincibleRun();
        AnchorsManager anchors = AnchorsManager.instance;
        // booked is -1 while the turtle holds no booking.
        int lanes = anchors.Anchors.Count, bursts = 0, booked = -1, bookings = 0;
        bool[] was = new bool[lanes];
        for (int frame = 0; frame < 1800; frame++)
        {
            Play.Frames(1);
            bool[] occupied = anchors.Anchors.Select(a => a.IsOccupied()).ToArray();
            Assert.Contains(false, occupied);
            // By default the turtle's own lane is never usable.
            Assert.False(anchors.CanAnchorBeUsed(anchors.TurtleIndexAnchor));
            // A burst is counted when a lane goes from free to occupied between frames.
            bursts += Enumerable.Range(0, lanes).Count(i => occupied[i] && !was[i]);
            was = occupied;
            for (int i = 0; i < lanes; i++)
            {
                // With the check turned off by false, only occupancy decides.
                Assert.Equal(!occupied[i], anchors.CanAnchorBeUsed(i, false));
                // A free lane that is not the turtle's yet is refused can only be the booked one.
                if (!occupied[i] && i != anchors.TurtleIndexAnchor && !anchors.CanAnchorBeUsed(i))
                {
                    //Only the lane booked by the turtle is refused, and the turtle goes there
                    Assert.True(booked == -1 || booked == i);
                    // Only a new booking is counted, not the same one seen again on later frames.
                    bookings += booked == -1 ? 1 : 0;
                    booked = i;
                }
            }
            // The booking ends once the turtle stands in that lane.
            if (booked == anchors.TurtleIndexAnchor)
            {
                booked = -1;
            }
        }
        Assert.True(bursts > 30, "bursts: " + bursts);
        Assert.True(bookings > 0);
        Play.NoExceptions();
    }

    // Things that leave the screen go back to the pool and are used again; a burst keeps its lanes until its last thing is gone.
    [Fact]
    public void ThingsArePooledAndFreeTheirLanes()
    {
        InvincibleRun();
        AnchorsManager anchors = AnchorsManager.instance;
        float[] lanes = anchors.Anchors.Select(a => a.transform.position.x).ToArray();
        int released = 0, freed = 0;
        bool[] was = new bool[lanes.Length];
        for (int frame = 0; frame < 1200; frame++)
        {
            // Snapshot before the frame: anything active after it but not before was sent this
            // frame, including a pooled one sent again.
            ThingController[] before = Things;
            Play.Frames(1);
            ThingController[] things = Things;
            released += things.Count(t => !before.Contains(t));
            foreach (ThingController thing in things)
            {
                // Nothing lingers far below the screen; with an orthographic size of 5 the floor
                // is y -7.2.
                Assert.True(thing.transform.position.y > -Camera.main.orthographicSize - 2.2f);
                // Nearest lane by x, since weaving things sit off the lane centre.
                int lane = Enumerable.Range(0, lanes.Length).OrderBy(i => Mathf.Abs(lanes[i] - thing.transform.position.x)).First();
                Assert.Contains(thing, anchors.Anchors[lane].BurstUsing.things);
            }
            for (int i = 0; i < lanes.Length; i++)
            {
                ThingManager.Burst burst = anchors.Anchors[i].BurstUsing;
                // A burst still held by a lane has things left to send or one still active.
                Assert.True(burst == null || burst.thingsLeft > 0 || burst.things.Any(t => t.gameObject.activeInHierarchy));
                // Counts each lane whose burst let go since the last frame.
                freed += was[i] && burst == null ? 1 : 0;
                was[i] = burst != null;
            }
        }
        // The true argument includes inactive children, so this is every thing ever made. More
        // than three sends per thing proves reuse.
        int made = ThingManager.Instance.GetComponentsInChildren<ThingController>(true).Length;
        Assert.True(released > 3 * made, released + " released, " + made + " made");
        Assert.True(freed > 10);
        Play.NoExceptions();
    }

    // With enough obstacles on screen the next item is the bomb, with enough lanes taken it is the bubble.
    [Fact]
    public void ItemsComeByObstaclesAndTakenLanes()
    {
        InvincibleRun();
        ItemManager items = ItemManager.Instance;
        int bombs = 0, bubbles = 0;
        for (int frame = 0; frame < 2700; frame++)
        {
            // Counts are taken before and after the frame and the larger kept, since the item may
            // be chosen on either side of it.
            int obstacles = ThingManager.Instance.GetNumObstacles(), taken = AnchorsManager.instance.Anchors.Count(a => a.IsOccupied());
            Item[] before = Object.FindObjectsOfType<Item>();
            Play.Frames(1);
            // Switchers are left out; they do not follow these thresholds.
            Item item = Object.FindObjectsOfType<Item>().FirstOrDefault(i => !(i is SwitcherController) && !before.Contains(i));
            obstacles = Mathf.Max(obstacles, ThingManager.Instance.GetNumObstacles());
            taken = Mathf.Max(taken, AnchorsManager.instance.Anchors.Count(a => a.IsOccupied()));
            // The bomb check goes first: with both thresholds met, the bomb wins.
            if (item != null && obstacles >= items.obstaclesNumThreshold)
            {
                Assert.IsType<BombController>(item);
                bombs++;
            }
            else if (item != null && taken >= items.pointersNumThreshold)
            {
                Assert.IsType<BubbleController>(item);
                bubbles++;
            }
        }
        Assert.True(bombs > 0 && bubbles > 0);
        Play.NoExceptions();
    }

    // The result is the coins times the whole minutes played plus one; time shows as minutes:seconds, amounts with thousands separators.
    [Fact]
    public void TheFinishCountsWholeMinutes()
    {
        InvincibleRun();
        // A record above any result here, so the finish shows it unchanged as "12,345".
        GamePersistance.Instance.userGameResultRecord = 12345;
        // 62 seconds is one whole minute, so the result is coins * (1 + 1) = coins * 2.
        Play.Seconds(62);
        // Second press turns invincibility off so the next obstacle kills.
        Engine.PressGui("Invencible");
        Play.Until(() => !GameController.Instance.isGameStateAs(GameController.GameStates.PLAY), 10, "death");
        Play.Frames(2);
        Play.Click("NoThanks");
        Play.Seconds(3);
        Assert.True(GameController.Instance.isGameStateAs(GameController.GameStates.DEFEAT));
        int coins = int.Parse(Play.Text("FinishCoins"));
        Assert.True(coins > 0);
        Assert.Matches("^1:[0-5][0-9]$", Play.Text("FinishTime"));
        Assert.Equal(Play.Text("FinishTime"), Play.Text("ShotTime"));
        Assert.Equal((coins * 2).ToString(), Play.Text("Result"));
        Assert.Equal(Play.Text("Result"), Play.Text("ShotResult"));
        Assert.Equal("12,345", Play.Text("Record"));
        // Starting from no coins, the credited coins equal the result.
        Assert.Equal(coins * 2, SingletonMonobehaviour<GameEconomy>.Instance.Coins);
        Play.NoExceptions();
    }
}
