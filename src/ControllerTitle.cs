/*
 * Runs the title scene. On Start it caches the sound and ranking components, starts the title
 * music, adds bars when the screen aspect differs from the 1080x1920 layout, and records the build
 * platform. Button handlers move between panels by activating one and deactivating the other. The
 * ranking button checks reachability, then DataServer registers a player id if none is stored,
 * posts the local high scores, fills mydata and rankdata, and opens the level list that
 * Rankingview reads from. Picking a difficulty fades the music, writes the level to
 * CreateEnemy.gamelevel and shows the fade object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ControllerTitle : MonoBehaviour {

    /// <summary>
    /// Read once when the class initializes. SP_SCALER is height over width, so a 1080x2340 screen
    /// gives about 2.17.
    /// </summary>
    private static readonly float SP_HEIGHT = Screen.height;
    private static readonly float SP_WIDTH = Screen.width;
    private static readonly float SP_SCALER = SP_HEIGHT / SP_WIDTH;

    /// <summary>
    /// Portrait design size. UI_SCALER is 1920/1080, about 1.78, and Black_Bar compares it with
    /// SP_SCALER to choose which bars to add.
    /// </summary>
    private static readonly float UI_HEIGHT = 1920;
    private static readonly float UI_WIDTH = 1080;
    private static readonly float UI_SCALER = UI_HEIGHT / UI_WIDTH;

    /// <summary>
    /// Start puts one of these, or an empty string, into DEVICETYPE. DataServer compares against
    /// them to pick the server endpoints.
    /// </summary>
    private static readonly string ANDROID = "Android";
    private static readonly string IOS = "iOS";

    public GameObject UI_title;                                                 // Startui
    public GameObject UI_about;                                                 // About
    public GameObject UI_howto;                                                 // HowTo
    public GameObject UI_gamelevel;                                             // GameLevel
    public GameObject UI_rankinglevel;                                          // RankingLevel
    public GameObject UI_rankingdata;                                           // RankingData
    public GameObject UI_escape;                                                // Escape
    public GameObject UI_fade;

    public GameObject OBJ_soundbgm;                                             // SoundBGM
    public GameObject OBJ_soundse;                                              // SoundSE
    public GameObject OBJ_load;                                                 // LOADING
    public GameObject OBJ_connect;                                              // NotConnect
    public GameObject OBJ_neterror;                                             // NetErrorConnect

    public GameObject backui;                                                   // Background UI
    public GameObject backpanel;                                                // Background Panel
    public GameObject rankingback;
    public GameObject rankinglevel;
    public GameObject myrankui;

    public GameObject admobobj;

    public GameObject[] rankobj;                                                // 順位表示UI
    public GameObject[] hiscoreobj;                                             // ハイスコア表示UI

    public Sprite[] howtoimage;                                                 // 遊び方CGデータ
    public Sprite[] backimage;                                                  // 背景CGデータ
    public Sprite[] levelimage;                                                 // 難易度CGデータ

    /// <summary>
    /// Black_Bar reuses backobj and rt for each panel it creates, so only the last panel stays
    /// referenced.
    /// </summary>
    GameObject backobj;                                                         // 生成背景処理

    private RectTransform rt;                                                   // 追加背景テクスチャスケール

    /// <summary>
    /// NetworkStatus sets flag_http. flag_nonetwork and flag_network_error stay true while their
    /// dialog is open, and the dialog close handlers clear them. Together with flag_escape they
    /// stop Update from checking the back key.
    /// </summary>
    private bool flag_http;                                                     // インターネット確認
    private bool flag_nonetwork;                                                // インターネット確認
    private bool flag_network_error;                                            // インターネット確認
    private bool flag_escape;                                                   // 終了判定
    /// <summary>
    /// Cleared by the first difficulty choice so later level taps are ignored. Nothing in this
    /// class sets it back.
    /// </summary>
    private bool flag_ctrl = true;                                              // 難易度処理補助

    private RankingMyData mydata_class;                                         // 自身データ格納クラス
    /// <summary>
    /// Filled in Start from hiscoreobj and rankobj, so those arrays need at least 3 and 10
    /// elements.
    /// </summary>
    private Ranking[] hiscore_class = new Ranking[3];                           // ハイスコアクラス
    private Ranking[] rank_class = new Ranking[10];                             // 順位表示クラス
    private SoundBgm soundbgm_class;                                            // サウンドクラス
    private SoundSe soundse_class;                                              // サウンドクラス

    /// <summary>
    /// -1 means not yet read. OnClick_LEVEL loads each value from PlayerPrefs once and keeps it for
    /// the life of this object.
    /// </summary>
    private int hiscoreeasy = -1;                                               // hiscore難易度easy
    private int hiscorenormal = -1;                                             // hiscore難易度normal
    private int hiscorehard = -1;                                               // hiscore難易度hard
    /// <summary>
    /// 0, 1 or 2 for easy, normal or hard. It selects the mydata row, the rankdata block and the
    /// sprites shown.
    /// </summary>
    private int ranklevel;                                                      // 順位表示切替用
    /// <summary>
    /// Cycles between 0 and 1, so only the first two howtoimage sprites are used.
    /// </summary>
    private int howtopage;                                                      // 遊び方

    /// <summary>
    /// For each level, column 0 holds the player's rank and column 1 the score. rankdata holds 10
    /// scores per level, read at level*10+i.
    /// </summary>
    private readonly int[,] mydata = new int[3, 2];                             // 自身ランキングデータ
    private readonly int[] rankdata = new int[30];                              // ランキングデータ

    private string playerid;                                                    // プレイヤーID
    /// <summary>
    /// Index 0 is registration, 1 is player data, and 2 is the ranking list.
    /// </summary>
    private string[] url = new string[3];                                       // URL設定

    /// <summary>
    /// DataServer shares these across its steps. The same form object is posted to the second and
    /// third endpoints.
    /// </summary>
    private WWW result;
    private WWWForm form;
    private string DEVICETYPE;

    // Use this for initialization
    void Start() {

        GC.Collect();                                                                                       // gabage_memory

        // With vSync off, targetFrameRate takes effect, so the scene runs at 30 FPS.
        QualitySettings.vSyncCount = 0;                                                                     // FPSをtargetFrameに合わせる
        Application.targetFrameRate = 30;                                                                   // 30FPS

        soundbgm_class = OBJ_soundbgm.GetComponent<SoundBgm>();                                             // ボリューム制御
        soundse_class = OBJ_soundse.GetComponent<SoundSe>();                                                // サウンドSE処理
        mydata_class = myrankui.GetComponent<RankingMyData>();

        soundbgm_class.BgmTitle();                                                                          // bgm_clip_select.
        soundbgm_class.BgmPlay();                                                                           // play.

        // Assumes rankobj has 10 entries and each entry carries a Ranking component.
        for (int i = 0; i < 10; i++) {
            rank_class[i] = rankobj[i].GetComponent<Ranking>();
        }

        for (int i = 0; i < 3; i++) {
            hiscore_class[i] = hiscoreobj[i].GetComponent<Ranking>();
        }

        Black_Bar();                                                                                        // 黒帯処理

        // ビルド判定
        if (Application.platform == RuntimePlatform.Android) {
            DEVICETYPE = ANDROID;
        } else if (Application.platform == RuntimePlatform.IPhonePlayer) {
            DEVICETYPE = IOS;
        } else {
            // Platforms other than Android and iPhone, such as the editor, get an empty string and
            // fall through to DataServer's last branch.
            DEVICETYPE = string.Empty;
        }

        GC.Collect();                                                                                       // gabage_memory
    }

    // Update is called once per frame
    void Update() {
        // The back key is checked only while no dialog is open, so the escape dialog is not shown
        // again on top of itself or over a network message.
        if (!flag_escape && !flag_nonetwork && !flag_network_error) {
            ApplicationEnd();                                                                               // 終了確認処理
        }
    }

    public void OnClick_LEVEL()
    {
        soundse_class.SeSystemTap();

        // PlayerPrefs returns 0 when the key is missing. View is called only the first time, so a
        // stored score that changes later is not shown while this object lives.
        if (hiscoreeasy == -1)
        {
            hiscoreeasy = PlayerPrefs.GetInt("scoreeasy", 0);
            hiscore_class[0].View(hiscoreeasy);
        }

        if (hiscorenormal == -1)
        {
            hiscorenormal = PlayerPrefs.GetInt("scorenormal", 0);
            hiscore_class[1].View(hiscorenormal);
        }

        if (hiscorehard == -1)
        {
            hiscorehard = PlayerPrefs.GetInt("scorehard", 0);
            hiscore_class[2].View(hiscorehard);
        }

        UI_gamelevel.SetActive(true);
        UI_title.SetActive(false);
    }

    public void OnClick_Ranking() {
        soundse_class.SeSystemTap();
        // Reachability only tells whether some network route exists. Any failure after that is
        // reported from inside DataServer.
        NetworkStatus();
        if (flag_http) {
            OBJ_load.SetActive(true);
            StartCoroutine(DataServer());                                                                   // 選択レベルランキング表示
        } else {
            // The loading overlay stays hidden on this path. The flag blocks the back key until
            // OnClick_Dialog_NoNetWork clears it.
            flag_nonetwork = true;
            OBJ_connect.SetActive(true);
        }
    }

    public void OnClick_About()
    {
        soundse_class.SeSystemTap();
        UI_about.SetActive(true);
        UI_title.SetActive(false);
    }

    public void OnClick_Site()
    {
        Application.OpenURL("http://www.studio.example/game/");
    }

    public void OnClick_Line()
    {
        Application.OpenURL("http://www.studio.example/game/stamp01.html");
    }

    public void OnClick_AboutReturn()
    {
        soundse_class.SeSystemTap();
        UI_title.SetActive(true);
        UI_about.SetActive(false);
    }

    public void OnClick_Howto()                                                                             // ゲーム説明
    {
        soundse_class.SeSystemTap();
        howtopage = 0;
        UI_howto.transform.GetChild(0).GetComponent<Image>().sprite = howtoimage[0];
        UI_howto.SetActive(true);
        UI_title.SetActive(false);
    }

    /// <summary>
    /// Moves forward and wraps from page 1 back to 0.
    /// </summary>
    public void OnClick_Howto_Next()                                                                        // ゲーム説明次へ
    {
        soundse_class.SeSystemTap();
        howtopage++;
        if (howtopage == 2)
        {
            howtopage = 0;
        }
        UI_howto.transform.GetChild(0).GetComponent<Image>().sprite = howtoimage[howtopage];
    }

    /// <summary>
    /// Moves back and wraps from page 0 to 1.
    /// </summary>
    public void OnClick_Howto_Prev()                                                                         // ゲーム説明前へ
    {
        soundse_class.SeSystemTap();
        howtopage--;
        if (howtopage == -1)
        {
            howtopage = 1;
        }
        UI_howto.transform.GetChild(0).GetComponent<Image>().sprite = howtoimage[howtopage];
    }

    public void OnClick_HowToReturn()                                                                       // ゲーム説明戻る
    {
        soundse_class.SeSystemTap();
        UI_title.SetActive(true);
        UI_howto.SetActive(false);
    }

    /// <summary>
    /// Also hides the loading overlay left on by OnClick_Ranking, and clears the flag so the back
    /// key works again.
    /// </summary>
    public void OnClick_Dialog_NoNetWork()
    {
        soundse_class.SeSystemTap();
        OBJ_connect.SetActive(false);
        OBJ_load.SetActive(false);
        flag_nonetwork = false;
    }

    public void OnClick_Dialog_NetWork_Error()
    {
        soundse_class.SeSystemTap();
        OBJ_neterror.SetActive(false);
        OBJ_load.SetActive(false);
        flag_network_error = false;
    }

    /// <summary>
    /// The shared flag_ctrl check means only the first of the three Play buttons takes effect.
    /// </summary>
    public void OnClick_PlayEASY()
    {
        if (flag_ctrl)
        {
            Level_Controller(1);
        }
    }

    public void OnClick_PlayNORMAL()
    {
        if (flag_ctrl)
        {
            Level_Controller(2);
        }
    }

    public void OnClick_PlayHARD()
    {
        if (flag_ctrl)
        {
            Level_Controller(3);
        }
    }

    public void OnClick_LEVELClose()
    {
        soundse_class.SeSystemTap();
        UI_title.SetActive(true);
        UI_gamelevel.SetActive(false);
    }

    /// <summary>
    /// Each level button stores the index so the Next and Prev buttons can step from it.
    /// </summary>
    public void OnClick_RankigEASY()
    {
        ranklevel = 0;
        Rankingview(ranklevel);
    }

    public void OnClick_RankigNORMAL()
    {
        ranklevel = 1;
        Rankingview(ranklevel);
    }

    public void OnClick_RankigHARD()
    {
        ranklevel = 2;
        Rankingview(ranklevel);
    }

    public void OnClick_RankingClose()
    {
        soundse_class.SeSystemTap();
        UI_title.SetActive(true);
        UI_rankinglevel.SetActive(false);
    }

    /// <summary>
    /// Goes back from one level's table to the level list that DataServer opened.
    /// </summary>
    public void OnClick_RankigReturn()
    {
        soundse_class.SeSystemTap();
        UI_rankinglevel.SetActive(true);
        UI_rankingdata.SetActive(false);
    }

    /// <summary>
    /// Steps through the levels and wraps, for example from 2 to 0. Prev wraps from 0 to 2.
    /// </summary>
    public void OnClick_RankigNext()                                                                        // ランキング次へ
    {
        ranklevel++;
        if (ranklevel == 3)
        {
            ranklevel = 0;
        }
        Rankingview(ranklevel);
    }

    public void OnClick_RankigPrev()                                                                         // ランキング前へ
    {
        ranklevel--;
        if (ranklevel == -1)
        {
            ranklevel = 2;
        }
        Rankingview(ranklevel);
    }

    public void OnClick_adlink1()
    {
        Application.OpenURL("http://www.studio.example/sturl/?id=3131510");
    }

    public void OnClick_adlink2()
    {
        Application.OpenURL("http://www.studio.example/sturl/?id=1310723");
    }

    public void OnClick_adlink3()
    {
        Application.OpenURL("http://www.studio.example/sturl/?id=1356339");
    }

    // 難易度選択コントローラー
    void Level_Controller(int i) {
        // Passes 15 to the fade coroutine, which runs on this MonoBehaviour. The static gamelevel
        // uses 1 to 3, unlike ranklevel's 0 to 2.
        StartCoroutine(soundbgm_class.BgmFeadOut(15));                                                        // BGM制御
        soundse_class.SeSystemTap();                                                                        // 選択音
        flag_ctrl = false;                                                                                  // 難易度選択制御
        CreateEnemy.gamelevel = i;                                                                          // レベルを送信
        UI_fade.SetActive(true);
    }

    // Serverデータ取得処理
    IEnumerator DataServer()
    {
        // Relies on Start having set DEVICETYPE. The iOS branch and the default branch assign the
        // same endpoints.
        if (DEVICETYPE.Equals(ANDROID))
        {
            url[0] = "http://203.0.113.10/player_entry.php";
            url[1] = "http://203.0.113.10/player_data.php";
            url[2] = "http://203.0.113.10/ranking_data.php";
        }
        else if (DEVICETYPE.Equals(IOS))
        {
            url[0] = "https://ranking.studio.example/player_entry.php";
            url[1] = "https://ranking.studio.example/player_data.php";
            url[2] = "https://ranking.studio.example/ranking_data.php";
        }
        else
        {
            url[0] = "https://ranking.studio.example/player_entry.php";
            url[1] = "https://ranking.studio.example/player_data.php";
            url[2] = "https://ranking.studio.example/ranking_data.php";
        }

        // "newplayer" is the default that marks no id stored yet, which triggers registration
        // below.
        playerid = PlayerPrefs.GetString("playerid", "newplayer");

        form = new WWWForm();
        // Added first, so all three requests carry this field.
        form.AddField("applikey", "APP_KEY_PLACEHOLDER");

        if (playerid.Equals("newplayer"))
        {
            result = new WWW(url[0], form);
            yield return result;

            if (result.error == null)
            {
                // Reads USERID from the first element of the JSON array. It is saved to
                // PlayerPrefs so later calls skip registration.
                JSONObject playerjson = new JSONObject(result.text);
                PlayerPrefs.SetString("playerid", playerjson[0].GetField("USERID").str);
                playerid = playerjson[0].GetField("USERID").str;
            }
            else
            {
                // Each failure shows the error dialog and stops. The loading overlay stays up
                // until OnClick_Dialog_NetWork_Error hides it.
                flag_network_error = true;
                OBJ_neterror.SetActive(true);
                yield break;
            }
        }

        int scoreeasy = PlayerPrefs.GetInt("scoreeasy", 0);
        int scorenormal = PlayerPrefs.GetInt("scorenormal", 0);
        int scorehard = PlayerPrefs.GetInt("scorehard", 0);
        // Appended to the same form, so both the player-data and ranking requests send the key, id
        // and three scores.
        form.AddField("id", playerid);
        form.AddField("easy", scoreeasy);
        form.AddField("normal", scorenormal);
        form.AddField("hard", scorehard);
        result = new WWW(url[1], form);
        yield return result;

        if (result.error == null)
        {
            JSONObject mydataget = new JSONObject(result.text);
            for (int i = 0; i < 3; i++)
            {
                // Expects at least three elements in the order easy, normal, hard. RANK and SCORE
                // arrive as strings and go through int.Parse, which throws on text that is not a
                // number.
                mydata[i, 0] = int.Parse(mydataget[i].GetField("RANK").str);
                mydata[i, 1] = int.Parse(mydataget[i].GetField("SCORE").str);
            }
        }
        else
        {
            flag_network_error = true;
            OBJ_neterror.SetActive(true);
            yield break;
        }

        result = new WWW(url[2], form);
        yield return result;

        if (result.error == null)
        {
            JSONObject rankingdataget = new JSONObject(result.text);
            // Reads 30 scores: elements 0 to 9 for easy, 10 to 19 for normal, 20 to 29 for hard,
            // matching the level*10+i lookup in Rankingview.
            for (int i = 0; i < 30; i++)
            {
                rankdata[i] = int.Parse(rankingdataget[i].GetField("SCORE").str);
            }
            // The level list opens only after all requests succeed, so Rankingview can be reached
            // only once mydata and rankdata are filled.
            UI_rankinglevel.SetActive(true);
            OBJ_load.SetActive(false);
            UI_title.SetActive(false);
        }
        else
        {
            flag_network_error = true;
            OBJ_neterror.SetActive(true);
            yield break;
        }
    }

    // ランキングデータ表示
    void Rankingview(int level)
    {
        soundse_class.SeSystemTap();
        // For level 1 this shows mydata row 1 and rankdata[10] through rankdata[19] in rank order.
        mydata_class.View(mydata[level, 0], mydata[level, 1]);
        for (int i = 0; i < 10; i++)
        {
            rank_class[i].View(rankdata[(level * 10) + i]);
        }

        // backimage and levelimage are indexed by the same level, so each needs at least three
        // sprites.
        rankingback.GetComponent<Image>().sprite = backimage[level];
        rankinglevel.GetComponent<Image>().sprite = levelimage[level];

        UI_rankingdata.SetActive(true);
        UI_rankinglevel.SetActive(false);
    }

    // ネットワーク状態確認
    void NetworkStatus()
    {
        switch(Application.internetReachability)
        {
            case NetworkReachability.NotReachable:
                flag_http = false;
                break;
            case NetworkReachability.ReachableViaCarrierDataNetwork:
                flag_http = true;
                break;
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                flag_http = true;
                break;
        }
    }

    // 終了処理
    void ApplicationEnd() {
        // On Android, Unity reports the back button as KeyCode.Escape. The flag then stops Update
        // from reopening the dialog each frame.
        if ((Application.platform == RuntimePlatform.Android) && Input.GetKeyDown(KeyCode.Escape)) {
            flag_escape = true;
            UI_escape.SetActive(true);
        }
    }

    public void OnClick_EscapeEnd() {
        Application.Quit();

    }

    public void OnClick_EscapeReturn() {
        // Clearing the flag lets Update watch for the back key again.
        flag_escape = false;
        UI_escape.SetActive(false);
    }

    void Black_Bar() {
        // Example for width bars: a 1536x2048 screen gives a ratio of about 1.33, which is below
        // 1.78. If backui is 1440 wide, vert_black is (1440-1080)/2 = 180 and xpos is 540+90 =
        // 630.
        if (UI_SCALER != SP_SCALER) {                                                                       // 端末UIスケールがUIスケールと異なった場合生成
            Vector2 ui_size = backui.GetComponent<RectTransform>().sizeDelta;
            if (UI_SCALER > SP_SCALER) {                                                                    // 左右に黒帯
                float vert_black = Math.Abs(ui_size.x - UI_WIDTH) / 2;
                float xpos = UI_WIDTH / 2 + vert_black / 2;                                                 // 配置座標位置
                // Each bar sits 5 units outward and is 10 units larger than the gap. Its inner
                // edge stays on the layout edge while the outer edge runs 10 past it. For example,
                // 635 - 190/2 = 540.
                backobj = Instantiate(backpanel, new Vector2(xpos + 5, 0), Quaternion.identity);
                rt = backobj.GetComponent(typeof(RectTransform)) as RectTransform;
                // With worldPositionStays false, the position given to Instantiate becomes the
                // local position under backui, so the coordinates are in backui's space.
                rt.transform.SetParent(backui.transform, false);
                rt.sizeDelta = new Vector2(vert_black + 10, UI_HEIGHT + 10);
                backobj = Instantiate(backpanel, new Vector2(-xpos - 5, 0), Quaternion.identity);
                rt = backobj.GetComponent(typeof(RectTransform)) as RectTransform;
                rt.transform.SetParent(backui.transform, false);
                rt.sizeDelta = new Vector2(vert_black + 10, UI_HEIGHT + 10);
            } else {                                                                                        // 上と下に黒帯
                // Example: a 1080x2340 screen gives about 2.17, so this branch runs. If backui is
                // 2340 tall, hori_black is 210 and ypos is 1065, giving bars at ±1070 sized
                // 1090x220.
                float hori_black = Math.Abs(ui_size.y - UI_HEIGHT) / 2;
                float ypos = UI_HEIGHT / 2 + hori_black / 2;                                                 // 配置座標位置
                backobj = Instantiate(backpanel, new Vector2(0, ypos + 5), Quaternion.identity);
                rt = backobj.GetComponent(typeof(RectTransform)) as RectTransform;
                rt.transform.SetParent(backui.transform, false);
                rt.sizeDelta = new Vector2(UI_WIDTH + 10, hori_black + 10);
                backobj = Instantiate(backpanel, new Vector2(0, -ypos - 5), Quaternion.identity);
                rt = backobj.GetComponent(typeof(RectTransform)) as RectTransform;
                rt.transform.SetParent(backui.transform, false);
                rt.sizeDelta = new Vector2(UI_WIDTH + 10, hori_black + 10);
            }
        }
    }
}
