using UnityEngine;
using UnityEngine.UI;

public class FadeScreenController : MonoBehaviour
{
    public float fadeInTime;
    public float fadeOutTime;
    public Color colorToFade;
    public Color startColor;

    private Image myImage;
    private FadeStatus fadeStatus;

    public enum FadeStatus {NONE, FADE_IN, FADE_OUT, FADE_DONE};

    private void Awake()
    {
        this.myImage = this.GetComponent<Image>();
        this.fadeStatus = FadeStatus.NONE;
        this.myImage.color = this.startColor;
        this.myImage.raycastTarget = false;
    }

    private void Update()
    {
        switch (this.fadeStatus)
        {
            case FadeStatus.FADE_IN:
                this.myImage.color = Color.Lerp(this.myImage.color, Color.clear, 1f / this.fadeInTime * Time.deltaTime);
                break;
            case FadeStatus.FADE_OUT:
                this.myImage.color = Color.Lerp(this.myImage.color, this.colorToFade, 1f / this.fadeOutTime * Time.deltaTime);
                break;
        }
    }

    /// <summary>
    /// Indica que se realice el fadeIn.
    /// </summary>
    public void StartFadeIn()
    {
        this.myImage.raycastTarget = false;
        this.fadeStatus = FadeStatus.FADE_IN;
    }

    /// <summary>
    /// Indica que se realice el fadeOut.
    /// </summary>
    public void StartFadeOut()
    {
        this.myImage.raycastTarget = true;
        this.fadeStatus = FadeStatus.FADE_OUT;
    }

    /// <summary>
    /// Indica si el fadeIn y el fadeOut ya se terminaron o están en desarrollo.
    /// </summary>
    /// <returns>Booleano indicando si terminó o no.</returns>
    public bool IsFadeDone()
    {
        return this.fadeStatus.Equals(FadeStatus.FADE_DONE);
    }

}
