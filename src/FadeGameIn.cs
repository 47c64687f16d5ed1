/*
 * Fades the black panel from opaque to clear in one second, then hides it; the static alfa is
 * reset on each Awake.
 */
using UnityEngine;
using UnityEngine.UI;

//ゲーム開始時の黒いパネルのフェードイン
public class FadeGameIn : MonoBehaviour {
	public static float alfa;		//パネルのα値（0になったらカウントダウン）

	void Awake(){
		alfa = 1;
	}

	void Update(){
		alfa -= Time.deltaTime;
		//ちょうど0で止めてパネルを隠す
		if (alfa <= 0){
			alfa = 0;
			gameObject.SetActive(false);
		}
		GetComponent<Image>().color = new Color(0, 0, 0, alfa);
	}
}
