/*
 * Counts how many things an explosion's trigger touches and, when its animation event fires,
 * reports that count to ThingManager and destroys the explosion object.
 */
using UnityEngine;

public class BombExplosionController : MonoBehaviour
{
    private int ThingsDestroyedByMe;

    private void Awake()
    {
        ThingsDestroyedByMe = 0;
    }

    public void DestroyMeAnimationEvent()
    {
        ThingManager.Instance.SetThingsDestroyedBySingleBomb(ThingsDestroyedByMe);
        Destroy(gameObject);
    }

    private void OnTriggerEnter2D(Collider2D _other)
    {
        // Each enter event from a tagged collider carrying a ThingController adds one; other tags
        // are ignored.
        if (_other.CompareTag("Obstacle") || _other.CompareTag("Vulnerable"))
        {
            if (_other.GetComponent<ThingController>() != null)
            {
                ThingsDestroyedByMe++;
            }
        }
    }
    
}
