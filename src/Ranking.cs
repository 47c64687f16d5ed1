/*
 * Writes one ranking score as digits into its own Text.
 */
using UnityEngine;
using UnityEngine.UI;

//ランキングのスコアの表示
public class Ranking : MonoBehaviour {
	public void View(int score){
		GetComponent<Text>().text = score.ToString();
	}
}
