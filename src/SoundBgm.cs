/*
 * Puts one of four clips on the AudioSource, plays it at full volume and fades it out; a Bgm
 * selector must run before BgmPlay, and the fade advances only when run as a coroutine.
 */
using System.Collections;
using UnityEngine;

//BGMの制御
public class SoundBgm : MonoBehaviour {
	public AudioClip bgm_title, bgm_easy, bgm_normal, bgm_hard;		//BGMの曲
	private AudioSource bgm_source;

	void Awake(){
		bgm_source = GetComponent<AudioSource>();
	}

	public void BgmTitle(){
		bgm_source.clip = bgm_title;
	}

	public void BgmEasy(){
		bgm_source.clip = bgm_easy;
	}

	public void BgmNormal(){
		bgm_source.clip = bgm_normal;
	}

	public void BgmHard(){
		bgm_source.clip = bgm_hard;
	}

	public void BgmPlay(){
		bgm_source.volume = 1;
		bgm_source.Play();
	}

	//framesフレームかけて音量を0にして止める
	public IEnumerator BgmFeadOut(int frames){
		// With frames 4 the volume steps through 0.75, 0.5, 0.25 and 0, one step per frame, and
		// then Stop runs.
		for (int i = frames - 1; i >= 0; i--){
			bgm_source.volume = (float)i / frames;
			yield return null;
		}
		bgm_source.Stop();
	}
}
