/*
 * Drives the skin tab: it fills the grid with one element per skin of the current pack and keeps
 * an enlarged copy of one skin in the preview anchor. Each element is built from that skin's own
 * UI prefab. Start opens the page of the pack holding the equipped skin. Each page load clears and
 * rebuilds the grid, and puts the equipped skin into the preview when it is on that page.
 * SkinSelected records the type of whatever is previewed, and ShopUIManager uses it with
 * SkinsInPanel to buy and equip skins.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ShopSkinManager : ShopTab
{
    /// <summary>
    /// Type of the skin last placed in the preview. BuySkin matches grid elements against it, and
    /// UseSkin equips it.
    /// </summary>
    public SkinManager.SkinTypes SkinSelected { get; private set; }

    public SkinElementController SkinInPreview { get; private set; }
    public List<SkinElementController> SkinsInPanel { get; private set; }

    #region METHODS

    void Start()
    {
        SkinsInPanel = new List<SkinElementController>();
        SetPage(SingletonMonobehaviour<SkinManager>.Instance.GetIndexPackForCurrentSkin());
        // One past the last pack index: the coming-soon page, reached by going back from page 0.
        limitIndexPage = SingletonMonobehaviour<SkinManager>.Instance.Packs.Length;
        LoadElementsForPage(LocalPaginationIndex);
    }

    public void SelectSkin(SkinScriptableObject _prefab)
    {
        // While the shop is in its buy state, selection does nothing, so the previewed skin stays
        // fixed until the purchase completes.
        if (!shopManager.IsShopState(ShopUIManager.ShopActions.BUY))
        {
            SetPreviewSkin(_prefab);

            if (_prefab.Status.Equals(SkinScriptableObject.SkinStatus.BOUGHT))
            {
                // Owned skins are equipped at once through the shop's use coroutine. Unowned ones
                // only stay previewed, with their price shown by ShopUIManager.Update.
                shopManager.Use();
            }
            else
            {
                SoundManager.Instance.Play2DSound(selectBlockedElement);
            }
        }
    }

    public void UpdatePreview()
    {
        SetPreviewSkin(SingletonMonobehaviour<SkinManager>.Instance.Skins[SingletonMonobehaviour<SkinManager>.Instance.CurrentSkin]);
    }

    public void UpdateNotifications()
    {
        foreach (SkinElementController skin in SkinsInPanel)
        {
            skin.UpdateCanBuyNotification();
        }
    }

    private void SetPreviewSkin(SkinScriptableObject _prefab)
    {
        //Clear previous preview skin
        if (previewAnchor.childCount > 0)
        {
           List<Transform> toClear = new List<Transform>(previewAnchor.GetComponentsInChildren<Transform>());
           toClear.Remove(previewAnchor);

           foreach (Transform item in toClear)
           {
                Destroy(item.gameObject);
           }
        }

        //Instantiate new preview skin
        SkinInPreview = Instantiate(_prefab.skinForUIPrefab);
        // Each skin supplies its own UI prefab, so preview and grid elements can differ per skin.
        // The type is recorded here so SkinSelected always describes the preview just created.
        SkinSelected = _prefab.skinType;
        SkinInPreview.Initialize(this, _prefab, true);
        SkinInPreview.transform.SetParent(previewAnchor);
        SkinInPreview.GetComponent<RectTransform>().anchoredPosition =Vector2.zero;
        SkinInPreview.gameObject.transform.localScale = Vector3.one * ELEMENT_SCALE_IN_PREVIEW;
    }

    public override void LoadElementsForPage(int _index)
    {
        ClearSkins();

        if (_index < SingletonMonobehaviour<SkinManager>.Instance.Packs.Length)
        {
            SetShowComingSoon(false);
            SkinScriptableObject[] skins = SingletonMonobehaviour<SkinManager>.Instance.GetSkinsForPack(_index);

            for (int skinIndex = 0; skinIndex < skins.Length; skinIndex++)
            {
                // Entries of type NONE are empty slots. They become placeholder elements that keep
                // the other skins at their grid positions.
                if (!skins[skinIndex].skinType.Equals(SkinManager.SkinTypes.NONE))
                {
                    SkinElementController temp = Instantiate(skins[skinIndex].skinForUIPrefab);
                    temp.Initialize(this, skins[skinIndex], false);
                    temp.transform.SetParent(GetGridLayout().transform);
                    temp.transform.localPosition = Vector3.zero;
                    temp.transform.localScale = Vector3.one;

                    //Set selected skin in preview
                    if (SingletonMonobehaviour<SkinManager>.Instance.CurrentSkin.Equals(skins[skinIndex].skinType))
                    {
                        // The equipped skin is matched by its type rather than by its index, and
                        // only that match is copied into the preview.
                        SetPreviewSkin(skins[skinIndex]);
                    }

                    //Add skin to skins in panel
                    SkinsInPanel.Add(temp);
                }
                else
                {
                    DefaultElementController temp = Instantiate(defaultElementPrefab);
                    temp.Initialize(this, false);
                    temp.transform.SetParent(GetGridLayout().transform);
                }
            }

            string packName = SingletonMonobehaviour<SkinManager>.Instance.GetPackTitle(_index);
            packTitle.enabled = true;
            // Uses the same title key pattern as the palette tab: the pack title between _ and
            // _PACK, shown framed by dashes.
            packTitle.text = "- " + SingletonMonobehaviour<LocalizationManager>.Instance.GetLocalizedText("_" + packName + "_PACK") + " -";
        }
        else
        {
            // Indexes at or past the pack count give the coming-soon page with no grid elements.
            packTitle.enabled = false;
            SetShowComingSoon(true);
        }
    }

    private void ClearSkins()
    {
       if (GetGridLayout().transform.childCount > 0)
       {
            // The grid's own Transform is in this list too. It is removed so that only the
            // elements are destroyed.
            List<Transform> toClear = new List<Transform>(GetGridLayout().transform.GetComponentsInChildren<Transform>());
            toClear.Remove(GetGridLayout().transform);
          
            //If there are skin in Preview, we destroy her
            if (SkinInPreview != null && !SkinInPreview.GetType().Equals(typeof(SkinElementController)))
            {
                Destroy(SkinInPreview.gameObject);
            }

            foreach (Transform item in toClear)
            {
                Destroy(item.gameObject);
            }

            SkinsInPanel.Clear();
       }
    }

    #endregion
}
