/*
 * Plays press and release sounds through the sound manager, for wiring to button events.
 */
using UnityEngine;

public class ButtonUtils : MonoBehaviour
{
    public AudioClip pressFX;
    public AudioClip releaseFX;
    
    public void OnPress()
    {
        SoundManager.Instance.Play2DSound(pressFX);
    }

    public void OnRelease()
    {
        SoundManager.Instance.Play2DSound(releaseFX);
    }
}
