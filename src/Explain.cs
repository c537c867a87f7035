/*
 * Shows one tutorial step. In dialog mode it reads the title, message and reward from the
 * "Explain"+num row, grants the production reward and moves on to explanation nextNum. For next
 * steps 13, 6 and 19 it waits until the dialog is submitted before moving on. Without a dialog it
 * bounces CommonSetting.y between bottomY and topY.
 */
using UnityEngine;

public class Explain : MonoBehaviour
{
	DialogManager dialog;
	public int num;
	public int nextNum;
	public bool isDialog;
	CommonSetting CS;
	public float topY;
	public float bottomY;
	bool isUpdate;
	bool isUp = true;

	void Start ()
	{
		dialog = DialogManager.Instance;
		if (isDialog) {
			string title = DataManager.Instance.tableSomething ["Explain" + num] [1];
			string mes = DataManager.Instance.tableSomething ["Explain" + num] [2];
			if (nextNum == 13 || nextNum == 6 || nextNum == 19) {
				Debug.Log (nextNum);
				dialog.ShowSubmitDialog (title, mes, (b) => {
					ExplainManager.Instance.Explain (nextNum);
				});
			} else {
				dialog.ShowSubmitDialog (title, mes, (b) => {
				});
			}
			// The reward comes from column 3 and is granted as soon as the dialog opens, not on
			// submit.
			DataManager.Instance.SetAddProd (decimal.Parse (DataManager.Instance.tableSomething ["Explain" + num] [3]), false);
			if (nextNum != 13 && nextNum != 6 && nextNum != 19) {
				ExplainManager.Instance.Explain (nextNum);
			}

			if (num == 6) {
				EnemyManager.Instance.ExplainFirstEnemyContact ();
			} // 敵コンタクト解説特別処理

		} else {
			CS = GetComponent<CommonSetting> ();
			CS.y = bottomY;
			isUpdate = true;
		}
	}
	
	void Update ()
	{
		if (!isUpdate) {
			return;
		}
		// The value moves 10 per frame and turns around once it reaches either bound.
		if (isUp) {
			CS.y += 10f;
		} else {
			CS.y -= 10f;
		}
		if (CS.y >= topY) {
			isUp = false;
		}
		if (CS.y <= bottomY) {
			isUp = true;
		}
	}
}
