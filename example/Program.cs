// The start: does the engine's part. It builds the scenes "Title" and "Game" as the engine loads
// them, with the objects that the components' fields name, runs frames and takes typed commands.
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program {
	static void Main(string[] args){
		// Both numbers are read only when two or more arguments are given; with a single argument
		// the 1080x1920 default is used.
		Open(args.Length > 1 ? int.Parse(args[0]) : 1080, args.Length > 1 ? int.Parse(args[1]) : 1920);
		Console.WriteLine(Show());
		string line;
		// Stops at end of input or once Application.Quit has set Engine.quit; each command's
		// screen text is printed.
		while (!Engine.quit && (line = Console.ReadLine()) != null){
			Console.WriteLine(Command(line));
		}
	}

	//画面の大きさを決めてタイトルを開く
	public static void Open(int width, int height){
		Screen.width = width;
		Screen.height = height;
		// Clears a quit left from an earlier run, which would otherwise end the loop and any wait
		// at once.
		Engine.quit = false;
		// LoadScene only records the name; Engine.Frame clears the old scene and calls the builder
		// registered here at the end of that frame.
		SceneManager.builders["Title"] = Title;
		SceneManager.builders["Game"] = Game;
		SceneManager.LoadScene("Title");
		// Two frames are needed: the first ends by building Title, and the second runs the active
		// components' Awake, Start and first Update, so the first Show sees the title as it
		// stands.
		Engine.Frame();
		Engine.Frame();
	}

	//ボタン（呼ぶメソッド名）、wait N、key Escape、home
	public static string Command(string line){
		// A blank line gives no words and only redraws the screen, running no frame.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0){
			return Show();
		}
		switch (words[0]){
		case "wait":
			for (int i = int.Parse(words[1]); i > 0 && !Engine.quit; i--){
				Engine.Frame();
			}
			break;
		case "key":
			// Frame clears Engine.key at its end, so Input.GetKeyDown sees the key in exactly one
			// frame.
			Engine.key = Enum.Parse<KeyCode>(words[1]);
			Engine.Frame();
			break;
		case "home":
			// A copy is walked because handlers may add objects while messages run; each scene
			// object gets OnApplicationPause(true) before one frame runs.
			foreach (GameObject obj in Engine.objects.ToArray()){
				obj.SendMessage("OnApplicationPause", true);
			}
			Engine.Frame();
			break;
		default:
			// A button is any object with a MonoBehaviour that has a public method of that name;
			// SendMessage then calls that method on each of the object's components that has it,
			// private ones included.
			GameObject[] targets = Engine.objects.Where(o => o.GetComponents<MonoBehaviour>().Any(c => c.GetType().GetMethod(words[0]) != null)).ToArray();
			// An unknown name returns this text instead of the screen and runs no frame.
			if (targets.Length == 0){
				return "no button " + words[0];
			}
			foreach (GameObject obj in targets){
				obj.SendMessage(words[0]);
			}
			Engine.Frame();
			break;
		}
		return Show();
	}

	//画面に出ているUIと、ゲームならランナーと前方の敵とアイテム
	public static string Show(){
		StringBuilder screen = new StringBuilder();
		// Walks root UI objects; prefabs are absent, since Engine.Prefab removed them from
		// Engine.objects.
		foreach (GameObject obj in Engine.objects.Where(o => o.transform is RectTransform && o.transform.parent == null)){
			Show(screen, obj.transform, 0);
		}
		// Only the Game scene has a ControllerPlayer; lane and distance are its static fields, and
		// height is the player's y.
		ControllerPlayer runner = Engine.objects.Select(o => o.GetComponent<ControllerPlayer>()).FirstOrDefault(c => c != null);
		if (runner != null){
			screen.AppendFormat("runner: lane {0}, height {1:0.00}, distance {2:0.0}", ControllerPlayer.player_pos, runner.transform.position.y, ControllerPlayer.player_gps);
			foreach (string tag in new[] { "Enemy", "Item" }){
				// Lists up to three active targets still ahead, nearest first: an enemy on lane 1
				// at z 45, with distance 30, prints "lane 1 at 15m".
				var ahead = Engine.objects.Where(o => o.tag == tag && o.activeSelf && o.transform.position.z > ControllerPlayer.player_gps).OrderBy(o => o.transform.position.z).Take(3);
				screen.Append(" | " + tag.ToLower() + ":").AppendJoin(",", ahead.Select(o => $" lane {o.transform.position.x} at {o.transform.position.z - ControllerPlayer.player_gps:0}m"));
			}
			screen.AppendLine();
		}
		return screen.ToString();
	}

	static void Show(StringBuilder screen, Transform ui, int depth){
		// An inactive object hides its whole subtree, as activeInHierarchy would.
		if (!ui.gameObject.activeSelf){
			return;
		}
		screen.Append(' ', depth * 2).Append(ui.gameObject.name);
		Text text = ui.GetComponent<Text>();
		Image image = ui.GetComponent<Image>();
		Vector2 size = ((RectTransform)ui).sizeDelta;
		if (text != null){
			screen.Append(" \"" + text.text + "\"");
		}
		if (image?.sprite != null){
			screen.Append(" [" + image.sprite.name + "]");
		}
		// A zero width, as Ui leaves it, prints no size; Canvas sets one.
		if (size.x != 0){
			screen.Append($" {size.x:0}x{size.y:0}");
		}
		screen.AppendLine();
		for (int i = 0; i < ui.childCount; i++){
			Show(screen, ui.GetChild(i), depth + 1);
		}
	}

	/// <summary>
	/// The canvas comes first so every panel can be parented to it; of the panels directly under
	/// the canvas, only Startui starts active.
	/// </summary>
	static void Title(){
		GameObject backui = Canvas("backui");
		ControllerTitle title = new GameObject("title", typeof(ControllerTitle)).GetComponent<ControllerTitle>();
		title.backui = backui;
		title.UI_title = Ui("Startui", backui, true);
		title.UI_about = Ui("About", backui, false);
		title.UI_howto = Ui("HowTo", backui, false);
		Ui("HowToImage", title.UI_howto, true, typeof(Image));
		title.UI_gamelevel = Ui("GameLevel", backui, false);
		// Three high-score texts, in the order EASY, NORMAL, HARD.
		title.hiscoreobj = new[] { "EASY", "NORMAL", "HARD" }.Select(n => Ui("HiScore" + n, title.UI_gamelevel, true, typeof(Text), typeof(Ranking))).ToArray();
		title.UI_rankinglevel = Ui("RankingLevel", backui, false);
		title.UI_rankingdata = Ui("RankingData", backui, false);
		title.rankingback = Ui("RankingBack", title.UI_rankingdata, true, typeof(Image));
		title.rankinglevel = Ui("RankingLevelImage", title.UI_rankingdata, true, typeof(Image));
		title.myrankui = Ui("MyRank", title.UI_rankingdata, true, typeof(Text), typeof(RankingMyData));
		// Ten rows, Rank1 to Rank10, in rank order.
		title.rankobj = Enumerable.Range(1, 10).Select(i => Ui("Rank" + i, title.UI_rankingdata, true, typeof(Text), typeof(Ranking))).ToArray();
		title.UI_escape = Ui("Escape", backui, false);
		title.OBJ_load = Ui("LOADING", backui, false);
		title.OBJ_connect = Ui("NotConnect", backui, false);
		title.OBJ_neterror = Ui("NetErrorConnect", backui, false);
		title.UI_fade = Ui("Fade", backui, false, typeof(Image), typeof(FadeTitleOut));
		title.backpanel = BlackBar();
		title.OBJ_soundbgm = Bgm();
		title.OBJ_soundse = Se();
		title.admobobj = new GameObject("AdMob", typeof(AdMob));
		title.howtoimage = Sprites("howto", 2);
		title.backimage = Sprites("back", 3);
		title.levelimage = Sprites("level", 3);
	}

	/// <summary>
	/// Same pattern for Game: a canvas, one object holding the controller and both spawners, solid
	/// stage and trigger prefabs, then the player.
	/// </summary>
	static void Game(){
		GameObject mainui = Canvas("mainui", typeof(NumberCountDown));
		GameObject obj = new GameObject("game", typeof(ControllerGame), typeof(CreateEnemy), typeof(CreateItem));
		ControllerGame game = obj.GetComponent<ControllerGame>();
		game.mainui = mainui;
		game.countui = Ui("CountDown", mainui, false, typeof(Text));
		// The countdown Text starts at 3 and is the same Text that NumberCountDown.View writes.
		game.countui.GetComponent<Text>().text = "3";
		mainui.GetComponent<NumberCountDown>().counttext = game.countui.GetComponent<Text>();
		game.startui = Ui("START", mainui, false);
		game.scoreui = Ui("Score", mainui, true, typeof(Text), typeof(NumberScore));
		game.scoreui.GetComponent<Text>().text = "0";
		game.lapui = Ui("Lap", mainui, true, typeof(Text), typeof(NumberLap));
		game.itemui = Ui("ItemSlot", mainui, true, typeof(NumberItem));
		for (int i = 1; i <= 3; i++){
			Ui("Item" + i, game.itemui, false, typeof(Image));
		}
		game.itemview = Ui("ItemView", mainui, false, typeof(Image));
		game.pauseui = Ui("Pause", mainui, false);
		game.dialog = Ui("Escape", mainui, false);
		game.gameoverobj = Ui("GameOver", mainui, false, typeof(Image));
		game.faderesultobj = Ui("ResultPanel", mainui, false, typeof(Image));
		game.resultobj = Ui("Result", mainui, false);
		game.resultui = Ui("ResultScore", game.resultobj, true, typeof(Text), typeof(NumberResult));
		Ui("FadeIn", mainui, true, typeof(Image), typeof(FadeGameIn));
		game.fadeoutobj = Ui("FadeOut", mainui, false, typeof(Image), typeof(FadeGameOut));
		game.backpanel = BlackBar();
		game.soundbgmobj = Bgm();
		game.soundseobj = Se();
		game.admobobj = new GameObject("AdMob", typeof(AdMob));
		game.b_groundobj = new GameObject("background", typeof(SpriteRenderer));
		// One block per level, so StagePool's random pick within a level has a single choice.
		game.stageeasy = new[] { Box("stage_easy", "Ground", false, typeof(Stage)) };
		game.stagenormal = new[] { Box("stage_normal", "Ground", false, typeof(Stage)) };
		game.stagehard = new[] { Box("stage_hard", "Ground", false, typeof(Stage)) };
		obj.GetComponent<CreateEnemy>().enemyobj = Box("enemy", "Enemy", true);
		obj.GetComponent<CreateItem>().itemobj = Box("item", "Item", true);
		// The player has no collider of its own; Engine.Frame finds hits by testing its
		// CharacterController against trigger boxes.
		game.player = new GameObject("player", typeof(CharacterController), typeof(Animator), typeof(ControllerPlayer));
		// With worldPositionStays false the shadow keeps a zero offset and moves with the player.
		new GameObject("shadow").transform.SetParent(game.player.transform, false);
		ControllerPlayer runner = game.player.GetComponent<ControllerPlayer>();
		runner.soundbgmobj = game.soundbgmobj;
		runner.soundseobj = game.soundseobj;
	}

	//1080x1920のキャンバスを画面の形に合わせて一方向に広げる
	static GameObject Canvas(string name, params Type[] types){
		GameObject canvas = Ui(name, null, true, types);
		// Fits 1080x1920 inside the screen and lets the other side grow in reference units:
		// 720x1280 gives scale 0.667 and a 1080x1920 canvas, while 1080x2340 gives scale 1 and a
		// 1080x2340 canvas.
		float scale = Math.Min(Screen.width / 1080f, Screen.height / 1920f);
		canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width / scale, Screen.height / scale);
		return canvas;
	}

	static GameObject Ui(string name, GameObject parent, bool active, params Type[] types){
		// RectTransform is put first so the GameObject constructor builds a UI object; activeness
		// is set after parenting.
		GameObject ui = new GameObject(name, types.Prepend(typeof(RectTransform)).ToArray());
		if (parent != null){
			ui.transform.SetParent(parent.transform, false);
		}
		ui.SetActive(active);
		return ui;
	}

	static GameObject BlackBar(){
		// Only clones of the bar join the scene, since Prefab removes this one from
		// Engine.objects.
		GameObject bar = Engine.Prefab(new GameObject("BlackBar", typeof(RectTransform), typeof(Image)));
		bar.GetComponent<Image>().color = Color.black;
		return bar;
	}

	//ステージブロック（10mの地面）か、地面に立つ1mの敵とアイテム
	static GameObject Box(string name, string tag, bool trigger, params Type[] types){
		GameObject box = Engine.Prefab(new GameObject(name, types.Append(typeof(BoxCollider)).ToArray()) { tag = tag });
		BoxCollider col = box.GetComponent<BoxCollider>();
		col.isTrigger = trigger;
		// Triggers are 0.8x1x0.8 with their base at the object's y, so they stand on the ground;
		// ground blocks are 3x1x10 with their top at y 0, running z 0 to 10 from the object and x
		// -1.5 to 1.5 across lanes -1 to 1.
		col.center = trigger ? new Vector3(0, 0.5f, 0) : new Vector3(0, -0.5f, 5);
		col.size = trigger ? new Vector3(0.8f, 1, 0.8f) : new Vector3(3, 1, 10);
		return box;
	}

	static GameObject Bgm(){
		SoundBgm bgm = new GameObject("SoundBGM", typeof(AudioSource), typeof(SoundBgm)).GetComponent<SoundBgm>();
		bgm.bgm_title = Clip("bgm_title");
		bgm.bgm_easy = Clip("bgm_easy");
		bgm.bgm_normal = Clip("bgm_normal");
		bgm.bgm_hard = Clip("bgm_hard");
		return bgm.gameObject;
	}

	static GameObject Se(){
		SoundSe se = new GameObject("SoundSE", typeof(AudioSource), typeof(SoundSe)).GetComponent<SoundSe>();
		// The order must match SoundSe's Play indexes, from countdown at 0 to jump at 8.
		se.se_clip = new[] { "countdown", "start", "result", "gamelap", "gameover", "systemtap", "itemget", "crash", "jump" }.Select(Clip).ToArray();
		return se.gameObject;
	}

	//素材は空の代わり
	static AudioClip Clip(string name) => new AudioClip { name = name };

	static Sprite[] Sprites(string name, int count) => Enumerable.Range(1, count).Select(i => new Sprite { name = name + i }).ToArray();
}
