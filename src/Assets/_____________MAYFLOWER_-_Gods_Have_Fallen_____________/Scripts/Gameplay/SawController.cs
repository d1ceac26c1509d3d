/*
 * Spins a saw clockwise at angleSpeed degrees per second. Hide and Show switch both its circle
 * collider and its renderer; DeactivateCollider turns off only the collider, so the saw stays
 * visible but can no longer hit anything.
 */
using UnityEngine;

public class SawController : MonoBehaviour
{
    public float angleSpeed;

    CircleCollider2D myCollider;
    SpriteRenderer mySpriteRenderer;

    void Awake()
    {
        myCollider = GetComponent<CircleCollider2D>();
        mySpriteRenderer = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        transform.Rotate(0, 0, -angleSpeed * Time.deltaTime);    
    }

    public void Hide()
    {
        myCollider.enabled = false;
        mySpriteRenderer.enabled = false;
    }

    public void Show()
    {
        myCollider.enabled = true;
        mySpriteRenderer.enabled = true;
    }

    public void DeactivateCollider()
    {
        myCollider.enabled = false;
    }
}
