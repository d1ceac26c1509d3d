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
        rewardNotification.SetActive(_value);
        break;
    }
  }
}
