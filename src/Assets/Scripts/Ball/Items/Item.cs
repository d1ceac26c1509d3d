/*
 * Base class for items: Unity's Awake, Start, Update and trigger callbacks forward to abstract
 * hooks that each subclass implements, after the item manager is found.
 */
using UnityEngine;

public abstract class Item : MonoBehaviour
{
    public float linearSpeed;

    protected ItemManager myManager;
    protected Vector3 initialPosition;

    public abstract void MyMovement();
    public abstract void MyOnTriggerEnter2D(Collider2D _other);
    public abstract void MyStart();

    private void Awake()
    {
        myManager = FindObjectOfType<ItemManager>();
    }

    private void Start()
    {
        // Recorded before MyStart, so subclasses can read it there.
        initialPosition = transform.position;
        MyStart();
        

    }

    private void Update()
    {
        MyMovement();
    }

    private void OnTriggerEnter2D(Collider2D _other)
    {
        MyOnTriggerEnter2D(_other);
    }
}
