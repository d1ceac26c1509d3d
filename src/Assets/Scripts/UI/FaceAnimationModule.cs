/*
 * Drives a face's idle animation. Two self-restarting coroutines trigger blinks on the BlinkModule
 * and pick a new random gaze target at random intervals. Update eases the animator's Horizontal
 * and Vertical floats toward that idle target, or toward a direction set by LookDirection.
 * FreeLooking and RestartAnimations return to the idle target.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(BlinkModule))]
public class FaceAnimationModule : MonoBehaviour
{
    [Header("Time Intervals (Low-High)")]
    public Vector2 blinkInterval;
    public Vector2 changeLookInterval;

    [Header("Time to change look")]
    public float timeChangeLook;
    public float timeChangeDirection;
    
    private BlinkModule myBlinkModule;
    private Animator myAnimator;

    private float targetHorizontalDirection;
    private float targetVerticalDirection;
    private bool lookToDirection;
    private Vector3 directionToLook;

    private void Awake()
    {
        myBlinkModule = GetComponent<BlinkModule>();
        // Not required by an attribute, yet Update reads it every frame.
        myAnimator = GetComponent<Animator>();

        targetVerticalDirection = 0f;
        targetHorizontalDirection = 0f;

        StartCoroutine(BlinkIntervalCoroutine());
        lookToDirection = false;
        StartCoroutine(ChangeLookCoroutine());
    }

    void Update()
    {
        float horizontal = myAnimator.GetFloat("Horizontal");
        float vertical = myAnimator.GetFloat("Vertical");

        float horizontalParam;
        float verticalParam;
        
        if(!lookToDirection)
        {
             // Closes deltaTime/timeChangeLook of the remaining gap each frame, e.g. 0.02 s over
             // 0.5 s closes 4%; Lerp clamps a fraction above 1, so the value snaps.
             horizontalParam = Mathf.Lerp(horizontal, targetHorizontalDirection, Time.deltaTime/timeChangeLook);
             verticalParam = Mathf.Lerp(vertical, targetVerticalDirection, Time.deltaTime / timeChangeLook);
        }
        else
        {
             horizontalParam = Mathf.Lerp(horizontal, directionToLook.x, Time.deltaTime / timeChangeDirection);
             verticalParam = Mathf.Lerp(vertical, directionToLook.y, Time.deltaTime / timeChangeDirection);
        }
       

        myAnimator.SetFloat("Horizontal", horizontalParam);
        myAnimator.SetFloat("Vertical", verticalParam);


    }

    public void LookDirection(Transform _target)
    {
        lookToDirection = true;
        // Normalized vector from this object to the target; only x and y feed the animator.
        directionToLook = _target.position - transform.position;
        directionToLook.Normalize();
    }

    public void LookDirection(float _horizontal, float _vertical)
    {
        lookToDirection = true;
        directionToLook = new Vector3(_horizontal, _vertical, 0f);
    }

    public void FreeLooking()
    {
        lookToDirection = false;
    }

    public void RestartAnimations()
    {
        lookToDirection = false;
        // Clears the blink flag at once; a running blink coroutine clears it again when it
        // finishes.
        myBlinkModule.SetHasToBlink(false);
    }

    private IEnumerator BlinkIntervalCoroutine()
    {
        yield return new WaitForSeconds(Random.Range(blinkInterval.x, blinkInterval.y));
        myBlinkModule.Blink();
        // Each run starts the next, so blinking repeats for as long as the object runs coroutines.
        StartCoroutine(BlinkIntervalCoroutine());
    }

    private IEnumerator ChangeLookCoroutine()
    {
        yield return new WaitForSeconds(Random.Range(changeLookInterval.x, changeLookInterval.y));
        // Integer Range excludes the maximum, so each axis gets -1, 0 or 1.
        targetVerticalDirection = Random.Range(-1, 2);
        targetHorizontalDirection = Random.Range(-1, 2);
        StartCoroutine(ChangeLookCoroutine());
    }
}
