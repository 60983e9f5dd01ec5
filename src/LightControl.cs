/*
 * Blends the light's color and direction from the surface settings to the hell settings as camera
 * depth grows.
 */
using UnityEngine;

[System.Serializable]
public class LightControl : MonoBehaviour
{
    public Color surfaceLightColor;
    public Color hellLightColor;
    public Vector3 surfaceLightDirection;
    public Vector3 hellLightDirection;

    public void Start ()
    {
    
    }
    
    public void Update ()
    {
        // A depth of 0 gives the surface values, 666 gives hell, and 333 is halfway; both Lerp
        // calls clamp beyond that range.
        float lerp = GameManager.cameraDepth/666.0f;
        light.color = Color.Lerp(surfaceLightColor,hellLightColor,lerp);
        Vector3 dir = Vector3.Lerp(surfaceLightDirection,hellLightDirection,lerp);
        light.transform.rotation = Quaternion.LookRotation(dir);
    }
}
