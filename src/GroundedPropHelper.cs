/*
 * Sends a prop back to its prefab's pool when GameManager reports air at (x, 1 minus y). Until a
 * lookup finds a tile, or on every frame when checkContinuously is set, Update repeats the check.
 */
using UnityEngine;

[System.Serializable]
public class GroundedPropHelper : MonoBehaviour{
	public bool checkContinuously;
	private bool firstCheck=false;
	public void OnEnable () {
		// Reset on every enable so a reused prop checks its tile again.
		firstCheck=false;
		Tile checkTile=GameManager.GetTileAtPosition(new Vector3(transform.position.x,1-transform.position.y,0));

		if(checkTile!=null){
			
			if(checkTile.type==TileType.Air){
				gameObject.SetActive(false);
				GameManager.pooledProps[GetComponent<DestroyOnScrollOut>().myPrefab].Add(gameObject);
			}
			firstCheck=true;
		}	
	}
	public void Update () {
		if(checkContinuously||!firstCheck){
		 Tile checkTile=GameManager.GetTileAtPosition(new Vector3(transform.position.x,1-transform.position.y,0));
		if(checkTile!=null){
			if(checkTile.type==TileType.Air){
				gameObject.SetActive(false);
				GameManager.pooledProps[GetComponent<DestroyOnScrollOut>().myPrefab].Add(gameObject);
			}
			firstCheck=true;
		}
		}
	}
}
