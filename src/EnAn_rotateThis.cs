/*
 * Spins the object each frame by rotationSpeedX, Y and Z degrees per second about its local axes,
 * reading the fields fresh every frame.
 */
using UnityEngine;

[System.Serializable]
public class EnAn_rotateThis : MonoBehaviour{

public float rotationSpeedX = 90;
public float rotationSpeedY;
public float rotationSpeedZ;

private Vector3 rotationVector;

public EnAn_rotateThis()
{
rotationVector = new Vector3(rotationSpeedX,rotationSpeedY,rotationSpeedZ);
}

public void Update ()
{
transform.Rotate(new Vector3(rotationSpeedX,rotationSpeedY,rotationSpeedZ) * Time.deltaTime);
}
}
