/*
 * Exercises the shop scene through the Play harness: every test opens it from the menu, then
 * clicks tabs, item buttons and Buy while coins and diamonds are added straight to GameEconomy. A
 * failed TryClick on Buy is how the tests check that an item cannot be afforded yet. After a
 * successful Buy they wait 1.2 seconds before reading balances and statuses. The skin and palette
 * tests follow the chosen item back to the menu, through PlayerPrefs and the ChangeColors button,
 * while the treasure test switches UnityPurchasing's test payment mode to see which receipts grant
 * diamonds.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class ShopTests
{
    static GameEconomy Economy => SingletonMonobehaviour<GameEconomy>.Instance;

    static void OpenShop()
    {
        Play.Boot();
        Play.Click("Shop");
        // Waits until the shop shows and the menu canvas is gone, with a limit of 3 and a label
        // naming what was awaited; the two frames after it let the shop settle before anything is
        // clicked.
        Play.Until(() => Play.Shows("ShopCanvas") && !Play.Shows("MenuCanvas"), 3, "the shop scene");
        Play.Frames(2);
    }

    // The body colour of that skin's element in the shop.
    static Color Body(SkinManager.SkinTypes _skin)
    {
        // First throws InvalidOperationException when no SkinElementController carries that skin
        // type, so a missing element fails the test instead of yielding a default colour.
        return Object.FindObjectsOfType<SkinElementController>().First(e => e.GetSkinType() == _skin).GetComponentInChildren<ImageColorModule>().GetComponent<Image>().color;
    }

    // A coin skin is refused when short of coins, then bought and worn; a diamond skin likewise; the next run wears it.
    [Fact]
    public void ShopSkinsAreBoughtWithCoinsOrDiamondsAndWorn()
    {
        OpenShop();
        SkinManager skins = SingletonMonobehaviour<SkinManager>.Instance;

        // The second skin button selects the GIRL skin, priced at 100 coins.
        Play.Click("SkinButton", 1);
        Play.Frames(1);
        Assert.Equal("100", Play.Text("Cost"));
        // Buy cannot be clicked while coins are short, and GIRL stays BLOCKED.
        Assert.False(Play.TryClick("Buy"));
        Assert.Equal(SkinScriptableObject.SkinStatus.BLOCKED, skins.Skins[SkinManager.SkinTypes.GIRL].Status);

        // 150 coins cover the 100 cost, leaving 150 - 100 = 50.
        Economy.AddCoins(150);
        Play.Frames(1);
        Play.Click("Buy");
        Play.Seconds(1.2f);
        Assert.Equal(50, Economy.Coins);
        Assert.Equal(SkinScriptableObject.SkinStatus.BOUGHT, skins.Skins[SkinManager.SkinTypes.GIRL].Status);
        Assert.Equal(SkinManager.SkinTypes.GIRL, skins.CurrentSkin);
        Assert.Equal("Owned", Play.Text("Owned"));
        // An owned skin's body takes the first colour of the palette's LIGHT_LEVEL_2 tone, while
        // the unbought BAD_GUY still shows black.
        Assert.Equal(SingletonMonobehaviour<PaletteManager>.Instance.GetFirstColorOf(PaletteManager.ToneType.LIGHT_LEVEL_2), Body(SkinManager.SkinTypes.GIRL));
        Assert.Equal(Color.black, Body(SkinManager.SkinTypes.BAD_GUY));

        Play.Click("Next");
        Play.Frames(2);
        // The title shows that Next moved to the costume tab, whose second button is CLEOPATRA.
        Assert.Equal("- Costume -", Play.Text("SkinTabTitle"));
        Play.Click("SkinButton", 1);
        Play.Frames(1);
        Assert.False(Play.TryClick("Buy"));
        // Five diamonds buy CLEOPATRA exactly: diamonds drop to 0 and the 50 coins are untouched,
        // so this item is charged in diamonds only.
        Economy.AddDiamonds(5);
        Play.Frames(1);
        Play.Click("Buy");
        Play.Seconds(1.2f);
        Assert.Equal(0, Economy.Diamonds);
        Assert.Equal(50, Economy.Coins);
        Assert.Equal(SkinScriptableObject.SkinStatus.BOUGHT, skins.Skins[SkinManager.SkinTypes.CLEOPATRA].Status);

        Play.Click("Back");
        Play.Until(() => Play.Shows("MenuCanvas") && !Play.Shows("ShopCanvas"), 3, "the menu");
        Play.Frames(2);
        // The worn skin is stored under the "Skin" key as its enum value; -1 comes back only if
        // the key is missing.
        Assert.Equal((int)SkinManager.SkinTypes.CLEOPATRA, PlayerPrefs.GetInt("Skin", -1));
        Play.StartRun();
        Assert.Equal(SkinManager.SkinTypes.CLEOPATRA, skins.CurrentSkin);
        Play.NoExceptions();
    }

    // A palette is bought with coins and used; the menu's colour change cycles through owned palettes only.
    [Fact]
    public void ShopColoursAreBoughtAndTheMenuCyclesOwnedOnes()
    {
        OpenShop();
        PaletteManager palettes = SingletonMonobehaviour<PaletteManager>.Instance;

        Play.Click("ColorsTab");
        Play.Frames(2);
        Assert.Equal("- Basic -", Play.Text("ColorTabTitle"));
        // Palette button 2 costs 250, so 300 coins leave 300 - 250 = 50 after the purchase.
        Play.Click("ColorButton", 2);
        Play.Frames(1);
        Assert.Equal("250", Play.Text("Cost"));
        Assert.False(Play.TryClick("Buy"));

        Economy.AddCoins(300);
        Play.Frames(1);
        Play.Click("Buy");
        Play.Click("SkinsTab");
        Play.Seconds(1.2f);
        Assert.Equal(50, Economy.Coins);
        Assert.Equal(PaletteScriptableObject.PaletteStatus.BOUGHT, palettes.Palettes[2].Status);
        Assert.Equal(2, palettes.CurrentIndexPalette);

        // Selecting palette 0 takes effect with no purchase and no change in coins, showing it is
        // owned from the start.
        Play.Click("ColorButton", 0);
        Play.Click("SkinsTab");
        Play.Seconds(0.5f);
        Assert.Equal(0, palettes.CurrentIndexPalette);

        Play.Click("Back");
        Play.Until(() => Play.Shows("MenuCanvas"), 3, "the menu");
        Play.Frames(2);
        // With only palettes 0 and 2 owned, ChangeColors from 0 skips index 1 and moves to 2, then
        // wraps back to 0.
        Play.Click("ChangeColors");
        Assert.Equal(2, palettes.CurrentIndexPalette);
        Play.Click("ChangeColors");
        Assert.Equal(0, palettes.CurrentIndexPalette);
        Play.NoExceptions();
    }

    // The treasures page with their titles and store prices; the store answers unpaid, pays only for this app's receipts.
    [Fact]
    public void ShopTreasuresPayOnlyForValidReceipts()
    {
        OpenShop();

        Play.Click("TreasuresTab");
        Play.Frames(2);
        Assert.Equal("- Group of coins -", Play.Text("TreasureTabTitle"));
        Assert.Equal("$0.99", Play.Text("TreasureCost"));
        Play.Click("Next");
        Play.Frames(2);
        Assert.Equal("- Basket of coins -", Play.Text("TreasureTabTitle"));
        Assert.Equal("$1.99", Play.Text("TreasureCost"));
        Play.Click("Previous");
        Play.Frames(2);
        // Two steps back from the second page pass the first page and wrap round to the last one,
        // the chest.
        Play.Click("Previous");
        Play.Frames(2);
        Assert.Equal("- Chest of coins -", Play.Text("TreasureTabTitle"));
        Assert.Equal("$9.99", Play.Text("TreasureCost"));
        Assert.Equal("x 1000", Play.Text("Granted"));

        // This first Buy runs before any test payment is set, so diamonds must stay at 0.
        Play.Click("Buy");
        Play.Seconds(1.2f);
        Assert.Equal(0, Economy.Diamonds);

        // A paid receipt for another bundle identifier is still refused.
        UnityPurchasing.PayForTesting(true, "com.other.app");
        Play.Click("Buy");
        Play.Seconds(1.2f);
        Assert.Equal(0, Economy.Diamonds);

        // A paid receipt for this app's Application.bundleIdentifier grants the chest's 1000
        // diamonds, matching its "x 1000" label.
        UnityPurchasing.PayForTesting(true, Application.bundleIdentifier);
        Play.Click("Buy");
        Play.Seconds(1.2f);
        Assert.Equal(1000, Economy.Diamonds);
        Play.NoExceptions();
    }
}
