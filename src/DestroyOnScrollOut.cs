/*
 * Once the object rises more than three units above the camera's top edge, it is deactivated and
 * added to its prefab's pool list.
 */
using UnityEngine;

[System.Serializable]
public class DestroyOnScrollOut : MonoBehaviour{

[HideInInspector]
public GameObject myPrefab;

	public void Update () {
		if(transform.position.y> Camera.main.transform.position.y+Camera.main.orthographicSize+3)
		{
			gameObject.SetActive(false);
			GameManager.pooledProps[myPrefab].Add(gameObject);
		}
	}
}
