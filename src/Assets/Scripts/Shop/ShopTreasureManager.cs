/*
 * Shop tab that pages through treasure offers one at a time. Each page spawns the treasure prefab
 * for the current index under the treasure anchor, sets its localized title and spawns a
 * diamonds-granted badge in the preview anchor. Paging wraps at both ends and moves the shared
 * inside-tab pagination indicator before reloading.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopTreasureManager : ShopTab
{
    public enum TreasureType
    {
        GROUP,
        BASKET,
        BAG,
        CHEST
    };

    public RectTransform treasureAnchor;
    public Text treasureTitle;
    public TreasureElementController[] treasuresPrefabs;
    public GameObject diamondsGrantedPrefab;
    public TreasureElementController TreasureSelected { get; private set; }

    private void Start()
    {
        // Last valid page index, e.g. 4 prefabs give 3.
        limitIndexPage = treasuresPrefabs.Length - 1;
        LoadElementsForPage(LocalPaginationIndex);
    }

    protected override void DoNextPage()
    {
        // Past the last prefab it wraps to the first, e.g. with 4 prefabs page 3 goes to 0.
        if (LocalPaginationIndex >= treasuresPrefabs.Length - 1)
        {
            SetPage(0);
        }
        else
        {
            SetPage(LocalPaginationIndex + 1);
        }

        shopManager.insideTabPagination.NextPage();
        LoadElementsForPage(LocalPaginationIndex);
    }

    protected override void DoPreviousPage()
    {
        // Before the first page it wraps to limitIndexPage, which Start sets to the last prefab
        // index.
        if (LocalPaginationIndex <= 0)
        {
            SetPage(limitIndexPage);
        }
        else
        {
            SetPage(LocalPaginationIndex - 1);
        }

        shopManager.insideTabPagination.PreviousPage();
        LoadElementsForPage(LocalPaginationIndex);
    }

    public void UpdatePreview()
    {
        LoadElementsForPage(LocalPaginationIndex);
    }

    public override void LoadElementsForPage(int _index)
    {
        // Only the first child of each anchor is removed; Destroy takes effect at the end of the
        // frame, so the old child still counts until then.
        if (treasureAnchor.childCount > 0 && treasureAnchor.GetChild(0) != null)
            Destroy(treasureAnchor.GetChild(0).gameObject);

        if (previewAnchor.childCount > 0 && previewAnchor.GetChild(0) != null)
            Destroy(previewAnchor.GetChild(0).gameObject);

        // The page shown is chosen by LocalPaginationIndex; an out-of-range value leaves both
        // anchors empty.
        if (LocalPaginationIndex >= 0 && LocalPaginationIndex < treasuresPrefabs.Length)
        {
            var treasure = Instantiate(treasuresPrefabs[LocalPaginationIndex]);
            treasure.transform.SetParent(treasureAnchor);
            treasure.transform.localPosition = Vector3.zero;
            treasure.transform.localScale = Vector3.one;
            // The localized title is wrapped in dashes, e.g. text X becomes "- X -".
            treasureTitle.text = "- " + SingletonMonobehaviour<LocalizationManager>.Instance.GetLocalizedText(treasure.title_key) + " -";
            // Kept so other code can read the treasure currently on screen.
            TreasureSelected = treasure;

            var diamondsGranted = Instantiate(diamondsGrantedPrefab);
            diamondsGranted.GetComponentInChildren<Text>().text = "x "+treasure.diamondsGranted.ToString();
            diamondsGranted.transform.SetParent(previewAnchor);
            diamondsGranted.transform.localPosition = Vector3.zero;
            diamondsGranted.transform.localScale = Vector3.one;

        }
    }
}
