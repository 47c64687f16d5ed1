/*
 * Moves the runner forward along z at speed, applies its own gravity through a CharacterController
 * and steps it between three lanes; ControllerGame calls PlayerControll on each play frame. Lane
 * and jump buttons go through CtrlSwitch, which acts only during play, when unpaused and while
 * control remains. Each landing after a jump adds the jump's length to a per-lap average, and
 * gravity is nudged so that average approaches JUMP. Trigger contacts add items to
 * ControllerGame's static stock and end the game on an enemy.
 */
using UnityEngine;

public class ControllerPlayer : MonoBehaviour {

	private CharacterController controller;                             //カメラにつけている移動コンポーネント
	private Vector3 moveDirection = Vector3.zero;                       //座標移動以下の式の計算データを保存する。
    /// <summary>
    /// Added to speed by ControllerGame.GameLoop at each passed lap; Start does not reset it.
    /// </summary>
    public static float speedup = 0.75f;                                //加速用データ
	public GameObject 	soundbgmobj,soundseobj;							//BGMとSEのオブジェクト
	private SoundBgm 	soundbgm_class;										//スクリプト宣言
	private SoundSe 	soundse_class;										//スクリプト宣言
	private ControllerGame game_class;									//スクリプト宣言

	//プレイヤーで使うフラグ
	public static bool flag_gravity, flag_jump, flag_ctrl;				//各アクションフラグ
	/// <summary>
	/// False while sliding between lanes; CtrlSwitch refuses new lane input until Move snaps
	/// player_x onto player_pos and sets it back.
	/// </summary>
	private bool flag_move;												//プレイヤーの座標ずれ防止フラグ

	//プレイヤーで使う数値
	public static  float speed;		// スピード
	/// <summary>
	/// Target lane; CtrlSwitch keeps it to -1, 0 or 1 by checking player_x before each step.
	/// </summary>
	public static int player_pos;	//プレイヤーの座標
	/// <summary>
	/// Distance along z, advanced in Move; ControllerGame reads it for score and runs and sets it
	/// to 0 at each passed lap.
	/// </summary>
	public static float player_gps, player_gpsold;							//プレイヤーの距離
	/// <summary>
	/// Target average jump length in distance units; JumpDecision tunes gravity toward it.
	/// </summary>
	private readonly float JUMP = 12.92f;								//ゲーム上で１ブロックあたり必要なジャンプ距離を格納する。

	//ジャンプブロックごとのデータ格納用変数
	public static float playerheight;								//カメラ高さを格納
	/// <summary>
	/// Start resets jump and gravity, but the per-lap increments jumpup and gravityup keep their
	/// values.
	/// </summary>
	public static float jump = 18.8f;    							//ジャンプ初期値
	public static float jumpup = 0.75f; 							//ジャンプ加速値
	public static float gravity = 56.5f;  						//重力数値
	public static float gravityup = 4.49f; 							//重力加速
	/// <summary>
	/// Both are cleared by ControllerGame at each passed lap, so the jump average restarts every
	/// lap.
	/// </summary>
	public static float AVESUM_GPS;									//平均を計算する最終結果用式,１ブロックを通過する際に１回のジャンプでいくら飛んでいるかを記録する
	public static float COUNT;										//ブロック跳躍回数を格納
	/// <summary>
	/// START_GPS is set at takeoff in CtrlSwitch and END_GPS on landing; their difference is one
	/// jump's length.
	/// </summary>
	private float START_GPS,END_GPS,AVERAGE_GPS,distance; 			//ジャンプ力を決めるための計算式

	//捕捉データ
	private float player_x;											//プレイヤーの横軸の座標格納
	private string action;											//左右移動時にプレイヤーの移動先のポジションを代入する

	//実際のジャンプ時間を決めるための数値
	private float START_TIME, END_TIME, JUMP_TIME, TIME;				//ジャンプ時間を決めるためのもの
	/// <summary>
	/// Landing subtracts the takeoff values of TIME and TIME_COUNT to get a jump's duration and
	/// frame count.
	/// </summary>
	private int TIME_COUNT, START_COUNT, END_COUNT, JUMP_COUNT;		//ジャンプ回数を決めるためのもの

	//ゲームデバック用
	private int debug_g,debug_b,debug_r,debug_y;					//ゲームデバック用

	//アニメーション関係のデータ
	public static Animator animator_player;							//アニメーター宣言

	//スクリプト起動時の処理
	void Start() {
		//スクリプトの取得
		soundbgm_class 		= soundbgmobj.GetComponent<SoundBgm>();
		soundse_class 		= soundseobj.GetComponent<SoundSe>();
		game_class 			= GetComponent<ControllerGame>();
		controller 			= GetComponent<CharacterController>();		//座標移動のコンポーネントを取得
		animator_player 	= GetComponent<Animator>();					//アニメーターのコンポーネント

		//初期化
		player_pos      = 0;											//プレイヤーの現在座標
		// These statics are reset on every Start because static fields keep their values when the
		// scene is reloaded; speed starts at 0 and is ramped up by ControllerGame.
		player_gps 		= 0;											//プレイヤーの現在座標
		player_gpsold 	= 0;											//経過座標
		speed			= 0;
		jump 			= 18.8f;        								//ジャンプ鍵データ
		gravity 		= 56.5f;  										//重力データ
		flag_jump		= true;											//ジャンプフラグの初期化
		flag_move		= true;											//プレイヤーの横軸フラグの初期化
		flag_ctrl		= true;											//ボタン無効のフラグ
	}	

	//プレイヤーの動きを制御する関数
	public void PlayerControll(){
		//プレイヤーがジャンプ中かどうか判断する。
		JumpDecision();	
		//プレイヤーが走る軌道を制御する
		Move ();

		//ジャンプ時間を計算する
		TIME += Time.deltaTime;
		// JumpDecision runs before Move, so a landing is found before this frame's gravity step.
		// TIME and TIME_COUNT advance only while this method is called, during play, so jump
		// timings leave out countdown and game over.
		TIME_COUNT++;
	}
	//ジャンプを計算する関数
	private void JumpDecision(){
			//もし、着地していなくて、下降中だったら
			if (!flag_jump && moveDirection.y < 0) {
				//プレイヤーが足場を踏んでいるかどうか判断する
				Ray ray = new Ray(transform.position, new Vector3(0, -1, 0));
				// Checked only while airborne and falling: a 0.15-unit downward ray must hit a
				// collider tagged Ground to count as a landing, and gravity is tuned only when
				// flag_gravity is set.
				RaycastHit hit;
				//もし０．２ｍ以内に地形オブジェクトが入ったら
				if(Physics.Raycast(ray,out hit,0.15f)){
					//足場を踏んでいると認識させる変数
					string bound = hit.collider.tag;

					//もし、地面を踏んでいるということは、
					if(bound.Equals("Ground")){
						//着地した際にフラグを取る、アニメーションを元に戻す
						flag_jump = true;
						animator_player.SetBool ("jump", false);

						//もし、カウントフラグが立っていたら
						if (flag_gravity) {
							//着地した回数をカウント
							COUNT++;

							//ジャンプによって飛んだ距離の計算
							END_GPS = player_gps;
							// AVERAGE_GPS is this jump's length only; the running total AVESUM_GPS
							// divided by COUNT gives the per-lap average.
							AVERAGE_GPS = END_GPS - START_GPS;

							//１ブロックを通過する際に合計何tジャンプしていたかを保存する。
							AVESUM_GPS += AVERAGE_GPS;
							/*
						JUMP = 飛び移る距離→重力を計算する
						0.2以上の差　-1.5 // 0.1から0.2の差 -1.2 // 0.1未満の差　0.1
						ゲームで必要なジャンプ力 ゲームで失敗するかしないか
						外れる理由は少ない
						重力を0.1とか0.3減らして様子を変える。
						 */

							//■ジャンプ時間を保存する。
							END_TIME = TIME;
							JUMP_TIME = END_TIME - START_TIME;

							//■ジャンプ回数を保存する。
							END_COUNT = TIME_COUNT;
							JUMP_COUNT = END_COUNT - START_COUNT;

							// ジャンプ平均を取る計算
							distance = (int)(AVESUM_GPS / COUNT * 100) / 100f;
							// distance is the average truncated to two decimals: a total of 25.7
							// over 2 landings gives 12.85. Against JUMP 12.92 that is not below
							// 12.82 but is below 12.87, so gravity drops by 1.2, giving longer
							// airtime on later jumps; averages from 12.90 to 12.94 leave gravity
							// unchanged.
							float gravity_adjust;
							//ギャップが1mより離れていたら
							if (distance < (JUMP - 0.10f)) {
								//飛べないので調整する・キャラクターが変な跳躍をする
								gravity_adjust = -1.5f;
							}

							//ギャップが0.8mより離れていたら
							else if (distance < (JUMP - 0.05f)) {
								//飛べないので調整する・キャラクターが変な跳躍をする
								gravity_adjust = -1.2f;
							}

							//ギャップが0.7mより離れていたら
							else if (distance < (JUMP - 0.02f)) {
								//飛べないので調整する・キャラクターが変な跳躍をする
								gravity_adjust = -0.1f;
							}	

							//ギャップが2.5mより超えていたら
							else if (distance > (JUMP + 0.20f)) {
								//飛べないので調整する・キャラクターが変な跳躍をする
								gravity_adjust = 3.0f;
							}

							//ギャップが1.5mより超えていたら
							else if (distance > (JUMP + 0.10f)) {
								//飛べないので調整する・キャラクターが変な跳躍をする
								gravity_adjust = 1.5f;
							}

							//ギャップが1.3mより超えていたら
							else if (distance > (JUMP + 0.05f)) {
								//飛べないので調整する・キャラクターが変な跳躍をする
								gravity_adjust = 1.2f;
							}

							//ギャップが1.1mより超えていたら
							else if (distance > (JUMP + 0.02f)) {
								//飛べないので調整する・キャラクターが変な跳躍をする
								gravity_adjust = 0.1f;
							}

							//ギャップがジャンプ中に2.8m以内だったら
							else {
								gravity_adjust = 0.0f;
							}


							//重力の設定
							gravity += gravity_adjust;
						}
					}
				}
			}
	}

	//プレイヤーの動きを制御する関数
	private void Move () {
		//プレイヤーを左か右に動かすアニメーション処理
		switch (action) {
		case "right":
			// A lane change slides player_x at speed / 0.95 per second, about 21 units/s at speed
			// 20, and snaps onto player_pos once it passes it, which clears action and unlocks
			// lane input.
			player_x += speed / 0.95f * Time.deltaTime;
			//プレイヤーの現在地をチェックして、ずれを補正する。
			if (player_x > player_pos) {
				player_x = player_pos;
				flag_move = true;
				action = "";
			}
			break;
		case "left":
			player_x -= speed / 0.95f * Time.deltaTime;
			//プレイヤーの現在地をチェックして、ずれを補正する。
			if (player_x < player_pos) {
				player_x = player_pos;
				flag_move = true;
				action = "";
			}
			break;
		case "jump":
			break;
		}

		//ゲームポーズ中は動かない
		if(ControllerGame.GamePause) {
			//カメラの高さをカメラの変数から持ってくる
			transform.position = new Vector3(player_x, playerheight, player_gps);
		}
		//通常は番進する
		else{
			//距離を格納しておく
			player_gps += speed * Time.deltaTime;

			//重力計算式
			moveDirection.y -= gravity * Time.deltaTime;
			// moveDirection only ever has a y component, so controller.Move only raises or drops
			// the player; x and z are then written straight into the transform from player_x and
			// player_gps, with y capped at 3.
			controller.Move(moveDirection * Time.deltaTime);

			//高さの位置をプレイヤーのデータから持ってくる
			if(transform.position.y >=3){
				transform.position = new Vector3(player_x,3,player_gps);
			}else{
				transform.position = new Vector3(player_x, transform.position.y, player_gps);
			}
		}
	}

	//プレイヤーとオブジェクトのを検出させる処理
	void OnTriggerEnter(Collider hit) {
		//アイテムを踏んだら
		if(hit.CompareTag("Item")) {

			//プレイヤーの影を見えなくする
			transform.GetChild(0).gameObject.SetActive(false);

			//SEを流す
			soundse_class.SeItemGet ();

			//アイテムの個数を増やす
			ControllerGame.item_num ++;

			//アイテムボックスを削除する
			hit.gameObject.SetActive(false);

			//アイテムストックが０個の場合もしくは、３個以上持っている場合
			if (ControllerGame.item_stock == 0 || ControllerGame.item_num >= 3) {
				//時間のデータをを保存する
				ControllerGame.time_item_get = ControllerGame.time_item_set;
			}

			//アイテムストックを増やす
			ControllerGame.item_stock ++;

			//アイテムを取得したという情報をゲームのスクリプトに持っていく
			ControllerGame.flag_item = true;

			//プレイヤーの影を見えるようにする
			transform.GetChild(0).gameObject.SetActive(true);
		}

		//敵と衝突した場合
		if(hit.CompareTag("Enemy")) {
			//ゲームプレイ中だったら
			if(ControllerGame.flag_game == 1) {
				//SEとBGMを効果をオフにする
				StartCoroutine(soundbgm_class.BgmFeadOut (30));
				// Acts only in play state: moving the state to 2 makes ControllerGame run
				// GameOver, so a second enemy contact does nothing.
				GameOverAnimation ();
				soundse_class.SeCrash();

				//ゲームをポーズ状態に移行する
				ControllerGame.flag_game = 2;

				//着地中に衝突したら
				if (flag_jump) {
					//敵の高さで少し手前にプレイヤーを移動する。
					transform.position = new Vector3(player_x,hit.transform.position.y,player_gps - 0.15f);
				} 
				//ジャンプ中に衝突したら
				else {
					//Collider解除して食い込みを解除する
					hit.isTrigger = false;
					// On an airborne hit the enemy's collider is made solid and the player is set
					// 1 unit above the enemy; a grounded hit instead places the player 0.15 behind
					// at the enemy's height.
					transform.position = new Vector3(player_x,(hit.transform.position.y + 1),player_gps);
				}
			}
		}
	}

	//周回した場合に起動するアニメーション
	public void LapAnimation(){
		// The rap flag is set at a passed lap and cleared by LapAnimationEnd, which GameLoop calls
		// two runs later.
		animator_player.SetBool ("rap", true);
	}
	//周回した場合に起動するアニメーション
	public void LapAnimationEnd(){
		animator_player.SetBool ("rap", false);
	}
	//ゾンビになるアニメーション
	public void GameOverAnimation(){
		animator_player.SetBool ("death", true);		//ゾンビになるアニメーション
		animator_player.SetBool ("jump", false);		//ジャンプアニメーションのオフ
	}

	//ジャンプボタンを押した時
	public void OnClick_CtrlLeft(){
		//移動機能を実装
		CtrlSwitch ("left");
	}

	//ジャンプボタンを押した時
	public void OnClick_CtrlRight(){
		//移動機能を実装
		CtrlSwitch ("right");
	}

	//ジャンプボタンを押した時
	public void OnClick_CtrlCenter(){
		//移動機能を実装
		CtrlSwitch ("jump");
	}

	//アクションボタンのスイッチ処理
	public void CtrlSwitch(string act){
		//プレイヤーが動けない場合
		if (ControllerGame.flag_game != 1 || ControllerGame.GamePause || !flag_ctrl) {
			
		}else{
			//変数名を左と右に切り替える処理
			switch (act) {
			// Input is dropped outside play, while paused or after control is lost. A lane step
			// needs the last slide finished, and player_x below 1 means the player is not yet in
			// the rightmost lane.
			case "right":
				//プレイヤーが動けるかどうか フラグ
				if (player_x < 1 && flag_move == true) {
					//プレイヤーの左右のボタンで、変数に代入してプレイヤーに送る。
					action = act;
					//座標を右に１増やす
					player_pos ++;
					//移動しているのでフラグを修正
					flag_move = false;
				}

				//移動処理に関することはここでとめる・クリアすると再びボタンが押せるようになる。
				break;

			case "left":
				//プレイヤーが動けるかどうか フラグ
				if (player_x > -1 && flag_move == true) {
					//プレイヤーの左右のボタンで、変数に代入してプレイヤーに送る。
					action = act;
					//座標を左に１減らす
					player_pos --;
					//移動しているのでフラグを修正
					flag_move = false;
				}

				//移動処理に関することはここでとめる・クリアすると再びボタンが押せるようになる。
				break;

			// A jump needs the player grounded, below height 1 and at speed 20 or more, so no jump
			// is possible during the start ramp or while slowing down after a failed lap.
			case "jump":
				//もし、プレイヤーがジャンプしてなかったら
				if (flag_jump) {
					//もし、プレイヤーがジャンプする位置が１以下だったら
					if (transform.position.y < 1 && speed >= 20) {
						animator_player.SetBool ("jump", true);			//ジャンプアニメーションを強制でのバーにする
						flag_jump = false;								//ジャンプしているフラグを立てる
						// flag_gravity lets the coming landing tune gravity, and the takeoff
						// distance, time and frame count stored below let JumpDecision measure the
						// jump.
						flag_gravity = true;							//重力を開始する
						// This replaces the downward speed that Move's gravity has built up while
						// grounded.
						moveDirection.y = jump;							//ジャンプの計算を渡す
						START_GPS = player_gps;							//ジャンプをする座標を設定している

						//ジャンプのSEをを鳴らす
						soundse_class.SeJump ();

						//ジャンプ時間と回数のカウントを開始する
						START_TIME = TIME;
						START_COUNT = TIME_COUNT;
					}
				}
				break;
			}
		}
	}

	public void OnCallChangeFace(string str){
	}
}
