/*
 * At start, puts one randomly picked texture from the array on this renderer's material.
 */
using UnityEngine;

[System.Serializable]
public class EnAn_getRandomTexture : MonoBehaviour{

public Texture[] texture;
private int rndInt;

public void Start () 
{
rndInt = Random.Range(0,texture.Length);
renderer.material.mainTexture = texture[rndInt];
}

public void Update () {
}
}
