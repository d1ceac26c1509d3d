/*
 * Shows or hides a transition object and can place a shared background panel just behind it. A
 * static map records which module last took each panel, so hiding a module hides the panel only if
 * no other module has taken it since.
 */
using System.Collections.Generic;
using UnityEngine;

public class UITransitionModule : MonoBehaviour
{
    private static Dictionary<RectTransform, UITransitionModule> backgroundPanelOwners = new Dictionary<RectTransform, UITransitionModule>();

    private RectTransform backgroundPanel;

    public void ShowTransition(bool _show)
    {
        if (gameObject.activeSelf != _show)
        {
            gameObject.SetActive(_show);
        }

        if (!_show && backgroundPanel != null)
        {
            //Only hides the shared panel if nobody took it after this one
            if (backgroundPanelOwners.ContainsKey(backgroundPanel) && backgroundPanelOwners[backgroundPanel] == this)
            {
                backgroundPanel.gameObject.SetActive(false);
                backgroundPanelOwners.Remove(backgroundPanel);
            }
            backgroundPanel = null;
        }
    }

    /// <summary>
    /// Reports only whether this object is active, not whether any transition has actually begun.
    /// </summary>
    public bool hasStarted()
    {
        return gameObject.activeSelf;
    }

    public void SetBackgroundPanel(RectTransform _panel)
    {
        // The panel moves under this object's parent and becomes last; this object is then moved
        // after it, so the panel sits directly beneath it.
        _panel.SetParent(transform.parent);
        _panel.SetAsLastSibling();
        transform.SetAsLastSibling();
        _panel.gameObject.SetActive(true);

        backgroundPanel = _panel;
        backgroundPanelOwners[_panel] = this;
    }
}
