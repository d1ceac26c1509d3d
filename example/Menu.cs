/*
 * Builds the menu scene in two steps. MakeMenuPrefabs makes the achievement element prefab that is
 * handed to AchievementsManager. BuildMenu lays out the menu canvas, its panels, the in-game HUD
 * and the AchievementsManager, then creates UIManager last and gives it every panel. Button
 * actions are lambdas over a local ui that is still null when they are made; they read it only
 * when clicked, after it has been set. Fade and SoundSlider are small helpers: one sets a fade's
 * colours and times, and the other ties a slider to the mixer made in the Boot scene.
 */
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// Scene 1: the main menu, its panels and the in-game HUD.
public static partial class Scenes
{
    static AchievementController achievementPrefab;

    static void MakeMenuPrefabs()
    {
        // t is the element's own transform and is the parent of most of its parts.
        GameObject root = Ui("AchievementElement", null);
        Transform t = root.transform;
        AchievementController element = root.AddComponent<AchievementController>();
        element.rewardTypeScale = 1;
        // These two images get no parent, so during the prefab phase they become separate prefabs
        // rather than children of the element; only their GameObjects are kept.
        element.coinReward = Img("CoinReward", null).gameObject;
        element.diamondReward = Img("DiamondReward", null).gameObject;
        element.achievementStatus = Img("Status", t);
        element.achievementType = Img("TypeIcon", t);
        element.titleText = Txt("AchievementTitle", t);
        element.descriptionText = Txt("AchievementDescription", t);
        // RewardType is a bare RectTransform with no graphic on it.
        element.rewardType = Anchor("RewardType", t);
        element.rewardText = Txt("Reward", t);
        element.goalText = Txt("Goal", t);
        // Label adds a LocalizedTextModule with the key _CLAIMED on top of a Text, while Txt-made
        // fields such as rewardText carry no key.
        element.claimedText = Label("Claimed", t, "_CLAIMED");
        element.progressBar = Img("ProgressBar", t).gameObject;
        // Progress is a child of the progress bar, not of the element itself.
        element.progress = Img("Progress", element.progressBar.transform);
        CustomButton claim = Button("Claim", t, null, "_CLAIM");
        // Since null was passed as the action, Claim on the element is the button's only listener.
        claim.onCustomClick.AddListener(element.Claim);
        element.claimButton = claim.gameObject;
        achievementPrefab = element;
    }

    static void BuildMenu()
    {
        // Starts as null and is assigned near the end. Every lambda below captures this variable,
        // not its current value, so a click uses the UIManager once it exists.
        UIManager ui = null;
        Transform root = Ui("MenuCanvas", null).transform;

        //Drawn over everything (last sibling at the end)
        FadeScreenController fade = Img("FadeScreen", root).gameObject.AddComponent<FadeScreenController>();
        // Black to black, with 0.5 seconds for both fade in and fade out.
        Fade(fade, Color.black, Color.black, 0.5f);

        //Made before UIManager: its Start hides the message
        UITransitionModule message = Panel("PersonalMessage", root, true);
        PersonalMessageController personal = message.gameObject.AddComponent<PersonalMessageController>();
        Txt("Message", message.transform);
        // Closing goes through UIManager rather than through the message controller.
        Button("CloseMessage", message.transform, () => ui.HidePersonalMessage());

        // Attenuate and BasePanel start inactive. Img also turns raycastTarget off, so neither
        // image catches clicks.
        GameObject attenuate = Img("Attenuate", root, false).gameObject;
        RectTransform basePanel = Img("BasePanel", root, false).GetComponent<RectTransform>();
        // Fps, Coins and Diamonds are plain texts with no localization key; UIManager receives
        // them at the end.
        Text fps = Txt("Fps", root);
        Text coins = Txt("Coins", root);
        Text diamonds = Txt("Diamonds", root);

        UITransitionModule title = Panel("Title", root, true);
        Img("Logo", title.transform).gameObject.AddComponent<LocalizedImageModule>().languagesToImages =
            new[] { new LocalizedImageModule.LanguageToImage { key = SystemLanguage.English } };
        ClockHandController clock = Ui("Clock", title.transform).AddComponent<ClockHandController>();
        clock.minuteHandSpeed = 90;
        clock.hourHand = Img("HourHand", clock.transform).transform;
        clock.minuteHand = Img("MinuteHand", clock.transform).transform;

        UITransitionModule buttons = Panel("MainButtons", root, true);
        Transform b = buttons.transform;
        Button("Play", b, () => ui.StartGameEffect(), "_PLAY");
        Button("Settings", b, () => ui.ShowSettings(), "_SETTINGS");
        CustomButton achievementsButton = Button("Achievements", b, () => ui.ShowAchievementsAndRanking(), "_ACHIEVEMENTS");
        // The badges start inactive and sit on their buttons; NotificationsManager receives them
        // further down.
        GameObject achievementBadge = Img("AchievementBadge", achievementsButton.transform, false).gameObject;
        Button("HowToPlay", b, () => ui.ShowHowToPlay(), "_HOW_TO_PLAY");
        CustomButton shopButton = Button("Shop", b, () => ui.GoToShopScene(), "_SHOP");
        GameObject rewardBadge = Img("RewardBadge", shopButton.transform, false).gameObject;
        Button("ChangeColors", b, () => ui.ChangeBaseColors());
        Button("GooglePlay", b, () => ui.ShowSystemAchievements());
        Button("Facebook", b, () => ui.GoToFacebookPage());
        Button("Rate", b, () => ui.GoToGamePage());

        // A null action leaves the click empty here; it is wired to SeeAdToFreeDiamond once the ad
        // controller exists.
        CustomButton free = Button("FreeDiamonds", b, null);
        AdToFreeDiamondController freeAd = free.gameObject.AddComponent<AdToFreeDiamondController>();
        AndroidNotificationController notification = free.gameObject.AddComponent<AndroidNotificationController>();
        notification.keyTitle = "_NOTIFICATION_TITLE";
        notification.keyDescription = "_NOTIFICATION_DESCRIPTION";
        // 300 seconds, the same number as GameAdvertisement's timeToGetNewDiamondAfterAd in the
        // Boot scene. The two are set separately, so changing one leaves the other as it is.
        notification.secondsToNotify = 300;
        notification.iconType = NotificationIcon.Clock;
        freeAd.diamondsGot = 5;
        freeAd.arrowImage = Img("Arrow", free.transform);
        freeAd.canSeeAdText = Label("FreeDiamondsLabel", free.transform, "_FREE_DIAMONDS");
        freeAd.timeLeftText = Txt("TimeLeft", free.transform);
        // Each UnityEvent is created before AddListener is called, since AddListener on a null
        // field would throw.
        freeAd.OnAdSeen = new UnityEvent();
        freeAd.OnAdSeen.AddListener(() => ui.ShowThanksForWatching());
        // Listeners run in the order added: the thanks message first, then the notification is
        // started.
        freeAd.OnAdSeen.AddListener(notification.StartNotification);
        freeAd.OnNotAvailableAd = new UnityEvent();
        freeAd.OnNotAvailableAd.AddListener(() => ui.ShowNotAvailableAd());
        free.onCustomClick.AddListener(freeAd.SeeAdToFreeDiamond);

        UITransitionModule next = Panel("NextModePanel", root, true);
        // The next and previous mode panels start shown, while ComingSoon starts hidden.
        Button("NextMode", next.transform, () => ui.NextGameMode());
        UITransitionModule previous = Panel("PreviousModePanel", root, true);
        Button("PreviousMode", previous.transform, () => ui.PreviousGameMode());
        GameObject comingSoon = Ui("ComingSoon", root, false);
        Label("ComingSoonLabel", comingSoon.transform, "_COMING_SOON");

        GameObject hud = Ui("GameUI", root, false);
        // The HUD root starts inactive. DiamondInfo under it also starts inactive and holds the
        // RunDiamonds text.
        UIPlayGameController play = hud.AddComponent<UIPlayGameController>();
        play.scoreText = Txt("Score", hud.transform);
        play.timeText = Txt("Time", hud.transform);
        play.diamondInfo = Ui("DiamondInfo", hud.transform, false);
        play.diamondText = Txt("RunDiamonds", play.diamondInfo.transform);
        Button("Pause", hud.transform, () => ui.PauseGame());

        // From here on, panels start hidden, unlike Title, MainButtons and the two mode panels
        // above.
        UITransitionModule settings = Panel("SettingsPanel", root, false);
        Transform s = settings.transform;
        Label("SettingsTitle", s, "_SETTINGS");
        Label("FXLabel", s, "_FX");
        // The keys are SoundManager's FX_VOL and MUSIC_VOL constants, and each change of value
        // also calls the matching UIManager handler.
        Slider fxSlider = SoundSlider("FXSlider", s, SoundManager.FX_VOL, _value => ui.OnChangeFXVol(_value));
        Label("MusicLabel", s, "_MUSIC");
        Slider musicSlider = SoundSlider("MusicSlider", s, SoundManager.MUSIC_VOL, _value => ui.OnChangeMusicVol(_value));
        Button("CloseSettings", s, () => ui.HideSettings());

        UITransitionModule pause = Panel("PausePanel", root, false);
        Label("PauseLabel", pause.transform, "_PAUSE");
        // Resume calls PauseGame, the same method as the HUD's Pause button.
        Button("Resume", pause.transform, () => ui.PauseGame(), "_RESUME");
        Button("Home", pause.transform, () => ui.ShowMenu());

        UITransitionModule finish = Panel("GameFinishPanel", root, false);
        Transform f = finish.transform;
        GameFinishController finishController = finish.gameObject.AddComponent<GameFinishController>();
        Label("GameOverLabel", f, "_GAME_OVER");
        finishController.coinsText = Txt("FinishCoins", f);
        finishController.timeText = Txt("FinishTime", f);
        finishController.diamondsText = Txt("FinishDiamonds", f);
        finishController.resultText = Txt("Result", f);
        Label("RecordLabel", f, "_RECORD");
        finishController.recordText = Txt("Record", f);
        finishController.countingTime = 1;
        // The screenshot canvas is a child of the finish panel with its own coins, time and result
        // texts, but no diamonds or record text.
        ScreenshotCanvasController screenshot = Ui("ScreenshotCanvas", f).AddComponent<ScreenshotCanvasController>();
        screenshot.coinsText = Txt("ShotCoins", screenshot.transform);
        screenshot.timeText = Txt("ShotTime", screenshot.transform);
        screenshot.resultText = Txt("ShotResult", screenshot.transform);
        finishController.screenshotCanvas = screenshot;
        // Retry bypasses UIManager and reads ArcadeGameMode.Instance when clicked, not when built.
        Button("Retry", f, () => ArcadeGameMode.Instance.RetryGame());
        Button("FinishHome", f, () => ui.ShowMenu());

        UITransitionModule exit = Panel("ExitDialog", root, false);
        Label("ExitQuestion", exit.transform, "_EXIT_QUESTION");
        Button("Yes", exit.transform, () => ui.ExitGame(), "_YES");
        Button("No", exit.transform, () => ui.HideExitDialog(), "_NO");

        UITransitionModule achievements = Panel("AchievementsPanel", root, false);
        Transform a = achievements.transform;
        Label("AchievementsTitle", a, "_ACHIEVEMENTS");
        Text total = Txt("Total", a);
        SliderAchievementsController scroll = Ui("Scroll", a).AddComponent<SliderAchievementsController>();
        scroll.scrollBackgroundImage = Img("ScrollBackground", scroll.transform);
        // Content sits inside the scroll and the footer inside the content, so the footer is one
        // of the list's children.
        RectTransform content = Anchor("AchievementsContent", scroll.transform);
        scroll.scrollFooter = Anchor("ScrollFooter", content);
        FadeScreenController flash = Img("Flash", a).gameObject.AddComponent<FadeScreenController>();
        // The flash goes from white to clear in 0.3 seconds, faster than the 0.5-second screen
        // fade.
        Fade(flash, Color.white, Color.clear, 0.3f);
        Button("CloseAchievements", a, () => ui.HideAchievementsAndRanking());

        //Always active: it unlocks achievements while playing
        AchievementsManager manager = Ui("AchievementsManager", root).AddComponent<AchievementsManager>();
        manager.totalUnlockedText = total;
        // achievementPrefab is set only by MakeMenuPrefabs, which Register calls before any scene
        // is built.
        manager.achievementElementPrefab = achievementPrefab;
        manager.contentTransform = content;
        manager.flashEffect = flash;
        manager.unlockFX = Clip("Unlock");
        manager.claimFX = Clip("Claim");

        UITransitionModule adToContinue = Panel("ContinuePanel", root, false);
        Transform c = adToContinue.transform;
        AdToContinueController continueController = adToContinue.gameObject.AddComponent<AdToContinueController>();
        // The ad and the 5-second fade both lead into UIManager: a seen ad continues the game, and
        // a finished fade does not.
        continueController.secondsFading = 5;
        continueController.fadeTransition = Img("ContinueFill", c);
        continueController.OnAdSeen = new UnityEvent();
        continueController.OnAdSeen.AddListener(() => ui.ContinueGameFromAd());
        continueController.OnFadeDone = new UnityEvent();
        continueController.OnFadeDone.AddListener(() => ui.NotContinueGameFromAd());
        Label("ContinueQuestion", c, "_CONTINUE_QUESTION");
        Button("WatchAd", c, continueController.SeeAd);
        // NoThanks runs two listeners in order, UIManager's NotContinueGameFromAd and then
        // ResetState on the controller; the end of the fade runs only the first.
        Button("NoThanks", c, () => ui.NotContinueGameFromAd(), "_NO").onCustomClick.AddListener(continueController.ResetState);

        UITransitionModule howToPlay = Panel("HowToPlayPanel", root, false);
        Label("HowToPlayTitle", howToPlay.transform, "_HOW_TO_PLAY");
        Label("HowToPlayText", howToPlay.transform, "_HOW_TO_PLAY_TEXT");
        Button("CloseHowToPlay", howToPlay.transform, () => ui.HideHowToPlay());

        // Notifications is built after both badges exist, and both are handed to it.
        NotificationsManager notifications = Ui("Notifications", root).AddComponent<NotificationsManager>();
        notifications.achievementNotification = achievementBadge;
        notifications.rewardNotification = rewardBadge;

        fade.transform.SetAsLastSibling();
        // UIManager is made only after every panel it refers to; from here on a click finds ui
        // set.
        ui = Ui("UIManager", root).AddComponent<UIManager>();
        ui.fpsDisplayText = fps;
        ui.totalUserCoins = coins;
        ui.totalUserDiamonds = diamonds;
        ui.FXSlider = fxSlider;
        ui.MusicSlider = musicSlider;
        ui.fadeScreen = fade;
        ui.personalMessage = personal;
        ui.gameUI = hud;
        ui.gameModeComingSoon = comingSoon;
        ui.attenuateObject = attenuate;
        ui.basePanelObject = basePanel;
        ui.mainTitleTransition = title;
        ui.mainButtonsTransition = buttons;
        ui.nextGameModeTransition = next;
        ui.previousGameModeTransition = previous;
        ui.settingsTransition = settings;
        ui.pauseTransition = pause;
        ui.gameFinishTransition = finish;
        ui.exitDialogTransition = exit;
        ui.achievementsTransition = achievements;
        ui.seeAdToContinueTransition = adToContinue;
        ui.howToPlayTansition = howToPlay;
    }

    /// <summary>
    /// Uses one duration for both directions: _seconds goes to fadeInTime and fadeOutTime alike,
    /// _toFade is the fade colour and _start is the starting colour.
    /// </summary>
    static void Fade(FadeScreenController _fade, Color _toFade, Color _start, float _seconds)
    {
        _fade.colorToFade = _toFade;
        _fade.startColor = _start;
        _fade.fadeInTime = _seconds;
        _fade.fadeOutTime = _seconds;
    }

    static Slider SoundSlider(string _name, Transform _parent, string _key, UnityAction<float> _onChange)
    {
        GameObject go = Ui(_name, _parent);
        Slider slider = go.AddComponent<Slider>();
        SliderSoundController sound = go.AddComponent<SliderSoundController>();
        // mixer is assigned only in BuildBoot, so a slider made before the Boot scene is built
        // gets a null mixer.
        sound.audioMixer = mixer;
        sound.keyValue = _key;
        // The slider object carries both the SliderSoundController for _key and the _onChange
        // listener.
        slider.onValueChanged.AddListener(_onChange);
        return slider;
    }
}
