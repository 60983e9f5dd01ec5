/*
 * A fire burning in one grid tile, looked up on enable with y negated. Each frame its strength
 * drops as water particles gather in that tile, scaling both its particle emission and the damage
 * dealt to a player within burnDist. Once strength hits zero outside lava mode, the fire goes out
 * until re-enabled.
 */
using UnityEngine;

[System.Serializable]
public class FireControl : MonoBehaviour {
	
	public float burnDist;
	public float burnDPS;
	
	public ParticleSystem particleEffect;
	
	float strength;
	Tile myTile;
	float startingEmission;
	
	bool dead;
	
	public AudioSource myBurnLoop;
	public AudioSource myBurnoutSound;
	
	public virtual void CheckForPlayerHit () {
		if (!PlayerControl.dead && !dead) {
			Vector2 diff = PlayerControl.instance.transform.position - transform.position;
			if (diff.sqrMagnitude < burnDist * burnDist) {
				PlayerControl.health -= burnDPS * Time.deltaTime * strength;
			}
		}
	}
	
	public virtual void CheckForWater () {
		// E.g. with maxWaterPerTile 21, each particle removes 0.2, so five particles give zero
		// strength.
		strength = 1f - (myTile.waterParticles.Count * 4f / (WaterManager.instance.maxWaterPerTile - 1f));
		if (strength <= 0) {
			strength = 0;
			
			if (!GameManager.lavaMode && !dead) {
				dead = true;
				
				myBurnoutSound.Play ();
				myBurnLoop.Stop ();
			}
		}
		strength = Mathf.Clamp01 (strength);
		
		particleEffect.emissionRate = strength * startingEmission;
	}
	
	public virtual void Awake () {
		startingEmission = particleEffect.emissionRate;
	}
	
	public virtual void OnEnable () {
		myTile = GameManager.GetTileAtPosition (new Vector3 (transform.position.x, -transform.position.y, 0));
		dead = false;
		
		strength = 0;
		
		myBurnLoop.Play ();
	}
	
	public virtual void Update () {
		if (!dead) {
			CheckForWater ();
			CheckForPlayerHit ();
		}
	}
}
