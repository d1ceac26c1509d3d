/*
 * Coordinates the shop screen: it switches between the skin, palette and treasure tabs and
 * forwards page buttons to the active tab. Each frame it refreshes the coin and diamond totals,
 * plus the price, owned label and Buy button for whatever the active tab previews. Buying and
 * equipping run as timed coroutines that put the shop into the BUY or USE state. Tab switching,
 * Buy, Use and element selection are ignored until that state returns to NONE, so one purchase
 * finishes before another starts. Treasure purchases go through GameStore, whose completion event
 * starts the same buy coroutine, and every finished buy or use saves through GamePersistance.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ShopUIManager : MonoBehaviour
{
    public enum TabTypes
    {
        SKINS,
        COLORS,
        TREASURES
    }

    /// <summary>
    /// NONE means idle. BUY and USE are held only while BuyCoroutine or UseCoroutine runs.
    /// </summary>
    public enum ShopActions
    {
        NONE,
        BUY,
        USE,
    }

    public Transform mainPanel;

    public PaginationController insideTabPagination;

    [Header("Screen animations")]
    public Animator previewAnchorAnimator;
    public Animator flashEffect;
    public FadeScreenController fadeScreen;

    [Header("Resources animations")]
    public GameObject diamond;
    public GameObject coin;

    [Header("Texts")]
    public Text totalCoins;
    public Text totalDiamonds;
    public Text costText;
    public Text moreComingSoon;
    public Text treasureCostText;
    public Text ownText;
    public RectTransform costPanel;

    [Header("Buttons")]
    public CustomButton buyButton;

    [Header("Tab Manages")]
    public ShopSkinManager skinTabManager;
    public ShopPaletteManager paletteTabManager;
    public ShopTreasureManager treasureTabManager;

    [Header("Tab Manages")]
    public Image skinsTab;
    public Image colorsTab;
    public Image treasuresTab;

    [Header("FXs")]
    public AudioClip useFX;
    public AudioClip buyFX;
    public AudioClip changeTabFX;

    private TabTypes tabType;
    private ShopActions shopAction;

    void Awake()
    {
        tabType = TabTypes.SKINS;
        shopAction = ShopActions.NONE;
        fadeScreen.StartFadeIn();
        // Subscribed here and removed again in OnDestroy, so the handlers live only as long as
        // this screen.
        SingletonMonobehaviour<GameStore>.Instance.OnPurchaseCompleted += OnPurchaseDiamondCompleted;
        SingletonMonobehaviour<GameStore>.Instance.OnPurchaseCancelled += OnPurchaseCancelled;
    }

    void Start()
    {
        // Runs after Awake chose the skins tab, so the shop opens on skins with its preview and
        // pagination set up.
        ManageTabs();
    }

    /// <summary>
    /// Runs every frame, so the totals and the Buy button follow any balance change without
    /// explicit refresh calls.
    /// </summary>
    void Update()
    {
        //Shop resources
        totalCoins.text = SingletonMonobehaviour<GameEconomy>.Instance.CoinsAsText();
        totalDiamonds.text = SingletonMonobehaviour<GameEconomy>.Instance.DiamondsAsText();

        //Cost management depending of the tab selected
        if (shopAction.Equals(ShopActions.NONE))
        {
            // This block only runs in the NONE state, so the back button and the price display
            // stay frozen during a buy or use.
            if (GameInput.instance.BackButtonPressed())
            {
                GoGameMenu();
            }

            switch (tabType)
            {
                case TabTypes.SKINS:
                    //Treasure cost
                    treasureCostText.enabled = false;

                    //Comming soon
                    if (skinTabManager.ShowMoreComingSoon)
                    {
                        moreComingSoon.enabled = true;
                    }
                    else
                    {
                        moreComingSoon.enabled = false;
                    }

                    //Check for the skin in preview cost
                    if (skinTabManager.SkinInPreview != null)
                    {
                        SkinElementController element = skinTabManager.SkinInPreview;

                        //status
                        if (!element.IsOwned())
                        {
                            ownText.enabled = false;
                            buyButton.SetEnable(true);

                            //for coin-element
                            if (element.GetCoinsCost() > 0)
                            {
                                // A positive coin cost marks a coin-priced skin. Any other skin is
                                // treated as diamond-priced in the branch below.
                                costText.text = ResourcesUtils.GetFormatted(element.GetCoinsCost());
                                diamond.SetActive(false);
                                coin.SetActive(true);

                                //If have no money, Buy button disable 
                                if (element.GetCoinsCost() <= SingletonMonobehaviour<GameEconomy>.Instance.Coins)
                                {
                                    // Buy is enabled only when the balance covers the cost. For
                                    // example, a 500-coin skin with 300 coins leaves it disabled.
                                    buyButton.SetEnable(true);
                                }
                                else
                                {
                                    buyButton.SetEnable(false);
                                }
                            }
                            // for diamond-element
                            else
                            {
                                diamond.SetActive(true);
                                coin.SetActive(false);
                                costText.text = element.GetDiamondsCost().ToString();

                                //If have no money, Buy button disable 
                                if (element.GetDiamondsCost() <= SingletonMonobehaviour<GameEconomy>.Instance.Diamonds)
                                {
                                    buyButton.SetEnable(true);
                                }
                                else
                                {
                                    buyButton.SetEnable(false);
                                }
                            }
                        }
                        //owned
                        else
                        {

                            
                            ownText.enabled = true;
                            diamond.SetActive(false);
                            coin.SetActive(false);
                            buyButton.SetEnable(false);
                            costText.text = string.Empty;
                        }
                    }
                break;

                case TabTypes.COLORS:

                    treasureCostText.enabled = false;

                    //Comming soon
                    if (paletteTabManager.ShowMoreComingSoon)
                    {
                        moreComingSoon.enabled = true;
                    }
                    else
                    {
                        moreComingSoon.enabled = false;
                    }

                    if (paletteTabManager.PaletteInPreview != null)
                    {
                        ColorBallElementController element = paletteTabManager.PaletteInPreview;

                        if (!element.isOwned())
                        {
                            ownText.enabled = false;
                            buyButton.SetEnable(true);
                            diamond.SetActive(false);
                            coin.SetActive(true);
                            // Palettes are always priced in coins, so only the coin icon is shown.
                            costText.text = ResourcesUtils.GetFormatted( element.GetCost());

                            //If have no money, Buy button disable 
                            if (element.GetCost() <= SingletonMonobehaviour<GameEconomy>.Instance.Coins)
                            {
                                buyButton.SetEnable(true);
                            }
                            else
                            {
                                buyButton.SetEnable(false);
                            }
                        }
                        else
                        {
                            ownText.enabled = true;
                            diamond.SetActive(false);
                            coin.SetActive(false);
                            buyButton.SetEnable(false);
                            costText.text = string.Empty;
                        }
                    }
                break;

                case TabTypes.TREASURES:
                    ownText.enabled = false;
                    diamond.SetActive(false);
                    coin.SetActive(false);
                    buyButton.SetEnable(true);
                    costText.text = string.Empty;
                    treasureCostText.enabled = true;
                    // The price text comes straight from the selected treasure. Buy stays enabled
                    // because payment goes through the store, not the in-game balance.
                    treasureCostText.text = treasureTabManager.TreasureSelected.cost;
                break;
            }
        }

        //Cost panel position depend of Buy button state
        if (buyButton.GetState().Equals(CustomButton.ButtonStates.PRESSED))
        {
            // This runs every frame, outside the NONE-state block. The panel sits at y 1 while Buy
            // is pressed and at y 7 otherwise, so it moves with the button.
            costPanel.anchoredPosition = new Vector2(costPanel.anchoredPosition.x, 1f);
        }
        else
        {
            costPanel.anchoredPosition = new Vector2(costPanel.anchoredPosition.x, 7f);
        }
    }

    void OnDestroy()
    {
        // Removes the handlers added in Awake, and is skipped when the store instance is null.
        if (SingletonMonobehaviour<GameStore>.Instance != null)
        {
            SingletonMonobehaviour<GameStore>.Instance.OnPurchaseCompleted -= OnPurchaseDiamondCompleted;
            SingletonMonobehaviour<GameStore>.Instance.OnPurchaseCancelled -= OnPurchaseCancelled;
        }
    }

    /// <summary>
    /// The tabs use this to ignore element selection while a purchase is playing.
    /// </summary>
    public bool IsShopState(ShopActions _action)
    {
        return shopAction.Equals(_action);
    }

    #region TABS

    public void ShowSkinsTab()
    {
        // Switching is ignored when the tab is already shown or a buy or use is running.
        if (!tabType.Equals(TabTypes.SKINS) && shopAction.Equals(ShopActions.NONE))
        {
            SoundManager.Instance.Play2DSound(changeTabFX);
            tabType = TabTypes.SKINS;
            ManageTabs();
        }
    }

    public void ShowColorsTab()
    {
        if (!tabType.Equals(TabTypes.COLORS) && shopAction.Equals(ShopActions.NONE))
        {
            SoundManager.Instance.Play2DSound(changeTabFX);
            tabType = TabTypes.COLORS;
            ManageTabs();
        }
    }

    public void ShowTreasuresTab()
    {
        if (!tabType.Equals(TabTypes.TREASURES) && shopAction.Equals(ShopActions.NONE))
        {
            SoundManager.Instance.Play2DSound(changeTabFX);
            tabType = TabTypes.TREASURES;
            ManageTabs();
        }
    }

    #endregion

    #region PAGINATION

    /// <summary>
    /// Only starts the active tab's page animation. The page itself changes in the tab's
    /// DoNextPage.
    /// </summary>
    public void NextPage()
    {
        switch (tabType)
        {
            case TabTypes.SKINS:
                skinTabManager.NextPage();
            break;

            case TabTypes.COLORS:
                paletteTabManager.NextPage();
            break;

            case TabTypes.TREASURES:
                treasureTabManager.NextPage();
            break;     
        }
    }

    public void PreviousPage()
    {
        switch (tabType)
        {
            case TabTypes.SKINS:
                skinTabManager.PreviousPage();
            break;

            case TabTypes.COLORS:
                paletteTabManager.PreviousPage();
            break;

            case TabTypes.TREASURES:
                treasureTabManager.PreviousPage();
            break; 
        }
    }

    #endregion

    public void GoGameMenu()
    {
        StartCoroutine(GoToMenuWithFade());
    }

    /// <summary>
    /// Skins and palettes are paid from the in-game balance through BuyCoroutine straight away.
    /// Treasures start a store purchase, and OnPurchaseDiamondCompleted runs the same coroutine
    /// later.
    /// </summary>
    public void Buy()
    {
        if (shopAction.Equals(ShopActions.NONE))
        {
            if (!tabType.Equals(TabTypes.TREASURES))
            {
                SoundManager.Instance.Play2DSound(buyFX);
                StartCoroutine(BuyCoroutine());
            }
            else
            {
                SingletonMonobehaviour<GameStore>.Instance.BuyDiamonds(treasureTabManager.TreasureSelected.treasureType);
            }
        }
    }

    public void Use()
    {
        // Ignored while another buy or use is running.
        if (shopAction.Equals(ShopActions.NONE))
        {
            SoundManager.Instance.Play2DSound(useFX);
            StartCoroutine(UseCoroutine());
        }
    }

    #region BUY_USE

    private void BuySkin()
    {
        // The previewed skin is looked up on the current grid page by its type.
        SkinManager.SkinTypes tempSkinType = skinTabManager.SkinSelected;

        foreach (SkinElementController skinElement in skinTabManager.SkinsInPanel)
        {
            if (skinElement.GetSkinType().Equals(tempSkinType))
            {
                // Both the grid element and the preview copy are marked owned, so each shows the
                // new state. The loop stops after the first match, so the cost is charged once.
                skinElement.Own();
                skinTabManager.SkinInPreview.Own();

                // Same currency rule as in Update: a positive coin cost is charged in coins,
                // otherwise the diamond cost is charged.
                if (skinElement.GetCoinsCost() > 0)
                {
                    SingletonMonobehaviour<GameEconomy>.Instance.SubstractCoins(skinElement.GetCoinsCost());
                }
                else
                {
                    SingletonMonobehaviour<GameEconomy>.Instance.SubstractDiamonds(skinElement.GetDiamondsCost());
                }

                break;
            }
        }

        // Refreshes the can-buy markers, since the balance just dropped.
        skinTabManager.UpdateNotifications();
    }
        
    private void UseSkin()
    {
        SingletonMonobehaviour<SkinManager>.Instance.ChangeSkin(skinTabManager.SkinSelected);
    }

    private void BuyPalette()
    {
        ColorBallElementController temp = paletteTabManager.PaletteInPreview;

        // Elements are matched by their palette asset. If no grid element matches, nothing is
        // marked owned or charged.
        foreach (ColorBallElementController colorBallElement in paletteTabManager.PalettesInPanel)
        {
            if (colorBallElement.GetScriptableObject().Equals(temp.GetScriptableObject()))
            {
                temp.Own();
                colorBallElement.Own();
                SingletonMonobehaviour<GameEconomy>.Instance.SubstractCoins(temp.GetCost());
                break;
            }
        }

        paletteTabManager.UpdateNotifications();
    }

    private void UsePalette()
    {
        // Applies the previewed palette, whether it was just bought or was already owned.
        SingletonMonobehaviour<PaletteManager>.Instance.ChangeFromPalette(paletteTabManager.PaletteInPreview.GetScriptableObject());
    }

    private void BuyTreasure()
    {
       TreasureElementController temp = treasureTabManager.TreasureSelected;
       // Diamonds are credited here, which happens only after the store reported completion.
       SingletonMonobehaviour<GameEconomy>.Instance.AddDiamonds(temp.diamondsGranted);

        // Returns the Buy button from its pressed state once the store flow ends.
        buyButton.ResetState();
    }

    #endregion

    #region STORE_EVENTS

        void OnPurchaseDiamondCompleted()
        {
            SoundManager.Instance.Play2DSound(buyFX);
            StartCoroutine(BuyCoroutine());
        }

        void OnPurchaseCancelled()
        {
            // Only the button is reset. The shop state never left NONE, because BuyCoroutine was
            // not started.
            buyButton.ResetState();
        }

    #endregion

    private void ManageTabs()
    {
        //comming soon
        moreComingSoon.enabled = false;

        //Disable all tabs managers and images
        skinTabManager.gameObject.SetActive(false);
        paletteTabManager.gameObject.SetActive(false);
        treasureTabManager.gameObject.SetActive(false);
        skinsTab.enabled = false;
        colorsTab.enabled = false;
        treasuresTab.enabled = false;
        // GetComponentsInChildren lists the tab Image itself first, so index 1 is the first Image
        // below it. The true argument means inactive children are found too.
        skinsTab.GetComponentsInChildren<Image>(true)[1].enabled = false;
        colorsTab.GetComponentsInChildren<Image>(true)[1].enabled = false;
        treasuresTab.GetComponentsInChildren<Image>(true)[1].enabled = false;

        switch (tabType)
        {
            case TabTypes.SKINS:
                skinTabManager.gameObject.SetActive(true);
                skinsTab.enabled = true;
                skinsTab.GetComponentsInChildren<Image>(true)[1].enabled = true;
                skinTabManager.UpdatePreview();
                skinTabManager.UpdateNotifications();
                // One extra pagination slot is added for the coming-soon page after the last pack.
                insideTabPagination.LoadElements(SingletonMonobehaviour<SkinManager>.Instance.Packs.Length + 1, skinTabManager.LocalPaginationIndex);
            break;

            case TabTypes.COLORS:
                paletteTabManager.gameObject.SetActive(true);
                colorsTab.enabled = true;
                colorsTab.GetComponentsInChildren<Image>(true)[1].enabled = true;
                paletteTabManager.UpdatePreview();
                paletteTabManager.UpdateNotifications();
                insideTabPagination.LoadElements(SingletonMonobehaviour<PaletteManager>.Instance.Packs.Count + 1, paletteTabManager.LocalPaginationIndex);
            break;

            case TabTypes.TREASURES:
                treasureTabManager.gameObject.SetActive(true);
                treasuresTab.enabled = true;
                treasuresTab.GetComponentsInChildren<Image>(true)[1].enabled = true;
                treasureTabManager.UpdatePreview();
                // The treasure tab always gets four pagination slots.
                insideTabPagination.LoadElements(4, treasureTabManager.LocalPaginationIndex);
            break; 
        }
    }

    #region COROUTINES

    IEnumerator BuyCoroutine()
    {
        shopAction = ShopActions.BUY;
        // The button stays disabled for the 0.9 seconds of animation, because Update skips the
        // price block until the state is NONE again.
        buyButton.SetEnable(false);

        previewAnchorAnimator.SetTrigger("Buy");
        yield return new WaitForSeconds(.4f);
        flashEffect.SetTrigger("Flash");
        yield return new WaitForSeconds(.5f);

        // A bought skin or palette is equipped straight away. Treasures only add diamonds.
        switch (tabType)
        {
            case TabTypes.SKINS:
               BuySkin();
               UseSkin();
            break;

            case TabTypes.COLORS:              
                BuyPalette();
                UsePalette();
            break;

            case TabTypes.TREASURES:              
                BuyTreasure();
            break;
        }

        // The state returns to NONE before saving, which reopens input and the price display.
        shopAction = ShopActions.NONE;
        SingletonMonobehaviour<GamePersistance>.Instance.Save();
    }

    IEnumerator UseCoroutine()
    {
        shopAction = ShopActions.USE;
        previewAnchorAnimator.SetTrigger("Use");
        yield return new WaitForSeconds(.35f);

        // Any tab other than skins applies the palette in the preview.
        if (tabType.Equals(TabTypes.SKINS))
        {
            UseSkin();
        }
        else
        {
            UsePalette();
        }

        shopAction = ShopActions.NONE;
        SingletonMonobehaviour<GamePersistance>.Instance.Save();
    }

    IEnumerator GoToMenuWithFade()
    {
        fadeScreen.StartFadeOut();
        // Waits one second for the fade-out before leaving for the main menu.
        yield return new WaitForSeconds(1f);
        GameModeManager.Instance.GoToMainMenu();
    }

    #endregion
}
