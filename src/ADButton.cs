/*
 * Dims the sprite while held, restores it on release, and plays the tap sound on a tap only once
 * WeaponButton.isFirstBuy is true.
 */
using UnityEngine;

public class ADButton : MonoBehaviour{
	void OnLongTouch(){
		GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
	}

	void OnLongTouchEnd(){
		GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
	}

	void OnTouch(){
		OnLongTouchEnd();

		//購入ボタンの初回押下の判別
		if(!WeaponButton.isFirstBuy){
			return;
		}

		SoundManager.Instance.PlaySE((int)SoundManager.TypeSE.TapPrivate);
	}
}
