/*
 * Asset pairing a string with an array of palette assets.
 */
using UnityEngine;

public class PackPaletteScriptableObject : ScriptableObject
{
	public PackPalette palettePack;

	[System.Serializable]
	public class PackPalette : Pair<string, PaletteScriptableObject[]>
	{

	}
}
