using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

//ゲームのフェードアウト（5ならタイトルへ、6ならもう一度ゲームへ）
public class FadeGameOut : MonoBehaviour {
	private float alfa;

	void Update(){
		alfa += Time.deltaTime * 2;
		GetComponent<Image>().color = new Color(0, 0, 0, alfa);
		if (alfa >= 1){
			SceneManager.LoadScene(ControllerGame.flag_game == 5 ? "Title" : "Game");
		}
	}
}
