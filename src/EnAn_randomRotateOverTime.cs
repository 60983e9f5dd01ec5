/*
 * Turns the object about Y at a rate that sways back and forth: lendulet ramps by 10 times rot per
 * second in the current direction, is clamped at plus or minus rotTreshold, and the direction
 * flips at random intervals.
 */
using UnityEngine;

[System.Serializable]
public class EnAn_randomRotateOverTime : MonoBehaviour{

private bool right = true;
private float timeOfChange;
private float timeCounter;
private float lendulet;
public float rot = 1;
public float rotTreshold = 100;
public float rotChngTimeMin;
public float rotChngTimeMax = 3;

public void changeDir (){
right = !right;
timeOfChange = Random.Range(rotChngTimeMin,rotChngTimeMax);
timeCounter = 0;
}

public void Start () {
// The first flip sets right to false, so the rate starts by ramping upward.
changeDir();
}

public void Update () {
timeCounter += Time.deltaTime;
if(timeCounter > timeOfChange)changeDir();

if(right == true)lendulet -= 10 * Time.deltaTime * rot;
if(right != true)lendulet += 10 * Time.deltaTime * rot;
    
// At the cap the ramp reverses; for example, a value past 100 is set to 100 and then starts
// falling.
if(lendulet > rotTreshold){lendulet = rotTreshold;right = true;}
if(lendulet < -rotTreshold){lendulet = -rotTreshold;right = false;}

transform.Rotate(0,lendulet * Time.deltaTime * rot,0);

}
}
