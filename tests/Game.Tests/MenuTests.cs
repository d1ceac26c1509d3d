/*
 * xUnit tests that drive the game through the Play and Engine helpers: boot, click objects by
 * name, advance frames or seconds, and read labels. They check free diamonds from an ad with their
 * cooldown and notification, an achievement unlocked in a run and then claimed, the settings
 * volumes, back key, exit dialog and links, localized labels, and switching game modes. Each test
 * ends by checking Play.NoExceptions, and some boot again with _data: Play.Data to see what was
 * saved.
 */
using System;
using System.IO;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using FyberPlugin;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Read each time through SingletonMonobehaviour.Instance, which reuses the cached component or
    /// else finds or creates one.
    /// </summary>
    static GameEconomy Economy => SingletonMonobehaviour<GameEconomy>.Instance;

    // An ad pays the free diamonds, thanks, counts down, schedules the notification; no ad pays nothing.
    [Fact]
    public void FreeDiamondsByAdCountDownAndNotify()
    {
        Play.Boot(_android: true);
        Assert.Equal("Free diamonds", Play.Text("FreeDiamondsLabel"));

        Play.Click("FreeDiamonds");
        Play.Frames(2);
        // Boot starts with 0 diamonds, so the ad paid 5.
        Assert.Equal(5, Economy.Diamonds);
        Assert.Equal("Thanks for watching!\nCome back later for more diamonds.", Play.Text("Message"));
        // A TimeLeft from 4:50 to 4:59 means a five-minute cooldown, which the 290 to 300 second
        // notification check and the 301 second rewind below agree with.
        Assert.Matches(@"^4:5\d$", Play.Text("TimeLeft"));
        Assert.Null(Play.Text("FreeDiamondsLabel"));
        // During the cooldown the button cannot be clicked, so no second payment is possible.
        Assert.False(Play.TryClick("FreeDiamonds"));
        Assert.Equal(5, Economy.Diamonds);
        ScheduledNotification notification = Assert.Single(NotificationManager.Scheduled);
        Assert.Equal("Free diamond!", notification.title);
        Assert.InRange((notification.due - DateTime.Now).TotalSeconds, 290, 300);

        Play.Click("CloseMessage");
        // Moves the last ad 301 seconds back so the five-minute cooldown has run out without
        // waiting.
        GamePersistance.Instance.lastTimeAdToFreeDiamondSeen = DateTime.Now.AddSeconds(-301);
        Play.Frames(1);
        Assert.Null(Play.Text("TimeLeft"));
        Fyber.AdsAvailableForTesting = false;
        Play.Click("FreeDiamonds");
        Play.Frames(2);
        Assert.Equal("No ad available right now.", Play.Text("Message"));
        Assert.Equal(5, Economy.Diamonds);
        // A missing ad schedules no second notification.
        Assert.Single(NotificationManager.Scheduled);
        Play.NoExceptions();
    }

    // Ten seconds alive unlock A_NEW_BEGINNER: badge, Google Play report, the list of 16 with its total; the claim pays and is saved.
    [Fact]
    public void AchievementUnlocksReportsAndIsClaimed()
    {
        // _debug: true makes the Invencible GUI button available, and Engine.PressGui presses it
        // once.
        Play.Boot(_debug: true);
        AchievementScriptableObject beginner = SingletonMonobehaviour<GameAchievements>.Instance.Achievements[GameAchievements.AchievementType.A_NEW_BEGINNER];
        Play.StartRun();
        Engine.PressGui("Invencible");
        // Waits up to 12 seconds for the ten seconds alive; invincibility keeps the player from
        // dying first.
        Play.Until(() => beginner.Status == AchievementScriptableObject.AchievementStatus.UNLOCKED, 12, "A_NEW_BEGINNER unlocked");
        Assert.Contains(new System.Collections.Generic.KeyValuePair<string, double>("CgkI_switchme_00", 100), PlayGamesPlatform.ReportedAchievements);

        Engine.Back();
        Play.Frames(2);
        Play.Click("Home");
        Play.Frames(2);
        // The badge stays on the menu until the achievements panel is opened.
        Assert.True(Play.Shows("AchievementBadge"));
        Play.Click("Achievements");
        Play.Frames(1);
        Assert.False(Play.Shows("AchievementBadge"));
        Assert.Equal(16, UnityEngine.Object.FindObjectsOfType<AchievementController>().Length);
        Assert.Equal("Beginner", Play.Text("AchievementTitle"));
        int unlocked = SingletonMonobehaviour<GameAchievements>.Instance.Achievements.Values.Count(a => !a.isLocked());
        // With 1 of 16 unlocked, RoundToInt(6.25) gives "TOTAL 6%"; the count is read, not
        // assumed, since other achievements may unlock too.
        Assert.Equal("TOTAL " + Mathf.RoundToInt(unlocked * 100f / 16) + "%", Play.Text("Total"));

        int coins = Economy.Coins;
        Play.Click("Claim");
        Play.Seconds(1);
        // The claim pays 50 coins within the one second waited.
        Assert.Equal(coins + 50, Economy.Coins);
        Assert.Equal(AchievementScriptableObject.AchievementStatus.CLAIMED, beginner.Status);
        Assert.Equal("Claimed", Play.Text("Claimed"));
        Play.NoExceptions();

        // A second boot on the same data folder checks that coins and the claim were saved.
        Play.Boot(_data: Play.Data);
        Assert.Equal(coins + 50, Economy.Coins);
        Assert.Equal(AchievementScriptableObject.AchievementStatus.CLAIMED, SingletonMonobehaviour<GameAchievements>.Instance.Achievements[GameAchievements.AchievementType.A_NEW_BEGINNER].Status);
        Play.NoExceptions();
    }

    // The volumes survive a restart; back closes the open panel, else asks to exit; No hides, Yes saves and quits; the links open.
    [Fact]
    public void SettingsBackKeyExitAndLinks()
    {
        Play.Boot();
        Play.Click("Settings");
        Play.Frames(1);
        Assert.True(Engine.Slide("FXSlider", 0.25f));
        Assert.True(Engine.Slide("MusicSlider", 0.5f));
        // GetFloat defaults to 1, so these checks fail unless the sliders wrote their values.
        Assert.Equal(0.25f, PlayerPrefs.GetFloat("FX_Vol", 1));
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("Music_Vol", 1));
        Engine.Back();
        Play.Frames(1);
        Assert.False(Play.Shows("SettingsPanel"));

        // Back closes each open panel without also opening the exit dialog.
        foreach ((string button, string panel) in new[] { ("HowToPlay", "HowToPlayPanel"), ("Achievements", "AchievementsPanel"), ("FreeDiamonds", "PersonalMessage") })
        {
            Play.Click(button);
            Play.Frames(1);
            Assert.True(Play.Shows(panel), panel);
            Engine.Back();
            Play.Frames(1);
            Assert.False(Play.Shows(panel), panel);
            Assert.False(Play.Shows("ExitDialog"));
        }

        // With no panel open, back asks to exit.
        Engine.Back();
        Play.Frames(2);
        Assert.Equal("Do you want to exit?", Play.Text("ExitQuestion"));
        Play.Click("No");
        Assert.False(Play.Shows("ExitDialog"));

        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        // Console output is captured because the stubbed OpenURL only prints the address; it is
        // restored before the checks.
        Console.SetOut(output);
        Play.Click("Facebook");
        Play.Click("Rate");
        Console.SetOut(console);
        Assert.Contains("https://www.facebook.com/talvilix/", output.ToString());
        Assert.Contains("market://details?id=com.ObtaNix.SwitchMe", output.ToString());

        Engine.Back();
        Play.Frames(2);
        Play.Click("Yes");
        Assert.True(Engine.QuitRequested);
        // Yes both requests the quit and saves gameData.dat into Play.Data.
        Assert.True(File.Exists(Path.Combine(Play.Data, "gameData.dat")));
        Play.NoExceptions();

        Play.Boot(_data: Play.Data);
        Play.Click("Settings");
        Play.Frames(1);
        // After the restart, the sliders are set back to the saved volumes.
        Assert.Equal(0.25f, UnityEngine.Object.FindObjectOfType<UIManager>().FXSlider.value);
        Assert.Equal(0.5f, UnityEngine.Object.FindObjectOfType<UIManager>().MusicSlider.value);
        Play.NoExceptions();
    }

    // Labels show the English texts; an unknown key shows "Missing".
    [Fact]
    public void LabelsAreLocalizedAndUnknownKeysMissing()
    {
        Play.Boot();
        Assert.Equal("Shop", Play.Text("ShopLabel"));
        Assert.Equal("How to play", Play.Text("HowToPlayLabel"));
        Play.Click("HowToPlay");
        Play.Frames(1);
        Assert.StartsWith("Drag your finger to move.", Play.Text("HowToPlayText"));
        Assert.Equal("Missing", SingletonMonobehaviour<LocalizationManager>.Instance.GetLocalizedText("_NO_SUCH_KEY"));
        Play.NoExceptions();
    }

    // The next mode unloads the arcade and shows "coming soon" (Play does nothing); the previous brings the arcade back.
    [Fact]
    public void NextModeIsComingSoonAndPreviousBringsTheArcadeBack()
    {
        Play.Boot();
        Play.Click("NextMode");
        Play.Frames(2);
        // The next mode unloads the arcade scene entirely.
        Assert.Null(UnityEngine.Object.FindObjectOfType<ArcadeGameMode>());
        Assert.Equal("Coming soon", Play.Text("ComingSoonLabel"));
        // Play cannot be clicked, and a second later the game is still READY, so no run started.
        Assert.False(Play.TryClick("Play"));
        Play.Seconds(1);
        Assert.True(GameController.Instance.isGameStateAs(GameController.GameStates.READY));

        //The shop opened on "coming soon" comes back to it
        Play.Click("PreviousMode");
        Play.Frames(3);
        Play.Click("Shop");
        // NextMode is clicked right after Shop, so the menu is on "coming soon" when the shop
        // opens.
        Play.Click("NextMode");
        Play.Until(() => Play.Shows("ShopCanvas") && !Play.Shows("MenuCanvas"), 3, "the shop scene");
        Play.Click("Back");
        Play.Until(() => Play.Shows("MenuCanvas"), 3, "the menu");
        Play.Frames(2);
        Assert.Equal("Coming soon", Play.Text("ComingSoonLabel"));
        Assert.Null(UnityEngine.Object.FindObjectOfType<ArcadeGameMode>());

        Play.Click("PreviousMode");
        Play.Frames(3);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<ArcadeGameMode>());
        Assert.Null(Play.Text("ComingSoonLabel"));
        // A run can start again once the arcade is back.
        Play.StartRun();
        Play.NoExceptions();
    }
}
