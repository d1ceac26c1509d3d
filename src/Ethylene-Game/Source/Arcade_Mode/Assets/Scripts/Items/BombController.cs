/*
 * Bomb item that weaves sideways while falling, starts an explosion animation when the player
 * touches it, and removes itself through the manager when it explodes or drops below the screen.
 * Explode spawns the explosion prefab at the bomb's position.
 */
using UnityEngine;

public class BombController : Item
{
    public float sinusoidalSpeed;
    public float amplitude;

    public AudioClip activeBombFX;

    public GameObject explosionPrefab;

    private float waveIndex;
    private Animator myAnimator;
    private bool exploding;

    public override void MyStart()
    {
        myAnimator = GetComponent<Animator>();
        exploding = false;
        waveIndex = 0;
    }

    public override void MyMovement()
    {
        if (!exploding)
        {
            // x swings around the start x with period scaled by sinusoidalSpeed, while the fall
            // rate follows |sin(waveIndex)|, so descent stalls near waveIndex = 0, π, 2π seconds.
            float xSinus = initialPosition.x + (amplitude * Mathf.Sin(waveIndex * sinusoidalSpeed));
            float yLinear = transform.position.y - (linearSpeed * Time.deltaTime * Mathf.Abs(Mathf.Sin(waveIndex)));
            transform.position = new Vector3(xSinus, yLinear, 0);

            waveIndex += Time.deltaTime;
        }

        // With an orthographic size of 5 this is y < -8, three units past the view's lower
        // half-height.
        if(transform.position.y < -Camera.main.orthographicSize - 3)
        {
            myManager.DeleteItem(this);
        }
    }

    public override void MyOnTriggerEnter2D(Collider2D _other)
    {
        if(_other.CompareTag("Player") && !exploding)
        {
            myManager.ItemGotByPlayer(this);
            myAnimator.SetTrigger("StartExplosion");
            SoundManager.Instance.Play2DSound(activeBombFX);
            // Set after the first player hit, so later hits are ignored and the bomb stops moving.
            exploding = true;
        }
    }

    public void Explode()
    {
        var explosion = Instantiate(explosionPrefab);
        explosion.transform.position = transform.position;

        myManager.DeleteItem(this);
    }
}
