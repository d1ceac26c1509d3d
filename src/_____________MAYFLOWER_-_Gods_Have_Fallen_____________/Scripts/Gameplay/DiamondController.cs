/*
 * Moves a diamond with a linear pattern at -speed on y until it passes below the screen, where the
 * manager deletes it. On touching the player, it becomes the player's child, glides toward it at 5
 * units per second and plays the GotByPlayer animation. GotByPlayer deletes it through the manager
 * and plays the pickup sound.
 */
using UnityEngine;

public class DiamondController : MonoBehaviour
{
    public float speed;
    public AudioClip gotFromPlayerFX;

    GameResourceManager myManager;

    Animator myAnimator;
    Transform playerTransform;

    public void Initialize(GameResourceManager _myManager)
    {
        myManager = _myManager;
    }

    void Start()
    {
        myAnimator = GetComponent<Animator>();
        playerTransform = null;
    }

    void Update()
    {
        if (playerTransform == null)
        {
            transform.position = MovementPatterns.ApplyLinearPattern(transform, 0, -speed);

            //Determine will be destroyed object when goes off screen.
            if (transform.position.y < -Camera.main.orthographicSize - (2))     //When Diamond Goes off Screen.
            {
                // The 2-unit margin below the camera's bottom edge lets the diamond leave view
                // fully before it is deleted.
                myManager.DeleteDiamond(this);
            }
        }
        else
        {
            transform.position = Vector3.MoveTowards(transform.position, playerTransform.position, 5f * Time.deltaTime);
        }        
    }

    void OnTriggerEnter2D(Collider2D _other)
    {
        if (_other.CompareTag("Player"))
        {
            playerTransform = _other.transform;
            transform.SetParent(playerTransform);

            myAnimator.SetTrigger("GotByPlayer");
        }
    }

    void GotByPlayer()
    {
        myManager.DeleteDiamond(this); //Delete Diamond

        SoundManager.Instance.Play2DSound(gotFromPlayerFX);   //Play Diamond Got FX
    }
}
