/*
 * Holds a mutable pair of integer coordinates, such as a tile position.
 */
using UnityEngine;

[System.Serializable]
public class Vector2I
{
	public int x;
	public int y;
	
	public Vector2I (int myX, int myY)
	{
		x = myX;
		y = myY;
	}

}
