using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class SliderSoundController : MonoBehaviour
{
    public AudioMixer audioMixer;
    public string keyValue;

    private Slider mySlider;

    private void Start()
    {
        // Needs a Slider on the same object. keyValue selects the PlayerPrefs entry.
        this.mySlider = this.GetComponent<Slider>();

        //Si ya tenía un valor establecido se establece, si no se le da el valor en 1
        if (PlayerPrefs.HasKey(this.keyValue))
        {
            this.mySlider.value = PlayerPrefs.GetFloat(this.keyValue, 1f);
        }
        else
        {
            this.mySlider.value = 1f;
        }
    }
}
