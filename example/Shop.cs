/*
 * Builds the shop scene in code. MakeShopPrefabs creates the shared element prefabs once and keeps
 * them in static fields, and BuildShop then assembles the shop canvas and hands those prefabs to
 * the tabs and the pagination. MakeShopPrefabs must therefore run before BuildShop, or those
 * receivers get null prefabs. BuildShop adds the ShopUIManager only after the fade screen, tabs
 * and other widgets exist, fills all its references, and finally gives each tab a reference back
 * to it. The tab and button callbacks capture the local shop variable, which is still null when
 * they are made but is assigned before BuildShop returns.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// Scene 2: the shop with its skins, colours and treasures tabs, and the shop's element prefabs.
public static partial class Scenes
{
    /// <summary>
    /// Made by MakeShopPrefabs and read by BuildShop and Tab; these stay null until MakeShopPrefabs
    /// has run.
    /// </summary>
    static DefaultElementController defaultElementPrefab;
    static ColorBallElementController colorBallPrefab;
    /// <summary>
    /// One element per entry of the treasures table in MakeShopPrefabs, in the same order as the
    /// TreasureType values they are given.
    /// </summary>
    static TreasureElementController[] treasurePrefabs;
    static GameObject diamondsGrantedPrefab;
    static Image dotPrefab;

    static void MakeShopPrefabs()
    {
        // A single CanBuy object serves as the notification prefab of both the skin element and
        // the colour-ball element.
        GameObject canBuy = Img("CanBuy", null).gameObject;

        // The skin element is not kept in a static field; it is only reachable through the path it
        // is registered under at the end of this block.
        GameObject skin = Ui("SkinElement", null);
        SkinElementController element = skin.AddComponent<SkinElementController>();
        element.diamondPrefab = Img("CostDiamondIcon", null).gameObject;
        element.coinPrefab = Img("CostCoinIcon", null).gameObject;
        element.canBuyNotificationPrefab = canBuy;
        element.skinRenderer = Ui("SkinRenderer", skin.transform);
        // The skin body takes its colour from the palette at tone LIGHT_LEVEL_2; ImageColorModule
        // sets it again every frame, so palette changes show without further calls.
        Img("SkinBody", element.skinRenderer.transform).gameObject.AddComponent<ImageColorModule>().tone = PaletteManager.ToneType.LIGHT_LEVEL_2;
        Img("SkinFace", element.skinRenderer.transform);
        element.selectedEffect = Ui("Selected", skin.transform);
        Anim(element.selectedEffect);
        element.resourceAnchor = Anchor("Resource", skin.transform);
        PlainButton("SkinButton", skin.transform);
        Engine.RegisterPrefab("Prefabs/SkinElement", skin);

        GameObject ball = Ui("ColorBall", null);
        colorBallPrefab = ball.AddComponent<ColorBallElementController>();
        colorBallPrefab.firstColor = Img("FirstColor", ball.transform);
        colorBallPrefab.secondColor = Img("SecondColor", ball.transform);
        colorBallPrefab.selectedEffect = Ui("Selected", ball.transform);
        Anim(colorBallPrefab.selectedEffect);
        colorBallPrefab.canBuyNotificationPrefab = canBuy;
        colorBallPrefab.coinEffect = Img("CoinEffect", ball.transform).gameObject;
        PlainButton("ColorButton", ball.transform);

        GameObject empty = Ui("DefaultElement", null);
        defaultElementPrefab = empty.AddComponent<DefaultElementController>();
        defaultElementPrefab.questionRenderer = Img("Question", empty.transform);
        PlainButton("DefaultButton", empty.transform);
        Label("ComingSoon", empty.transform, "_COMING_SOON");

        // Parallel tables indexed together: entry i gives the name, the diamonds granted and
        // TreasureType value i, so both tables must keep the same order and length. For example, i
        // = 2 gives BAG, title key _BAG_TREASURE, 400 diamonds and TreasureType 2.
        string[] treasures = { "GROUP", "BASKET", "BAG", "CHEST" };
        int[] diamonds = { 50, 150, 400, 1000 };
        treasurePrefabs = new TreasureElementController[treasures.Length];
        for (int i = 0; i < treasures.Length; i++)
        {
            treasurePrefabs[i] = Img(treasures[i], null).gameObject.AddComponent<TreasureElementController>();
            treasurePrefabs[i].title_key = "_" + treasures[i] + "_TREASURE";
            treasurePrefabs[i].diamondsGranted = diamonds[i];
            // The cast ties the enum's values 0 to 3 to the order of the treasures table.
            treasurePrefabs[i].treasureType = (ShopTreasureManager.TreasureType)i;
        }
        diamondsGrantedPrefab = Img("DiamondsGranted", null).gameObject;
        Txt("Granted", diamondsGrantedPrefab.transform);
        dotPrefab = Img("Dot", null);
    }

    static void BuildShop()
    {
        // Declared before the widgets so the tab and button lambdas below can capture it; it is
        // only assigned once every widget it needs exists.
        ShopUIManager shop = null;
        Transform root = Ui("ShopCanvas", null).transform;

        //Awake before ShopUIManager's, which starts the fade in; drawn over everything (last sibling at the end)
        FadeScreenController fade = Img("FadeScreen", root).gameObject.AddComponent<FadeScreenController>();
        Fade(fade, Color.black, Color.black, 0.5f);
        Text coins = Txt("Coins", root);
        Text diamonds = Txt("Diamonds", root);
        Transform main = Ui("MainPanel", root).transform;

        Image skinsTab = TabButton("SkinsTab", main, () => shop.ShowSkinsTab());
        Image colorsTab = TabButton("ColorsTab", main, () => shop.ShowColorsTab());
        Image treasuresTab = TabButton("TreasuresTab", main, () => shop.ShowTreasuresTab());

        //Tabs start before ShopUIManager, whose Start shows one of them
        ShopSkinManager skins = Tab<ShopSkinManager>("SkinTab", main);
        ShopPaletteManager palettes = Tab<ShopPaletteManager>("ColorTab", main);
        // Only the colour tab gets the colour-ball prefab; the treasure tab gets its own anchor,
        // the treasure prefabs and the granted-diamonds prefab instead.
        palettes.colorBallPrefab = colorBallPrefab;
        ShopTreasureManager treasures = Tab<ShopTreasureManager>("TreasureTab", main);
        treasures.treasureAnchor = Anchor("TreasureAnchor", treasures.transform);
        // The treasure title is the same Text object as the pack title that Tab created, not a
        // separate label.
        treasures.treasureTitle = treasures.packTitle;
        treasures.treasuresPrefabs = treasurePrefabs;
        treasures.diamondsGrantedPrefab = diamondsGrantedPrefab;

        // The pagination's elements are built from dotPrefab, so MakeShopPrefabs must have set it.
        PaginationController pagination = Ui("Pagination", main).AddComponent<PaginationController>();
        pagination.elementPrefab = dotPrefab;
        Animator preview = Anim(Ui("PreviewEffect", main));
        Animator flash = Anim(Ui("Flash", main));
        RectTransform costPanel = Anchor("CostPanel", main);
        Text cost = Txt("Cost", costPanel);
        GameObject coin = Img("CostCoin", costPanel).gameObject;
        GameObject diamond = Img("CostDiamond", costPanel).gameObject;
        Text treasureCost = Txt("TreasureCost", costPanel);
        Text owned = Label("Owned", costPanel, "_OWNED");
        Text more = Label("MoreComingSoon", main, "_COMING_SOON");
        CustomButton buy = Button("Buy", main, () => shop.Buy());
        Button("Previous", main, () => shop.PreviousPage());
        Button("Next", main, () => shop.NextPage());
        Button("Back", root, () => shop.GoGameMenu());

        fade.transform.SetAsLastSibling();
        // All fields are assigned in this same call, after AddComponent returns.
        shop = Ui("ShopUIManager", root).AddComponent<ShopUIManager>();
        shop.mainPanel = main;
        shop.insideTabPagination = pagination;
        shop.previewAnchorAnimator = preview;
        shop.flashEffect = flash;
        shop.fadeScreen = fade;
        shop.diamond = diamond;
        shop.coin = coin;
        shop.totalCoins = coins;
        shop.totalDiamonds = diamonds;
        shop.costText = cost;
        shop.moreComingSoon = more;
        shop.treasureCostText = treasureCost;
        shop.ownText = owned;
        shop.costPanel = costPanel;
        shop.buyButton = buy;
        shop.skinTabManager = skins;
        shop.paletteTabManager = palettes;
        shop.treasureTabManager = treasures;
        shop.skinsTab = skinsTab;
        shop.colorsTab = colorsTab;
        shop.treasuresTab = treasuresTab;
        shop.useFX = Clip("Use");
        shop.buyFX = Clip("Buy");
        shop.changeTabFX = Clip("ChangeTab");
        // Setting shopManager on the tabs last completes the link in both directions between
        // ShopUIManager and each tab.
        skins.shopManager = shop;
        palettes.shopManager = shop;
        treasures.shopManager = shop;
    }

    // A tab button holding the tab image; the shop lights the image's child when the tab is shown.
    static Image TabButton(string _name, Transform _parent, UnityAction _action)
    {
        CustomButton button = Button(_name, _parent, _action);
        // Child names come from the tab name; for example, SkinsTab gives SkinsTabImage and, under
        // it, SkinsTabIcon.
        Image tab = Img(_name + "Image", button.transform);
        Img(_name + "Icon", tab.transform);
        return tab;
    }

    /// <summary>
    /// Every tab shares the one defaultElementPrefab and gets a preview anchor, a title Text and a
    /// "Blocked" clip; T decides which shop tab manager is added.
    /// </summary>
    static T Tab<T>(string _name, Transform _parent) where T : ShopTab
    {
        GameObject go = Ui(_name, _parent);
        T tab = go.AddComponent<T>();
        Anim(go, "ChangeToRight:DoNextPage", "ChangeToLeft:DoPreviousPage");
        // The grid is a child named after the tab, for example SkinTabGrid, with cells of 150 by
        // 150.
        Ui(_name + "Grid", go.transform).AddComponent<GridLayoutGroup>().cellSize = new Vector2(150, 150);
        tab.previewAnchor = Anchor(_name + "Preview", go.transform);
        tab.packTitle = Txt(_name + "Title", go.transform);
        tab.defaultElementPrefab = defaultElementPrefab;
        tab.selectBlockedElement = Clip("Blocked");
        return tab;
    }
}
