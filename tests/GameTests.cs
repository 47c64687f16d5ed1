/*
 * Drives the game through xUnit facts: each test sends commands such as handler names, "wait N",
 * "key Escape" and "home" through Program.Command, then checks Program.Show's screen text, the
 * console log and the controllers' static fields. The constructor resets shared state for each
 * test: a fresh log, no ranking server, empty PlayerPrefs and a newly opened program. That state
 * is process-wide, which is why parallel runs are turned off. Helpers move or disable tagged
 * objects to force crashes, pickups or clear runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

//example/のシーンを通して、仕事ごとに1つと、その仕事が頼る規則
public class GameTests {
	/// <summary>
	/// Holds every line the game prints, such as the "sound:" and "scene:" lines the tests count; a
	/// fresh writer per test keeps those counts from carrying over.
	/// </summary>
	readonly StringWriter log = new StringWriter();

	public GameTests(){
		Console.SetOut(log);
		Environment.SetEnvironmentVariable("WWW_SERVER", null);
		PlayerPrefs.DeleteAll();
		Program.Open(1080, 2160);
	}

	/// <summary>
	/// ToArray makes every command run in order, since Last on the lazy Select alone could evaluate
	/// only the final one; an empty command list throws.
	/// </summary>
	static string Do(params string[] commands) => commands.Select(Program.Command).ToArray().Last();

	static GameObject Runner => Engine.objects.First(o => o.name == "player");

	/// <summary>
	/// Index 0 is the object with the smallest z, which Crash and the item tests rely on.
	/// </summary>
	static GameObject[] Tagged(string tag) => Engine.objects.Where(o => o.tag == tag).OrderBy(o => o.transform.position.z).ToArray();

	//タイトルでレベルを選び、カウントダウンが終わるまで進める
	static void Play(string level){
		// flag_game 1 is the running state that the countdown test waits for after START.
		Do("OnClick_Play" + level, "wait 270");
		Assert.Equal(1, ControllerGame.flag_game);
	}

	static void Until(Func<bool> done){
		// Gives up after 3000 frames, so a condition that never holds fails the final assert
		// instead of hanging.
		for (int i = 0; i < 3000 && !done(); i++){
			Engine.Frame();
		}
		Assert.True(done());
	}

	static void NoEnemies(){
		foreach (GameObject enemy in Tagged("Enemy")){
			enemy.SetActive(false);
		}
	}

	static void ItemsOnMyLane(){
		foreach (GameObject item in Tagged("Item")){
			// x 0 is the middle lane the runner starts in; the lanes run from -1 to 1.
			item.transform.position = new Vector3(0, 0, item.transform.position.z);
		}
	}

	//最初の敵を真ん中のレーンに置いてぶつかる
	static void Crash(){
		// Putting the smallest-z enemy at x 0 blocks the runner's lane; flag_game 2 is the crashed
		// state.
		GameObject enemy = Tagged("Enemy")[0];
		enemy.transform.position = new Vector3(0, 0, enemy.transform.position.z);
		Until(() => ControllerGame.flag_game == 2);
	}

	[Fact]
	public void TitleStartPlaysBgmAndAddsBlackBars(){
		Assert.Contains("sound: play bgm_title", log.ToString());
		Assert.Equal(2, Regex.Matches(Program.Show(), @"BlackBar\(Clone\) 1090x130").Count);
	}

	[Fact]
	public void LevelPanelShowsEachBest(){
		PlayerPrefs.SetInt("scorenormal", 120);
		string screen = Do("OnClick_LEVEL");
		Assert.Contains("HiScoreEASY \"0\"", screen);
		Assert.Contains("HiScoreNORMAL \"120\"", screen);
		Assert.DoesNotContain("Startui", screen);
		Assert.DoesNotContain("GameLevel", Do("OnClick_LEVELClose"));
	}

	[Fact]
	public void PlayFadesOutToTheGameAtThatLevelOnce(){
		// HARD is clicked during NORMAL's fade and must be ignored, so gamelevel stays 2 and Game
		// loads only once.
		Do("OnClick_PlayNORMAL", "OnClick_PlayHARD", "wait 20");
		Assert.Equal(2, CreateEnemy.gamelevel);
		Assert.Single(Regex.Matches(log.ToString(), "scene: Game"));
		Assert.Contains("mainui", Program.Show());
	}

	[Fact]
	public void AboutAndLinks(){
		Assert.Contains("About", Do("OnClick_About"));
		Do("OnClick_Site", "OnClick_Line", "OnClick_adlink1", "OnClick_adlink2", "OnClick_adlink3");
		Assert.Equal(5, Regex.Matches(log.ToString(), "open: http://www.studio.example/").Count);
		Assert.Contains("Startui", Do("OnClick_AboutReturn"));
	}

	[Fact]
	public void HowToCyclesTwoPages(){
		Assert.Contains("[howto1]", Do("OnClick_Howto"));
		Assert.Contains("[howto2]", Do("OnClick_Howto_Next"));
		Assert.Contains("[howto1]", Do("OnClick_Howto_Next"));
		Assert.Contains("[howto2]", Do("OnClick_Howto_Prev"));
		Assert.Contains("Startui", Do("OnClick_HowToReturn"));
	}

	[Fact]
	public void BackKeyOnTitleAsksBeforeQuitting(){
		Assert.Contains("Escape", Do("key Escape"));
		Assert.DoesNotContain("Escape", Do("OnClick_EscapeReturn"));
		Do("key Escape", "OnClick_EscapeEnd");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void GameStartBuildsTheLevel(){
		string screen = Do("OnClick_PlayHARD", "wait 20");
		Assert.Equal(51, Engine.objects.Count(o => o.name == "stage_hard(Clone)"));
		Assert.Equal(19, Tagged("Enemy").Length);
		Assert.Equal(3, Tagged("Item").Length);
		Assert.Contains("Lap \"1\"", screen);
		Assert.Contains("FadeIn", screen);
		Assert.Equal(2, Regex.Matches(screen, "BlackBar").Count);
		Assert.Equal(Color.white, RenderSettings.fogColor);
		Assert.Equal("bgm_hard", Engine.objects.First(o => o.name == "SoundBGM").GetComponent<AudioSource>().clip.name);
	}

	[Fact]
	public void CountdownShowsThreeTwoOneThenStart(){
		Do("OnClick_PlayEASY");
		// Seeded with "", which is what Match gives when nothing matches, so frames before the
		// countdown add nothing; a blank frame between two numbers would add another "" and fail
		// the check.
		List<string> shown = new List<string> { "" };
		Until(() => {
			string now = Regex.Match(Program.Show(), "CountDown \"\\d\"|START").Value;
			if (now != shown[^1]) shown.Add(now);
			return ControllerGame.flag_game == 1;
		});
		Assert.Equal(new[] { "", "CountDown \"3\"", "CountDown \"2\"", "CountDown \"1\"", "START" }, shown);
		Assert.Equal(3, Regex.Matches(log.ToString(), "sound: countdown").Count);
		Assert.Contains("sound: start", log.ToString());
		Assert.Contains("sound: play bgm_easy", log.ToString());
	}

	[Fact]
	public void RunnerSpeedsUpAndScoresAPointAMetre(){
		Play("EASY");
		NoEnemies();
		Assert.InRange(ControllerPlayer.speed, 1, 19);
		string screen = Do("wait 130");
		Assert.Equal(20, ControllerPlayer.speed);
		Assert.DoesNotContain("START", screen);
		// The score must be player_gps cut to an integer, or one less.
		int score = int.Parse(Regex.Match(screen, "Score \"(\\d+)\"").Groups[1].Value);
		Assert.InRange(score, (int)ControllerPlayer.player_gps - 1, (int)ControllerPlayer.player_gps);
	}

	[Fact]
	public void RunnerChangesLaneAndJumps(){
		Play("EASY");
		NoEnemies();
		Assert.Contains("runner: lane -1", Do("OnClick_CtrlLeft", "wait 10"));
		Assert.Equal(-1, Runner.transform.position.x);
		// Jumps are refused before full speed, hence the wait of 120; flag_jump turns true again
		// once the runner has landed at y 0.
		Do("wait 120", "OnClick_CtrlCenter", "wait 10");
		Assert.True(Runner.transform.position.y > 1);
		Until(() => ControllerPlayer.flag_jump);
		Assert.Equal(0, Runner.transform.position.y);
	}

	[Fact]
	public void LaneChangeStopsAtTheOuterLane(){
		Play("EASY");
		NoEnemies();
		Do("OnClick_CtrlRight", "wait 10", "OnClick_CtrlRight", "wait 10");
		Assert.Equal(1, ControllerPlayer.player_pos);
		Assert.Equal(1, Runner.transform.position.x);
	}

	[Fact]
	public void JumpOnlyFromTheGroundAtFullSpeed(){
		Play("EASY");
		NoEnemies();
		// Only the second press, at full speed and on the ground, may jump; the third comes five
		// waits later, while the runner is in the air.
		Do("OnClick_CtrlCenter", "wait 120", "OnClick_CtrlCenter", "wait 5", "OnClick_CtrlCenter");
		Assert.Single(Regex.Matches(log.ToString(), "sound: jump"));
	}

	[Fact]
	public void ShortJumpLowersGravityAndLongOneRaisesIt(){
		Play("EASY");
		NoEnemies();
		Do("wait 120");
		foreach ((float before, int sign) in new[] { (70f, -1), (56.5f, 1) }){
			// Zeroed so both cases start alike; the same short press must lower gravity from 70
			// and raise it from 56.5.
			ControllerPlayer.AVESUM_GPS = 0;
			ControllerPlayer.COUNT = 0;
			ControllerPlayer.gravity = before;
			Do("OnClick_CtrlCenter", "wait 5");
			Until(() => ControllerPlayer.flag_jump);
			Assert.Equal(sign, Math.Sign(ControllerPlayer.gravity - before));
		}
	}

	[Fact]
	public void TakenItemFillsTheNextSlot(){
		Play("EASY");
		NoEnemies();
		ItemsOnMyLane();
		Until(() => Program.Show().Contains("Item1"));
		Assert.Contains("sound: itemget", log.ToString());
		Assert.False(Tagged("Item")[0].activeSelf);
		Assert.DoesNotContain("Item2", Program.Show());
	}

	[Fact]
	public void LapWithThreeItemsGoesOnAndWithFewerEnds(){
		Play("EASY");
		NoEnemies();
		ItemsOnMyLane();
		// Keeping all three items reaches lap 2, raises speed from 20 to 20.75 and reactivates
		// every item; with them all hidden, the next lap ends the run.
		Until(() => Program.Show().Contains("Lap \"2\""));
		Assert.Equal(20.75f, ControllerPlayer.speed);
		Assert.Contains("sound: gamelap", log.ToString());
		Assert.DoesNotContain("Item1", Program.Show());
		Assert.All(Tagged("Item"), item => Assert.True(item.activeSelf));
		foreach (GameObject item in Tagged("Item")){
			item.SetActive(false);
		}
		Until(() => ControllerGame.flag_game == 2);
		Assert.Contains("sound: gameover", log.ToString());
		Assert.Contains("Lap \"2\"", Program.Show());
	}

	[Fact]
	public void EnemyEndsTheRun(){
		Play("EASY");
		Crash();
		Do("wait 40");
		Assert.Contains("sound: crash", log.ToString());
		Assert.Contains("sound: stop bgm_easy", log.ToString());
	}

	[Fact]
	public void ResultThenRestartOrTitle(){
		Play("EASY");
		Crash();
		// RESTART and TITLE are ignored at flag_game 2 and respond at 4, the result screen.
		Assert.Contains("GameOver", Do("OnClick_RESTART", "OnClick_TITLE"));
		Assert.Equal(2, ControllerGame.flag_game);
		Until(() => ControllerGame.flag_game == 4);
		int score = NumberScore.Resultscore;
		Assert.InRange(score, 20, 40);
		Assert.Contains($"ResultScore \"{score}\"", Program.Show());
		Assert.Contains("banner: show", log.ToString());
		Assert.Contains("Score \"0\"", Do("OnClick_RESTART", "wait 280"));
		Assert.Equal(1, ControllerGame.flag_game);
		Crash();
		Until(() => ControllerGame.flag_game == 4);
		Assert.Contains("Startui", Do("OnClick_TITLE", "wait 30"));
		Assert.Contains($"HiScoreEASY \"{Math.Max(score, NumberScore.Resultscore)}\"", Do("OnClick_LEVEL"));
	}

	[Fact]
	public void BestScoreIsKeptPerLevelOnlyWhenHigher(){
		PlayerPrefs.SetInt("scorenormal", 5);
		Play("NORMAL");
		Crash();
		// One wait after the crash, the score has replaced the stored 5; later, a stored 1000
		// outlasts a lower run.
		Do("wait 1");
		Assert.Equal(NumberScore.Resultscore, PlayerPrefs.GetInt("scorenormal", 0));
		Assert.Equal(-1, PlayerPrefs.GetInt("scoreeasy", -1));
		PlayerPrefs.SetInt("scorenormal", 1000);
		Until(() => ControllerGame.flag_game == 4);
		Do("OnClick_RESTART", "wait 280");
		Crash();
		Do("wait 1");
		Assert.Equal(1000, PlayerPrefs.GetInt("scorenormal", 0));
	}

	[Fact]
	public void PauseOnlyInPlayThenBackRetryAndTitle(){
		// At 100 waits in, still in the countdown, pause and home do nothing; once the run is
		// going, pause freezes player_gps until it is pressed again.
		Assert.DoesNotContain("Pause", Do("OnClick_PlayEASY", "wait 100", "OnClick_PAUSE", "home"));
		Do("wait 170");
		NoEnemies();
		Assert.Contains("Pause", Do("OnClick_PAUSE"));
		float at = ControllerPlayer.player_gps;
		Do("wait 30");
		Assert.Equal(at, ControllerPlayer.player_gps);
		Assert.DoesNotContain("Pause", Do("OnClick_PAUSE"));
		Assert.Contains("Pause", Do("home"));
		Assert.DoesNotContain("Pause", Do("OnClick_PauseCtrl_Back"));
		Do("home", "OnClick_PauseCtrl_Retry", "wait 30");
		Assert.Equal(2, Regex.Matches(log.ToString(), "scene: Game").Count);
		Assert.Contains("Startui", Do("wait 240", "home", "OnClick_PauseCtrl_Title", "wait 30"));
	}

	[Fact]
	public void BackKeyInGamePausesWithExitDialog(){
		Play("EASY");
		NoEnemies();
		// Escape during play pauses too: the distance stands still until Return.
		Assert.Contains("Escape", Do("key Escape"));
		float at = ControllerPlayer.player_gps;
		Do("wait 10");
		Assert.Equal(at, ControllerPlayer.player_gps);
		Assert.DoesNotContain("Escape", Do("OnClick_EscapeReturn", "wait 10"));
		Assert.True(ControllerPlayer.player_gps > at);
		Do("key Escape", "OnClick_EscapeEnd");
		Assert.True(Engine.quit);
	}

	static string FreePort(){
		// Port 0 makes the system pick a free port; it is released at once for the ranking server,
		// or left with nothing listening.
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return "http://127.0.0.1:" + port;
	}

	[Fact]
	public void RankingRegistersOnceAndShowsEachLevel(){
		string server = FreePort();
		RankingServer.Start(new Uri(server).Port);
		Environment.SetEnvironmentVariable("WWW_SERVER", server);
		PlayerPrefs.SetInt("scoreeasy", 300);
		Assert.Contains("RankingLevel", Do("OnClick_Ranking", "wait 3"));
		// The first visit registers a playerid; a later visit with a lower score must keep the
		// same id.
		string first = PlayerPrefs.GetString("playerid", null);
		string screen = Do("OnClick_RankigEASY");
		// With one player at 300, the easy board ranks that player first and shows 0 for the empty
		// second place.
		Assert.Contains("MyRank \"1位 300\"", screen);
		Assert.Contains("Rank1 \"300\"", screen);
		Assert.Contains("Rank2 \"0\"", screen);
		// Next and Prev step through three level boards, with Prev from level 1 wrapping to level
		// 3.
		Assert.Contains("[level2]", Do("OnClick_RankigNext"));
		Assert.Contains("[level1]", Do("OnClick_RankigPrev"));
		Assert.Contains("[level3]", Do("OnClick_RankigPrev"));
		Assert.Contains("RankingLevel", Do("OnClick_RankigReturn"));
		Assert.Contains("Startui", Do("OnClick_RankingClose"));
		PlayerPrefs.SetInt("scoreeasy", 200);
		Do("OnClick_Ranking", "wait 3");
		Assert.Equal(first, PlayerPrefs.GetString("playerid", null));
		//別のプレイヤーは最初のプレイヤーと比べて順位が付く
		PlayerPrefs.DeleteAll();
		// Clearing PlayerPrefs drops the playerid, so the next visit registers a new one.
		PlayerPrefs.SetInt("scoreeasy", 100);
		Do("OnClick_RankigReturn", "OnClick_RankingClose", "OnClick_Ranking", "wait 3");
		Assert.NotEqual(first, PlayerPrefs.GetString("playerid", null));
		screen = Do("OnClick_RankigEASY");
		Assert.Contains("MyRank \"2位 100\"", screen);
		Assert.Contains("Rank2 \"100\"", screen);
	}

	[Fact]
	public void RankingWithoutNetworkOrServerShowsItsDialog(){
		// With no server address the button shows NotConnect; with an address where nothing
		// listens, it shows NetErrorConnect.
		Assert.Contains("NotConnect", Do("OnClick_Ranking"));
		Assert.DoesNotContain("NotConnect", Do("OnClick_Dialog_NoNetWork"));
		Environment.SetEnvironmentVariable("WWW_SERVER", FreePort());
		Assert.Contains("NetErrorConnect", Do("OnClick_Ranking"));
		Assert.DoesNotContain("NetErrorConnect", Do("OnClick_Dialog_NetWork_Error"));
	}
}
