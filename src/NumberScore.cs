/*
 * Shows the running score and keeps the last value shown in static Resultscore, reset to 0 when
 * the object wakes.
 */
using UnityEngine;
using UnityEngine.UI;

//スコアの表示
public class NumberScore : MonoBehaviour {
	public static int Resultscore;		//ゲームオーバーで保存して結果に出すスコア

	void Awake(){
		//新しいゲームは0から
		Resultscore = 0;
	}

	public void View(int score){
		Resultscore = score;
		GetComponent<Text>().text = score.ToString();
	}
}
