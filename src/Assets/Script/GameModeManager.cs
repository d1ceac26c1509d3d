/*
 * Boots the game and swaps additively loaded scenes. Awake sets frame and quality settings,
 * initializes the store, loads save data and localization, then loads the main menu and the first
 * game mode scene. The selected mode index runs from 0 to gameModeSceneNames.Length inclusive; the
 * value equal to Length is a slot with no mode scene loaded. Every load or unload of a mode scene
 * is guarded so that slot is never used as an array index. The shop and main menu methods unload
 * one set of scenes and load the other.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Assets.SimpleAndroidNotifications;

public class GameModeManager : MonoBehaviour
{
    const int MAIN_MENU_SCENE_INDEX = 1;
    const int SHOP_SCENE_INDEX = 2;

	public bool debugMode;
    public string[] gameModeSceneNames;
	public static GameModeManager Instance;

	public int CurrentGameModeSelected {get; private set;}

	void Awake()
	{
		// Only the first instance becomes Instance; a later one still runs the rest of Awake.
		if (Instance == null)
		{
			Instance = this;
		}
		
		Application.targetFrameRate = 30;
		QualitySettings.vSyncCount = 0;
		QualitySettings.antiAliasing = 0;

		SingletonMonobehaviour<GameStore>.Instance.Initialize();
		this.CurrentGameModeSelected = 0;

		// Save data is loaded before the menu and mode scenes are requested, so those scenes find
		// the managers already holding stored values.
		SingletonMonobehaviour<GamePersistance>.Instance.Load();
		SingletonMonobehaviour<LocalizationManager>.Instance.Initialize();
		SceneManager.LoadScene(MAIN_MENU_SCENE_INDEX, LoadSceneMode.Additive);
        SceneManager.LoadScene(gameModeSceneNames[this.CurrentGameModeSelected], LoadSceneMode.Additive);
		SingletonMonobehaviour<GameAnalytics>.Instance.InvokeTimeSinceLastLoginTracker();

		NotificationManager.CancelAll();
	}

	public void GoToShop()
	{
		SceneManager.UnloadSceneAsync(MAIN_MENU_SCENE_INDEX);
        if (this.CurrentGameModeSelected < this.gameModeSceneNames.Length)
        {
            SceneManager.UnloadSceneAsync(this.gameModeSceneNames[this.CurrentGameModeSelected]);
        }
		SceneManager.LoadScene(SHOP_SCENE_INDEX, LoadSceneMode.Additive);
	}

	public void GoToMainMenu()
	{
		SceneManager.UnloadSceneAsync(SHOP_SCENE_INDEX);
		SceneManager.LoadScene(MAIN_MENU_SCENE_INDEX, LoadSceneMode.Additive);
        if (this.CurrentGameModeSelected < this.gameModeSceneNames.Length)
        {
            SceneManager.LoadScene(this.gameModeSceneNames[this.CurrentGameModeSelected], LoadSceneMode.Additive);
        }
	}

	public void NextGameMode()
	{
        int next = this.CurrentGameModeSelected + 1;

        // Example with three names: 0→1→2→3 (no scene loaded); next from 3 gives 4, which exceeds
        // Length and wraps to 0.
        if (this.CurrentGameModeSelected < this.gameModeSceneNames.Length)
        {
            SceneManager.UnloadSceneAsync(this.gameModeSceneNames[this.CurrentGameModeSelected]);
        }
		this.CurrentGameModeSelected = next;

        if (this.CurrentGameModeSelected > this.gameModeSceneNames.Length)
        {
             this.CurrentGameModeSelected = 0;
        }

        if (this.CurrentGameModeSelected < this.gameModeSceneNames.Length)
        {
            SceneManager.LoadScene(this.gameModeSceneNames[this.CurrentGameModeSelected], LoadSceneMode.Additive);
        }
	}

	public void PreviousGameMode()
	{
		if (this.CurrentGameModeSelected < this.gameModeSceneNames.Length)
        {
		    SceneManager.UnloadSceneAsync(this.gameModeSceneNames[this.CurrentGameModeSelected]);
        }

		// Stepping back from 0 moves to the empty slot at Length rather than to the last mode, and
		// loads nothing.
		int prev = this.CurrentGameModeSelected - 1;
		if (prev >= 0)
		{
			this.CurrentGameModeSelected = prev;
			SceneManager.LoadScene(this.gameModeSceneNames[this.CurrentGameModeSelected], LoadSceneMode.Additive);
		}
		else
        {
            this.CurrentGameModeSelected = this.gameModeSceneNames.Length;
        }
	}

    /// <summary>
    /// True only on the empty slot at index Length; NextGameMode still wraps from there to 0.
    /// </summary>
    public bool hasIndexReachedTopLimit()
    {
        return this.CurrentGameModeSelected >= this.gameModeSceneNames.Length;
    }

    public bool hasIndexReachedBottomLimit()
    {
        return this.CurrentGameModeSelected <= 0;
    }


}
