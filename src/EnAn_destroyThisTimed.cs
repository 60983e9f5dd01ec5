/*
 * Destroys its game object destroyTime seconds after Start, five by default.
 */
using UnityEngine;

[System.Serializable]
public class EnAn_destroyThisTimed : MonoBehaviour{

public float destroyTime = 5;

public void Start () {
Destroy(gameObject, destroyTime);
}

public void Update () {

}
}
