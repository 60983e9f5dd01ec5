/*
 * Holds one water or lava particle's state, placed at its tile's centre with a random wobble phase
 * and amplitude.
 */
using UnityEngine;

[System.Serializable]
public class WaterParticle
{
	public Vector2 position;
	public Vector2 smoothPosition;
	public Vector2I tile;
	public float wobbleTimer;
	public float wobbleAmplitude;
	public bool animating;
	public bool falling;
	public float fallForce;
	public float size;
	public bool lava;
	
	public WaterParticle (int x, int y)
	{
		animating = true;
		tile = new Vector2I(x, y);
		Init();
	}

	/// <summary>
	/// Can be called again to reset position and rerandomise wobble from the current tile.
	/// </summary>
	public virtual void  Init ()
	{
		position = Utilities.TileToWorld(tile.x, tile.y);
		smoothPosition = position;
		wobbleTimer = Random.Range(0f, 2 * Mathf.PI);
		wobbleAmplitude = Random.Range(0.05f, 0.15f);
	}
}
