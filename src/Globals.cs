/*
 * Keeps a single Globals object alive across scene loads and holds a static score.
 */
using UnityEngine;

[System.Serializable]
public class Globals : MonoBehaviour {
	
	[System.NonSerialized]
	public static Globals instance;
	
	[System.NonSerialized]
	public static int score;
	
	// Use this for initialization
	
	public virtual void Awake()
	{
		// Later copies destroy themselves.
		if (instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
				
		else
			Destroy(gameObject);	
		
	}

}
