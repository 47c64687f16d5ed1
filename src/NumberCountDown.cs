/*
 * Shows 3, 2, 1 in the linked Text; counttext must be set before the first View.
 */
using UnityEngine;
using UnityEngine.UI;

//カウントダウンの表示
public class NumberCountDown : MonoBehaviour {
	public Text counttext;		//カウントダウンのテキスト

	//0は隠してSTARTに任せる
	public void View(int count){
		counttext.text = count.ToString();
		counttext.gameObject.SetActive(count > 0);
	}
}
