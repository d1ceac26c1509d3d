/*
 * Animates a pair of eyes blinking. Each frame both eyes move halfway toward a squashed height and
 * black colour while the blink flag is set, and halfway back to their start height and white
 * otherwise. Blink raises the flag for about a tenth of a second through a coroutine.
 */
using UnityEngine;

public class BlinkModule : MonoBehaviour
{
    public SpriteRenderer leftEye;
    public SpriteRenderer rightEye;
    public float blinkScalePercentage;

    private float initialScale;
    private float targetScale;
    private bool hasToBlink;

    private void Awake()
    {
        hasToBlink = false;
        initialScale = leftEye.transform.localScale.y;
        // Closed height as a fraction of the open one, e.g. 0.2 with a start height of 1 gives
        // 0.2.
        targetScale = initialScale * blinkScalePercentage;
    }

    private void Update()
    {
        // Only the left eye is read; its x, z and colour are copied to the right eye as well.
        Vector3 actualScale = leftEye.transform.localScale;
        Color actualColor = leftEye.color;

        if (hasToBlink)
        {
            // Halves the gap each frame, e.g. from 1 toward 0.2 gives 0.6, then 0.4, so the speed
            // depends on frame rate.
            float scaleTarget = Mathf.Lerp(actualScale.y, targetScale, 0.5f);
            Color colorTarget = Color.Lerp(actualColor, Color.black, 0.5f);
            leftEye.transform.localScale = new Vector3(actualScale.x, scaleTarget, actualScale.z);
            rightEye.transform.localScale = new Vector3(actualScale.x, scaleTarget, actualScale.z);
            leftEye.color = colorTarget;
            rightEye.color = colorTarget;
        }
        else
        {
            float scaleTarget = Mathf.Lerp(actualScale.y, initialScale, 0.5f);
            Color colorTarget = Color.Lerp(actualColor, Color.white, 0.5f);
            leftEye.transform.localScale = new Vector3(actualScale.x, scaleTarget, actualScale.z);
            rightEye.transform.localScale = new Vector3(actualScale.x, scaleTarget, actualScale.z);
            leftEye.color = colorTarget;
            rightEye.color = colorTarget;

        }
    }

    public void Blink()
    {
        // Ignored while the blink flag is already set, so blink coroutines do not stack.
        if (!hasToBlink)
        {
            StartCoroutine(BlinkCoroutineTimer());
        }
    }

    public void SetHasToBlink(bool _value)
    {
        hasToBlink = _value;
    }

    private System.Collections.IEnumerator BlinkCoroutineTimer()
    {
        hasToBlink = true;
        yield return new WaitForSeconds(0.1f);
        hasToBlink = false;
        yield return 0;
    }
}
