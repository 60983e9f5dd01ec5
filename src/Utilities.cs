/*
 * Maps tile or map coordinates to world space with y flipped; tile (2,3) becomes (2.5,-3.5,0).
 */
using UnityEngine;

[System.Serializable]
public class Utilities : MonoBehaviour
{
	public static Vector3 TileToWorld (int x, int y)
	{
		return new Vector3(x + 0.5f, -y - 0.5f, 0);
	}
	
	public static Vector3 PositionToWorld (Vector2 position)
	{
		return new Vector3(position.x, -position.y, 0);
	}
}
