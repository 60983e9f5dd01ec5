/*
 * Lists tile contents, from None and air to dirt and boulders.
 */
using System;

[Serializable]
public enum TileType
{
	None,
	Air,
	Dirt,
	Boulder,
	FallingBoulder
}
