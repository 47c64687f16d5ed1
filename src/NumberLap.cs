/*
 * Writes the lap number as digits into its own Text.
 */
using UnityEngine;
using UnityEngine.UI;

//ラップ数の表示
public class NumberLap : MonoBehaviour {
	public void View(int lap){
		GetComponent<Text>().text = lap.ToString();
	}
}
