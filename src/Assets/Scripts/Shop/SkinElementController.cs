/*
 * Drives one skin cell in the shop grid. While the skin is blocked it spawns a coin or diamond
 * cost icon and, if the player can afford it, a can-buy badge. It tints the body black while
 * blocked; once unlocked it tints it white, except the colour module's own image. Clicks go to the
 * shop skin manager, and each frame the cell highlights itself while its skin type is the selected
 * one. Initialize must run before Start; preview copies skip the cost icon, badge, highlight and
 * selection.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class SkinElementController : MonoBehaviour
{
    public GameObject diamondPrefab;
    public GameObject coinPrefab;
    public GameObject selectedEffect;
    public GameObject canBuyNotificationPrefab;
    public GameObject skinRenderer;
    public RectTransform resourceAnchor;

    private Button myButton;
    private Animator selectedAnimator;
    private ShopSkinManager myManager;
    private SkinScriptableObject myScriptableObject;
    private ImageColorModule myColorModule;
    private bool isForPreview;
    private GameObject resourceCostType;
    private GameObject canBuyNotification;

    public void Initialize(ShopSkinManager _manager, SkinScriptableObject _scriptable, bool _forPreview)
    {
        myManager = _manager;
        myScriptableObject = _scriptable;
        isForPreview = _forPreview;
    }

    private void Start()
    {
        myButton = GetComponentInChildren<Button>();
        // First ImageColorModule found on this object or its children; ManageSkinState toggles it
        // and leaves its Image out of the white tint.
        myColorModule = GetComponentInChildren<ImageColorModule>();
        selectedAnimator = selectedEffect.GetComponent<Animator>();

        myButton.onClick.AddListener(() =>
        {
            SelectSkin();
        });

        if(myScriptableObject.Status.Equals(SkinScriptableObject.SkinStatus.BLOCKED) && !isForPreview)
        {
            GameObject resource;
            // Coin cost decides the icon: any positive coin cost shows a coin, otherwise a
            // diamond.
            if (myScriptableObject.coinCost > 0)
            {
                resource = Instantiate(coinPrefab);
            }
            else
            {
                resource = Instantiate(diamondPrefab);
            }
            resource.transform.SetParent(resourceAnchor);
            resource.transform.localPosition = Vector3.zero;
            resource.transform.localScale = Vector3.one;
            resourceCostType = resource;

            // && binds tighter than ||, so the badge shows when either price is positive and
            // affordable, e.g. a 100-coin cost with 150 coins passes whatever the diamond test
            // gives.
            if (myScriptableObject.coinCost > 0 && SingletonMonobehaviour<GameEconomy>.Instance.Coins >= myScriptableObject.coinCost ||
                (myScriptableObject.diamondCost > 0 && SingletonMonobehaviour<GameEconomy>.Instance.Diamonds >= myScriptableObject.diamondCost))
            {
                canBuyNotification = Instantiate(canBuyNotificationPrefab);
                canBuyNotification.transform.SetParent(transform);
                canBuyNotification.transform.localScale = Vector3.one;
                canBuyNotification.transform.localPosition = Vector3.zero + new Vector3(myManager.GetCellSize().x / 2f, myManager.GetCellSize().y / 2f, 0f);
            }
        }

        // Runs after the cost icon is handled, and also on preview copies.
        ManageSkinState();
        
    }
   

    private void Update()
    {
        // Compares skin types, so any cell whose skin type matches the selected one lights up.
        if (myManager.SkinSelected.Equals(myScriptableObject.skinType) && !isForPreview)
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

    private void SelectSkin()
    {
        if (!isForPreview)
        {
            myManager.SelectSkin(myScriptableObject);
        }
    }

    public void Own()
    {
        myScriptableObject.SetStatus(SkinScriptableObject.SkinStatus.BOUGHT);
        // Removes the cost icon and badge, then recolours the cell as unlocked.
        Destroy(resourceCostType);
        Destroy(canBuyNotification);
        ManageSkinState();
    }

    public void UpdateCanBuyNotification()
    {
        if(canBuyNotification != null)
        {
            // Drops the badge when any positive price exceeds the player's balance; only Start
            // creates it.
            if((myScriptableObject.coinCost > 0 && SingletonMonobehaviour<GameEconomy>.Instance.Coins < myScriptableObject.coinCost) ||
                myScriptableObject.diamondCost > 0 && SingletonMonobehaviour<GameEconomy>.Instance.Diamonds < myScriptableObject.diamondCost)
            {
                Destroy(canBuyNotification);
            }
        }
    }

    public bool IsOwned()
    {
        return myScriptableObject.Status.Equals(SkinScriptableObject.SkinStatus.BOUGHT);
    }

    public int GetCoinsCost()
    {
        return myScriptableObject.coinCost;
    }

    public int GetDiamondsCost()
    {
        return myScriptableObject.diamondCost;
    }
    public SkinManager.SkinTypes GetSkinType()
    {
        return myScriptableObject.skinType;
    }

    public SkinScriptableObject GetScriptableObject()
    {
        return myScriptableObject;
    }

    private void ManageSkinState()
    {
        // Collects every Image on the skin renderer and its children.
        List<Image> bodyElements = new List<Image>(skinRenderer.GetComponentsInChildren<Image>());
        // Enabled first so the unlocked path leaves it on; the blocked path turns it off again.
        myColorModule.enabled = true;
        if (myScriptableObject.Status.Equals(SkinScriptableObject.SkinStatus.BLOCKED))
        {
            myColorModule.enabled = false;
            foreach (Image img in bodyElements)
            {
                img.color = Color.black;
            }
        }
        else
        {
            // The colour module's Image is excluded so it keeps its own colour; every other body
            // image becomes white.
            bodyElements.Remove(myColorModule.GetComponent<Image>());
            foreach (Image img in bodyElements)
            {
                img.color = Color.white;
            }
        }
    }
}
