using UnityEngine;

//効果音の制御
public class SoundSe : MonoBehaviour {
	//countdown, start, result, gamelap, gameover, systemtap, itemget, crash, jump の順
	public AudioClip[] se_clip;

	private void Play(int index){
		GetComponent<AudioSource>().PlayOneShot(se_clip[index]);
	}

	public void SeCountDown(){ Play(0); }
	public void SeStart(){ Play(1); }
	public void SeResult(){ Play(2); }
	public void SeGameLap(){ Play(3); }
	public void SeGameOver(){ Play(4); }
	public void SeSystemTap(){ Play(5); }
	public void SeItemGet(){ Play(6); }
	public void SeCrash(){ Play(7); }
	public void SeJump(){ Play(8); }
}
