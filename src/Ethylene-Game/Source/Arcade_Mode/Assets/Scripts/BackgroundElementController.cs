/*
 * Fades a sprite's color toward a target color each frame; Initialize sets both current and target
 * so a new element starts without a fade, and SetTargetColor starts a new fade.
 */
using UnityEngine;

public class BackgroundElementController : MonoBehaviour
{
    public float smoothChange;

    private SpriteRenderer mySpriteRenderer;

    private Color currentColor;

    private Color targetColor;

    public void Initialize(Color _color)
    {
        currentColor = _color;
        targetColor = _color;
    }

    private void Start()
    {
        mySpriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void Update()
    {
        // Each frame covers a fraction deltaTime * smoothChange of the remaining gap, e.g.
        // smoothChange 2 at 60 fps moves about 3.3% closer, so the fade slows as it nears the
        // target.
        currentColor = Color.Lerp(currentColor, targetColor, Time.deltaTime * smoothChange);
        mySpriteRenderer.color = currentColor;
    }

    public void SetTargetColor(Color _newTargetColor)
    {
        targetColor = _newTargetColor;
    } 
}
