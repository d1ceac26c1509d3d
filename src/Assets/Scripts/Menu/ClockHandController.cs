/*
 * Spins the minute hand clockwise at minuteHandSpeed degrees per second. Each time it passes a
 * full turn, the hour hand steps back 30 degrees, which is one twelfth of the dial.
 */
using UnityEngine;

public class ClockHandController : MonoBehaviour
{
    public float minuteHandSpeed;
    public Transform hourHand;
    public Transform minuteHand;

    private float minuteHandRotation;
    private float hourHandRotation;

    private void Start()
    {
        this.minuteHandRotation = 0;
        this.hourHandRotation = 0;
    }

    private void Update()
    {
        this.minuteHandRotation -= this.minuteHandSpeed * Time.deltaTime;
        // Absolute eulerAngles are written every frame, so any rotation set elsewhere on these
        // transforms is overwritten.
        this.minuteHand.eulerAngles = new Vector3(0, 0, this.minuteHandRotation);
        this.hourHand.eulerAngles = new Vector3(0, 0, this.hourHandRotation);

        if (this.minuteHandRotation < -358)
        {
            this.hourHandRotation -= 30;
            this.minuteHandRotation = 0;
        }
    }
}
