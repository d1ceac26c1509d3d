/*
 * Fades a full-screen Image. StartFadeIn blends from the current colour to clear over fadeInTime,
 * and StartFadeOut blends to colorToFade over fadeOutTime. Update advances whichever blend is
 * active and sets FADE_DONE when its time is reached, which is what IsFadeDone reports.
 */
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
    private Color fadeFromColor;
    private float fadeTimer;

    public enum FadeStatus {NONE, FADE_IN, FADE_OUT, FADE_DONE};

    private void Awake()
    {
        this.myImage = this.GetComponent<Image>();
        this.fadeStatus = FadeStatus.NONE;
        this.myImage.color = this.startColor;
        // The image starts out letting clicks pass through; only StartFadeOut turns raycast
        // blocking on.
        this.myImage.raycastTarget = false;
    }

    private void Update()
    {
        switch (this.fadeStatus)
        {
            // Neither NONE nor FADE_DONE has a case, so the colour stays where the last fade left
            // it.
            case FadeStatus.FADE_IN:
                this.fadeTimer += Time.deltaTime;
                // Color.Lerp clamps t to 0..1, so the last frame's overshoot lands exactly on the
                // target. For example, fadeInTime 0.5 with a timer of 0.25 gives the halfway
                // colour.
                this.myImage.color = Color.Lerp(this.fadeFromColor, Color.clear, this.fadeTimer / this.fadeInTime);
                if (this.fadeTimer >= this.fadeInTime)
                {
                    this.fadeStatus = FadeStatus.FADE_DONE;
                }
                break;
            case FadeStatus.FADE_OUT:
                this.fadeTimer += Time.deltaTime;
                this.myImage.color = Color.Lerp(this.fadeFromColor, this.colorToFade, this.fadeTimer / this.fadeOutTime);
                if (this.fadeTimer >= this.fadeOutTime)
                {
                    this.fadeStatus = FadeStatus.FADE_DONE;
                }
                break;
        }
    }

    /// <summary>
    /// Indica que se realice el fadeIn.
    /// </summary>
    public void StartFadeIn()
    {
        this.myImage.raycastTarget = false;
        // Blending from the current colour lets a fade start in the middle of another without a
        // visible jump.
        this.fadeFromColor = this.myImage.color;
        this.fadeTimer = 0f;
        this.fadeStatus = FadeStatus.FADE_IN;
    }

    /// <summary>
    /// Indica que se realice el fadeOut.
    /// </summary>
    public void StartFadeOut()
    {
        // Blocking raycasts stops input reaching anything under the covered screen, and it stays
        // on after the fade out finishes.
        this.myImage.raycastTarget = true;
        this.fadeFromColor = this.myImage.color;
        this.fadeTimer = 0f;
        this.fadeStatus = FadeStatus.FADE_OUT;
    }

    /// <summary>
    /// Indica si el fadeIn y el fadeOut ya se terminaron o están en desarrollo.
    /// </summary>
    /// <returns>Booleano indicando si terminó o no.</returns>
    public bool IsFadeDone()
    {
        // This is false in NONE and again as soon as a new fade starts, so it is only true between
        // a finished fade and the next start call.
        return this.fadeStatus.Equals(FadeStatus.FADE_DONE);
    }

}
