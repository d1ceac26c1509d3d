/*
 * Shows a text message through the UITransitionModule on the same object. Show writes the first
 * child Text and runs the transition forward, Hide runs it backward, and HasStarted forwards the
 * module's state.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(UITransitionModule))]
public class PersonalMessageController : MonoBehaviour
{
    private UITransitionModule myTransitionModule;
    private Text myText;

    /// <summary>
    /// Both references are set here, so Show, Hide and HasStarted rely on Start having already run.
    /// </summary>
    private void Start()
    {
        this.myTransitionModule = this.GetComponent<UITransitionModule>();
        this.myText = this.GetComponentInChildren<Text>();
    }

    /// <summary>
    /// Sobreescribe el mensaje y comienza a mostrarlo.
    /// </summary>
    /// <param name="_message"></param>
    public void Show(string _message)
    {
        this.myText.text = _message;
        this.myTransitionModule.ShowTransition(true);
    }

    public void Hide()
    {
        this.myTransitionModule.ShowTransition(false);
    }

    public bool HasStarted()
    {
        return myTransitionModule.hasStarted();
    }

}
