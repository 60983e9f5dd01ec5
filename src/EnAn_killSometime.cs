/*
 * Destroys the object once it strays more than xDeviation along X or zDeviation along Z from its
 * Start position; Y movement is ignored.
 */
using UnityEngine;

[System.Serializable]
public class EnAn_killSometime : MonoBehaviour{

public float xDeviation = 5;
public float zDeviation = 5;

private float xStart;
private float zStart;

public void Start () {
xStart = transform.position.x;
zStart = transform.position.z;
}

public void Update () {

if(Mathf.Abs(xStart-transform.position.x) > xDeviation || Mathf.Abs(zStart-transform.position.z) > zDeviation)
{Destroy(gameObject);}
}
}
