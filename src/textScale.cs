/*
 * Rescales a GUIText's pixel offset and font size once, on Awake, from a reference resolution to
 * the current screen.
 */
using UnityEngine;

[System.Serializable]
public class textScale : MonoBehaviour {
	public bool scaleByHeight;
	public bool scaleByWidth;
	public bool scaleByBoth;
	public float baseResX;
	public float baseResY;
	private float baseSize;
	private float tempPosX;
	private float tempPosY;
	private GUIText tempText;

	public virtual void Start () {
	
	}
	
	// Update is called once per frame
	public virtual void Update () {
	
	}
	public virtual void Awake()
	{
		tempText = gameObject.GetComponent<GUIText>();
		rePositionAndScale();	
	}
	
	public virtual void rePositionAndScale()
	{
		tempPosX = (tempText.pixelOffset.x / baseResX) * Screen.width;
		tempPosY = (tempText.pixelOffset.y / baseResY) * Screen.height;
		tempText.pixelOffset = new Vector2(tempPosX,tempPosY);	
		
		
		// Font size is read after the offset change. If several scale flags are set, the last one
		// that is set wins.
		baseSize = tempText.fontSize;
		
		// Example: size 20 at base width 800 on a 1600-wide screen becomes 40.
		if (scaleByWidth)
			tempText.fontSize = (int)((baseSize/baseResX)*Screen.width);
		if (scaleByHeight)
			tempText.fontSize = (int)((baseSize/baseResY)*Screen.height);		
		if (scaleByBoth)
			tempText.fontSize = (int)((baseSize/(baseResX*baseResY))*(Screen.width*Screen.height));
	}
}
