/*
 * Keeps an Image's colour in step with the palette: every frame it copies the palette's first or
 * second colour for the chosen tone, so palette changes appear with no extra call.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ImageColorModule : MonoBehaviour
{
    public PaletteManager.ToneType tone;
    public bool useSecondColor;

    private Image myImage;

    private void Awake()
    {
        myImage = GetComponent<Image>();
    }

    private void Update()
    {
        if (useSecondColor)
        {
            myImage.color = SingletonMonobehaviour<PaletteManager>.Instance.GetSecondColorOf(tone);
        }
        else
        {
            myImage.color = SingletonMonobehaviour<PaletteManager>.Instance.GetFirstColorOf(tone);
        }
    }
}
