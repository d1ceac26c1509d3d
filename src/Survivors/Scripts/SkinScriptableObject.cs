/*
 * Asset for a skin with coin and diamond costs, a type, a game prefab, a UI prefab, and a
 * BLOCKED/BOUGHT status that only SetStatus can change.
 */
using UnityEngine;

public class SkinScriptableObject : ScriptableObject 
{
	public enum SkinStatus
	{
		BLOCKED,
		BOUGHT
	}

	public SkinStatus Status {get; private set;}

	public int coinCost;
	public int diamondCost;

	public SkinManager.SkinTypes skinType;

	public GameObject skinPrefab;
	public SkinElementController skinForUIPrefab;

	public void SetStatus(SkinStatus _newStatus)
	{
		Status = _newStatus;
	}
}
