/*
 * Switcher item that flies through random waypoints while its spiral spins and its core cycles
 * colors, then heads off the bottom of the screen. On player contact it makes ArcadeGameMode
 * change layer and tells the manager it was picked up; falling below the view makes the manager
 * delete it.
 */
using UnityEngine;
using System.Collections;

public class SwitcherController : Item
{
    public AudioClip gotByPlayerFX;

    public float widthOffset;
    public float sizePercentageOffset;
    public int positionsToPass;
    public float distanceLimit;
    public float pathChangeSpeed;
    public float rotationSpeed;

    public SpriteRenderer core;
    public SpriteRenderer spiral;

    private Vector3 targetPosition;
    private int positionsPassed;

    private Color[] possibleColors;
    private int currentColor;

    /// <summary>
    /// Half-size of the box waypoints are picked in: the input width and height limits scaled by
    /// sizePercentageOffset.
    /// </summary>
    private Vector2 sizeToCreatePositionsToPass;

    public override void MyStart()
    {
        positionsPassed = 0;
        sizeToCreatePositionsToPass = new Vector2(GameInput.instance.GetWidthLimit() * sizePercentageOffset, GameInput.instance.GetHeightLimit() * sizePercentageOffset);
        // Counts as the first waypoint, leaving positionsPassed at 1.
        NextPosition();

        // The coroutine only reads possibleColors after its first wait, by which time the array
        // below is filled.
        StartCoroutine(ChangeColorCoroutine());

        possibleColors = new Color[7];
        possibleColors[0] = Color.red;
        possibleColors[1] = Color.blue;
        possibleColors[2] = Color.yellow;
        possibleColors[3] = Color.magenta;
        possibleColors[4] = Color.green;
        possibleColors[5] = Color.gray;
        possibleColors[6] = Color.cyan;
        currentColor = 0;
    }

    public override void MyMovement()
    {
        Vector3 directionVector = targetPosition - transform.position;
        directionVector.Normalize();

        // The heading turns toward the target by at most pathChangeSpeed * deltaTime per frame, so
        // the path curves rather than snapping.
        transform.right = Vector3.MoveTowards(transform.right, directionVector, Time.deltaTime * pathChangeSpeed);

        float xPosition = transform.position.x;
        float widthLimit = GameInput.instance.GetWidthLimit() - widthOffset;

        if(xPosition > widthLimit)
        {
            // Assigning transform.right rotates to that direction, so only the sign of the x term
            // steers the heading back inward; y and z are kept.
            transform.right = new Vector3(linearSpeed * -1, transform.right.y, transform.right.z);
        }
        else if(xPosition < -widthLimit)
        {
            transform.right = new Vector3(linearSpeed, transform.right.y, transform.right.z);
        }

        transform.position += transform.right * linearSpeed * Time.deltaTime;

        if (Vector3.Distance(transform.position, targetPosition) < distanceLimit)
        {
            // With positionsToPass = 3, the first three waypoints are random; reaching the third
            // sets an exit target at y = -10 and raises the count to 4, after which no new targets
            // are chosen.
            if (positionsPassed < positionsToPass)
            {
                NextPosition();
            }
            else if(positionsPassed == positionsToPass)
            {
                targetPosition = new Vector2(Random.Range(-sizeToCreatePositionsToPass.x, sizeToCreatePositionsToPass.x), -10);
                positionsPassed++;
            }
        }

        spiral.transform.Rotate(0, 0, rotationSpeed * Time.deltaTime);
        // Undoes the parent's rotation so the core stays upright while the item turns.
        core.transform.up = Vector3.up;
        core.color = possibleColors[currentColor];

        if (transform.position.y < -Camera.main.orthographicSize - 3)
        {
            myManager.DeleteSwitcher(this);
        }
    }

    public override void MyOnTriggerEnter2D(Collider2D _other)
    {
        if(_other.CompareTag("Player"))
        {
            ArcadeGameMode.Instance.ChangeLayer();
            myManager.SwitcherGotByPlayer(this);
            SoundManager.Instance.Play2DSound(gotByPlayerFX);
        }
    }

    /// <summary>
    /// Picks a point anywhere in the waypoint box and counts it.
    /// </summary>
    private void NextPosition()
    {
        targetPosition = new Vector3(Random.Range(-sizeToCreatePositionsToPass.x, sizeToCreatePositionsToPass.x), Random.Range(-sizeToCreatePositionsToPass.y, sizeToCreatePositionsToPass.y), 0);
        positionsPassed++;
    }

    #region Coroutines

    private IEnumerator ChangeColorCoroutine()
    {

        // Steps every 0.15 s through the seven colors, wrapping from index 6 back to 0.
        yield return new WaitForSeconds(.15f);
        int next = currentColor + 1;

        if (next >= possibleColors.Length)
        {
            next = 0;
        }

        currentColor = next;
        yield return ChangeColorCoroutine();
    }

    #endregion
}
