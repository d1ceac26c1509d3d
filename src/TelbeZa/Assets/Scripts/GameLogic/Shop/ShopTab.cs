/*
 * Shared base for the shop tabs. It finds the tab's grid and animator, tracks the page index and
 * the coming-soon flag, and implements wrap-around paging, while each subclass fills a page
 * through LoadElementsForPage. The page buttons only fire an animator trigger. DoNextPage and
 * DoPreviousPage change the index, move the shared pagination indicator and reload the grid.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class ShopTab : MonoBehaviour
{
    /// <summary>
    /// Scale factor applied to the enlarged copy shown in the preview anchor.
    /// </summary>
    public static float ELEMENT_SCALE_IN_PREVIEW = 1.2f;

    [Header("Default Parameters")]
    public Text packTitle;
    public RectTransform previewAnchor;
    public DefaultElementController defaultElementPrefab;
    public ShopUIManager shopManager;
    public AudioClip selectBlockedElement;
    private GridLayoutGroup myGridLayout;
    /// <summary>
    /// Set by subclasses to the pack count, which is also the index of the coming-soon page.
    /// </summary>
    protected int limitIndexPage;
    private Animator myAnimator;

    public bool ShowMoreComingSoon { get; private set; }
    public int LocalPaginationIndex { get; private set; }

    void Awake()
    {
        myGridLayout = GetComponentInChildren<GridLayoutGroup>();
        myAnimator = GetComponent<Animator>();
        LocalPaginationIndex = 0;
        ShowMoreComingSoon = false;
    }

    public void NextPage()
    {
        //Next page animation when setting mode
        if (myAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
        {
            // Triggers only from the Idle state, so clicks that arrive during a page animation are
            // dropped.
            myAnimator.SetTrigger("ChangeToRight");
        }
    }

    public void PreviousPage()
    {
        //Previous page animation when setting mode
        if (myAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
        {
            myAnimator.SetTrigger("ChangeToLeft");
        }
    }

    public Vector2 GetCellSize()
    {
        return myGridLayout.cellSize;
    }

    public void SetDefaultElement()
    {
        // Only the first child of the anchor is removed before the placeholder is added.
        if(previewAnchor.childCount > 0 && previewAnchor.GetChild(0)!= null)
        {
            Destroy(previewAnchor.GetChild(0).gameObject);
        }

        DefaultElementController temp = Instantiate(defaultElementPrefab);
        temp.Initialize(this, true);
        temp.transform.SetParent(previewAnchor.transform);
        temp.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        temp.transform.localScale = Vector3.one * ELEMENT_SCALE_IN_PREVIEW;
    }

    public GridLayoutGroup GetGridLayout()
    {
        return myGridLayout;
    }

    public void SetPage(int _index)
    {
        LocalPaginationIndex = _index;
    }

    public void SetShowComingSoon(bool _value)
    {
        ShowMoreComingSoon = _value;
    }

    protected virtual void DoNextPage()
    {
        // The coming-soon page is the last page, so going forward from it wraps to page 0.
        if (ShowMoreComingSoon)
        {
            LocalPaginationIndex = 0;
        }
        else
        {
            LocalPaginationIndex++;
        }

        shopManager.insideTabPagination.NextPage();
        LoadElementsForPage(LocalPaginationIndex);
    }

    protected virtual void DoPreviousPage()
    {
        // Going back from page 0 wraps to the coming-soon page. With 3 packs that is index 3, and
        // pages 0 to 2 hold the packs.
        if(LocalPaginationIndex == 0)
        {
            LocalPaginationIndex = limitIndexPage;
        }
        else
        {
            LocalPaginationIndex--;
        }

        shopManager.insideTabPagination.PreviousPage();
        LoadElementsForPage(LocalPaginationIndex);
    }

    public abstract void LoadElementsForPage(int _index);
}
