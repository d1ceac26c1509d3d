using UnityEngine;

public class SawController : MonoBehaviour
{
    public float angleSpeed;

    CircleCollider2D myCollider;
    SpriteRenderer mySpriterRenderer;

    void Awake()
    {
        myCollider = GetComponent<CircleCollider2D>();
        mySpriterRenderer = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        transform.Rotate(0, 0, -angleSpeed * Time.deltaTime);    
    }

    public void Hide()
    {
        myCollider.enabled = false;
        mySpriterRenderer.enabled = false;
    }

    public void Show()
    {
        myCollider.enabled = true;
        mySpriterRenderer.enabled = true;
    }

    public void DeactivateCollider()
    {
        myCollider.enabled = false;
    }
}
