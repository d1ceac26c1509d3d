/*
 * Drives one palette cell in the shop grid. It shows the palette's two colours, or black while the
 * palette is blocked, and sends clicks to the shop palette manager. Each frame it highlights
 * itself while its palette is the one in preview. Initialize must run before Start, because Start
 * reads the palette and manager that it stores. Preview copies skip selection and the highlight,
 * and they never turn on the coin effect or the can-buy badge.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorBallElementController : MonoBehaviour
{
    public Image firstColor;
    public Image secondColor;
    public GameObject selectedEffect;
    public GameObject canBuyNotificationPrefab;
    public GameObject coinEffect;

    private PaletteScriptableObject myScriptableObject;
    private Button myButton;
    private Animator selectedAnimator;
    private ShopPaletteManager myManager;
    private GameObject canBuyNotification;
    private bool isForPreview;

    public void Initialize(ShopPaletteManager _manager,
        PaletteScriptableObject _paletteScriptableObject, bool _forPreview)
    {
        myScriptableObject = _paletteScriptableObject;
        myManager = _manager;
        isForPreview = _forPreview;
    }

    private void Start()
    {
        ManageBuyBlockState();
        myButton = GetComponentInChildren<Button>();
        selectedAnimator = selectedEffect.GetComponent<Animator>();
        myButton.onClick.AddListener(() =>
        {
            SelectPalette();
        });

        if (!isForPreview)
        {
            // The badge appears only for a blocked palette the player can already afford, e.g.
            // cost 50 with 60 coins shows it, with 40 coins it does not.
            if (myScriptableObject.Status.Equals(PaletteScriptableObject.PaletteStatus.BLOCKED) &&
                SingletonMonobehaviour<GameEconomy>.Instance.Coins >= myScriptableObject.cost)
            {
                canBuyNotification = Instantiate(canBuyNotificationPrefab);
                canBuyNotification.transform.SetParent(transform);
                canBuyNotification.transform.localScale = Vector3.one;
                // Offsets the badge by half a cell in x and y from the cell's local origin, e.g. a
                // 100x80 cell puts it at (50, 40).
                canBuyNotification.transform.localPosition = Vector3.zero + new Vector3(myManager.GetCellSize().x/2f, myManager.GetCellSize().y/2f,0f);
            }
        }
    }

    private void Update()
    {
        // Compares the manager's previewed palette with this cell's palette every frame, so the
        // highlight follows preview changes without events.
        if (myManager.PaletteInPreview.GetScriptableObject().Equals(myScriptableObject) && !isForPreview)
        {
            selectedEffect.SetActive(true);
            selectedAnimator.enabled = true;
        }
        else
        {
            selectedAnimator.enabled = false;
            selectedEffect.SetActive(false);
        }
    }
    
    public int GetCost()
    {
        return myScriptableObject.cost;
    }

    public PaletteScriptableObject GetScriptableObject()
    {
        return myScriptableObject;
    }

    public bool isOwned()
    {
        return myScriptableObject.Status.Equals(PaletteScriptableObject.PaletteStatus.BOUGHT);
    }

    public void Own()
    {
        myScriptableObject.SetStatus(PaletteScriptableObject.PaletteStatus.BOUGHT);
        // Removes the affordability badge once bought, then recolours the cell from its base
        // colours.
        Destroy(canBuyNotification);
        ManageBuyBlockState();
    }

    public bool IsCurrentPalette()
    {
        // True when the palette manager's current index equals this palette's position in the
        // manager's palette list.
        return SingletonMonobehaviour<PaletteManager>.Instance.CurrentIndexPalette == SingletonMonobehaviour<PaletteManager>.Instance.Palettes.IndexOf(myScriptableObject);
    }

    public void UpdateCanBuyNotification()
    {
        if (canBuyNotification != null)
        {
            // Removes the badge when coins drop below a non-zero cost; the badge is only created
            // again in Start.
            if (myScriptableObject.cost > 0 && SingletonMonobehaviour<GameEconomy>.Instance.Coins < myScriptableObject.cost)
            {
                Destroy(canBuyNotification);
            }
        }
    }

    private void SelectPalette()
    {
        if (!isForPreview)
        {
            myManager.SelectPalette(myScriptableObject);
        }
    }

    private void ManageBuyBlockState()
    {
        // Blocked palettes show both colour images as black.
        if (myScriptableObject.Status.Equals(PaletteScriptableObject.PaletteStatus.BLOCKED))
        {
            firstColor.color = Color.black;
            secondColor.color = Color.black;
            if (!isForPreview)
            {
                coinEffect.SetActive(true);
            }
            
            
        }
        else
        {
            firstColor.color = myScriptableObject.baseColor.first;
            secondColor.color = myScriptableObject.baseColor.second;
            coinEffect.SetActive(false);
        }
    }
}
