/*
 * Items go at z (start + 10 + 10i) × 10, so start 0 gives 100, 200 and 300; a call with create
 * false reuses the array, so a true call must come first.
 */
using UnityEngine;

//アイテムを生成する
public class CreateItem : MonoBehaviour {
	public GameObject itemobj;							//アイテムのプレハブ
	private GameObject[] items = new GameObject[3];		//1周分のアイテム

	//1周分の3個をstartブロックから置く（falseなら同じアイテムを別のレーンに出し直す）
	public void ItemControll(int start, bool create){
		for (int i = 0; i < 3; i++){
			Vector3 pos = new Vector3(Random.Range(-1, 2), 0, (start + 10 + i * 10) * 10);
			if (create){
				items[i] = Instantiate(itemobj, pos, Quaternion.identity);
			}else{
				items[i].transform.position = pos;
				items[i].SetActive(true);
			}
		}
	}
}
