/*
 * Asset pairing a string with an array of skin types.
 */
using UnityEngine;

public class PackSkinScriptableObject : ScriptableObject
{
	public PackSkin skinPack;

	[System.Serializable]
	public class PackSkin : Pair<string, SkinManager.SkinTypes[]>
	{
		
	}

}
