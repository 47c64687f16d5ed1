// Stand-in for the ad service (a banner ad): showing and hiding the banner is told on the console.
using System;
using UnityEngine;

public class AdMob : MonoBehaviour {
	public void StartBanner(){
		Console.WriteLine("banner: show");
	}

	public void StopBanner(){
		Console.WriteLine("banner: hide");
	}
}
