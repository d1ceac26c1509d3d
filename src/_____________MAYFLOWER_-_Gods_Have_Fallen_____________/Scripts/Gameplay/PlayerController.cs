/*
 * Controls the player dragon through a state machine in Update. START_EFFECT shrinks the sprite to
 * targetScale and then enters PLAY. PLAY follows the touch position plus an offset, clamped to the
 * screen width, and tilts and squashes the sprite by the drag delta. DEATH_EFFECT drifts the
 * player to the origin, while NONE and PAUSE hold position as tilt and squash ease back to rest.
 * Trigger contacts raise OnDie, OnCoinTaken and OnDiamondTaken, and a coroutine gives a timed
 * blinking invulnerability that ResetPlayer can cut short.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public delegate void OnDieHandler();
    public delegate void OnCoinTakenHandler();
    public delegate void OnDiamondTakenHandler();
    public event OnDieHandler OnDie;
    public event OnCoinTakenHandler OnCoinTaken;
    public event OnDiamondTakenHandler OnDiamondTaken;

    public GameObject diamondGotByPlayer;
    public GameObject coinGotByPlayer;

    [Header("Movement Smoothness")]
    [Range(0, 1)]
    public float rotationSmooth;
    public float scaleSmooth;
    [Range(0, 180)]
    public float maxAngle;
    public float percentageDiffScaleX;   //Determinates how much the dragon will get thin depending on the velocity. (Ex: 0.01 means = 1%)
    public float percentageDiffScaleY;

    [Header("Movement Parameters")]
    public float widthOffset;              //Makes the player still inside the Screen
    public Vector3 positionOffset;         //Make the player follow the finger with some offset.
    public float acceleration;            //Determinates how fast is going to be the transition.

    [Header("Initial Parameters")]
    [Range(0, 1)]
    public float initialScale;
    [Range(0, 1)]
    public float targetScale;

    public float invencibleTime;            //This is the amount of time it will take the player to get out of invencible effect.

    public Vector2 showInDeathMenuPos;

    public enum PlayerStates { NONE, PAUSE, PLAY, START_EFFECT, DEATH_EFFECT };
    public PlayerStates State { get; private set; }

    public SpriteRenderer mySpriteRenderer { get; private set; }
    Animator myAnimator;
    Vector3 lastTargetPosition;       //The last position where the Player tapped.
    Vector3 initialPosition;         //Initial Position for the Reset Method.
    SpriteRenderer myBackground;
    Vector2 initialRendererScale;

    /// <summary>
    /// isInvencible is set by InvencibleEffect, hasShield by SetShield, and invencibleCheat by the
    /// debug button; any one of them blocks death from obstacles.
    /// </summary>
    bool isInvencible;
    bool hasShield;
    Color currentColor;
    Coroutine invencibleEffectCoroutine;

    bool invencibleCheat;

    void Start()
    {
        //Creates the skin depending on the currenct selected skin.
        GameObject _skin = Instantiate(SingletonMonobehaviour<SkinManager>.Instance.GetCurrentSkinPlayerPrefab());
        _skin.transform.SetParent(transform);
        _skin.transform.localPosition = Vector3.zero;
        mySpriteRenderer = _skin.GetComponent<SpriteRenderer>();
        // The background is found by object name in the scene, so renaming that object breaks this
        // lookup.
        myBackground = GameObject.Find("SkinBackground").GetComponent<SpriteRenderer>();

        initialRendererScale = new Vector2(initialScale, initialScale);
        initialPosition = transform.position;
        myAnimator = GetComponent<Animator>();
        // Subtracting the offset makes lastTargetPosition + positionOffset equal the current
        // position, so the player does not move before the first touch.
        lastTargetPosition = transform.position - positionOffset; 
        
        State = PlayerStates.NONE;  //Player stops from going up.

        invencibleEffectCoroutine = null;

        invencibleCheat = false;
    }

    void Update()
    {
        if (State.Equals(PlayerStates.START_EFFECT))
        {
            // Shrinks by one unit of scale per second; going from initialScale 1 to targetScale
            // 0.4 takes about 0.6 seconds.
            float _currentScale = mySpriteRenderer.transform.localScale.x - Time.deltaTime;

            if (_currentScale < targetScale)
            {
                mySpriteRenderer.transform.localScale = new Vector3(targetScale, targetScale, 1);
                State = PlayerStates.PLAY;
            }
            else
            {
                mySpriteRenderer.transform.localScale = new Vector3(_currentScale, _currentScale, 1);
            }                
        }
        else
        {
            // Targets default to no tilt and the rest scale, so without input, or outside PLAY,
            // the sprite eases back to its rest pose.
            float _targetAngle = 0, _targetScaleX = initialRendererScale.x, _targetScaleY = initialRendererScale.y, _currentAngle, _currentScaleX, _currentScaleY;

            _currentAngle = transform.eulerAngles.z;
            _currentScaleX = mySpriteRenderer.transform.localScale.x;
            _currentScaleY = mySpriteRenderer.transform.localScale.y;

            if (State.Equals(PlayerStates.PLAY))
            {
                if (GameInput.instance.CanMove)
                {
                    lastTargetPosition = GameInput.instance.TouchPosition;  //Stores the position where the player touched the screen.

                    lastTargetPosition.z = 0;

                    float _borderWidth = GameInput.instance.GetWidthLimit() - widthOffset;

                    // Keeps x within plus or minus (width limit minus widthOffset), so the player
                    // stays on screen.
                    lastTargetPosition.x = Mathf.Clamp(lastTargetPosition.x, -_borderWidth, _borderWidth);

                    Vector2 _deltaMovement = GameInput.instance.DeltaPosition;

                    // With maxAngle 30 and a horizontal delta of 0.5, the tilt target is 15
                    // degrees.
                    _targetAngle = maxAngle * _deltaMovement.x;
                    // Horizontal speed in either direction thins the sprite: a base of 0.5,
                    // percentageDiffScaleX of 0.1 and delta.x of 2 give 0.5 - 0.5*0.1*2 = 0.4.
                    _targetScaleX = initialRendererScale.x - initialRendererScale.x * percentageDiffScaleX * Mathf.Abs(_deltaMovement.x);
                    // The vertical delta keeps its sign, so a positive y delta shrinks the height
                    // and a negative one stretches it.
                    _targetScaleY = initialRendererScale.y - _deltaMovement.y * (initialRendererScale.y * percentageDiffScaleY);
                }

                // Moves at most acceleration units per second toward the target, so fast swipes
                // are followed with a lag rather than a jump.
                transform.position = Vector3.MoveTowards(transform.position, lastTargetPosition + positionOffset, acceleration * Time.deltaTime); //Approaches Target (Player can see it).                
            }
            else if(State.Equals(PlayerStates.DEATH_EFFECT))
            {
                // Drifts toward the world origin at half the normal speed.
                transform.position = Vector3.MoveTowards(transform.position, Vector3.zero, acceleration * Time.deltaTime / 2);
            }

            // rotationSmooth is a fraction applied once per frame, so turning speed depends on
            // frame rate. The scale below eases instead by deltaTime times scaleSmooth.
            float _angle = Mathf.LerpAngle(transform.eulerAngles.z, _targetAngle, rotationSmooth);
            transform.eulerAngles = new Vector3(0, 0, _angle);

            float _scaleX = Mathf.Lerp(_currentScaleX, _targetScaleX, Time.deltaTime * scaleSmooth);
            float _scaleY = Mathf.Lerp(_currentScaleY, _targetScaleY, Time.deltaTime * scaleSmooth);
            mySpriteRenderer.transform.localScale = new Vector3(_scaleX, _scaleY, 1);                        

            // The light tone follows the current layer: the first palette color on the FIRST
            // layer, the second otherwise.
            if (SingletonMonobehaviour<GameController>.Instance.Layer.Equals(GameController.LayerModes.FIRST))
            {
                currentColor = SingletonMonobehaviour<PaletteManager>.Instance.GetFirstColorOf(PaletteManager.ToneType.LIGHT_LEVEL_2);
            }
            else
            {
                currentColor = SingletonMonobehaviour<PaletteManager>.Instance.GetSecondColorOf(PaletteManager.ToneType.LIGHT_LEVEL_2);
            }

            // Skipped while invulnerable, because InvencibleEffect sets the background alpha
            // itself.
            if(!isInvencible)
            {
                myBackground.color = currentColor;
            }            
        }        
    }

    void OnTriggerEnter2D(Collider2D _other)
    {
        // Death needs every one of these at once: no blink invulnerability, no shield, no debug
        // cheat, an Obstacle tag and a subscriber. ThingController switches its tag between
        // Obstacle and Vulnerable to decide whether it harms the player.
        if (!isInvencible && !hasShield && !invencibleCheat && _other.CompareTag("Obstacle") && OnDie != null)
            OnDie();

        // Pickups are checked apart from death, and the particle plays even when no one listens to
        // the event.
        if (_other.CompareTag("Coin"))
        {
            ParticleManager.Instance.PlayChild(coinGotByPlayer, transform);           //Show Coin Got Particle

            if (OnCoinTaken != null)           
                OnCoinTaken(); 
        }
        else if (_other.CompareTag("Diamond"))
        {
            ParticleManager.Instance.PlayChild(diamondGotByPlayer, transform);           //Show Diamond Got Particle

            if (OnDiamondTaken != null)
                OnDiamondTaken();
        }        
    }

    public void StartChange()
    {
        // Only an animator state tagged Idle on layer 0 accepts the layer change, so requests made
        // during another animation are dropped.
        if (myAnimator.GetCurrentAnimatorStateInfo(0).IsTag("Idle"))
        {
            myAnimator.SetTrigger("ChangeLayer");
        }
    }	

	public void ResetPlayer()
	{
        GameInput.instance.ResetTouchPosition();                                              //Clears position in case of touching in the moment of the reset.
        transform.position = initialPosition;                                                   //Moves to initial position.
		lastTargetPosition = transform.position - positionOffset;                               //Clears target neither to move.	

        // Update rewrites this scale with z 1 on the next frame in any state.
        mySpriteRenderer.transform.localScale = new Vector3(initialScale, initialScale, 0);     //Starts from 0.
        
        // Stops the blink coroutine mid-cycle and forces every renderer under the skin, except the
        // background, back to opaque white, since the coroutine may have left them transparent.
        if(isInvencible)
        {
            StopCoroutine(invencibleEffectCoroutine);

            List<SpriteRenderer> _renderers = new List<SpriteRenderer>( mySpriteRenderer.GetComponentsInChildren<SpriteRenderer>());
            // Remove leaves the list unchanged if the background is not among the skin's
            // renderers.
            _renderers.Remove(myBackground);

            foreach(SpriteRenderer _renderer in _renderers)
            {
                _renderer.color = new Color(1, 1, 1, 1);
            }       

            isInvencible = false;
        }

        initialRendererScale = new Vector2(initialScale, initialScale);

        State = PlayerStates.NONE;
    }

    public void PausePlayer()
    {
        State = PlayerStates.PAUSE;
    }

    public void ResumePlayer()
    {
        State = PlayerStates.PLAY;
    }

	public void StartGameEffect()
	{
		State = PlayerStates.START_EFFECT;
        // After the shrink effect, the rest scale that Update eases back to becomes targetScale
        // instead of initialScale.
        initialRendererScale = new Vector2(targetScale, targetScale);
    }    

    public void HidePlayer()
    {
        mySpriteRenderer.gameObject.SetActive(false);
    }

    public void ShowPlayer()
    {
        mySpriteRenderer.gameObject.SetActive(true);
    }

    public void ShowInDeathMenu()
    {
        transform.position = new Vector3(showInDeathMenuPos.x, showInDeathMenuPos.y, 0);     //Moves to death menu position.        

        mySpriteRenderer.transform.localScale = new Vector3(initialScale, initialScale, 0);     //Starts from 0.

        initialRendererScale = new Vector2(initialScale, initialScale);

        State = PlayerStates.NONE;
    }

    public void StartInvencibleEffect()
    {
        // The handle is kept so ResetPlayer can stop the effect early.
        invencibleEffectCoroutine = StartCoroutine(InvencibleEffect());
    }

    public void SetShield(bool _value)
    {
        hasShield = _value;
    }

    IEnumerator InvencibleEffect()
    {        
        isInvencible = true;

        List<SpriteRenderer> _renderers = new List<SpriteRenderer>(mySpriteRenderer.GetComponentsInChildren<SpriteRenderer>());
        _renderers.Remove(myBackground);

        float _timer = 0f;
        float _blinkDuration = invencibleTime / 4;

        while(_timer < _blinkDuration)
        {
            foreach(SpriteRenderer _renderer in _renderers)
            {
                _renderer.color = new Color(1, 1 , 1, 0); //Makes Renderer invisible.
            }

            myBackground.color = new Color(currentColor.r, currentColor.g, currentColor.b, 0);

            // Waiting deltaTime seconds lasts at least one frame, so each hide-and-show cycle
            // spans at least three frames.
            yield return new WaitForSeconds(Time.deltaTime);

            foreach (SpriteRenderer _renderer in _renderers)
            {
                _renderer.color = new Color(1, 1, 1, 1);
            }

            myBackground.color = new Color(currentColor.r, currentColor.g, currentColor.b, 1);

            yield return new WaitForSeconds(Time.deltaTime);

            yield return null;

            // The timer grows by one frame's deltaTime per cycle, while a cycle spans three or
            // more frames. With invencibleTime 2, _blinkDuration is 0.5, so at a steady frame rate
            // the blinking runs about 1.5 seconds or longer.
            _timer += Time.deltaTime;
        }

        isInvencible = false;       //Player could be hurt again.
    }

    void OnGUI()
    {
        // A debug-only button flips invencibleCheat, which OnTriggerEnter2D checks before killing
        // the player.
        if (GameModeManager.Instance.debugMode)
        {
            GUIStyle _normalButtonStyle = new GUIStyle("button");
            _normalButtonStyle.fontSize = 30;

            if (GUI.Button(new Rect(5, 5, 300, 60), "Invencible: " + invencibleCheat, _normalButtonStyle))
            {
                invencibleCheat = !invencibleCheat;
            }
        }
    }
}
