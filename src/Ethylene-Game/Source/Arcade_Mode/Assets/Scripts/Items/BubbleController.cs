/*
 * Bubble item that drifts down with random jumps and side changes, then homes onto the player on
 * contact and becomes a shield parented to it. In FREE, MyMovement blends velocity toward a base
 * drift plus a decaying jump and pushes off the side walls; two self-repeating coroutines pick new
 * jumps and drift directions. Touching the player switches to FOLLOWING, reaching it calls
 * ActivateShieldMode, and in SHIELD the bubble rescales with input like the player. An obstacle
 * hit in SHIELD removes the player's shield, starts the invincible effect and plays the death
 * animation, whose event deletes the item.
 */
using System.Collections;
using UnityEngine;

public class BubbleController : Item
{
    public enum BubbleStates { FREE, FOLLOWING, SHIELD, DEATH }

    [Header("Shield Behaviour")]
    public float diffScaleRespectPlayer;
    public Sprite shieldSprite;

    [Header("Random Jump Parameters")]
    public float jumpSpeed;
    public Vector2 jumpIntervals;

    [Header("Random Change X Direction")]
    public Vector2 changeXDirectionIntervals;
    public float widthOffset;
    public float wallBounce;
    public float followPlayerSpeed;

    public AudioClip bubbleJumpFX;
    public AudioClip bubbleExplodesFX;
    public AudioClip bubbleCollidesPlayerFX;

    private Rigidbody2D myRigidBody;
    private SpriteRenderer mySpriteRenderer;
    private Animator myAnimator;

    private Vector2 jumpDirection;
    private Vector2 baseDirection;

    private PlayerController player;

    private BubbleStates state;
    /// <summary>
    /// Half-width the bubble may drift within, from the input width limit minus widthOffset; set in
    /// MyStart.
    /// </summary>
    private float widthLimit;
    /// <summary>
    /// Scale when spawned, the base for the shield's squash and stretch.
    /// </summary>
    private Vector3 initialScale;

    public override void MyStart()
    {
        myRigidBody = GetComponent<Rigidbody2D>();
        mySpriteRenderer = GetComponentInChildren<SpriteRenderer>();
        myAnimator = GetComponent<Animator>();

        initialScale = transform.localScale;

        // The downward part comes from linearSpeed and is kept; only the x part is re-randomised
        // later.
        baseDirection = new Vector2(Random.Range(-1f, 1f), -linearSpeed);
        jumpDirection = Vector2.zero;

        StartCoroutine(JumpRandomTimerCoroutine());
        StartCoroutine(ChangeBaseXDirectionTimerCoroutine());

        // The animator stays off until the bubble becomes a shield.
        myAnimator.enabled = false;
        widthLimit = GameInput.instance.GetWidthLimit() - widthOffset;
    }

    public override void MyMovement()
    {
        switch (state)
        {
            case BubbleStates.FREE:
                // The jump impulse decays toward zero while the velocity eases toward drift plus
                // jump, so a jump is a smooth push rather than a snap.
                jumpDirection = Vector2.Lerp(jumpDirection, Vector2.zero, Time.deltaTime * 2);
                myRigidBody.velocity = Vector2.Lerp(myRigidBody.velocity, baseDirection + jumpDirection, Time.deltaTime * 2);

                // Past the limit the x velocity is replaced by a push back inward of jumpSpeed *
                // wallBounce; y is kept.
                if (myRigidBody.position.x > widthLimit)
                {
                    myRigidBody.velocity = new Vector2(jumpSpeed * -wallBounce, myRigidBody.velocity.y);
                }
                else if (myRigidBody.position.x < -widthLimit)
                {
                    myRigidBody.velocity = new Vector2(jumpSpeed * wallBounce, myRigidBody.velocity.y);
                }
                break;
            case BubbleStates.FOLLOWING:
                transform.position = Vector3.MoveTowards(transform.position, player.transform.position, Time.deltaTime * followPlayerSpeed);
                // Shield mode starts once the gap is below this frame's deltaTime, e.g. under
                // about 0.017 units at 60 fps.
                if(Vector3.Distance(transform.position, player.transform.position) < Time.deltaTime)
                {
                    ActivateShieldMode();
                }
                break;
            case BubbleStates.SHIELD:

                float oldWidthScale = transform.localScale.x;
                float oldHeightScale = transform.localScale.y;

                Vector2 deltaPosition = GameInput.instance.DeltaPosition;

                // With initial x scale 1, percentageDiffScaleX 0.5 and input delta x of ±0.4, the
                // target x scale is 1 - 0.5 * 0.4 = 0.8, so sideways input of either sign narrows
                // the bubble.
                float sizeX = initialScale.x - (initialScale.x * player.percentageDiffScaleX * Mathf.Abs(deltaPosition.x));
                // Signed on y: with percentageDiffScaleY 0.5, delta y 0.4 gives 0.8 and -0.4 gives
                // 1.2.
                float sizeY = initialScale.y - (deltaPosition.y * (initialScale.y * player.percentageDiffScaleY));

                float resultX = Mathf.Lerp(oldWidthScale, sizeX, Time.deltaTime * player.scaleSmooth);
                float resultY = Mathf.Lerp(oldHeightScale, sizeY, Time.deltaTime * player.scaleSmooth);
                transform.localScale = new Vector3(resultX,resultY,1);
                break;
        }

        // FOLLOWING, SHIELD and DEATH run this too, so a bubble that falls below the view is
        // deleted in any state.
        if (transform.position.y < -Camera.main.orthographicSize - 3)
        {
            myManager.DeleteItem(this);
        }
    }

    public override void MyOnTriggerEnter2D(Collider2D _other)
    {

        // FOLLOWING and DEATH ignore triggers.
        switch(state)
        {
            case BubbleStates.FREE:
                if(_other.CompareTag("Player"))
                {
                    SoundManager.Instance.Play2DSound(bubbleCollidesPlayerFX);
                    player = _other.gameObject.GetComponent<PlayerController>();
                    state = BubbleStates.FOLLOWING;
                }
                break;
            case BubbleStates.SHIELD:
                if(_other.CompareTag("Obstacle"))
                {
                    SoundManager.Instance.Play2DSound(bubbleExplodesFX);
                    player.SetShield(false);
                    player.StartInvencibleEffect();

                    myAnimator.SetTrigger("Death");
                    state = BubbleStates.DEATH;
                }
                break;
        }

    }

    /// <summary>
    /// Zeroes velocity, snaps to the player and parents to it so the bubble rides along, then swaps
    /// to the shield sprite and turns on the animator for the later death trigger.
    /// </summary>
    private void ActivateShieldMode()
    {
        myRigidBody.velocity = Vector2.zero;
        transform.position = player.transform.position;
        transform.SetParent(player.transform);
        transform.localEulerAngles = Vector3.zero;

        mySpriteRenderer.sprite = shieldSprite;
        myAnimator.enabled = true;
        myManager.ItemGotByPlayer(this);
        state = BubbleStates.SHIELD;
        player.SetShield(true);
    }

    #region Animator method events

    /// <summary>
    /// Called by the death animation, so deletion waits for the animation to finish.
    /// </summary>
    private void OnDeathAnimationDone()
    {
        myManager.DeleteItem(this);
    }

    #endregion

    #region  Corotuines

    private IEnumerator JumpRandomTimerCoroutine()
    {
        yield return new WaitForSeconds(Random.Range(jumpIntervals.x, jumpIntervals.y));

        // Once the bubble leaves FREE this loop ends without scheduling another jump.
        if (state.Equals(BubbleStates.FREE))
        {
            // No jump starts while the bubble is past a side limit, leaving the wall push in
            // charge.
            if (myRigidBody.position.x < widthLimit && myRigidBody.position.x > -widthLimit)
            {
                jumpDirection = new Vector2(Random.Range(-1f, 1f) * jumpSpeed, jumpSpeed);
                SoundManager.Instance.Play2DSound(bubbleJumpFX);
            }


            // Yielding the nested call makes Unity run it to the end, so the timer repeats with a
            // new random wait.
            yield return JumpRandomTimerCoroutine();
        }
    }

    private IEnumerator ChangeBaseXDirectionTimerCoroutine()
    {
        yield return new WaitForSeconds(Random.Range(changeXDirectionIntervals.x, changeXDirectionIntervals.y));

        if (myRigidBody.position.x < widthLimit && myRigidBody.position.x > -widthLimit)
        {
            baseDirection.x = Random.Range(-1f, 1f);
        }


        // Repeats for the bubble's whole life in every state; x changes only within the side
        // limits.
        yield return ChangeBaseXDirectionTimerCoroutine();
    }

    #endregion
}
