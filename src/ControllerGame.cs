/*
 * Runs one play session as a state machine on the static flag_game. 0 counts down after the
 * fade-in, 1 runs gameplay, and 2 fades in the game-over panel and then the result panel. The
 * result tween's callback sets 4 so the restart and title buttons respond, and 5 or 6 are set as
 * the fade-out object is switched on. Start primes the stage pool, spawns enemies and items and
 * sizes black bars, and Update dispatches on the flag each frame. ControllerPlayer shares many
 * public statics: it advances player_gps and adds to item_stock, and this class turns those into
 * score, 10-unit runs, laps and items flown into slots.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ControllerGame : MonoBehaviour {
	/// <summary>
	/// These are read from Screen once, when the class is first initialized, and compared with the
	/// 1080x1920 reference; a 1080x1920 screen gives SP_SCALER 1920/1080 ≈ 1.778, equal to
	/// UI_SCALER, so Black_Bar adds no bars.
	/// </summary>
	private static readonly float SP_HEIGHT = Screen.height;
	private static readonly float SP_WIDTH = Screen.width;
	private static readonly float SP_SCALER = SP_HEIGHT / SP_WIDTH;
	private static readonly float UI_HEIGHT = 1920f;
	private static readonly float UI_WIDTH = 1080f;
	private static readonly float UI_SCALER = UI_HEIGHT / UI_WIDTH;

	public GameObject 			b_groundobj;		//背景のグランド
	public GameObject           gameoverobj;
	public GameObject           resultobj;
	public GameObject           fadeoutobj;         //フェードアウト
	public GameObject           faderesultobj;       //クリアパネル
	public GameObject 			player;				//プレイヤー
	public GameObject 			soundbgmobj;		//BGMオブジェクト
	public GameObject 			soundseobj;			//SEオブジェクト
	public GameObject           ctrlobj;
	public GameObject 			itemview;			//アイテムビュー
	public GameObject 			admobobj;			//広告
	private GameObject          backobj;
	private RectTransform       rt;                 //レクトトランスフォーム

	public GameObject			mainui;				//メインのUI
	public GameObject			countui;			//カウントダウンのUI
	public GameObject			startui;			//スタートのUI
	public GameObject			scoreui;			//スコアのUI
	public GameObject			lapui;				//ラップのUI
	public GameObject			itemui;				//アイテムのUI
	public GameObject			resultui;			//リザルトのUI
	public GameObject 			backpanel;			//背景パネル
	public GameObject 			pauseui;			//ポーズのUI
	public GameObject           dialog;             //ダイアログ

	//ステージの背景
	public Sprite[]				backimage;
	public GameObject[]			stageeasy;
	public GameObject[]			stagenormal;
	public GameObject[]			stagehard;

	//スクリプト宣言
	private ControllerPlayer 		player_class;
	private CreateEnemy 			enemy_class;
	private CreateItem 				item_class;
	private NumberCountDown 	numcount_class;
	private NumberResult 		numresult_class;
	private NumberItem 			numitem_class;
	private NumberScore 		numscore_class;
	private NumberLap 			numlap_class;
	private SoundBgm 			soundbgm_class;
	private SoundSe 			soundse_class;
	private Image 			result_alfa;
	private Image 			gameover_alfa;
	private AdMob 				admob_class;

	//データ保存用の変数
	public static int			flag_game;			//ゲームのフラグ
	/// <summary>
	/// Read by ControllerPlayer.Move and CtrlSwitch; set by the pause button, app suspension and
	/// the Back key.
	/// </summary>
	public static bool			GamePause;          //ゲームポーズのフラグ
	/// <summary>
	/// Set by ControllerPlayer on each pickup, cleared when the item view starts flying, and set
	/// again by AnimationEnd while items remain in stock.
	/// </summary>
	public static bool 			flag_item;			//アイテムのフラグ
	/// <summary>
	/// While true, the pause-menu buttons do nothing and further Back presses return early; only
	/// OnClick_EscapeReturn clears it.
	/// </summary>
	private bool                dialog_escape;      //ダイアログ中のフラグ
	public static int			stagecount;			//ステージを何個ロードしたか確認する
	/// <summary>
	/// Counts 10-unit runs of distance; every 40th run ends a lap in GameLoop.
	/// </summary>
	public static int 			runcount;			//走った回数を計測する
	public static int			item_num;			//アイテムの個数を計測する
	/// <summary>
	/// item_slot counts items already moved into the slot display; GameLoop needs three or more to
	/// pass a lap, while item_stock counts items picked up but not yet moved.
	/// </summary>
	public static int 			item_slot;			//アイテムスロットの個数を計測する
	public static int			item_stock;			//アイテムストックの個数を計測する
	/// <summary>
	/// time_item_set grows by deltaTime on every gameplay frame and time_item_get is a snapshot of
	/// it, so their difference is the time since the current item animation began.
	/// </summary>
	public static float			time_item_set;		//アイテムの設置を受け取った時間を計測する
	public static float			time_item_get;		//アイテムの取得瞬間を計測する
	private float				timeCount;			//カウントダウンの時間を計測する
	private int					timeCountold;		//カウントダウンの前回の時間を記録する
	private float				time_result;		//リザルトを出すまでの時間を計測する
	private int					lap;				//周回数を記録する
	/// <summary>
	/// energy holds the speed and timer the real time at the moment a lap ends without enough
	/// items; ItemHunger slows the player down from them, and first counts play time for the speed
	/// ramp.
	/// </summary>
	private float				energy;				//エネルギー計測
	private float				timer;				//タイマー
	private float 				first;				//タイマー
	private float 				second;				//タイマー
	private float               alfa_result;        //リザルト用のパネルのα調整
	private float               alfa_gameover;      //ゲームオーバーのα調整
	private int 				score;				//スコアの保存		
	private int 				score_old;			//1個前のスコアの保存

	//Uiのサイズを指定。上の変数は画面をもとにした値を格納。
	public static float BB_SIZE;		//ブラックバーのサイズ(ブラックバーを下と上に置く)
	/// <summary>
	/// Written by Black_Bar for other scripts; BB_SIZE ends at 0 when the bars are placed left and
	/// right.
	/// </summary>
	public static float UI_SCALE;		//UIのスケールの調整
	public static Vector2 UISIZE;		//UIのサイズ

	/// <summary>
	/// Hands the three difficulty arrays to StagePool and clears it here in Awake, so the pool is
	/// ready before Start calls StagePool.Create.
	/// </summary>
	private void Awake(){
		//ListにProjectのStageの数だけ入れておく
		StagePool <Stage>.SetObjecteasy (stageeasy);
		StagePool <Stage>.SetObjectnormal (stagenormal);
		StagePool <Stage>.SetObjecthard (stagehard);
		//StagePool <Stage>の中身をClearにする
		StagePool <Stage>.PoolClear ();
	}

	/// <summary>
	/// Resets the shared statics, looks up components, sets the level's look and BGM, creates 51
	/// stage blocks (the loop bound is inclusive), spawns enemies and the first items, shows lap 1
	/// and builds the black bars. The statics must be reset here because static fields keep their
	/// values across scene reloads.
	/// </summary>
	void Start () {
		//ゴミを削除する。
		System.GC.Collect ();

		//FPSを60にする
		QualitySettings.vSyncCount = 0;
		// vSyncCount must be 0 for targetFrameRate to take effect.
		Application.targetFrameRate = 60;

		//データ保存用の変数の初期化
		GamePause     = false;
		timeCount 	  = 3.9f;			//カウントダウン用の時間
		timeCountold  = 3;
		stagecount    = 0;
		runcount      = 0;
		flag_game     = 0;
		item_slot     = 0;
		item_num      = 0;
		item_stock    = 0;
		lap 	      = 1;				//1周からスタートする
		alfa_result   = 0;

		//スクリプトを取得
		player_class     = player.GetComponent<ControllerPlayer>();
		enemy_class      = GetComponent<CreateEnemy>();
		item_class       = GetComponent<CreateItem>();
		numcount_class 	 = mainui.GetComponent<NumberCountDown>();
		numresult_class  = resultui.GetComponent<NumberResult>();
		numscore_class   = scoreui.GetComponent<NumberScore>();
		numitem_class    = itemui.GetComponent<NumberItem>();
		numlap_class     = lapui.GetComponent<NumberLap>();
		soundbgm_class 	 = soundbgmobj.GetComponent<SoundBgm>();
		soundse_class 	 = soundseobj.GetComponent<SoundSe>();
		result_alfa      = faderesultobj.GetComponent<Image>(); 
		gameover_alfa    = gameoverobj.GetComponent<Image>(); 
		admob_class      = admobobj.GetComponent<AdMob>();



		//難易度に応じて背景の画像とBGMを変更する
		if (CreateEnemy.gamelevel == 1){
			// Only levels 1 to 3 change the background color, fog and BGM; any other value leaves
			// them as set in the scene.
			b_groundobj.GetComponent<SpriteRenderer>().color = Color.black;
			RenderSettings.fogColor = Color.black;
			soundbgm_class.BgmEasy();
		}else if(CreateEnemy.gamelevel == 2){
			b_groundobj.GetComponent<SpriteRenderer>().color = Color.black;
			RenderSettings.fogColor = Color.black;
			soundbgm_class.BgmNormal();
		}else if(CreateEnemy.gamelevel == 3){
			b_groundobj.GetComponent<SpriteRenderer>().color = Color.white;
			RenderSettings.fogColor = Color.white;
			soundbgm_class.BgmHard(); 
		}

		//ステージを50ブロック分生成する（無限ループにならないように回数を決めておく）
		for (int i = 0; i <= 50; i++){
			//プールの切れ端からStage情報を取得
			StagePool<Stage>.Create();
			//ステージの数をカウントして、変数に代入
			stagecount++;
		}

		//敵の生成（レベルに応じた敵を生成する）
		enemy_class.Enemy_Create();

		//アイテム（練り物）を生成する機能（すぐ使うように）
		item_class.ItemControll(0,true);

		//ラップ数をUIに反映させる
		numlap_class.View(lap);

		//黒帯の調整
		Black_Bar();

		//取得できていないメモリを開放させる
		System.GC.Collect ();
	}

	/// <summary>
	/// States 4, 5 and 6 match no case, so in them only the Back-key check runs.
	/// </summary>
	public void Update () {
		switch(flag_game){
		//3カウント直前
		case 0:
			//3カウントダウンをする
			CountDown ();
			break;
			//カウント後
		case 1:
			GamePlay ();
			break;
			//ゲームオーバー
		case 2:
			GameOver ();
			break;
		}

		//Androidバックキー処理
		ApplicationEnd();
	}

	//ゲームポーズ（ホームボタン押下時の画面）
	void OnApplicationPause( bool stop ){
		// Acts only during play and only when the app is suspended. Resuming leaves GamePause on,
		// so the pause panel stays until a button clears it, and the stored height lets
		// ControllerPlayer.Move hold the player still meanwhile.
		if(flag_game == 1){
			if( stop ){
				ControllerPlayer.playerheight = player_class.transform.position.y;
				GamePause = true;
				pauseui.SetActive(true);
			}
		}
	}

	//ゲームスタート時にカウントダウンをする
	private void CountDown(){
			// Nothing counts down until FadeGameIn.alfa is exactly 0; the first such frame shows
			// countui and plays the first tick.
			if(FadeGameIn.alfa==0){
				if(!countui.activeSelf){
					soundse_class.SeCountDown();
					countui.SetActive(true);
				}

				//（Timeの制御）
				timeCount -= Time.deltaTime;
				//時間が３カウントの値より低くなったら
				if (timeCount < timeCountold) {
					//カウントダウンのビューを指定の秒数に変更する。
					numcount_class.View ((int)timeCount);
					// Traced from 3.9 and 3: about 0.9 s in, timeCount falls below 3, so 2 is
					// shown and a tick plays; below 2, 1 is shown; below 1, 0 is shown and the
					// start sound, start UI and BGM begin as the flag moves to play.
					timeCountold = (int)timeCount;

					//Timeが０秒以下になったら
					if (timeCount <= 1.00f) {
						//スタートをUIに適用させる
						soundse_class.SeStart();
						startui.SetActive(true);
						soundbgm_class.BgmPlay();
						flag_game = 1;//フラグをゲーム中に移行させる
					}
					else{
						soundse_class.SeCountDown();
					}
				}
			}
	}

	//３カウント後の実際に走っている時の状態（ゲーム中）
	private void GamePlay () {
		// Speed ramps as 20 × first, e.g. 10 at 0.5 s, reaches 20 after about a second and is
		// pinned at 20 until first passes 2.0, after which this block leaves speed alone.
		if (first < 2.0f) {
			//カウント
			first += Time.deltaTime;

			//スピードが２０以下なら２０まで上げる
			if (ControllerPlayer.speed < 20.0f) {
				ControllerPlayer.speed = 20.0f * first;
			} else {
				ControllerPlayer.speed = 20.0f;
			}
		}

		//プレイヤーが走っていなかったら、減速させる
		if (!ControllerPlayer.flag_ctrl) {
			// flag_ctrl is false once GameLoop has found too few items at the end of a lap, so
			// from then on the player slows to a stop instead of scoring.
			ItemHunger();
		} 
		//スコアを表示する。
		else {
			// Score rises by at most 1 per frame while the whole-number distance is ahead of
			// score_old, so it catches up over several frames if the distance jumps; score_old
			// restarts at 0 each lap with player_gps, while score keeps adding up.
			if ((int)ControllerPlayer.player_gps > score_old) {
				score_old++;
				score++;
				numscore_class.View (score);
			}
		}

		//ブロックの距離が９メートル以上になったら
		if ((int)ControllerPlayer.player_gps > (int)ControllerPlayer.player_gpsold +9){
			//走行回数をカウントする
			runcount++;

			//周回ごとの情報を変更する
			GameLoop();

			//UIStartが2カウント目の時に非表示にする
			if (runcount == 2) {
				// A run is counted each time the whole distance reaches 10 past player_gpsold:
				// from 0, a distance of 10 gives 10 > 9, runcount 1 and player_gpsold 10.
				// player_gpsold is recomputed after GameLoop, so on a passed lap, where GameLoop
				// set player_gps to 0, it also becomes 0.
				startui.SetActive(false);
			}

			//現在いる位置を代入
			ControllerPlayer.player_gpsold = (int)ControllerPlayer.player_gps / 10 * 10;	
		}

		//プレイヤーの動きに関するスクリプトを有効化する
		player_class.PlayerControll ();

		//アイテムを取得した時のアニメーション
		ItemAnimation ();

	}

	//アイテムを取得して画面上部に飛んで行くアニメーション
	private void ItemAnimation(){
		//アイテムを取得した瞬間で時間を計る計算式
		time_item_set += Time.deltaTime;

		//フラグが立っていて、アイテムストックが1個だけだったら
		if (flag_item &&  item_stock == 1 ) {
			//アイテム取得時の画像の表示位置を決める
			itemview.transform.position = new Vector2(SP_WIDTH / 2 + (ControllerPlayer.player_pos * 240 + player.transform.position.x * 20) * (SP_HEIGHT / UI_HEIGHT), SP_HEIGHT / 2 + (player.transform.position.y * 300 - 220) * (SP_HEIGHT / UI_HEIGHT));

			//画像を表示する
			if (!itemview.activeSelf) {
				itemview.SetActive (true);
			}

			//アイテムを取得してから0.25秒したら
			if ((time_item_get + 0.25f) < time_item_set) {
				//エネルギーの瞬間のフラグにする
				flag_item = false;

				//アイテムスロットが３個以下だったら
				if (item_slot <= 2 ) {
					//角度が違う時
					if (UI_SCALER > SP_SCALER) {
						//140＝（420 - 200 * item_slot）/ 3   2は300の為に切り捨て
						iTween.MoveTo (itemview, iTween.Hash ("x", SP_WIDTH / 2 + (420 - 200 * item_slot) * (SP_HEIGHT / UI_HEIGHT), "y", (SP_HEIGHT / 2) + 675 * (SP_HEIGHT / UI_HEIGHT), "time", 1.0f));
					}else{
						// Both branches send the view 420 − 200 × item_slot UI units right of
						// center (420, 220 or 20 for slots 0, 1 and 2) and 675 up. Units are
						// converted to pixels by height when the screen is relatively wider than
						// 9:16, and by width otherwise, matching Black_Bar.
						iTween.MoveTo (itemview, iTween.Hash ("x", SP_WIDTH / 2 + (420 - 200 * item_slot) * (SP_WIDTH / UI_WIDTH), "y", (SP_HEIGHT / 2) + 675 * (SP_WIDTH / UI_WIDTH), "time", 1.0f));
					}

					// When the scale tween finishes, iTween calls AnimationEnd by name on this
					// object to move the item from stock to slot.
					iTween.ScaleTo (itemview, iTween.Hash ("x", 3.0f, "y", 3.0f, "oncompletetarget", this.gameObject, "oncomplete", "AnimationEnd"));
				} else {
					// With three or more slots already filled, the view is hidden rather than
					// flown.
					itemview.SetActive (false);
				}
			}
		} 

		//アイテムストックが2個以上だったら
		else if(item_stock >= 2) {
			//アイテムを移動させる
			AnimationEnd ();
		}
	}

	//アイテムストックが2個以上だったら
	private void AnimationEnd(){
		//アイテムを移動するスピードとスケールを止める
		iTween.Stop(itemview,"move");
		// Stopping both tweens lets a direct call from ItemAnimation, made while two or more items
		// are stocked, cut a running flight short; then one item moves from stock to slot and the
		// view is reset near the player and hidden.
		iTween.Stop(itemview,"scale");

		//アイテムストックを1個消去する
		item_stock --;

		//アイテムスロットを1加える
		item_slot ++;
		//要素を変更する
		if(item_slot <= 3){
			// The display only shows slots 1 to 3; higher counts still count toward passing a lap.
			numitem_class.ItemView(item_slot);
		}

		//初期値に戻す
		itemview.transform.localScale = new Vector3(1.5f,1.5f,1.5f);
		itemview.transform.position =  new Vector2(SP_WIDTH /2 +ControllerPlayer.player_pos * ((230 * (SP_HEIGHT / UI_HEIGHT)) + player.transform.position.y * 20), (player.transform.position.y * 250) + SP_HEIGHT /2 - 300 * (SP_HEIGHT / UI_HEIGHT));
		itemview.SetActive (false);

		//もし、アイテムストックの個数が0じゃなかったら
		if (item_stock != 0) {
			//アニメーションを始める
			time_item_get = time_item_set;
			// With stock left, the next item restarts its 0.25 s wait from this moment.
			flag_item = true;	
		}
	}

	//画面がポーズ画面に入った時の処理
	private void GameOver(){
		//１周して止まるまでの時間の取得
		time_result += Time.deltaTime;

		//止まった時から２秒以内の時の処理
		if (time_result < 2.0f) {
			// Scoresave runs only on the frame that first shows the game-over panel.
			if (!gameoverobj.activeSelf) {
				gameoverobj.SetActive (true);
				Scoresave ();
			}

			//パネルのアルファ値をカウントして止まるまで待機する
			if (alfa_gameover > 1) {
				alfa_gameover = 1;
			} else {
				//２秒後にパネルが出るロジック
				alfa_gameover = time_result * 2;
			}

			// The panel alpha is 2 × time_result, e.g. 0.6 at 0.3 s, and is held at 1 once it has
			// passed 1, so the panel is fully shown after about half a second.
			gameover_alfa.color = new Color (255, 255, 255, alfa_gameover);
		}

			//止まって２秒以上経過後の処理
		else {
		
			//点数の結果を反映させる
			if (!resultobj.activeSelf) {
				//SEを鳴らす
				soundse_class.SeResult ();

				//バナー広告の開始
				admob_class.StartBanner ();

				//リザルトを有効化する
				resultobj.SetActive (true);
				// This block runs once, on the first frame past 2 s: it plays the result sound,
				// starts the banner and drops the result panel in; AnimationResult, called by name
				// when the tween ends, sets state 4.
				faderesultobj.SetActive (true);

				//ポイントを代入する
				numresult_class.View (NumberScore.Resultscore);

				//reusltuiを可視化する
				iTween.MoveTo (resultobj, iTween.Hash ("y", 960 * (SP_HEIGHT / UI_HEIGHT), "time", 1.5f, "oncompletetarget", this.gameObject, "oncomplete", "AnimationResult", "easetype", "easeOutBounce"));
			}

			//パネルのアルファ値をカウントして止まるまで待機する
			if (alfa_result < 0.625f) {
				alfa_result = 0.625f*(time_result - 2.0f);
			} else {
				alfa_result = 0.625f;
			}

			// The result backdrop alpha is 0.625 × (time_result − 2), reaching its 0.625 cap at 3
			// s.
			result_alfa.color = new Color(0, 0, 0, alfa_result);
		}
	}

	//結果画面を応答性にするか判定
	private void AnimationResult(){
		//画面をリザルト画面に移行する
		flag_game = 4;
	}

	//ハイスコア保存
	public void Scoresave(){
		//データをレベル毎に保存するので初期化
		string hi_score = string.Empty;
		// Each difficulty level has its own PlayerPrefs key. Any other level leaves the key as an
		// empty string.
		//難易度によってデータの保存先を変更する
		switch (CreateEnemy.gamelevel) {
		case 1:
			hi_score = "scoreeasy";
			break;
		case 2:
			hi_score = "scorenormal";
			break;
		case 3:
			hi_score = "scorehard";
			break;
		}

		//前回のスコアを呼び出して、もし最大値を超えていたら格納する
		int data = PlayerPrefs.GetInt(hi_score, 0);
		// Writes only when this run beats the stored best; a key never written reads as 0, so the
		// first positive score is always saved.
		if (data < NumberScore.Resultscore) {
			PlayerPrefs.SetInt(hi_score, NumberScore.Resultscore);
		}
	}

	//ステージを走っている途中で起こる処理
	public void GameLoop(){
		//一週が完了しているかどうか
		if(runcount % 40 == 0 && runcount != 0){
			//アイテムの取得状況によって判定
			if (item_slot >= 3) {
				// Reached on every 40th run, about 400 units of distance, and only with three or
				// more slots filled; otherwise the else branch below ends control.
				soundse_class.SeGameLap();

				//ラップを加算
				lap ++;
				//ラップを表示
				numlap_class.View(lap);
				//アイテム情報のリセット
				item_class.ItemControll(0,false);
				item_num    = 0;
				item_stock  = 0;
				item_slot   = 0;
				//アイテムビュー更新
				numitem_class.ItemReset();
				// Clearing player_gps together with AVESUM_GPS and COUNT restarts both the lap
				// distance and the jump average used by ControllerPlayer's gravity tuning;
				// flag_gravity false holds tuning until the next jump.
				ControllerPlayer.AVESUM_GPS     = 0;
				ControllerPlayer.COUNT          = 0;
				ControllerPlayer.flag_gravity   = false;
				ControllerPlayer.player_gps     = 0;
				score_old = 0;

				//加速処理
				if(ControllerPlayer.speed < 29.0f) {
					//スピードアップする
					ControllerPlayer.speed += ControllerPlayer.speedup;

					//ジャンプ力を上げるための計算処理
					ControllerPlayer.gravity    += ControllerPlayer.gravityup;
					// With speedup at its initial 0.75, speed goes 20, 20.75 and so on, reaching
					// exactly 29 after 12 laps and growing no further; jump and gravity grow only
					// on those same laps.
					ControllerPlayer.jump       += ControllerPlayer.jumpup;
				}

				//周回完了してラップのアニメーション
				player_class.LapAnimation();
			} 

			//アイテムが足りなかったら
			else {
				//ステージを完走したが、担当のアイテムを取得していなかったらゲームを終了させる
				ControllerPlayer.flag_ctrl = false;
				// energy and timer feed ItemHunger, which GamePlay calls every frame from now on
				// because flag_ctrl is false.
				energy = ControllerPlayer.speed;
				timer = Time.realtimeSinceStartup;
			}

		}
		//周回情報のアニメーションを停止する。
		else if(runcount % 40 == 2) {
			//ステージ完走してラップのアニメーション
			player_class.LapAnimationEnd ();
		}

	}

	//ステージをクリアしてない時のファーストフード状態
	public void ItemHunger(){
		//スピードが０以下なら
		if(ControllerPlayer.speed <= 0){
			//SEとBGMを効果をオフにする
			StartCoroutine(soundbgm_class.BgmFeadOut (30));
			// Once speed reaches 0, the BGM fades, the state moves to 2 so Update runs GameOver,
			// and the player plays its death animation.
			soundse_class.SeGameOver();
			ControllerPlayer.speed = 0;

			//ゲームをポーズ状態に移行する
			flag_game = 2;
			//ゲームオーバーのアニメーションを流す
			player_class.GameOverAnimation();
		}else{
			//実際に時間を計測して、チェックして、1秒だったらリアルタイムで印刷する
			second = Time.realtimeSinceStartup - timer;
			// Speed falls linearly over one real second: with energy 20, 0.5 s gives 10 and 1 s
			// gives 0. Real time is used, so the slowdown does not depend on deltaTime.
			if(second > 1) {
				second = 1;
			}

			//最後に取得したスピードから時間によって減速して行く
			ControllerPlayer.speed = energy - energy * second;
		}
	}

	//アンドロイドバックキー処理
	void ApplicationEnd(){
		// Only on Android: the first Escape pauses and opens the quit dialog, and later presses do
		// nothing while dialog_escape is set.
		if(Application.platform == RuntimePlatform.Android){
			if (Input.GetKeyDown (KeyCode.Escape)) {
				if (dialog_escape) {
					return;
				} else {
					//プレイヤーが踏んでいる足場を取得して、それを代入して、カメラが追跡し続ける
					ControllerPlayer.playerheight = player_class.transform.position.y;
					GamePause = true;
					dialog_escape = true;
					dialog.SetActive (true);
				}
			}
		}
	}

	//バナーからリザルトボタンが押下された時の処理
	public void OnClick_PAUSE(){
		// Ignored outside play or after control is lost at a failed lap, so the pause toggle
		// cannot interrupt countdown, slowdown or game over.
		if(flag_game != 1 || !ControllerPlayer.flag_ctrl){
			return;
		}

		if(!dialog_escape){
			//ONにしたらポーズ中のフラグをONにする
			if(!GamePause){
				//距離をリセット
				ControllerPlayer.playerheight = player_class.transform.position.y;

				//押下のSEを鳴らす
				soundse_class.SeSystemTap();

				//ゲームポーズに移行
				GamePause = true;
				pauseui.SetActive(true);
			}
			else{				//OFFにしたらポーズ中のフラグをOFFにする
				//押下のSEを鳴らす
				soundse_class.SeSystemTap();

				//ゲームポーズの解除
				GamePause = false;
				pauseui.SetActive(false);
			}
		}
	}

	//ポーズ処理後の（BACK）をクリックしてゲームに戻る
	public void OnClick_PauseCtrl_Back(){
		if (!dialog_escape) {
			//押下のSEを鳴らす
			soundse_class.SeSystemTap();

			//ゲームポーズの解除
			GamePause = false;
			pauseui.SetActive(false);
		}
	}

	//ポーズ処理後のリトライボタン
	public void OnClick_PauseCtrl_Retry(){
		if (!dialog_escape) {
			//押下のSEを鳴らす
			soundse_class.SeSystemTap();

			//フェードアウトしてスクリプトを移行させる
			flag_game = 6;
			// Retry sets 6 and title sets 5; each only sets the flag and shows the fade-out
			// object.
			fadeoutobj.SetActive(true);
		}
	}

	//ポーズ処理後のリトライボタンをフェードアウトさせてくれないのでその支援
	public void OnClick_PauseCtrl_Title(){
		if (!dialog_escape) {
			//押下のSEを鳴らす
			soundse_class.SeSystemTap();

			//フェードアウトしてスクリプトを移行させる
			flag_game = 5;
			fadeoutobj.SetActive(true);
		}
	}

	//ハイスコア画面（画面の制御）
	public void OnClick_RESTART(){
		//ハイスコア処理終了後にリスタートをしてくれないので適当に間に無理やり置いてるもの
		if(flag_game == 4){
			//押下のSEを鳴らす
			soundse_class.SeSystemTap();

			//フェードアウトしてスクリプトを移行させる
			flag_game = 6;
			// Accepted only in state 4, which AnimationResult sets once the result panel tween has
			// finished.
			fadeoutobj.SetActive(true);

			//バナーの終了
			admob_class.StopBanner();
		}
	}

	//ハイスコア表示後のトップに戻る
	public void OnClick_TITLE(){
		//ハイスコア処理終了後にリスタートをしてくれないので適当に間に無理やり置いてるもの
		if(flag_game == 4){
			//押下のSEを鳴らす
			soundse_class.SeSystemTap();

			//フェードアウトしてスクリプトを移行させる
			flag_game = 5;
			fadeoutobj.SetActive(true);

			//バナーの終了
			admob_class.StopBanner();
		}
	}

	//アンドロイドバックキーダイアログ「終了する」
	public void OnClick_EscapeEnd(){
		Application.Quit ();
	}

	//Android、バックキーダイアログをキャンセルする
	public void OnClick_EscapeReturn(){
		dialog_escape = false;
		// A pause made through the pause panel survives closing the dialog; only a pause made by
		// the Back key is lifted here.
		if (!pauseui.activeSelf) {
			GamePause = false;
		}
		dialog.SetActive(false);
	}

	//画像の解像度に応じて黒帯を計算する
	private void Black_Bar() {
		//画面サイズを取得
		UISIZE = mainui.GetComponent<RectTransform>().sizeDelta;

		//実際の画像サイズと画面サイズが合っていない
		if (UI_SCALER != SP_SCALER) {
			//解像度16:9のままで、横ブラックバー
			if (UI_SCALER > SP_SCALER) {
				//横の黒い部分のサイズを代入（変更前のサイズから変更後のサイズを引いて、その合計の半分を求める）
				//例：（1080−1008）/２＝３６
				BB_SIZE = Math.Abs(UISIZE.x - UI_WIDTH) / 2;

				//現在の縦サイズで割って、半分
				//例：1080 / 2 + 3 = 543
				float bar_pos = UI_WIDTH / 2 + BB_SIZE / 2;

				//１オブジェクト目の黒帯の生成と、キャンバスに適応させる
				backobj = Instantiate(backpanel, new Vector2(bar_pos + 5 ,0), Quaternion.identity);
				// In this branch the screen is relatively wider than 9:16, so bars go left and
				// right: with UISIZE.x 1440, BB_SIZE is 180 and bar_pos 630, and the two panels
				// are placed at x ±635 with size 190 x 1930.
				rt = backobj.GetComponent(typeof(RectTransform)) as RectTransform;
				rt.transform.SetParent(mainui.transform, false);
				//黒いパネルの大きさを例：１秒を４５と比べて生成する
				//アスペクト比が違うので横方向に増やした
				rt.sizeDelta = new Vector2(BB_SIZE + 10 , UI_HEIGHT + 10);

				//２オブジェクト目の黒帯の生成と、キャンバスに適応させる
				backobj = Instantiate(backpanel, new Vector2(-bar_pos - 5, 0), Quaternion.identity);
				rt = backobj.GetComponent(typeof(RectTransform)) as RectTransform;
				//キャンバスの子要素にしいて、いろいろ適応させる（)
				rt.transform.SetParent(mainui.transform, false);
				//黒いパネルの大きさを例：１秒を４５と比べて生成する
				//アスペクト比が違うので横方向に増やした
				rt.sizeDelta = new Vector2(BB_SIZE + 10 , UI_HEIGHT + 10);

				//画面全体に背景画像を書くように大きさを調整する
				UI_SCALE = SP_WIDTH/UI_WIDTH;
				// In both bar branches UI_SCALE is the screen width over 1080, but only this
				// branch clears BB_SIZE, so other scripts see 0 whenever the bars are at the
				// sides.
				BB_SIZE = 0 ;
			}
			//横方向４：３、縦ブラックバー
			else {
				//縦の黒い部分のサイズを代入（変更前のサイズから変更後のサイズを引いて、その合計の半分を求める）
				//例：（1920−1809）/２＝５５.５
				//１オブジェクト目の黒帯の生成と、キャンバスに適応させる
				BB_SIZE = System.Math.Abs(UISIZE.y - UI_HEIGHT) / 2;

				//現在の縦のサイズで割って、半分にする
				//例：5.5 / 2 + 960 = 1025
				float bar_pos = UI_HEIGHT / 2 + BB_SIZE / 2;   

				//１オブジェクト目の黒帯の生成と、キャンバスに適応させる
				backobj = Instantiate(backpanel, new Vector2(0, bar_pos + 5), Quaternion.identity);
				// Here the screen is relatively taller: with UISIZE.y 2160, BB_SIZE is 120 and
				// bar_pos 1020, the panels sit at y ±1025 sized 1090 x 130, and BB_SIZE keeps 120.
				rt = backobj.GetComponent(typeof(RectTransform)) as RectTransform;
				rt.transform.SetParent(mainui.transform, false);
				//黒いパネルの大きさを例：１秒を４５と比べて生成する
				//アスペクト比が違うので延長した
				rt.sizeDelta = new Vector2(UI_WIDTH + 10, BB_SIZE + 10);

				//２オブジェクト目の黒帯の生成と、キャンバスに適応させる
				backobj = Instantiate(backpanel, new Vector2(0, -bar_pos - 5), Quaternion.identity);
				rt = backobj.GetComponent(typeof(RectTransform)) as RectTransform;
				//キャンバスの子要素にしいて、いろいろ適応させる（)
				rt.transform.SetParent(mainui.transform, false);
				//黒いパネルの大きさを例：１秒を４５と比べて生成する
				//アスペクト比が違うので延長した
				rt.sizeDelta = new Vector2(UI_WIDTH + 10, BB_SIZE + 10);

				//画面全体に背景画像を書くように大きさを調整する
				UI_SCALE = SP_WIDTH/UI_WIDTH;
			}
		}

		//解像度が16:9の時
		else {
			// Reached only when the two ratios are exactly equal as floats; then no bars are made.
			UI_SCALE = 1;
		}
	}
}
