/*
 * Keeps an explosion next to the thing it came from: it shares that thing's parent and follows it
 * each frame, offset by explosionYOffset against the thing's up direction, and destroys itself
 * once the thing is gone or its animation ends.
 */
using UnityEngine;

public class ThingExplosionController : MonoBehaviour
{
    public float explosionYOffset;

    private Transform originThing;

    public void Initialize(Transform thing)
    {
        originThing = thing;
        transform.SetParent(originThing.parent);
    }

    private void Update()
    {
        // A destroyed thing compares equal to null here, which removes the explosion.
        if(originThing != null)
        {
            transform.localPosition = originThing.localPosition - (originThing.up * explosionYOffset);

        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void DestroyMeAnimationEvent()
    {
        Destroy(gameObject);
    }
    
}
