/*
 * Moves a pooled coin. Move launches it in a random direction. After timeToFollowPlayer seconds, a
 * coroutine switches it to homing on the player, unless it was pooled in the meantime. Touching
 * the player reports the pickup and hands the coin back to its manager. SetToPool stops it at its
 * local origin and hides the trail effect.
 */
using System.Collections;
using UnityEngine;

public class CoinController : MonoBehaviour
{
	public enum States {IN_POOL, MOVING, FOLLOWING_PLAYER};

    public float speed;
    public float timeToFollowPlayer;
    public float changePathSpeed;

    public GameObject movementEffect;
    
    Transform player;

    States state;
    float currentSpeed;

    GameResourceManager myManager;

    public void Initialize(Transform _player, GameResourceManager _myManager)
    {
        player = _player;       //Stores a Reference to follow the Player.
        myManager = _myManager;
    }

	void Update()
	{
        if (!state.Equals(States.IN_POOL))
        {
            if (state.Equals(States.FOLLOWING_PLAYER))
            {
                // While homing, speed grows by one unit per second every second. The heading turns
                // toward the player at changePathSpeed, so the coin curves in rather than snapping
                // onto the player.
                currentSpeed += Time.deltaTime;

                Vector3 _targetDirection = player.position - transform.position;
                _targetDirection.Normalize();

                transform.right = Vector3.MoveTowards(transform.right, _targetDirection, Time.deltaTime * changePathSpeed); 
            }

            // Motion always runs along the local right axis, in every state but IN_POOL.
            transform.position += transform.right.normalized * currentSpeed * Time.deltaTime;
        }		
	}    

    IEnumerator TimeToFollowCoroutine()
    {
        yield return new WaitForSeconds(timeToFollowPlayer);

        if (!state.Equals(States.IN_POOL))         //Prevents following state if the GO was deactivated.
        {            
            state = States.FOLLOWING_PLAYER;
        }

        yield return 0;
    }

    public void SetToPool()
    {
        transform.localPosition = Vector3.zero;

        state = States.IN_POOL;

        movementEffect.SetActive(false);
    }

    public void Move()
    {
        movementEffect.SetActive(true);

        // The int overload gives whole degrees from 0 to 358, and the turn is added to the current
        // rotation rather than replacing it.
        float _angle = Random.Range(0, 359);

        transform.Rotate(new Vector3(0, 0, _angle));

        currentSpeed = speed;
        state = States.MOVING;   //Starts moving

        StartCoroutine(TimeToFollowCoroutine());
    }

    void OnTriggerEnter2D(Collider2D _other)
    {
        if(_other.CompareTag("Player"))
        {
            myManager.CoinGotByPlayer();
            myManager.DeleteCoin(this);
        }        
    }
}
