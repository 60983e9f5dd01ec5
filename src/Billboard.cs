using UnityEngine;

[System.Serializable]
public class Billboard :MonoBehaviour
{
	public Camera lookAtCamera;
	public bool lookOnlyOnAwake = false;
	// Use this for initialization
	public virtual void  Start ()
	{
		// With no camera assigned, it falls back to the camera tagged MainCamera.
		if (!lookAtCamera)
			lookAtCamera = Camera.main;
		
		// When set, the object faces the camera once in Start; otherwise it does so every frame.
		if (lookOnlyOnAwake)
			LookAtCamera();
	}
	
	// Update is called once per frame
	public virtual void  Update ()
	{
		if (!lookOnlyOnAwake)
			LookAtCamera();
	}
	
	public virtual void  LookAtCamera ()
	{
		transform.LookAt(lookAtCamera.transform);
	}
}
