using UnityEngine;
using System.Collections;

public class Spore : MonoBehaviour{
	private GameObject followObject;
	private CommonSetting CS;
	private CommonSetting CS2;

	void Start(){
		CS = GetComponent<CommonSetting>();
		StartCoroutine(Move());
	}

	public void SetFollow(GameObject follow){
		followObject = follow;
		CS2 = followObject.GetComponent<CommonSetting>();
	}

	IEnumerator Move(){
		while(true){
			yield return null;
			if(followObject){
				CS.x += (CS2.x - CS.x)/20;
				CS.y += (CS2.y - CS.y)/20;
				CS.z = CS2.z;
			}
		}
	}
}
