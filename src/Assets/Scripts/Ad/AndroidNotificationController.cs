using UnityEngine;
using Assets.SimpleAndroidNotifications;

/// <summary>
/// Schedules a local notification for the moment the free-diamond cooldown ends.
/// </summary>
public class AndroidNotificationController : MonoBehaviour
{
    public string keyTitle;
    public string keyDescription;
    public float secondsToNotify;
    public NotificationIcon iconType;

    /// <summary>
    /// Establece la notificación del video gratuito para abrir el juego después de los segundos que falta para poder
    /// obtener recompensa gratuita.
    /// </summary>
    public void StartNotification()
    {
        // Does nothing outside Android and iPhone players.
        if (Application.platform.Equals(RuntimePlatform.Android) || Application.platform.Equals(RuntimePlatform.IPhonePlayer))
        {
            System.DateTime _nextTime = GamePersistance.Instance.lastTimeAdToFreeDiamondSeen.AddSeconds(GameAdvertisement.Instance.timeToGetNewDiamondAfterAd);
            // For example, last seen 100 s ago with a 600 s cooldown gives a 500 s delay.
            System.TimeSpan _secsLeft = System.TimeSpan.FromSeconds((float)(_nextTime - System.DateTime.Now).TotalSeconds);
            string _title = LocalizationManager.Instance.GetLocalizedText(keyTitle);
            string _description = LocalizationManager.Instance.GetLocalizedText(keyDescription);
            Color _colorNotif = new Color(0f, 0.5f, 0f);
            NotificationManager.SendWithAppIcon(_secsLeft, _title, _description, _colorNotif, iconType);
        }
    }
}
