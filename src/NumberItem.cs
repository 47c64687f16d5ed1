/*
 * Shows or hides the first three child icons; ItemView's slot counts from 1, so slot 1 shows child
 * 0.
 */
using UnityEngine;

//アイテムスロットの表示（子の3個のアイコン）
public class NumberItem : MonoBehaviour {
	//slot個目のアイコンを出す
	public void ItemView(int slot){
		transform.GetChild(slot - 1).gameObject.SetActive(true);
	}

	public void ItemReset(){
		for (int i = 0; i < 3; i++){
			transform.GetChild(i).gameObject.SetActive(false);
		}
	}
}
