/*
 * Shows rank and score together: rank 3 and score 120 give "3位 120".
 */
using UnityEngine;
using UnityEngine.UI;

//自分の順位とスコアの表示
public class RankingMyData : MonoBehaviour {
	public void View(int rank, int score){
		GetComponent<Text>().text = rank + "位 " + score;
	}
}
