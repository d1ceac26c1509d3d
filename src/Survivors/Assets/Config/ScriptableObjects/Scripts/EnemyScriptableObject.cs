/*
 * Asset holding an enemy entry's quantity, movement type and a ratio limited to 0–1 in the
 * Inspector.
 */
using UnityEngine;

public class EnemyScriptableObject : ScriptableObject
{
    public int quantity;

    public ThingController.MovementType movementType;

    [Range(0,1)]
    public float ratio;
}
