/*
 * Darkens its panel by 2 alpha per second, so it is black after half a second, then loads the
 * scene named by the overridable Scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

//タイトルのフェードアウト（表示されたら暗くしてゲームへ）
public class FadeTitleOut : MonoBehaviour {
	private float alfa;

	void Update(){
		alfa += Time.deltaTime * 2;
		GetComponent<Image>().color = new Color(0, 0, 0, alfa);
		if (alfa >= 1){
			SceneManager.LoadScene(Scene());
		}
	}

	protected virtual string Scene(){
		return "Game";
	}
}
