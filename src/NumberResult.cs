/*
 * Writes the final score as digits into its own Text.
 */
using UnityEngine;
using UnityEngine.UI;

//結果のスコアの表示
public class NumberResult : MonoBehaviour {
	public void View(int score){
		GetComponent<Text>().text = score.ToString();
	}
}
