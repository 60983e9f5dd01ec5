using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the water particles. Each one lives in one tile's list and flows on the tile grid: down
/// while the tile below has room, else sideways toward less water. Past depth 168 the water
/// evaporates, and once lava mode is on the particles are drawn as lava.
/// </summary>
public class WaterManager : MonoBehaviour
{
	public int maxWaterPerTile;
	public Mesh particleMesh;
	public Material waterMaterial;
	public Material lavaMaterial;
	
	public static WaterManager instance;
	public static List<WaterParticle> waterParticles;
	public static bool evaporating;
	public static bool switchedToLava;
	static List<WaterParticle> pooledParticles;
	
	/// <summary>
	/// Returns null where no live tile is at (x, y) or the tile already holds maxWaterPerTile.
	/// </summary>
	public static WaterParticle SpawnWaterParticle(int x, int y) {
		Tile tile = GameManager.GetTileAtPosition(new Vector3(x, y, 0));
		if(tile == null || tile.waterParticles.Count >= instance.maxWaterPerTile)
			return null;
		
		WaterParticle particle;
		if(pooledParticles.Count > 0) {
			particle = pooledParticles[pooledParticles.Count - 1];
			pooledParticles.RemoveAt(pooledParticles.Count - 1);
			particle.tile = new Vector2I(x, y);
			particle.Init();
		}
		else
			particle = new WaterParticle(x, y);
		
		particle.size = 1;
		particle.lava = false;
		particle.falling = false;
		particle.fallForce = 0;
		waterParticles.Add(particle);
		tile.waterParticles.Add(particle);
		return particle;
	}
	
	/// <summary>
	/// Leaves the tile's list to the caller.
	/// </summary>
	public static void DespawnWaterParticle(WaterParticle particle) {
		waterParticles.Remove(particle);
		pooledParticles.Add(particle);
	}
	
	static void MoveParticle(WaterParticle particle, Tile from, Tile to) {
		from.waterParticles.Remove(particle);
		to.waterParticles.Add(particle);
		particle.tile.x = to.position.x;
		particle.tile.y = to.position.y;
		particle.position = Utilities.TileToWorld(to.position.x, to.position.y);
		// Across the wrap at the sides it jumps instead of sliding over the whole row.
		if(Mathf.Abs(particle.smoothPosition.x - particle.position.x) > 1)
			particle.smoothPosition.x = particle.position.x;
	}
	
	/// <summary>
	/// Only air takes water, so it never enters dirt, a boulder or a falling boulder's path.
	/// </summary>
	void Flow(WaterParticle particle, Tile tile) {
		Tile below = GameManager.GetTileAtPosition(new Vector3(particle.tile.x, particle.tile.y + 1, 0));
		if(below != null && below.type == TileType.Air && below.waterParticles.Count < maxWaterPerTile) {
			MoveParticle(particle, tile, below);
			particle.falling = true;
			return;
		}
		// A fall keeps its speed from tile to tile until the particle stops.
		particle.fallForce = 0;
		
		// Tries a random side first, and moves only where the neighbour still holds fewer after
		// the move, so water levels out instead of sloshing back and forth.
		int side = Random.Range(0, 2) * 2 - 1;
		for(int i = 0; i < 2; i++, side = -side) {
			Tile neighbour = GameManager.GetTileAtPosition(new Vector3(particle.tile.x + side, particle.tile.y, 0));
			if(neighbour != null && neighbour.type == TileType.Air && neighbour.waterParticles.Count < tile.waterParticles.Count - 1) {
				MoveParticle(particle, tile, neighbour);
				return;
			}
		}
	}
	
	void Animate(WaterParticle particle) {
		particle.wobbleTimer += Time.deltaTime * 3;
		if(particle.falling) {
			particle.fallForce += 20 * Time.deltaTime;
			particle.smoothPosition.x = particle.position.x;
			particle.smoothPosition.y -= particle.fallForce * Time.deltaTime;
			if(particle.smoothPosition.y <= particle.position.y) {
				particle.smoothPosition.y = particle.position.y;
				particle.falling = false;
			}
		}
		else
			particle.smoothPosition = Vector2.Lerp(particle.smoothPosition, particle.position, 10 * Time.deltaTime);
		
		// A particle moves on to another tile only once it has caught up with this one.
		particle.animating = (particle.smoothPosition - particle.position).magnitude > 0.1f;
	}
	
	public void Awake() {
		instance = this;
		
		// The statics outlive a scene reload, so they are reset here, as GameManager.Awake
		// resets its own.
		waterParticles = new List<WaterParticle>();
		pooledParticles = new List<WaterParticle>();
		evaporating = false;
		switchedToLava = false;
	}
	
	public void Update() {
		evaporating = GameManager.cameraDepth > 168f && !GameManager.lavaMode;
		if(GameManager.lavaMode)
			switchedToLava = true;
		Material material = switchedToLava ? lavaMaterial : waterMaterial;
		
		// Backwards, so that a despawn does not skip the next particle.
		for(int i = waterParticles.Count - 1; i >= 0; i--) {
			WaterParticle particle = waterParticles[i];
			Tile tile = GameManager.GetTileAtPosition(new Vector3(particle.tile.x, particle.tile.y, 0));
			// Its row has scrolled away.
			if(tile == null) {
				DespawnWaterParticle(particle);
				continue;
			}
			
			// Shrinks away in two seconds.
			if(evaporating) {
				particle.size -= Time.deltaTime * 0.5f;
				if(particle.size <= 0) {
					tile.waterParticles.Remove(particle);
					DespawnWaterParticle(particle);
					continue;
				}
			}
			
			if(!particle.animating)
				Flow(particle, tile);
			Animate(particle);
			
			// Drawn just in front of the tiles, at z = -5.5.
			Vector3 drawPosition = new Vector3(particle.smoothPosition.x + Mathf.Sin(particle.wobbleTimer) * particle.wobbleAmplitude, particle.smoothPosition.y + Mathf.Sin(particle.wobbleTimer * 2) * particle.wobbleAmplitude, -5.5f);
			Graphics.DrawMesh(particleMesh, Matrix4x4.TRS(drawPosition, Quaternion.identity, Vector3.one * particle.size), material, 0);
		}
	}
}
