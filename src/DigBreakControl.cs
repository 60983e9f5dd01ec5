/*
 * Each time the dig effect is enabled its timer restarts; after deleteTime seconds its particle
 * system goes back into the shared pool and the object deactivates.
 */
using UnityEngine;

[System.Serializable]
public class DigBreakControl : MonoBehaviour{

	public float deleteTime;
	private float deleteTimer;

	public void OnEnable () {
		deleteTimer = 0;
	}
	
	public void Update () {
		deleteTimer += Time.deltaTime;
		if(deleteTimer > deleteTime)
		{
			GameManager.pooledDigEffects.Add(particleSystem);
			gameObject.SetActive(false);

		}
	}
}
