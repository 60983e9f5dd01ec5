/*
 * Fades a full-screen box out when a scene starts and back in before a requested scene loads.
 * LoadLevel only stores the target name. Update then raises the shared static fade value until it
 * passes 1.1 and loads the scene, while OnGUI draws the box at that alpha.
 */
using UnityEngine;

[System.Serializable]
public class TransitionControl : MonoBehaviour
{
	public float transitionDuration;
	public GUIStyle transitionStyle;
	[System.NonSerialized]
	public static string targetScene;
	
	[System.NonSerialized]
	public static float transitionValue = 1f;
	
	public static void LoadLevel (string level)
	{
		targetScene = level;
	}
	
	// Use this for initialization
	public virtual void  Start ()
	{
		targetScene = string.Empty;
	}
	
	// Update is called once per frame
	public virtual void  Update ()
	{
		if (targetScene == string.Empty) {
			transitionValue -= Time.deltaTime / transitionDuration;
			if (transitionValue < 0) {
				transitionValue = 0;
			}
		} else {
			transitionValue += Time.deltaTime / transitionDuration;
			if (transitionValue > 1.1f) {
				transitionValue = 1.1f;
				Application.LoadLevel(targetScene);
			}
		}
	}
	
	public virtual void  OnGUI ()
	{
		GUI.depth = -1000;
		if (transitionValue > 0) {
			Color fadeColor = GUI.color;
			fadeColor.a = transitionValue;
			GUI.color = fadeColor;
			GUI.Box(new Rect(0, 0, 
		                 Screen.width, 
		                 Screen.height), 
		        string.Empty, 
		        transitionStyle);
			// Restores full alpha so later GUI drawing is not faded.
			fadeColor = GUI.color;
			fadeColor.a = 1f;
			GUI.color = fadeColor;
		}
	}
}
