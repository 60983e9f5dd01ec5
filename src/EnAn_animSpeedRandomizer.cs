/*
 * On Start, gives the default animation clip a random speed between minSpeed and maxSpeed.
 */
using UnityEngine;

[System.Serializable]
public class EnAn_animSpeedRandomizer : MonoBehaviour {
	public float minSpeed = 0.7f;
	public float maxSpeed = 1.5f;
	
	public virtual void Start () {
		animation[animation.clip.name].speed = Random.Range (minSpeed, maxSpeed);
	}
}
