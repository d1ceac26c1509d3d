/*
 * Turns the achievement and reward badge objects on and off through a static Instance that Awake
 * sets. The reward badge is shown only when asked to and the skin or palette manager reports that
 * something can be bought.
 */
using UnityEngine;

public class NotificationsManager : MonoBehaviour {

  public enum NotificationType {
    ACHIEVEMENT,
    REWARD
  }

  public static NotificationsManager Instance { get; private set; }

  public GameObject achievementNotification;
  public GameObject rewardNotification;

  private void Awake() {
    Instance = this;
  }

  public void SetNotification(NotificationType _type, bool _value) {
    switch (_type) {
      case NotificationType.ACHIEVEMENT:
        achievementNotification.SetActive(_value);
        break;
      case NotificationType.REWARD:
        //The shop's badge only shows while something can be bought
        rewardNotification.SetActive(_value && (SingletonMonobehaviour<SkinManager>.Instance.CanBuyAnySkin() || SingletonMonobehaviour<PaletteManager>.Instance.CanBuyAnyColor()));
        break;
    }
  }
}
