/*
 * Asset for a colour palette with a cost, base colours and a BLOCKED/BOUGHT status that only
 * SetStatus can change.
 */
using UnityEngine;

public class PaletteScriptableObject : ScriptableObject 
{
	public enum PaletteStatus
	{
		BLOCKED,
		BOUGHT
	}

	public PaletteStatus Status {get; private set;}
	
	public int cost;

	public PairColor baseColor;

	public void SetStatus(PaletteStatus _newStatus)
	{
		Status = _newStatus;
	}
}
