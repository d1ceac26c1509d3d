/*
 * Draws a scrolling stack of background stripes in alternating palette colours. Start places
 * numberOfElements stripes centred on this object, elementHeight apart. While moving, Update
 * shifts them down, or up when reversed, and wraps any stripe that leaves the stack to the other
 * end. Stripes stay still until ResumeMovement is called, because moving starts false.
 */
using System.Collections.Generic;
using UnityEngine;

public class BackgroundManager : MonoBehaviour
{
    public static BackgroundManager Instance { get; private set; }

    public BackgroundElementController elementPrefab;
    public int numberOfElements;
    public float elementHeight;
    public float speed;

    private List<BackgroundElementController> elements;
    private bool moving;
    private bool reversed;      //Moving up with the second layer's colors

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        elements = new List<BackgroundElementController>();
        // Centre of the lowest stripe: 4 stripes of height 2 give -4 + 1 = -3, so the centres are
        // -3, -1, 1 and 3.
        float bottom = -(numberOfElements * elementHeight) / 2f + elementHeight / 2f;

        for (int i = 0; i < numberOfElements; i++)
        {
            BackgroundElementController element = Instantiate(elementPrefab);
            element.transform.SetParent(transform);
            element.transform.localPosition = new Vector3(0, bottom + i * elementHeight, 0);
            element.Initialize(GetColorFor(i));
            elements.Add(element);
        }
    }

    private void Update()
    {
        float halfSpan = numberOfElements * elementHeight / 2f;
        float step = (reversed ? speed : -speed) * Time.deltaTime;

        for (int i = 0; i < elements.Count; i++)
        {
            if (moving)
            {
                Vector3 position = elements[i].transform.localPosition + new Vector3(0, step, 0);

                //The stripe that leaves the stack goes to the other end
                if (position.y < -halfSpan)
                {
                    position.y += halfSpan * 2f;
                }
                else if (position.y > halfSpan)
                {
                    position.y -= halfSpan * 2f;
                }

                elements[i].transform.localPosition = position;
            }

            // Target colours are set every frame, even while stopped, so palette or direction
            // changes recolour the stripes at once.
            elements[i].SetTargetColor(GetColorFor(i));
        }
    }

    private Color GetColorFor(int _index)
    {
        // Colour follows the stripe's index, not its position: even indices get the first colour,
        // and reversed swaps the two.
        bool first = (_index % 2 == 0) != reversed;
        if (first)
        {
            return SingletonMonobehaviour<PaletteManager>.Instance.GetFirstColorOf(PaletteManager.ToneType.BASE);
        }
        return SingletonMonobehaviour<PaletteManager>.Instance.GetSecondColorOf(PaletteManager.ToneType.BASE);
    }

    public void StopMovement()
    {
        moving = false;
    }

    public void ResumeMovement()
    {
        moving = true;
    }

    public void ChangeDirection()
    {
        reversed = !reversed;
    }

    public void ResetDirection()
    {
        reversed = false;
    }
}
