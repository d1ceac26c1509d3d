/*
 * Drives the menu and in-game UI from the GameController state. Each frame, Update refreshes the
 * coin, diamond and FPS texts, handles the back button, then shows or hides transition panels for
 * the current state. Button handlers call into ArcadeGameMode, GameModeManager, SoundManager and
 * PaletteManager, and most dialogs pair a transition with the shared attenuateObject.
 * showingCommingSoonGameMode is set in Start and by the game-mode buttons; it hides the main
 * buttons and blocks StartGameEffect. Transitions go through ManagesTransition, which can first
 * attach basePanelObject as their background.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using GooglePlayGames;

public class UIManager : MonoBehaviour
{
	public Text fpsDisplayText;

	public Text totalUserCoins;
	public Text totalUserDiamonds;

	public Slider FXSlider;
	public Slider MusicSlider;

	public FadeScreenController fadeScreen;
	public PersonalMessageController personalMessage;

	[Header("Panels")]
	public GameObject gameUI;
	public GameObject gameModeComingSoon;

	[Header("Elements needed in transitions")]
	public GameObject attenuateObject;
	public RectTransform basePanelObject;

	[Header ("Transitions")]
	public UITransitionModule mainTitleTransition;
	public UITransitionModule mainButtonsTransition;
	public UITransitionModule nextGameModeTransition;
	public UITransitionModule previousGameModeTransition;

	public UITransitionModule settingsTransition;

	public UITransitionModule pauseTransition;

	public UITransitionModule gameFinishTransition;

	public UITransitionModule exitDialogTransition;

	public UITransitionModule achievementsTransition;

	public UITransitionModule seeAdToContinueTransition;

	public UITransitionModule howToPlayTansition;

	//=============================================
	private AdToContinueController adToContinue;
	private GameFinishController gameFinishController;

	/// <summary>
	/// True when GameModeManager reports its index at the top limit. Update copies it onto
	/// gameModeComingSoon every frame, and it also hides the main buttons and blocks starting a
	/// game.
	/// </summary>
	private bool showingCommingSoonGameMode;

	//=============================================

	void Start ()
	{
		// Both controllers are fetched from the transitions' own GameObjects; Update's
		// ASK_TO_CONTINUE and DEFEAT cases use them.
		adToContinue = seeAdToContinueTransition.GetComponent<AdToContinueController>();
		gameFinishController = gameFinishTransition.GetComponent<GameFinishController>();

		// The sliders start from the saved volumes and fall back to 1 when no value is stored.
		MusicSlider.value = PlayerPrefs.GetFloat(SoundManager.MUSIC_VOL,1f);
		FXSlider.value = PlayerPrefs.GetFloat(SoundManager.FX_VOL,1f);

		// Read once here; after this only NextGameMode and PreviousGameMode change the flag.
		showingCommingSoonGameMode = GameModeManager.Instance.hasIndexReachedTopLimit();

		fadeScreen.StartFadeIn ();
		personalMessage.Hide();
	}

	void Update ()
	{

		totalUserCoins.text = SingletonMonobehaviour<GameEconomy>.Instance.CoinsAsText();
		totalUserDiamonds.text = SingletonMonobehaviour<GameEconomy>.Instance.DiamondsAsText();

		// Instant FPS from the last frame only; for example, a deltaTime of 0.02 s gives 50.
		fpsDisplayText.text = Mathf.RoundToInt(1/Time.deltaTime).ToString();

		ManagesBackButtonPressed();

		// This runs every frame, so each case repeats the same show and hide calls for as long as
		// the state holds.
		switch (SingletonMonobehaviour<GameController>.Instance.GameState) 
		{
		case GameController.GameStates.READY:
			gameUI.SetActive(false);
			
			// READY hides the pause and game-over panels and shows the title, the mode arrows and
			// the main buttons, which stay hidden while the coming-soon mode is selected.
			ManagesTransition(pauseTransition, false, true);
			ManagesTransition(gameFinishTransition, false, true);

			ManagesTransition(mainTitleTransition, true, false);

			if(SingletonMonobehaviour<GamePersistance>.Instance.IsNewVersion())
			{
				personalMessage.Show(

					SingletonMonobehaviour<LocalizationManager>.Instance.GetLocalizedText("_GAME_UPDATED")

					+ " ("+Application.version+")\n "

					+ SingletonMonobehaviour<LocalizationManager>.Instance.GetLocalizedText("_NEW_CONTENT")

				);

				// Clearing the flag right after showing the message keeps it from being shown
				// again on the next frame.
				SingletonMonobehaviour<GamePersistance>.Instance.SetIsNewVersion(false);
			}

			if(!showingCommingSoonGameMode)
			{
				ManagesTransition(mainButtonsTransition, true, false);
			}
			else{
				ManagesTransition(mainButtonsTransition, false, false);

			}
			ManagesTransition(previousGameModeTransition, true, false);
			ManagesTransition(nextGameModeTransition, true, false);

			break;

		case GameController.GameStates.START:
			gameUI.SetActive(true);

			ManagesTransition(mainTitleTransition, false, false);
			ManagesTransition(mainButtonsTransition, false, false);

			ManagesTransition(previousGameModeTransition, false, false);
			ManagesTransition(nextGameModeTransition, false, false);

			ManagesTransition(gameFinishTransition, false, true);

			break;

		// PLAY leaves every panel as the earlier states set it.
		case GameController.GameStates.PLAY:
			
			break;

		case GameController.GameStates.PAUSE:
			ManagesTransition(pauseTransition, true, true);

			break;

		case GameController.GameStates.RESUME:
			// RESUME hides both the pause panel and the ad-to-continue panel, so it covers a
			// return from either one.
			gameUI.SetActive(true); 

			ManagesTransition(pauseTransition, false, true);

			ManagesTransition(seeAdToContinueTransition, false, false);
			
			break;

		case GameController.GameStates.DEFEAT:
			gameUI.SetActive(false);

			
			// Checked before the transition below is shown, so counting and the reward
			// notification start only while the game-over transition has not yet started.
			if(!gameFinishTransition.hasStarted())
			{
				gameFinishController.StartCounting();

				NotificationsManager.Instance.SetNotification(NotificationsManager.NotificationType.REWARD, true);

			}
			
			//This should always be after the "Has started"
			ManagesTransition(gameFinishTransition, true, true);

			break;

		case GameController.GameStates.ASK_TO_CONTINUE:
			gameUI.SetActive(false);

			ManagesTransition(seeAdToContinueTransition, true, false);

			// StartFade is called again on every frame while ASK_TO_CONTINUE holds.
			adToContinue.StartFade();
			break;
		}

		// Applied after the switch, whatever the state.
		gameModeComingSoon.SetActive(showingCommingSoonGameMode);
	}

	//=============================================
	public void PauseGame()
	{
		ArcadeGameMode.Instance.PauseGame();
	}

	public void GoToShopScene()
	{
		NotificationsManager.Instance.SetNotification(NotificationsManager.NotificationType.REWARD, false);
		// The reward notification is cleared first; the coroutine then fades out and opens the
		// shop one second later.
		StartCoroutine(GoToShopWithFadeOut());	
	}

	public void SeeAd()
	{
		ArcadeGameMode.Instance.ContinueFromAdGame();
	}

	//=============================================
	//Handles buttons
	//=============================================

	public void NextGameMode()
	{
		GameModeManager.Instance.NextGameMode();

		// Recomputed after the index moves: true only when the new index is at the top limit.
		if(GameModeManager.Instance.hasIndexReachedTopLimit())
		{
			showingCommingSoonGameMode = true;
		}
		else{
			showingCommingSoonGameMode = false;
		}
	}

	public void PreviousGameMode()
	{
		// The bottom limit is checked before the index moves, so the flag ends true only when the
		// press starts at the bottom limit, and false otherwise.
		if(showingCommingSoonGameMode)
		{
			showingCommingSoonGameMode = false;
		}

		if(GameModeManager.Instance.hasIndexReachedBottomLimit())
		{
			showingCommingSoonGameMode = true;
		}

		GameModeManager.Instance.PreviousGameMode();
	}

	public void ShowSystemAchievements()
	{
		// The platform achievements UI opens only when the player is logged in.
		if(SingletonMonobehaviour<GameController>.Instance.IsPlayerLoggedInGooglePlay)
		{
			Social.ShowAchievementsUI();
		}
	}

	public void GoToFacebookPage()
	{
		Application.OpenURL ("https://www.facebook.com/talvilix/");
	}

	public void GoToGamePage()
	{
		Application.OpenURL ("market://details?id=com.ObtaNix.SwitchMe");
	}

	public void ExitGame()
	{
		// Progress is saved before the fade and the quit.
		SingletonMonobehaviour<GamePersistance>.Instance.Save();
			        
        fadeScreen.StartFadeOut ();
			        
        Application.Quit ();
	}

	public void StartGameEffect()
	{
		// Ignored outside READY, and also while the coming-soon mode is selected.
		if(SingletonMonobehaviour<GameController>.Instance.isGameStateAs(GameController.GameStates.READY) && !showingCommingSoonGameMode)
			ArcadeGameMode.Instance.StartGame();
	}

	public void ShowMenu()
	{
		ArcadeGameMode.Instance.ShowMenu();
	}
	//=============================================
	public void ShowThanksForWatching()
	{
		// Dims the background behind the message; HidePersonalMessage turns it off again.
		attenuateObject.SetActive(true);

		
		string message = string.Empty;

		message = SingletonMonobehaviour<LocalizationManager>.Instance.GetLocalizedText("_THANKS")
			                +"\n"+SingletonMonobehaviour<LocalizationManager>.Instance.GetLocalizedText("_MORE_DIAMONDS_LATER");

        personalMessage.Show(message);
	}

	public void HidePersonalMessage()
	{
		attenuateObject.SetActive(false);

        personalMessage.Hide();
	}

	public void ShowSettings()
	{
		attenuateObject.SetActive(true);
		ManagesTransition(settingsTransition,true,true);
	}

	public void HideSettings()
	{
		attenuateObject.SetActive(false);
		ManagesTransition(settingsTransition,false,true);
	}

	public void ShowNotAvailableAd()
	{
		attenuateObject.SetActive(true);
		personalMessage.Show(SingletonMonobehaviour<LocalizationManager>.Instance.GetLocalizedText("_AD_NOT_AVAILABLE"));
	}

	public void HideExitDialog()
	{
		attenuateObject.SetActive(false);

		// Calls ShowTransition directly; hiding never attaches a background panel, so this matches
		// ManagesTransition with false.
		exitDialogTransition.ShowTransition(false);
	}

	public void ShowAchievementsAndRanking()
	{
		attenuateObject.SetActive(true);
		
		// Opening the achievements panel clears the ACHIEVEMENT notification.
		NotificationsManager.Instance.SetNotification(NotificationsManager.NotificationType.ACHIEVEMENT, false);
		ManagesTransition(achievementsTransition,true,false);
	}

	public void HideAchievementsAndRanking()
	{
		attenuateObject.SetActive(false);
		
		ManagesTransition(achievementsTransition,false,false);
	}

	public void ShowHowToPlay()
	{
		ManagesTransition(howToPlayTansition,true,false);
	}

	public void HideHowToPlay()
	{
		ManagesTransition(howToPlayTansition,false,false);
	}

	public void ContinueGameFromAd()
	{
		ArcadeGameMode.Instance.ContinueFromAdGame();

		// The panel is hidden right away; the RESUME state in Update hides it as well.
		ManagesTransition(seeAdToContinueTransition, false, false);
	}

	public void NotContinueGameFromAd()
	{
		ArcadeGameMode.Instance.NotContinueGameFromAd();

		ManagesTransition(seeAdToContinueTransition, false, false);
	}

	public void ChangeBaseColors()
	{
		SingletonMonobehaviour<PaletteManager>.Instance.ChangeToNextPalette();
	}

	public void OnChangeMusicVol(float _value)
	{
		SoundManager.Instance.ChangeMusicVol(_value);
	}

	public void OnChangeFXVol(float _value)
	{
		SoundManager.Instance.ChangeFXVol(_value);
	}

	//=============================================
	private void ManagesTransition(UITransitionModule _transition, bool _state, bool _basePanel = true)
	{
		if(_state)
		{
			if(_basePanel)
			{
				_transition.SetBackgroundPanel(basePanelObject);
			}
			
			_transition.ShowTransition(true);

		}
		else{
			_transition.ShowTransition(false);
		}
		
	}

	/// <summary>
	/// Waits one second after the fade starts, then opens the shop through GameModeManager.
	/// </summary>
	IEnumerator GoToShopWithFadeOut()
	{
		fadeScreen.StartFadeOut ();
		yield return new WaitForSeconds (1f);
		GameModeManager.Instance.GoToShop ();
	}

	/// <summary>
	/// In READY the back button closes the first open overlay, checked in the order how-to-play,
	/// settings, achievements, personal message, and opens the exit dialog when none is open. In
	/// PLAY it pauses the game, in PAUSE it shows the menu, and other states ignore it.
	/// </summary>
	private void ManagesBackButtonPressed()
	{
		if(GameInput.instance.BackButtonPressed())
		{
			if(SingletonMonobehaviour<GameController>.Instance.isGameStateAs(GameController.GameStates.READY))
			{
				if( howToPlayTansition.hasStarted())
				{
					HideHowToPlay();
				}
				else if(settingsTransition.hasStarted())
				{
					HideSettings();
				}
				else if(achievementsTransition.hasStarted())
				{
					HideAchievementsAndRanking();
				}
				else if(personalMessage.HasStarted())
				{
					// Unlike HidePersonalMessage, this leaves attenuateObject as it is.
					personalMessage.Hide();
				}
				else
				{
					attenuateObject.SetActive(true);
					ManagesTransition(exitDialogTransition,true,false);
				}
			}
			else if(SingletonMonobehaviour<GameController>.Instance.isGameStateAs(GameController.GameStates.PLAY))
			{
				ArcadeGameMode.Instance.PauseGame();
			}
			else if(SingletonMonobehaviour<GameController>.Instance.isGameStateAs(GameController.GameStates.PAUSE))
			{
                ShowMenu();
			}
		}
	}
}
