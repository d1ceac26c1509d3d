/*
 * On Start, fills this object's Text with the localized text for key.
 */
using UnityEngine;
using UnityEngine.UI;
public class LocalizedTextModule : MonoBehaviour
{
    public string key;
    
    void Start()
    {
        GetComponent<Text>().text = SingletonMonobehaviour<LocalizationManager>.Instance.GetLocalizedText(key);
    }
}
