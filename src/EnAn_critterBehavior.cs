/*
 * Drives a wandering critter as a small random state machine: 1 walks while swaying its heading, 2
 * and 4 idle with different clips, and 3 plays the death clip. Every behavChangeTime seconds a
 * roll picks the next state, and after killTime seconds the critter switches to dying and is
 * destroyed four seconds later.
 */
using UnityEngine;

[System.Serializable]
public class EnAn_critterBehavior : MonoBehaviour{

private int state = 1;
private bool stateChangeDone;
private float timeCounter;
private float behavChangeTime = 1;

private bool right = true;
private float timeOfChange;

public float moveSpeed = 0.65f;
public float moveAnimSpeed = 1;
public float rotSpeed = 1;
private float rotTimeCounter;
public float rotTreshold = 80;
private float lendulet;

public float killTime = 30;

private float rnd;

public bool move2;
private bool useMove2;

private float killTimeCounter;

private float xStart;
private float zStart;

public void Start () {
behavChangeTime = Random.Range(1,4);
timeOfChange = Random.Range(0,3);
xStart = transform.position.x;
zStart = transform.position.z;
animation["move"].speed = moveAnimSpeed;
}

public void Update () {

timeCounter += Time.deltaTime;
killTimeCounter += Time.deltaTime;

if(timeCounter > behavChangeTime){
timeCounter = 0;
if(state == 1 && !stateChangeDone){
// Integer roll from 0 to 99: below 10 idles, 11 to 19 goes to idle2, and exactly 10 keeps walking;
// separately, rolls under 60 clear useMove2 with a 1 to 3 second interval, while others set it and
// re-roll after 0.5 seconds.
rnd = Random.Range(0,100);
if(rnd < 10)state = 2;
if(rnd > 10 && rnd < 20)state = 4;
if(rnd < 60){useMove2 = false;behavChangeTime = Random.Range(1,4);}
else {useMove2 = true; behavChangeTime = 0.5f;}
stateChangeDone = true;
}
if(state == 2 && !stateChangeDone){
rnd = Random.Range(0,100);
if(rnd < 50)state = 1;
if(rnd > 75)state = 4;
stateChangeDone = true;
}
if(state == 4 && !stateChangeDone){
rnd = Random.Range(0,100);
if(rnd < 50)state = 1;
if(rnd > 75)state = 2;
stateChangeDone = true;
}
// Because of the flag, only one block changes state per tick; without it, a switch from 1 to 2
// could be re-rolled by the state 2 block in the same frame.
stateChangeDone = false;

}

//dead
if(killTimeCounter > killTime && state != 3){
// The four-second delay gives the die clip time to play; state 3 stops this from being
// rescheduled, and no transition block matches it.
Destroy(gameObject, 4);
state = 3;
}

if(state == 1){
rotTimeCounter += Time.deltaTime;
if(rotTimeCounter >timeOfChange){
right = !right;
timeOfChange = Random.Range(0,3);
rotTimeCounter = 0;
}
if(right == true)lendulet -= 10 * Time.deltaTime * rotSpeed;
if(!right)lendulet += 10 * Time.deltaTime * rotSpeed;
    
if(lendulet > rotTreshold){lendulet = rotTreshold;right = true;}
if(lendulet < -rotTreshold){lendulet = -rotTreshold;right = false;}
transform.Rotate(0,lendulet * Time.deltaTime * rotSpeed,0);
transform.Translate(new Vector3(0,0,moveSpeed) * Time.deltaTime);

//animation move;
if(!animation.IsPlaying("move") && !move2)
{animation.CrossFade("move", 0.3f);animation["move"].speed = moveAnimSpeed;}

if(move2==true)
{
if(!animation.IsPlaying("move") && !useMove2)
{animation.CrossFade("move", 0.3f);animation["move"].speed = moveAnimSpeed;}

if(!animation.IsPlaying("move2") && useMove2==true)
{animation.CrossFade("move2", 0.3f);animation["move2"].speed = moveAnimSpeed;}

}

}

//animation idle;
if(state == 2 && !animation.IsPlaying("idle"))animation.CrossFade("idle", 0.3f);
if(state == 3 && !animation.IsPlaying("die"))animation.CrossFade("die");
if(state == 4 && !animation.IsPlaying("idle2"))animation.CrossFade("idle2", 0.5f);

}
}
