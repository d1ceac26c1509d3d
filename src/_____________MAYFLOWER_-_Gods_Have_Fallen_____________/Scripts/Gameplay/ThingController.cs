/*
 * Runs one enemy thing that moves along a linear or sine pattern with negative y speed. Its mode
 * decides whether it harms the player: OBSTACLE shows the saw and tags the object Obstacle, while
 * VULNERABLE hides the saw and lets the player destroy it. When the game's layer changes,
 * StartChangeModeAnimation plays a transition and ChangeMode flips the mode once, using
 * associatedLayer to remember which layer the current mode belongs to. Kills, coin drops, deletion
 * and pooling are all reported to the ThingManager.
 */
using UnityEngine;

public class ThingController : MonoBehaviour
{
    //Thing Modes
    public enum Mode { OBSTACLE, VULNERABLE }
    public enum MovementType { LINEAL, SIN }
    
    [Header("Linear Movement")]
    public float linearSpeed;

    [Header("Sinusoidal Movement")]
    public float sinusoidalSpeed;
    public float amplitude;

    [Header("Enemy/Vulnerable Sprites Colors")]
    public SpriteRenderer enemyColorRenderer;
    public SpriteRenderer vulnerableColorRenderer;

    [Header("Thing Elements")]
    public SawController saw;
    public ThingExplosionController explosionPrefab;    
    public FaceAnimationModule enemyLookModule;
    public FaceAnimationModule vulnerableLookModule;

    public float probToLookPLayer;

    public MovementType movementType { get; private set; }

    public Mode mode { get; private set; }    

    Animator myAnimator;
    ThingManager myManager;
    CircleCollider2D myCollider;

    //Movement Parameters
    float waveIndex;
    Vector3 initialPosition;
    bool stopMovement;
    GameController.LayerModes associatedLayer;

    /// <summary>
    /// Must run before Start, whose RestartThing moves the thing to _appearPosition and applies the
    /// mode.
    /// </summary>
    public void Initialize(Mode _mode, MovementType _movementType, ThingManager _myManager, Vector3 _appearPosition)
    {
        movementType = _movementType;
        mode = _mode;
        myManager = _myManager;        
        initialPosition = _appearPosition;

        //Set Color Depending on Current Layer

        if (SingletonMonobehaviour<GameController>.Instance.Layer.Equals(GameController.LayerModes.FIRST))
        {
            // Both renderers get the same dark tone. The first palette color goes to an obstacle
            // on the FIRST layer or to a vulnerable thing on the other layer; all other cases get
            // the second color.
            if (mode.Equals(Mode.OBSTACLE))
            {
                enemyColorRenderer.color = SingletonMonobehaviour<PaletteManager>.Instance.GetFirstColorOf(PaletteManager.ToneType.DARK_BRIGHTNESS);
                vulnerableColorRenderer.color = SingletonMonobehaviour<PaletteManager>.Instance.GetFirstColorOf(PaletteManager.ToneType.DARK_BRIGHTNESS);
            }
            else
            {
                enemyColorRenderer.color = SingletonMonobehaviour<PaletteManager>.Instance.GetSecondColorOf(PaletteManager.ToneType.DARK_BRIGHTNESS);
                vulnerableColorRenderer.color = SingletonMonobehaviour<PaletteManager>.Instance.GetSecondColorOf(PaletteManager.ToneType.DARK_BRIGHTNESS);
            }
        }
        else
        {
            if (mode.Equals(Mode.OBSTACLE))
            {
                enemyColorRenderer.color = SingletonMonobehaviour<PaletteManager>.Instance.GetSecondColorOf(PaletteManager.ToneType.DARK_BRIGHTNESS);
                vulnerableColorRenderer.color = SingletonMonobehaviour<PaletteManager>.Instance.GetSecondColorOf(PaletteManager.ToneType.DARK_BRIGHTNESS);
            }
            else
            {
                enemyColorRenderer.color = SingletonMonobehaviour<PaletteManager>.Instance.GetFirstColorOf(PaletteManager.ToneType.DARK_BRIGHTNESS);
                vulnerableColorRenderer.color = SingletonMonobehaviour<PaletteManager>.Instance.GetFirstColorOf(PaletteManager.ToneType.DARK_BRIGHTNESS);
            }
        }

        // Records the layer this mode was set for; StartChangeModeAnimation and ChangeMode compare
        // against it.
        associatedLayer = SingletonMonobehaviour<GameController>.Instance.Layer;
    }

    void Awake()
    {
        myAnimator = GetComponent<Animator>();
        myCollider = GetComponent<CircleCollider2D>();
    }

    void Start()
    {
        RestartThing();
    }

    void Update()
    {        
        if(!stopMovement)
        {
            switch (movementType)
            {
                case MovementType.LINEAL:

                    transform.position = MovementPatterns.ApplyLinearPattern(transform, 0, -linearSpeed);

                    break;

                case MovementType.SIN:

                    // waveIndex is the sine phase; it advances by deltaTime only in this branch
                    // and is reset to 0 by RestartThing.
                    transform.position = MovementPatterns.ApplySinPattern(transform, initialPosition, amplitude, waveIndex, -sinusoidalSpeed, -linearSpeed);

                    waveIndex += Time.deltaTime;

                    break;
            }
        }        

        //Determine will be destroyed object when goes off screen:
        if (transform.position.y < -Camera.main.orthographicSize - (2)) 		//When Thing Goes off Screen, letting 'space' for the last obstacles to be seen
		{            
            // This check runs even when movement is stopped; once the thing is 2 units below the
            // camera's bottom edge, it is handed to the pool.
            myManager.AddToPool(this);
        }
    }	

    void OnTriggerEnter2D(Collider2D _other)
    {
        // A vulnerable thing dies on contact with the player; an explosion kills it in either
        // mode.
        if((_other.CompareTag("Player") && mode.Equals(Mode.VULNERABLE)) || _other.CompareTag("Explosion"))
        {
            // Skipping things already in a Death-tagged animator state stops overlapping triggers
            // from reporting a second kill.
            if(!myAnimator.GetCurrentAnimatorStateInfo(0).IsTag("Death"))
            {
                myManager.ThingDefeated();    //Report Thing got Killed

                ThingExplosionController _explosionInstance = Instantiate(explosionPrefab);
                _explosionInstance.Initialize(transform);

                // The saw's collider and the body's collider are both turned off, so the dying
                // thing can neither hurt the player nor be hit again.
                saw.DeactivateCollider();
                myCollider.enabled = false;

                //Play Die Animation
                myAnimator.SetTrigger("Death");
            }            
        }
    }	

	public void RestartThing()
	{
		transform.position = initialPosition;    //Puts Thing into its appear position

        // Re-applies the current mode, so tags, saw and faces match it again.
        UpdateMode(mode);	 //Translate Animation	

		//Reset Parameters Specific to the Thing Controller
		waveIndex = 0; 
        stopMovement = false;

        FreeLook(); //Looks forward

        enemyLookModule.RestartAnimations();
        vulnerableLookModule.RestartAnimations();
    }

    public void StartChangeModeAnimation()
    {
        // Requests are ignored outside the animator state named Idle, or when the layer has not
        // changed since the last flip.
        if(myAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
        {
            if(!SingletonMonobehaviour<GameController>.Instance.Layer.Equals(associatedLayer))
            {
                if(mode.Equals(Mode.VULNERABLE))
                {
                    myAnimator.SetTrigger("ToObstacle");
                }
                else
                {
                    myAnimator.SetTrigger("ToVulnerable");
                }
            }
        }
    }

    void ChangeMode()
    {
        // Updating associatedLayer after the flip makes repeated calls for the same layer do
        // nothing.
        if (!SingletonMonobehaviour<GameController>.Instance.Layer.Equals(associatedLayer))
        {
            if (mode.Equals(Mode.VULNERABLE))
            {
                UpdateMode(Mode.OBSTACLE);
            }
            else
            {
                UpdateMode(Mode.VULNERABLE);
            }
            associatedLayer = SingletonMonobehaviour<GameController>.Instance.Layer;
        }
    }

    public void LookToPlayer(Transform _player)
    {
        // Both face modules are aimed, so the one shown after a mode swap already looks the right
        // way.
        enemyLookModule.LookDirection(_player);
        vulnerableLookModule.LookDirection(_player);
    }

    public void FreeLook()
    {
        enemyLookModule.FreeLooking();
        vulnerableLookModule.FreeLooking();
    }

    void DropCoin()
    {
        myManager.DropCoinFromThing(this);
    }

    void DeleteThing()
    {
        myManager.DeleteThing(this);
    }

    void UpdateMode(Mode _newMode)
    {
        if(_newMode.Equals(Mode.OBSTACLE))
        {
            vulnerableLookModule.gameObject.SetActive(false);
            enemyLookModule.gameObject.SetActive(true);

            saw.Show();

            // PlayerController checks the Obstacle tag to kill the player; it does not check the
            // Vulnerable tag.
            gameObject.tag = "Obstacle";
        }
        else
        {
            vulnerableLookModule.gameObject.SetActive(true);
            enemyLookModule.gameObject.SetActive(false);

            saw.Hide();

            gameObject.tag = "Vulnerable";
        }

        mode = _newMode;
    }

    void OnDrawGizmos()
	{
		
	}
}
