/*
 * Each time it is enabled, shows a randomly chosen mesh from meshes.
 */
using UnityEngine;

[System.Serializable]
public class FoodModelPicker : MonoBehaviour {
	public Mesh[] meshes;
	public MeshFilter meshFilter;
	
	public virtual void OnEnable () {
		meshFilter.mesh = meshes[Random.Range (0, meshes.Length)];
	}
}
