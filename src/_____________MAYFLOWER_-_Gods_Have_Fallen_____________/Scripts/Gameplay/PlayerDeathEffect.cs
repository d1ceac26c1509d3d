using UnityEngine;

public class PlayerDeathEffect : MonoBehaviour
{
    public float timeEffect;    //Seconds the death effect lasts before the death menu is shown.

    Animator myAnimator;

    void Awake()
    {
        myAnimator = GetComponent<Animator>();
    }

    public void ApplyForAdEffect()
    {
        myAnimator.SetTrigger("ForAd");      //Player died, waiting to know if an ad is seen to continue.
    }

    public void ApplyEffect()
    {
        myAnimator.SetTrigger("Apply");      //Final death.
    }

    public void ReverseEffect()
    {
        myAnimator.SetTrigger("Reverse");    //Player continues after the ad.
    }

    public void ResetEffect()
    {
        myAnimator.SetTrigger("Reset");      //Back to no effect (retry or menu).
    }
}
