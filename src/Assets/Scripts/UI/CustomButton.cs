/*
 * Button built on an EventTrigger. Pointer down plays a press sound, marks input as over UI and
 * shows the pressed visual. Pointer up plays a release sound, fires onCustomClick, shows the
 * active visual again and clears the over-UI flag. Disabling resets the state to active and
 * enabling refreshes the visuals.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

[RequireComponent(typeof(EventTrigger))]
[RequireComponent(typeof(Image))]
public class CustomButton : MonoBehaviour
{
    
    public GameObject pressedState;
    public GameObject activeState;
    public AudioClip pressFX;
    public AudioClip releaseFX;
    public Image enableDisabledPurpose;

    public UnityEvent onCustomClick;

    public enum ButtonStates { PRESSED, ACTIVE }
    private Image myImage;
    private ButtonStates state;


     void Awake()
    {
        // Ensures onCustomClick exists, so the Invoke on pointer up does not fail when no event
        // was assigned.
        if (onCustomClick == null)
        {
            onCustomClick = new UnityEvent();
        }

        myImage = GetComponent<Image>();
        state = ButtonStates.ACTIVE;

    }

    void OnEnable()
    {
        ManageStates();
    }

    void OnDisable()
    {
        // Leaves the visuals as they are; OnEnable shows the active one when the object returns.
        state = ButtonStates.ACTIVE;
    }

    void Start()
    {
     
        EventTrigger trigger = GetComponent<EventTrigger>();
        EventTrigger.Entry pointerDownEntry = new EventTrigger.Entry();
        EventTrigger.Entry pointerUpEntry = new EventTrigger.Entry();
        pointerDownEntry.eventID = EventTriggerType.PointerDown;
        pointerUpEntry.eventID = EventTriggerType.PointerUp;
        // Handlers are added in Start, so pointer events are not handled before Start has run.
        pointerDownEntry.callback.AddListener((data) => { OnPointerDownDelegate((PointerEventData)data); });
        pointerUpEntry.callback.AddListener((data) => { OnPointerUpDelegate((PointerEventData)data); });
        trigger.triggers.Add(pointerDownEntry);
        trigger.triggers.Add(pointerUpEntry);
    }

    public void OnPointerDownDelegate(PointerEventData data)
    {
        GameInput.instance.SetIsOverUIElement(true);
        SoundManager.Instance.Play2DSound(pressFX);
        state = ButtonStates.PRESSED;
        ManageStates();
    }
    public void OnPointerUpDelegate(PointerEventData data)
    {
        SoundManager.Instance.Play2DSound(releaseFX);
        // Fires on every pointer up this trigger receives, whatever the pointer is over when
        // released.
        onCustomClick.Invoke();
        state = ButtonStates.ACTIVE;
        ManageStates();
        GameInput.instance.SetIsOverUIElement(false);
    }

    public void SetEnable(bool _value)
    {
        // With raycasting off this Image receives no pointer events, so the button cannot be
        // pressed.
        myImage.raycastTarget = _value;
        if (enableDisabledPurpose!=null)
        {
            if (!_value)
            {
                enableDisabledPurpose.color = Color.gray;
            }
            else
            {
                enableDisabledPurpose.color = Color.clear;
            }
        }
    }

    public void ResetState()
    {
        state = ButtonStates.ACTIVE;
        ManageStates();
    }

    public ButtonStates GetState()
    {
        return state;
    }

    private void ManageStates()
    {
        // Both visuals are hidden first, so only the one matching state is shown.
        pressedState.SetActive(false);
        activeState.SetActive(false);
        switch (state)
        {
            case ButtonStates.ACTIVE:
                activeState.SetActive(true);
                break;
            case ButtonStates.PRESSED:
                pressedState.SetActive(true);
                break;
        }
    }
}
