/*
 * Fills the palette tab's grid with one color-ball element per palette in the current page's pack,
 * and keeps a separate, enlarged copy of one palette in the preview anchor. On start it opens the
 * page of the pack that holds the active palette. Each page change clears the grid and rebuilds
 * it, and puts the active palette back into the preview when it is on that page. ShopUIManager
 * reads PaletteInPreview and PalettesInPanel to price, buy and apply the previewed palette. It
 * calls UpdatePreview and UpdateNotifications when this tab is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ShopPaletteManager : ShopTab
{
    public const int MAX_PALETTES_PER_INDEX = 9;

    [Header("Shop Palette Parameters")]
    public ColorBallElementController colorBallPrefab;

    public ColorBallElementController PaletteInPreview { get; private set; }
    /// <summary>
    /// Grid elements of the page now shown. UpdateNotifications walks this list, so it relies on
    /// Start having created it.
    /// </summary>
    public List<ColorBallElementController> PalettesInPanel { get; private set; }

    void Start()
    {
        PalettesInPanel = new List<ColorBallElementController>();
        // Opens on the pack that contains the active palette instead of page 0. This runs after
        // ShopTab.Awake reset the index to 0, so the value set here holds.
        SetPage(SingletonMonobehaviour<PaletteManager>.Instance.GetIndexPackForCurrentPalette());
        // One past the last pack index. That index is the coming-soon page, which DoPreviousPage
        // wraps to from page 0.
        limitIndexPage = SingletonMonobehaviour<PaletteManager>.Instance.Packs.Count;
        LoadElementsForPage(LocalPaginationIndex);
    }

    public void SelectPalette(PaletteScriptableObject _palette)
    {
        // Clicks are ignored while a purchase animation runs, so the preview cannot change before
        // BuyCoroutine charges for it.
        if (!shopManager.IsShopState(ShopUIManager.ShopActions.BUY))
        {
            SetPreviewColorBall(_palette);

            if (_palette.Status.Equals(PaletteScriptableObject.PaletteStatus.BOUGHT))
            {
                shopManager.Use();
            }
            else
            {
                // A locked palette stays in the preview, so ShopUIManager.Update can show its coin
                // price and decide whether Buy is enabled.
                SoundManager.Instance.Play2DSound(selectBlockedElement);
            }
        }
    }

    public void UpdatePreview()
    {
        SetPreviewColorBall(SingletonMonobehaviour<PaletteManager>.Instance.Palettes[SingletonMonobehaviour<PaletteManager>.Instance.CurrentIndexPalette]);
    }

    public void UpdateNotifications()
    {
        foreach (ColorBallElementController colorBallElement in PalettesInPanel)
        {
            colorBallElement.UpdateCanBuyNotification();
        }
    }

    private void SetPreviewColorBall(PaletteScriptableObject _palette)
    {
        //Clear previous preview color ball
        if (previewAnchor.childCount > 0)
        {
            // GetComponentsInChildren also returns the anchor's own Transform, which is dropped
            // from the list so the anchor itself survives.
            List<Transform> toClear = new List<Transform>(previewAnchor.GetComponentsInChildren<Transform>());
            toClear.Remove(previewAnchor);

            foreach (Transform item in toClear)
            {
                Destroy(item.gameObject);
            }
        }

        //Instantiate new preview color ball
        PaletteInPreview = Instantiate(colorBallPrefab);
        PaletteInPreview.Initialize(this, _palette, true);
        PaletteInPreview.transform.SetParent(previewAnchor);
        PaletteInPreview.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        PaletteInPreview.gameObject.transform.localScale = Vector3.one * ELEMENT_SCALE_IN_PREVIEW;
    }

    public override void LoadElementsForPage(int _page)
    {
        ClearPalettesInPanel();

        if (_page < SingletonMonobehaviour<PaletteManager>.Instance.Packs.Count)
        {
            SetShowComingSoon(false);
            PackPaletteScriptableObject packPalettes = SingletonMonobehaviour<PaletteManager>.Instance.Packs[_page];
            PaletteScriptableObject[] palettes = packPalettes.palettePack.value;

            for (int paletteIndex = 0; paletteIndex < palettes.Length; paletteIndex++)
            {
                // Empty slots in the pack get a placeholder element, so the remaining palettes
                // keep their grid positions.
                if(palettes[paletteIndex] != null)
                {
                    PaletteScriptableObject palette = palettes[paletteIndex];

                    ColorBallElementController temp = Instantiate(colorBallPrefab);
                    temp.Initialize(this, palette, false);
                    temp.transform.SetParent(GetGridLayout().transform);
                    temp.transform.localScale = Vector3.one;

                    //Set selected palette in preview
                    if (SingletonMonobehaviour<PaletteManager>.Instance.CurrentIndexPalette == SingletonMonobehaviour<PaletteManager>.Instance.Palettes.IndexOf(palette))
                    {
                        // The active palette is matched by its index in the full Palettes list,
                        // not by its slot in this pack. Only that match is copied into the
                        // preview.
                        SetPreviewColorBall(palette);
                    }

                    PalettesInPanel.Add(temp);
                    
                }
                else
                {
                    DefaultElementController temp = Instantiate(defaultElementPrefab);
                    temp.Initialize(this, false);
                    temp.transform.SetParent(GetGridLayout().transform);
                }
            }

            string packName = SingletonMonobehaviour<PaletteManager>.Instance.GetTitleForPack(_page);
            packTitle.enabled = true;
            // The localization key wraps the pack title, so a title T is looked up as _T_PACK and
            // shown between dashes.
            packTitle.text = "- " + SingletonMonobehaviour<LocalizationManager>.Instance.GetLocalizedText("_" + packName + "_PACK") + " -";
        }
        else
        {
            // Page indexes at or past the pack count show no elements. They only raise the
            // coming-soon flag that ShopUIManager.Update reads.
            packTitle.enabled = false;
            SetShowComingSoon(true);
        }

    }

    private void ClearPalettesInPanel()
    {
        // With an empty grid, PalettesInPanel is left unchanged.
        if (GetGridLayout().transform.childCount > 0)
        {
            List<Transform> toClear = new List<Transform>(GetGridLayout().transform.GetComponentsInChildren<Transform>());
            toClear.Remove(GetGridLayout().transform);

            //If there are palette in Preview, we destroy her
            if (PaletteInPreview != null && !PaletteInPreview.GetType().Equals(typeof(ColorBallElementController)))
            {
                Destroy(PaletteInPreview.gameObject);
            }

            foreach (Transform item in toClear)
            {
                Destroy(item.gameObject);
            }

            PalettesInPanel.Clear();
        }
    }
}
