/*
 * Lays out a GUITexture on a 768x1024 reference screen and rescales it to the actual screen. Start
 * picks a reference position: centred horizontally at the top, centred on screen, or taken from
 * the existing inset. rePositionAndScale then multiplies position and size by the ratios of the
 * real screen to the reference.
 */
using UnityEngine;

[System.Serializable]
public class arrowsScaleAndPosition :MonoBehaviour {
	// Use this for initialization
	public int posX; 
	public int posY;
	public int width;
	public int height;
	public int offX =0;
	public int offY =0;
	public bool isUppedTAb = false;
public bool noPos = false;
	public virtual void Start () {
	
    if (isUppedTAb)
	{
		// Top-centred placement: x is 384 minus half the width, and y puts the top edge at 1024,
		// less any offsets.
		posX = (int)((384 - gameObject.GetComponent<GUITexture>().pixelInset.width /2) - offX);
		posY = (int)(1024 - gameObject.GetComponent<GUITexture>().pixelInset.height - offY);
	}
	else if (!noPos)
	{
		posX = (int)((384 - gameObject.GetComponent<GUITexture>().pixelInset.width /2) - offX);
		posY = (int)((512 - gameObject.GetComponent<GUITexture>().pixelInset.height /2) - offY);
	}
	else 
	{
	   	posX = (int)gameObject.GetComponent<GUITexture>().pixelInset.x;
		posY = (int)gameObject.GetComponent<GUITexture>().pixelInset.y;
	}
	width = (int)gameObject.GetComponent<GUITexture>().pixelInset.width;
	height = (int)gameObject.GetComponent<GUITexture>().pixelInset.height;
	rePositionAndScale();

	}
	
	// Update is called once per frame
	public virtual void Update () {
	}
	
	public virtual void rePositionAndScale()
	{
		// Integer arithmetic: posX 100 on a 1536-wide screen gives 200, with fractions dropped.
		var tempPosX = posX * Screen.width / 768;
		var tempPosY = Mathf.Ceil(posY * Screen.height / 1024 + 1); // rounds up
		var tempWidth = width * Screen.width /768;
		var tempHeight = height * Screen.height /1024;
		
		var tempregion = guiTexture.pixelInset;	
		
		tempregion.x = tempPosX;
		guiTexture.pixelInset = tempregion;
		tempregion.y = tempPosY;
		guiTexture.pixelInset = tempregion;
		tempregion.width = tempWidth;
		guiTexture.pixelInset = tempregion;
		tempregion.height = tempHeight;
		guiTexture.pixelInset = tempregion;
	}
	
}
