/*
 * A spinning pickup that is collected when the player comes within grabDist. By its type it adds a
 * coin, hunger or health and plays a GameManager sound, then deactivates and returns to
 * GameManager.pooledProps under its DestroyOnScrollOut prefab key.
 */
using UnityEngine;

[System.Serializable]
public class PickupControl : MonoBehaviour {
	
	float spinModifier = 1;
	public float grabDist;
	public float spinSpeed;
	public float spinModSmooth;
	public CoinType type;
	
	public virtual void SpinnyCoin () {
		// Eases toward a new random target each frame, so spin speed jitters between about 0.2 and
		// 4 times spinSpeed.
		spinModifier = Mathf.Lerp (spinModifier, Random.Range (0.2f, 4f), spinModSmooth * Time.deltaTime);
		transform.Rotate (0, spinSpeed * spinModifier * Time.deltaTime, 0);
	}
	
	public virtual void CheckForPlayerHit () {
		if (!PlayerControl.dead) {
			Vector2 diff = PlayerControl.instance.transform.position - transform.position;
			if (diff.sqrMagnitude < grabDist * grabDist) {
				switch (type) {
					case CoinType.Coin:
						PlayerControl.coins += 1;
						GameManager.instance.coinSound.Play ();
						break;
						
					case CoinType.Food:
						PlayerControl.hunger += 0.15f;
						GameManager.instance.eatFoodSound.Play ();
						break;
						
					case CoinType.Health:
						PlayerControl.health += 0.25f;
						GameManager.instance.healthPackSound.Play ();
						break;
				}
				
				gameObject.SetActive (false);
				GameManager.pooledProps[GetComponent<DestroyOnScrollOut> ().myPrefab].Add (gameObject);
			}
		}
	}
	
	public virtual void OnEnable () {
		
	}
	
	public virtual void Update () {
		SpinnyCoin ();
		CheckForPlayerHit ();
	}
}
