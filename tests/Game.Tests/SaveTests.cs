/*
 * Drives the whole game through the Play harness to check persistence: each scenario boots,
 * changes state through the game's singletons, saves through the exit dialog, then boots again on
 * the same data folder and reads the state back from the UI and the singletons. The first test
 * also opens gameData.dat with BinaryFormatter to rewrite its stored version, then overwrites it
 * with plain text. The order of its boots therefore matters, because each step builds on the file
 * the previous one left. The second test checks the JSON dump that a test-flagged boot writes
 * beside the save.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

public class SaveTests
{
    /// <summary>
    /// Expression-bodied, so the singleton is looked up again on every access; after each Play.Boot
    /// the calls below reach the instance that boot produced rather than one cached earlier.
    /// </summary>
    static GameEconomy Economy => SingletonMonobehaviour<GameEconomy>.Instance;

    // Saves the way a player does: back key, then Yes on the exit dialog.
    static void ExitWithSave()
    {
        Engine.Back();
        // The two frames let the exit dialog appear before its Yes button is clicked;
        // QuitRequested then confirms that the save-and-quit path actually ran.
        Play.Frames(2);
        Play.Click("Yes");
        Assert.True(Engine.QuitRequested);
    }

    // Coins, diamonds, skin, palette, achievements and record survive a restart; an older save's version shows the update message once.
    [Fact]
    public void SaveSurvivesARestartAndAnOlderVersionShowsTheUpdateMessage()
    {
        Play.Boot();
        Economy.AddCoins(321);
        Economy.AddDiamonds(7);
        SingletonMonobehaviour<SkinManager>.Instance.Skins[SkinManager.SkinTypes.NINJA].SetStatus(SkinScriptableObject.SkinStatus.BOUGHT);
        SingletonMonobehaviour<SkinManager>.Instance.ChangeSkin(SkinManager.SkinTypes.NINJA);
        SingletonMonobehaviour<PaletteManager>.Instance.Palettes[3].SetStatus(PaletteScriptableObject.PaletteStatus.BOUGHT);
        SingletonMonobehaviour<PaletteManager>.Instance.ChangeFromPaletteIndex(3);
        SingletonMonobehaviour<GameAchievements>.Instance.Achievements[GameAchievements.AchievementType.A_NEW_PYROMANIAC].AddProgress(1);
        SingletonMonobehaviour<GameAchievements>.Instance.Achievements[GameAchievements.AchievementType.A_NEW_PYROMANIAC].Unlock();
        SingletonMonobehaviour<GameAchievements>.Instance.Achievements[GameAchievements.AchievementType.THE_PACIFIST].AddProgress(12);
        GamePersistance.Instance.userGameResultRecord = 4242;
        ExitWithSave();
        Play.NoExceptions();

        // Passing Play.Data boots on the folder the previous run wrote to, so everything read back
        // below comes from the save file.
        Play.Boot(_data: Play.Data);
        Assert.Equal("321", Play.Text("Coins"));
        Assert.Equal("7", Play.Text("Diamonds"));
        Assert.Equal(SkinScriptableObject.SkinStatus.BOUGHT, SingletonMonobehaviour<SkinManager>.Instance.Skins[SkinManager.SkinTypes.NINJA].Status);
        // GIRL was never bought, so its staying BLOCKED shows that loading restores each skin's
        // own status rather than marking every skin owned.
        Assert.Equal(SkinScriptableObject.SkinStatus.BLOCKED, SingletonMonobehaviour<SkinManager>.Instance.Skins[SkinManager.SkinTypes.GIRL].Status);
        Assert.Equal(SkinManager.SkinTypes.NINJA, SingletonMonobehaviour<SkinManager>.Instance.CurrentSkin);
        Assert.Equal(PaletteScriptableObject.PaletteStatus.BOUGHT, SingletonMonobehaviour<PaletteManager>.Instance.Palettes[3].Status);
        Assert.Equal(3, SingletonMonobehaviour<PaletteManager>.Instance.CurrentIndexPalette);
        Assert.Equal(AchievementScriptableObject.AchievementStatus.UNLOCKED, SingletonMonobehaviour<GameAchievements>.Instance.Achievements[GameAchievements.AchievementType.A_NEW_PYROMANIAC].Status);
        Assert.Equal(12, SingletonMonobehaviour<GameAchievements>.Instance.Achievements[GameAchievements.AchievementType.THE_PACIFIST].maxProgress);
        Assert.Equal(4242, GamePersistance.Instance.userGameResultRecord);
        // The save was written with the current Application.version, so no update message is
        // expected on this boot.
        Assert.Null(Play.Text("Message"));
        Play.NoExceptions();

        string file = Path.Combine(Play.Data, "gameData.dat");
        GamePersistance.Data data;
        using (FileStream stream = File.OpenRead(file))
        {
            data = (GamePersistance.Data)new BinaryFormatter().Deserialize(stream);
        }
        // Only gameVersion is changed, to "0.9", so the save differs from Application.version
        // while its coins stay intact and can be checked again after the message appears.
        data.gameVersion = "0.9";
        using (FileStream stream = File.Create(file))
        {
            new BinaryFormatter().Serialize(stream, data);
        }
        Play.Boot(_data: Play.Data);
        Assert.Equal("The game has been updated! (" + Application.version + ")\n New content is waiting for you.", Play.Text("Message"));
        Assert.Equal("321", Play.Text("Coins"));
        // Closing the message and waiting five frames checks that it goes away and is not shown
        // again on this boot.
        Play.Click("CloseMessage");
        Play.Frames(5);
        Assert.Null(Play.Text("Message"));
        Play.NoExceptions();

        //A corrupt save: the game starts afresh and can save again
        File.WriteAllText(file, "not a save");
        Play.Boot(_data: Play.Data);
        // The unreadable file leaves coins at 0, and the exit that follows must still write a save
        // without throwing.
        Assert.Equal("0", Play.Text("Coins"));
        ExitWithSave();
        Play.NoExceptions();
    }

    // With a save present, the test flag dumps it as JSON to new.txt.
    [Fact]
    public void TestFlagDumpsTheSaveAsJson()
    {
        Play.Boot();
        Economy.AddCoins(777);
        ExitWithSave();

        // _test makes this boot write new.txt into the same data folder as the save.
        Play.Boot(_data: Play.Data, _test: true);
        string dump = File.ReadAllText(Path.Combine(Play.Data, "new.txt"));
        // The expected text includes a space after each colon, so the dump must be indented JSON
        // using these field names.
        Assert.Contains("\"userCoins\": 777", dump);
        Assert.Contains("\"gameVersion\": \"" + Application.version + "\"", dump);
        Play.NoExceptions();
    }
}
