/*
 * Placeholder shop cell: clicking it asks its shop tab to set the default element, and the preview
 * copy shows coming-soon text while the grid copy shows the question image.
 */
using UnityEngine;
using UnityEngine.UI;

public class DefaultElementController : MonoBehaviour
{
    public Image questionRenderer;
    
    private ShopTab shopTab;
    private Button myButton;
    private Text comingSoonText;
    private bool isForPreview;

    public void Initialize(ShopTab _shopTab, bool _forPreview)
    {
        shopTab = _shopTab;
        isForPreview = _forPreview;
    }

    private void Start()
    {
        myButton = GetComponentInChildren<Button>();
        // Takes the first Text found on this object or its children, so the coming-soon label must
        // come first.
        comingSoonText = GetComponentInChildren<Text>();
        myButton.onClick.AddListener(() =>
        {
            SelectDefaultElement();
        });

        if (isForPreview)
        {
            questionRenderer.enabled = false;
            comingSoonText.enabled = true;
        }
        else
        {
            questionRenderer.enabled = true;
            comingSoonText.enabled = false;
        }
    }

    private void SelectDefaultElement()
    {
        shopTab.SetDefaultElement();
    }
}
