/*
 * Keeps scrollFooter drawn on top of its siblings by moving it to the end every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderAchievementsController : MonoBehaviour
{
    public Image scrollBackgroundImage;
    public RectTransform scrollFooter;

    private void Update()
    {
        this.scrollFooter.SetAsLastSibling();
    }
}
