/*
 * Runs the arcade session as a per-frame state machine driven by GameController's game state.
 * Awake spawns the player and hands it to the thing manager, and Start subscribes to the player's
 * death, coin and diamond events. UI-facing methods such as StartGame, PauseGame, RetryGame and
 * the continue-from-ad pair only switch states, and Update applies each state's effects on the
 * next frames. Death either offers a one-time ad continue or runs DeathEffectCoroutine, which
 * counts finished games for the interstitial ad cadence and stores the best result.
 */
using UnityEngine;
using System.Collections.Generic;
public class ArcadeGameMode : MonoBehaviour
{
    public static ArcadeGameMode Instance { get; private set; }

    [Header("All necessary managers")]
    public ThingManager thingManager;
    public ItemManager itemManager;
    public GameResourceManager gameResourceManager;
    
    [Header("Effects")]
    [Range(0,2)] public float changeLayerTime;
    public PlayerDeathEffect playerDeathEffect;

    [Header("AudioClips")]
    public AudioClip gameOverFX;
    public AudioClip gameStartFX;

    [Header("Others")]
    public int gamesRunForAd;
    public GameObject arcadePlayerPrefab;

    public int Coins { get; private set; }
    public int Diamonds { get; private set; }
    public float PlayTime { get; private set; }
    public float StartTime { get; private set; }
    public float TotalAliveSingleGame { get; private set; }

    /// <summary>
    /// True once the player has continued from an ad in the current run, so a second death skips
    /// the offer; cleared in the START state.
    /// </summary>
    private bool adToContinueSeen;
    /// <summary>
    /// Finished games since the last interstitial; incremented per game over and zeroed when an ad
    /// is shown or watched to continue.
    /// </summary>
    private int gamesPlayedUntilSeeAd;
    private PlayerController player;

    private void Awake()
    {
        // Only the first instance claims the singleton, but every instance still spawns its own
        // player below.
        if(Instance == null)
        {
            Instance = this;
        }

        var arcadePlayer = Instantiate(arcadePlayerPrefab);
        arcadePlayer.transform.position = Vector3.zero;
        arcadePlayer.transform.SetParent(this.transform);
        player = arcadePlayer.GetComponent<PlayerController>();

        // Done in Awake so the thing manager holds the player before any Start runs.
        thingManager.Initialize(player, gameResourceManager);
    }

    private void Start()
    {
        GameController.Instance.SetGameState(GameController.GameStates.READY);
        Coins = 0;
        Diamonds = 0;
        PlayTime = 0;
        TotalAliveSingleGame = 0;
        StartTime = 0;
        gamesPlayedUntilSeeAd = 0;

        player.OnDie += HandlePlayerDeath;
        player.OnCoinTaken += HandleCoinTaken;
        player.OnDiamondTaken += HandleDiamondTaken;
    }

    private void Update()
    {
        switch(GameController.Instance.GameState)
        {
            case GameController.GameStates.READY:
                // With gamesRunForAd = 3, the third finished game leaves the counter at 3, 3 % 3
                // == 0, so the ad shows and the counter resets; a count of 0 never triggers.
                if (gamesPlayedUntilSeeAd != 0 && gamesPlayedUntilSeeAd % gamesRunForAd == 0)
                {
                    GameAdvertisement.Instance.ShowInterstitial(_result => { });
                    gamesPlayedUntilSeeAd = 0;
                }
                GameController.Instance.SetLayer(GameController.LayerModes.FIRST);
                BackgroundManager.Instance.StopMovement();
                break;

            case GameController.GameStates.START:
                // Runs every frame while in START, so StartTime keeps moving to the current time
                // and PlayTime stays 0 until the player reaches its PLAY state; timing then counts
                // from the frame play really begins.
                Coins = 0;
                Diamonds = 0;
                TotalAliveSingleGame = 0;
                adToContinueSeen = false;
                StartTime = Time.time;

                PlayTime = Time.time - StartTime;
                if(player.State.Equals(PlayerController.PlayerStates.PLAY))
                {
                    thingManager.StartManager();
                    itemManager.StartManager();
                    BackgroundManager.Instance.ResumeMovement();
                    GameController.Instance.SetGameState(GameController.GameStates.PLAY);
                }
                break;

            case GameController.GameStates.PLAY:
                // Takes the previous frame's PlayTime, and PlayTime only advances while the player
                // is in PLAY, so frozen player states stop the clock.
                TotalAliveSingleGame = PlayTime;
                if (player.State.Equals(PlayerController.PlayerStates.PLAY))
                {
                    PlayTime = Time.time - StartTime;
                }
                break;

            case GameController.GameStates.PAUSE:
                // These calls repeat every frame while paused.
                Time.timeScale = 0;
                thingManager.PauseManager();
                itemManager.PauseManager();
                player.PausePlayer();
                BackgroundManager.Instance.StopMovement();
                break;

            case GameController.GameStates.SEEING_AD:
                Time.timeScale = 0;
                break;

            case GameController.GameStates.RESUME:
                Time.timeScale = 1;
                thingManager.ResumeManager();
                itemManager.ResumeManager();
                BackgroundManager.Instance.ResumeMovement();
                player.ResumePlayer();
                // Switches to PLAY at the end of this frame, so the resume calls above run only
                // once.
                StartCoroutine(ResumeToPlayCoroutine());
                break;
        }   
    }

    private void HandlePlayerDeath()
    {
        BackgroundManager.Instance.StopMovement();
        thingManager.StopManager();
        itemManager.StopManager();
        player.PausePlayer();
        playerDeathEffect.transform.position = player.transform.position;

        // First death in a run shows the ad effect and asks to continue; after one continue the
        // game-over path runs directly.
        if (!adToContinueSeen)
        {
            playerDeathEffect.ApplyForAdEffect();
            GameController.Instance.SetGameState(GameController.GameStates.ASK_TO_CONTINUE);
        }
        else
        {
            StartCoroutine(DeathEffectCoroutine());
        }
    }

    private void HandleCoinTaken()
    {
        Coins++;
    }

    private void HandleDiamondTaken()
    {
        Diamonds++;
    }

    public void ChangeLayer()
    {
        // Toggles between the two layers; any layer other than FIRST goes back to FIRST.
        if (GameController.Instance.isLayerAs(GameController.LayerModes.FIRST))
        {
            GameController.Instance.SetLayer(GameController.LayerModes.SECOND);
        }
        else
        {
            GameController.Instance.SetLayer(GameController.LayerModes.FIRST);
        }

        player.StartChange();
        BackgroundManager.Instance.ChangeDirection();
        thingManager.ChangeModeBehaviour();
    }

    public void StartGame()
    {
        player.StartGameEffect();
        SoundManager.Instance.Play2DSound(gameStartFX);
        GameController.Instance.SetGameState(GameController.GameStates.START);
    }

    public void PauseGame()
    {
        if(GameController.Instance.isGameStateAs(GameController.GameStates.PLAY))
        {
            GameController.Instance.SetGameState(GameController.GameStates.PAUSE);
        }
        else if(GameController.Instance.isGameStateAs(GameController.GameStates.PAUSE))
        {
            GameController.Instance.SetGameState(GameController.GameStates.RESUME);
        }
    }

    /// <summary>
    /// StartGame puts the state into START before the ad check, so the READY branch of Update is
    /// not the one that fires here.
    /// </summary>
    public void RetryGame()
    {
        playerDeathEffect.ResetEffect();
        player.ResetPlayer();
        StartGame();

        if (gamesPlayedUntilSeeAd != 0 && gamesPlayedUntilSeeAd % gamesRunForAd == 0)
        {
            GameAdvertisement.Instance.ShowInterstitial(_result => { });
            gamesPlayedUntilSeeAd = 0;
        }
    }

    /// <summary>
    /// PLAY is set first; after a one-second wait ContinueToPlayCoroutine moves to RESUME, which
    /// restores time scale and resumes the managers and player.
    /// </summary>
    public void ContinueFromAdGame()
    {
        GameController.Instance.SetGameState(GameController.GameStates.PLAY);
        playerDeathEffect.ReverseEffect();
        adToContinueSeen = true;
        gamesPlayedUntilSeeAd = 0;
        StartCoroutine(ContinueToPlayCoroutine());
    }

    public void NotContinueGameFromAd()
    {
        // DeathEffectCoroutine replaces PLAY with PLAYER_LOSE at once.
        GameController.Instance.SetGameState(GameController.GameStates.PLAY);
        StartCoroutine(DeathEffectCoroutine());
    }

    public void ShowMenu()
    {
        // Restores time scale because the menu can be reached from a paused or ad state where it
        // was set to 0.
        Time.timeScale = 1;
        playerDeathEffect.ResetEffect();
        player.ResetPlayer();
        player.ShowPlayer();
        BackgroundManager.Instance.StopMovement();
        thingManager.StopManager();
        itemManager.StopManager();
        GameController.Instance.SetGameState(GameController.GameStates.READY);
    }

    #region Coroutine
    private System.Collections.IEnumerator DeathEffectCoroutine()
    {
        GameController.Instance.SetGameState(GameController.GameStates.PLAYER_LOSE);
        gamesPlayedUntilSeeAd++;
        playerDeathEffect.ApplyEffect();
        SoundManager.Instance.Play2DSound(gameOverFX);

        // The record only ever rises: a result equal to the stored one leaves it unchanged.
        int totalResult = ResourcesUtils.ComputeResult(Coins, PlayTime);
        if(totalResult > GamePersistance.Instance.userGameResultRecord)
        {
            GamePersistance.Instance.userGameResultRecord = totalResult;
        }

        // Waits the length of the death effect before showing the defeat menu and resetting layer
        // and background direction for the next run.
        yield return new WaitForSeconds(playerDeathEffect.timeEffect);
        player.ShowInDeathMenu();
        GameController.Instance.SetGameState(GameController.GameStates.DEFEAT);
        GameController.Instance.SetLayer(GameController.LayerModes.FIRST);
        BackgroundManager.Instance.ResetDirection();

        GameAnalytics.Instance.InvokeGameFinishTracker();
        yield return 0;
    }

    private System.Collections.IEnumerator ContinueToPlayCoroutine()
    {
        yield return new WaitForSeconds(1);
        GameController.Instance.SetGameState(GameController.GameStates.RESUME);
        yield return 0;
    }

    private System.Collections.IEnumerator ResumeToPlayCoroutine()
    {
        yield return new WaitForEndOfFrame();
        GameController.Instance.SetGameState(GameController.GameStates.PLAY);
    }

    #endregion
}
