/*
 * Builds one row per production table entry and keeps each row's labels in step with DataManager.
 * Once the data is ready, AutoProdManager clones the AutoProd template for each entry, stacks the
 * rows 150 units apart, and renames the clone and its children after the table key. AutoProdMeter,
 * AutoProdName and ProdFilter read that key back from their parent's name. Each of them polls
 * DataManager every frame and shows content only when the key's autoprodNum is above zero.
 */
using UnityEngine;
using System.Collections.Generic;

//自動製造情報
public class AutoProdManager : MonoBehaviour{
	private DataManager DM;
	public GameObject AutoProd;
	static Dictionary<string, int> bk;

	void Start(){
		DM = DataManager.Instance;

		StartCoroutine(Init());
	}

	System.Collections.IEnumerator Init(){
		yield return StartCoroutine(DM.Inited());
		int cnt = 0;
		foreach(KeyValuePair<string, string[]> data in DM.tableProd){
			GameObject autoprod = Instantiate(AutoProd) as GameObject;

			// Row n, counting from zero, moves down by 150 × n, so the third entry sits 300 units
			// below the first; the listed children get the same shift, but the AutoProd child does
			// not.
			autoprod.GetComponent<CommonSetting>().y += 150 * cnt;
			autoprod.name = data.Key;
			autoprod.transform.parent = transform.parent;
			autoprod.SetActive(true);

			foreach(Transform childTransform in autoprod.transform){
				GameObject child = childTransform.gameObject;

				switch(child.name){
				case "Add":
					child.GetComponent<CommonSetting>().y += 150 * cnt;
					child.name += data.Key;
					break;
				case "AutoProd":
					child.name = data.Key;
					// A status of zero or more picks the plain image; a negative status picks an
					// upgrade image numbered by its size, so status -2 loads the key followed by
					// UP2.png.
					if(DM.autoprodStatus[data.Key] >= 0){
						child.GetComponent<SpriteSetting>().path = "PurchaseScene/TuneUpItem/TuneUpItem/" + data.Key + ".png";
					}else{
						child.GetComponent<SpriteSetting>().path = "PurchaseScene/TuneUpItem/TuneUpItem/" + data.Key + "UP" + -1 * DM.autoprodStatus[data.Key] + ".png";
					}
					break;
				case "BG":
					child.GetComponent<CommonSetting>().y += 150 * cnt;
					child.name = "BG" + data.Key;
					break;
				case "Meter":
					child.GetComponent<CommonSetting>().y += 150 * cnt;
					break;
				case "Name":
					child.GetComponent<CommonSetting>().y += 150 * cnt;
					break;
				}
			}
			cnt++;
		}
	}

	void Update(){

	}
}

public class AutoProdMeter : MonoBehaviour{
	private string key;
	private DataManager DM;
	private TextMesh TM;
	private bool isUpdate;

	void Start(){
		key = transform.parent.gameObject.name;
		DM = DataManager.Instance;
		TM = GetComponent<TextMesh>();
		GetComponent<CommonSetting>().y = transform.parent.GetComponent<CommonSetting>().y + 3;

		StartCoroutine(Init());
	}

	System.Collections.IEnumerator Init(){
		yield return StartCoroutine(DM.Inited());
		isUpdate = true;
	}

	void Update(){
		if(!isUpdate){
			return;
		}
		if(DM == null){
			return;
		}
		if(!DM.autoprodNum.ContainsKey(key)){
			return;
		}
		if(DM.autoprodNum[key] > 0){
			// The rate is column 6 of the row times speed times count, shown with one decimal: 0.5
			// × 2 × 3 gives 3.0/秒.
			TM.text = (decimal.Parse(DM.TableProdAt(key)[6]) * DM.autoprodSpeed[key] * DM.autoprodNum[key]).ToString("N1") + "/秒";
		}else{
			TM.text = string.Empty;
		}
	}
}

public class AutoProdName : MonoBehaviour{
	private string key;
	private string[] name;
	private DataManager DM;
	private TextMesh TM;
	private bool isUpdate;

	void Start(){
		key = transform.parent.gameObject.name;
		DM = DataManager.Instance;
		TM = GetComponent<TextMesh>();
		GetComponent<CommonSetting>().y = transform.parent.GetComponent<CommonSetting>().y + 3;
		// Column 1 holds the display names separated by |, and they are read only once, here.
		name = DM.TableProdAt(key)[1].Split("|"[0]);

		StartCoroutine(Init());
	}

	System.Collections.IEnumerator Init(){
		yield return StartCoroutine(DM.Inited());
		isUpdate = true;
	}

	void Update(){
		if(!isUpdate){
			return;
		}
		if(DM == null){
			return;
		}
		if(!DM.autoprodNum.ContainsKey(key)){
			return;
		}
		if(DM.autoprodNum[key] > 0){
			// With status s, index -s is used only when s is at most 0 and -s is inside the name
			// array; otherwise the first name is used. For names A|B|C, s = -2 shows C and the
			// count, while s = 1 or s = -3 falls back to A.
			TM.text = name.Length >= -1 * DM.autoprodStatus[key] + 1 && -1 * DM.autoprodStatus[key] + 1 > 0 
				? name[-1 * DM.autoprodStatus[key]] + ":" + DM.autoprodNum[key].ToString("G")
					: name[0] + ":" + DM.autoprodNum[key].ToString("G");
		}else{
			TM.text = string.Empty;
		}
	}
}

//自動製造 フィルター
public class ProdFilter : MonoBehaviour{
	private string key;
	private DataManager DM;

	private void Start(){
		key = transform.parent.gameObject.name;
		DM = DataManager.Instance;
		GetComponent<Renderer>().enabled = false;
	}

	private void Update(){
		if(DM == null){
			return;
		}
		if(DM.autoprodNum == null){
			return;
		}
		if(!DM.autoprodNum.ContainsKey(key)){
			return;
		}
		// The renderer is only ever switched on here, so the overlay stays visible once the count
		// goes above zero.
		if(DM.autoprodNum[key] > 0){
			GetComponent<Renderer>().enabled = true;
		}
	}
}
