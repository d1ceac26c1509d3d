/*
 * Marks a spawn point as free or taken by a ThingManager burst, storing that burst while taken; in
 * the editor its gizmo is white when free and blue when occupied.
 */
using UnityEngine;

public class CreationPointController : MonoBehaviour
{
    public ThingManager.Burst BurstUsing { get; private set; }

    private bool occupied;

    private void Start()
    {
        occupied = false;
    }

    public bool IsOccupied()
    {
        return occupied;
    }

    public void Occupy(ThingManager.Burst _burst)
    {
        occupied = true;
        BurstUsing = _burst;
    }

    public void UnOccupy()
    {
        occupied = false;
        // Clearing the burst keeps BurstUsing null whenever the point is free.
        BurstUsing = null;
    }

    private void OnDrawGizmos()
    {
        if(!occupied)
        {
            Gizmos.color = Color.white;
        }
        else
        {
            Gizmos.color = Color.blue;
        }

        Gizmos.DrawSphere(transform.position, .5f);
    }

}
