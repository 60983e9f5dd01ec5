/*
 * Moves the object along its local Z at a speed re-rolled between minSpeed and maxSpeed every
 * changeTimeMin to changeTimeMax seconds.
 */
using UnityEngine;

[System.Serializable]
public class EnAn_moveThisRandom : MonoBehaviour{

public float minSpeed;
public float maxSpeed = 2;
private float speed;

public float changeTimeMin = 0.5f;
public float changeTimeMax = 1;
private float changeTime;
private float timeCounter;

/// <summary>
/// Both calls use the float overload of Random.Range, so speed and interval are continuous;
/// resetting the counter starts the next interval.
/// </summary>
public void ChangeSpeed(){
speed = Random.Range(minSpeed,maxSpeed);
changeTime = Random.Range(changeTimeMin,changeTimeMax);
timeCounter = 0;
}

public void Start () {
ChangeSpeed();
}

public void Update () {

timeCounter += Time.deltaTime;
if(timeCounter > changeTime)ChangeSpeed();

transform.Translate(new Vector3(0,0,speed) * Time.deltaTime);
}
}
