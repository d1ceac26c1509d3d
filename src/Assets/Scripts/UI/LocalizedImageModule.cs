/*
 * On Start, sets this object's Image sprite to the entry for the system language, falling back to
 * the first entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizedImageModule : MonoBehaviour
{
    [SerializeField]
    public LanguageToImage[] languagesToImages;

    [System.Serializable]
    public class LanguageToImage : Pair<SystemLanguage, Sprite>
    {
        
    }

    private void Start()
    {
        Sprite img = null;
        foreach(LanguageToImage l2i in languagesToImages)
        {
            // If several entries match, the last one wins.
            if (Application.systemLanguage.Equals(l2i.key))
            {
                img = l2i.value;
            }
        }

        if(img == null)
        {
            img = languagesToImages[0].value;
        }

        GetComponent<Image>().sprite = img;
    }
}
