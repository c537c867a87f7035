/*
 * Once SetFollow is called, eases toward the followed object's position by covering one twentieth
 * of the remaining gap each frame, so a 100-unit gap shrinks by 5.
 */
using UnityEngine;
using System.Collections;

public class Spore : MonoBehaviour{
	private GameObject followObject;
	private CommonSetting CS;
	private CommonSetting followCS;

	void Start(){
		CS = GetComponent<CommonSetting>();
		StartCoroutine(Move());
	}

	public void SetFollow(GameObject follow){
		followObject = follow;
		followCS = followObject.GetComponent<CommonSetting>();
	}

	IEnumerator Move(){
		while(true){
			yield return null;
			if(followObject){
				CS.x += (followCS.x - CS.x)/20;
				CS.y += (followCS.y - CS.y)/20;
				CS.z = followCS.z;
			}
		}
	}
}
