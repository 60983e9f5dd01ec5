/*
 * Holds one grid tile's state and scene object. The constructor finds the tagged goodie doodad,
 * the dig particle system and an empty water list. TakeDamage lowers health; at zero or below it
 * hides the tile, marks it as air, spawns a dig effect, and then either drops a coin with the
 * treasure sound or plays a random dig sound.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable]
public class Tile{
	public TileType type;
	public Vector2I position;
	public GameObject gameObject;
	public GameObject goodieDoodad;
	public ParticleSystem digBreakEffect;
	public float health=1;
	public bool containsGoodie;
	public BoulderControl boulder;
	public List<WaterParticle> waterParticles;
	public Tile(GameObject go){
		gameObject=go;
		Renderer[] rends=gameObject.GetComponentsInChildren<Renderer>(true);
			for(int i=0;i<rends.Length;i++){
				// If more than one renderer carries the tag, the last one found is kept.
				if(rends[i].CompareTag("Goodie Doodads"))goodieDoodad=rends[i].gameObject;
			}
		digBreakEffect=gameObject.GetComponentInChildren<ParticleSystem>();
		waterParticles=new List<WaterParticle>();
	}

	public virtual bool TakeDamage(float damage){
		health-=damage;
		bool died=false;
			if(health<=0){
			died=true;
				GameManager.dugFirstTile=true;
			gameObject.SetActive(false);
			GameManager.SpawnDigEffect(gameObject.transform.position-Vector3.forward);
			type=TileType.Air;
			if(containsGoodie){
				GameManager.SpawnProp(GameManager.instance.coinPrefab,position.x,position.y);
				GameManager.instance.treasureBlockSound.Play();
			}
			else GameManager.instance.digSounds[UnityEngine.Random.Range(0,GameManager.instance.digSounds.GetLength(0))].Play();
			}
return died;	
	}
	public virtual void AddGoodie(){
		
		containsGoodie=true;
		goodieDoodad.SetActive(true);
	}
}
