/*
 * Sends falling things down lanes in bursts, pools them for reuse, and keeps the stats of one run.
 * StartManager sets START, and in RUN each Update counts the burst timer, starts a burst from a
 * random enemy asset when lanes allow, and releases each burst's things one at a time. Every
 * released thing is tracked in thingsAlive against its burst until AddToPool or DeleteThing parks
 * it again; when a burst has nothing left to release and nothing on screen, its lanes are freed
 * and it is dropped. Pause, Resume and Stop also forward to AnchorsManager, and StopManager parks
 * every live thing and clears all lists. Initialize must give the player and resource manager
 * before things look at the player or drop coins.
 */
using System.Collections.Generic;
using UnityEngine;

public class ThingManager : MonoBehaviour
{
    //A group of things sent down one lane (three lanes for SIN)
    public class Burst
    {
        /// <summary>
        /// Made by StartBurst, which occupies its lanes from anchorIndex; for SIN, anchorIndex is
        /// the centre of three lanes.
        /// </summary>
        public ThingController.MovementType movementType;
        public int anchorIndex;
        public int thingsLeft;          //Things not released yet
        public int obstaclesLeft;       //How many of them come as obstacles
        /// <summary>
        /// Seconds since the last release; it only counts while thingsLeft is above 0 and goes back
        /// to 0 on each release.
        /// </summary>
        public float releaseTimer;
        public List<ThingController> things = new List<ThingController>();     //Released things still on screen
    }

    /// <summary>
    /// START lasts one frame and only primes burstTimer; in PAUSE and STOP, Update gives looks but
    /// releases and times nothing.
    /// </summary>
    enum States { START, RUN, PAUSE, STOP }

    /// <summary>
    /// Set in Awake, so the last ThingManager to wake is the one returned.
    /// </summary>
    public static ThingManager Instance { get; private set; }

    public ThingController thingPrefab;
    /// <summary>
    /// Seconds from a started burst to the next attempt.
    /// </summary>
    public float timeBetweenBursts;
    public float timeBetweenThings;
    public float appearHeight;          //World y where things appear (above the screen)
    /// <summary>
    /// Parked in Start; ReleaseThing instantiates more when the pool is empty.
    /// </summary>
    public int numberPreWarmThings;

    //Stats from single run
    public int EnemiesDefeatedSingleMatch { get; private set; }
    public float TimeBeingPacifist { get; private set; }       //Seconds since the last enemy defeated
    public float TimeNoMercy { get; private set; }             //Seconds since a vulnerable thing got away

    public delegate void EnemyDestroyedAction();
    public event EnemyDestroyedAction OnEnemyDestroyed;
    public delegate void ThingsDestroyedSingleBombAction(int _thingsDestroyed);
    public event ThingsDestroyedSingleBombAction OnThingsDestroyedSingleBomb;

    static readonly Vector3 poolPosition = new Vector3(0, -1000, 0);    //Where pooled things wait, off screen

    PlayerController player;
    GameResourceManager resourceManager;
    EnemyScriptableObject[] enemies;
    States state;
    float burstTimer;
    List<Burst> bursts;
    /// <summary>
    /// Released things mapped to their burst. Being a key here decides whether AddToPool and
    /// DeleteThing act, so a second call for the same thing does nothing.
    /// </summary>
    Dictionary<ThingController, Burst> thingsAlive;
    /// <summary>
    /// Parked things, taken last in, first out by ReleaseThing.
    /// </summary>
    List<ThingController> poolThings;
    /// <summary>
    /// Things released this frame; they get their look at the start of the next Update.
    /// </summary>
    List<ThingController> thingsToLook;

    public void Initialize(PlayerController _player, GameResourceManager _resourceManager)
    {
        player = _player;
        resourceManager = _resourceManager;
    }

    void Awake()
    {
        Instance = this;
        enemies = Resources.LoadAll<EnemyScriptableObject>("Enemies");
        bursts = new List<Burst>();
        thingsAlive = new Dictionary<ThingController, Burst>();
        poolThings = new List<ThingController>();
        thingsToLook = new List<ThingController>();
        // STOP keeps Update from spawning until StartManager is called.
        state = States.STOP;
    }

    void Start()
    {
        for (int i = 0; i < numberPreWarmThings; i++)
        {
            ThingController thing = Instantiate(thingPrefab);
            thing.transform.SetParent(transform);
            Park(thing);
        }
    }

    void Update()
    {
        //Looks are set the frame after the release: a new thing's Start frees its look
        foreach (ThingController thing in thingsToLook)
        {
            // A thing parked between its release and this frame gets no look.
            if (thingsAlive.ContainsKey(thing))
            {
                // With probToLookPLayer 0.3, a Random.value below 0.3 makes about 30% of things
                // face the player, and the rest look freely.
                if (Random.value < thing.probToLookPLayer)
                {
                    thing.LookToPlayer(player.transform);
                }
                else
                {
                    thing.FreeLook();
                }
            }
        }
        thingsToLook.Clear();

        switch (state)
        {
            case States.START:
                burstTimer = timeBetweenBursts;     //The first burst comes at once
                state = States.RUN;
                break;

            case States.RUN:
                // The stats grow only in RUN, so paused time does not count.
                TimeBeingPacifist += Time.deltaTime;
                TimeNoMercy += Time.deltaTime;

                burstTimer += Time.deltaTime;
                // The && means StartBurst runs only once the timer is due. When it returns false,
                // the timer is not reset, so a burst is tried again every frame until lanes allow
                // one.
                if (burstTimer >= timeBetweenBursts && StartBurst())
                {
                    burstTimer = 0;
                }

                foreach (Burst burst in bursts.ToArray())
                {
                    // A burst releases at most one thing per frame, so a timeBetweenThings shorter
                    // than a frame still gives one thing a frame.
                    if (burst.thingsLeft > 0)
                    {
                        burst.releaseTimer += Time.deltaTime;
                        if (burst.releaseTimer >= timeBetweenThings)
                        {
                            burst.releaseTimer = 0;
                            ReleaseThing(burst);
                        }
                    }
                }
                break;
        }
    }

    //Takes a random enemy and a free lane for it; false when no lane can be used now
    bool StartBurst()
    {
        EnemyScriptableObject enemy = enemies[Random.Range(0, enemies.Length)];
        AnchorsManager anchors = AnchorsManager.instance;

        //At least one lane always stays free
        int freeLanes = 0;
        foreach (CreationPointController anchor in anchors.Anchors)
        {
            if (!anchor.IsOccupied())
            {
                freeLanes++;
            }
        }
        int lanesNeeded = enemy.movementType.Equals(ThingController.MovementType.SIN) ? 3 : 1;

        List<int> candidates = new List<int>();
        // freeLanes never changes in this loop, so either no lane is a candidate or all lanes are
        // checked. With 4 free lanes a SIN burst (3) may start but not with 3, and a single-lane
        // burst needs 2 free.
        for (int i = 0; i < anchors.Anchors.Count && freeLanes > lanesNeeded; i++)
        {
            if (enemy.movementType.Equals(ThingController.MovementType.SIN))
            {
                // A SIN lane i is a centre, so lanes i-1, i and i+1 must all be usable, and the
                // first and last lanes can never be centres: with 5 lanes only 1, 2 and 3 can be.
                if (i > 0 && i < anchors.Anchors.Count - 1 && anchors.CanAnchorBeUsed(i - 1) && anchors.CanAnchorBeUsed(i) && anchors.CanAnchorBeUsed(i + 1))
                {
                    candidates.Add(i);
                }
            }
            else if (anchors.CanAnchorBeUsed(i))
            {
                candidates.Add(i);
            }
        }

        if (candidates.Count == 0)
        {
            return false;
        }

        Burst burst = new Burst();
        burst.movementType = enemy.movementType;
        burst.anchorIndex = candidates[Random.Range(0, candidates.Count)];
        burst.thingsLeft = enemy.quantity;
        // 5 things with ratio 0.5 give RoundToInt(2.5) = 2, since Mathf.RoundToInt rounds halves
        // to even.
        burst.obstaclesLeft = Mathf.RoundToInt(enemy.quantity * enemy.ratio);
        burst.releaseTimer = timeBetweenThings;     //The first thing comes at once

        anchors.OccupyAnchors(burst.anchorIndex, burst);
        bursts.Add(burst);
        return true;
    }

    void ReleaseThing(Burst _burst)
    {
        ThingController.Mode mode = ThingController.Mode.VULNERABLE;
        // Random.Range(0, thingsLeft) is an int from 0 to thingsLeft-1. With 4 left and 1 obstacle
        // left, the chance of an obstacle is 1/4, and once obstaclesLeft equals thingsLeft every
        // remaining thing is an obstacle. A ratio of at most 1 thus gives exactly the rounded
        // count of obstacles.
        if (Random.Range(0, _burst.thingsLeft) < _burst.obstaclesLeft)
        {
            mode = ThingController.Mode.OBSTACLE;
            _burst.obstaclesLeft--;
        }
        _burst.thingsLeft--;

        Vector3 appearPosition = new Vector3(AnchorsManager.instance.Anchors[_burst.anchorIndex].transform.position.x, appearHeight, 0);

        ThingController thing;
        // The last parked thing is reused first.
        bool reused = poolThings.Count > 0;
        if (reused)
        {
            thing = poolThings[poolThings.Count - 1];
            poolThings.RemoveAt(poolThings.Count - 1);
            thing.gameObject.SetActive(true);
        }
        else
        {
            thing = Instantiate(thingPrefab);
            thing.transform.SetParent(transform);
        }

        thing.transform.position = appearPosition;
        thing.Initialize(mode, _burst.movementType, this, appearPosition);

        if (reused)
        {
            thing.GetComponent<CircleCollider2D>().enabled = true;     //Turned off when it was defeated
            thing.RestartThing();
        }

        _burst.things.Add(thing);
        // A pooled thing is never a key here, because ReturnToPool removes each parked thing and
        // StopManager clears the dictionary, so this Add does not meet a duplicate.
        thingsAlive.Add(thing, _burst);
        thingsToLook.Add(thing);
    }

    //Deactivates the thing and keeps it off screen for a later burst
    void Park(ThingController _thing)
    {
        _thing.gameObject.SetActive(false);
        _thing.transform.position = poolPosition;
        poolThings.Add(_thing);
    }

    void ReturnToPool(ThingController _thing)
    {
        // Callers check thingsAlive first, because the indexer throws for a thing that is not a
        // key.
        Burst burst = thingsAlive[_thing];
        thingsAlive.Remove(_thing);
        burst.things.Remove(_thing);
        Park(_thing);

        //The burst's lanes are free once its last thing is gone
        if (burst.thingsLeft <= 0 && burst.things.Count == 0)
        {
            AnchorsManager.instance.FreeAnchors(burst.anchorIndex, burst.movementType);
            bursts.Remove(burst);
        }
    }

    /// <summary>
    /// Parks a live thing and, if it was vulnerable, resets TimeNoMercy; things that are not alive
    /// are ignored.
    /// </summary>
    public void AddToPool(ThingController _thing)
    {
        if (thingsAlive.ContainsKey(_thing))
        {
            if (_thing.mode.Equals(ThingController.Mode.VULNERABLE))
            {
                TimeNoMercy = 0;        //A vulnerable thing got away
            }
            ReturnToPool(_thing);
        }
    }

    /// <summary>
    /// Parks a live thing like AddToPool, but leaves TimeNoMercy as it is.
    /// </summary>
    public void DeleteThing(ThingController _thing)
    {
        if (thingsAlive.ContainsKey(_thing))
        {
            ReturnToPool(_thing);
        }
    }

    /// <summary>
    /// Only counts the kill and tells subscribers; the thing is not parked here.
    /// </summary>
    public void ThingDefeated()
    {
        EnemiesDefeatedSingleMatch++;
        TimeBeingPacifist = 0;
        if (OnEnemyDestroyed != null)
        {
            OnEnemyDestroyed();
        }
    }

    public void DropCoinFromThing(ThingController _thing)
    {
        // Creates numCoinsPerThing coins at the thing's position, each given the player's
        // transform; 0 gives no coins.
        for (int i = 0; i < resourceManager.numCoinsPerThing; i++)
        {
            resourceManager.CreateCoin(player.transform, _thing.transform.position);
        }
    }

    public void SetThingsDestroyedBySingleBomb(int _thingsDestroyed)
    {
        if (OnThingsDestroyedSingleBomb != null)
        {
            OnThingsDestroyedSingleBomb(_thingsDestroyed);
        }
    }

    /// <summary>
    /// Counts only released things still alive, not parked ones.
    /// </summary>
    public int GetNumObstacles()
    {
        int obstacles = 0;
        foreach (ThingController thing in thingsAlive.Keys)
        {
            if (thing.mode.Equals(ThingController.Mode.OBSTACLE))
            {
                obstacles++;
            }
        }
        return obstacles;
    }

    public void ChangeModeBehaviour()
    {
        // Enumerates the keys directly, so StartChangeModeAnimation must not add things to
        // thingsAlive or remove them from it.
        foreach (ThingController thing in thingsAlive.Keys)
        {
            thing.StartChangeModeAnimation();
        }
    }

    /// <summary>
    /// Clears the stats, but not bursts or live things. The first burst comes on the second Update
    /// after this call, because the START frame only primes the timer.
    /// </summary>
    public void StartManager()
    {
        EnemiesDefeatedSingleMatch = 0;
        TimeBeingPacifist = 0;
        TimeNoMercy = 0;
        state = States.START;
        AnchorsManager.instance.StartManager();
    }

    public void PauseManager()
    {
        // Only START and RUN become PAUSE, while AnchorsManager is paused in any state.
        if (state.Equals(States.START) || state.Equals(States.RUN))
        {
            state = States.PAUSE;
        }
        AnchorsManager.instance.PauseManager();
    }

    public void ResumeManager()
    {
        // From STOP this goes straight to RUN and skips START, so burstTimer keeps its old value
        // instead of being primed and the stats are not reset.
        if (state.Equals(States.PAUSE) || state.Equals(States.STOP))
        {
            state = States.RUN;
        }
        AnchorsManager.instance.ResumeManager();
    }

    public void StopManager()
    {
        // Parked without ReturnToPool, so FreeAnchors is not called; UnOccupyAll below releases
        // the lanes instead.
        foreach (ThingController thing in new List<ThingController>(thingsAlive.Keys))
        {
            Park(thing);
        }
        thingsAlive.Clear();
        bursts.Clear();
        thingsToLook.Clear();

        AnchorsManager.instance.UnOccupyAll();
        AnchorsManager.instance.StopManager();
        state = States.STOP;
    }
}
