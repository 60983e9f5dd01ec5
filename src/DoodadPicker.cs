/*
 * On Awake, keeps one randomly chosen doodad and destroys the others, gives the kept doodad's
 * parent a random Z rotation and an offset within 0.2 units, then destroys itself.
 */
using UnityEngine;

[System.Serializable]
public class DoodadPicker : MonoBehaviour{

	public GameObject[] doodads;
	public void Awake () {
		int i;
		int rand=Random.Range(0,doodads.Length);
		for(i=0; i<doodads.Length; i++){
			if(i!=rand) DestroyImmediate(doodads[i]);
			else{
				float rot=Random.Range(0f,360f);
				Vector3 vec=doodads[i].transform.parent.eulerAngles;
				vec.z=rot;
				doodads[i].transform.parent.eulerAngles=vec;
				doodads[i].transform.parent.localPosition=Random.insideUnitCircle*0.2f; 
			}
		}
		 DestroyImmediate(gameObject);
	} 
}
