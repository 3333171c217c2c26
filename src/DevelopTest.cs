/*
 * Development helpers attached to one scene object. When isShowFPS is set at Start, a coroutine
 * averages frame counts over half-second windows and OnGUI draws the result. When isUseAndroidLog
 * is set at Start, the old log file is deleted, Unity's log callback queues each message with its
 * stack trace, and Update appends the queued lines to that file. The private Add methods put fixed
 * amounts of fixed item ids into DataManager.I.currData.
 */
using System.Text;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// 開發時用的測試區
/// </summary>
public class DevelopTest : MonoBehaviour {
    /// <summary>
    /// Each Awake overwrites it, so with several instances the one that woke last is the one
    /// referenced.
    /// </summary>
    public static DevelopTest Instance { get; private set; }

    public bool bUseRestrict = true;
    public bool isShowFPS = false;
    public bool isUseAndroidLog = false;
    /// <summary>
    /// Frames per second from the latest finished window; it stays 0 until the first window of
    /// refreshTime seconds ends.
    /// </summary>
    private float fps = 0;
    /// <summary>
    /// Length in seconds of each FPS averaging window; it is assigned only when isShowFPS is set at
    /// Start.
    /// </summary>
    private float refreshTime;
    /// <summary>
    /// Messages and stack traces alternate here in arrival order until Update writes them; null
    /// unless logging was set up in Start.
    /// </summary>
    private Queue<string> writeTexts;      //  Log 集合
    private string outPath;

    private void Awake() {
        Instance = this;
    }

    void Start() {
        // The FPS coroutine starts only if isShowFPS is already set here; turning it on later
        // makes OnGUI draw a value that stays 0.
        if (isShowFPS) {
            refreshTime = 0.5f;
            StartCoroutine(HandleFPSCount());
        }

        // Must be set before Start: the queue and the log callback are only set up here; switched
        // on later, Update finds no queue and writes nothing.
        if (isUseAndroidLog) {
            writeTexts = new Queue<string>();

            outPath = Application.persistentDataPath + "/OutLog.txt";
            // Deleting the old file lets each run start fresh, since Update only ever appends to
            // it.
            if (File.Exists(outPath))
                File.Delete(outPath);
            // Registering only after the queue exists keeps HandleLog from receiving a message
            // while writeTexts is still null.
            Application.RegisterLogCallback(HandleLog);
        }
    }

    private void OnDestroy() {
        // Removes the log callback Start registered, so nothing fills the queue after this object.
        if (writeTexts != null)
            Application.RegisterLogCallback(null);
    }

    /// <summary>
    /// Counts frames and elapsed time in one window; once timer reaches refreshTime, fps becomes
    /// count / timer, e.g. 31 frames in 0.51 s gives about 60.78, and both counters restart from
    /// zero.
    /// </summary>
    private IEnumerator HandleFPSCount() {
        float timer = 0;      //  計時
        float count = 0;      //  累積幀數
        while (true) {
            timer += Time.deltaTime;
            count++;

            if (timer >= refreshTime) {
                fps = count / timer;
                count = 0;
                timer = 0;
            }
            // Yielding once per frame makes each pass of the loop count exactly one frame.
            yield return null;
        }
    }

    void OnGUI() {
        // Two decimals are shown, so 60.78 displays as 60.78 and 60 as 60.00.
        if (isShowFPS)
            GUILayout.Label(fps.ToString("f2"));
    }

    /// <summary>
    /// The log type is ignored; the message is queued before its stack trace, so the file shows
    /// each message followed by its trace.
    /// </summary>
    void HandleLog(string logString, string stackTrace, LogType type) {
        writeTexts.Enqueue(logString);
        writeTexts.Enqueue(stackTrace);
    }

    /// <summary>
    /// 資料寫入
    /// </summary>
    void Update() {
        // The file is opened only when something is queued, and the whole queue is drained in that
        // single open, so frames without logs do not touch the file.
        if (isUseAndroidLog && writeTexts != null && writeTexts.Count > 0) {
            // The true argument appends to the existing file; the using block closes it again at
            // the end of every frame that wrote lines.
            using (StreamWriter sw = new StreamWriter(outPath, true, Encoding.UTF8)) {
                while (writeTexts.Count > 0) {
                    sw.WriteLine(writeTexts.Dequeue());
                }
            }
        }
    }

    #region 給玩家物品

    /// <summary>
    /// Adds 10 each of ids 3909 and 3910, building a new ItemData for each AddItem call.
    /// </summary>
    private void AddLotteryTicket() {
        ItemData itemData = new ItemData();
        itemData.hashId = 3909;
        itemData.amount = 10;
        DataManager.I.currData.AddItem(itemData);

        itemData = new ItemData();
        itemData.hashId = 3910;
        itemData.amount = 10;
        DataManager.I.currData.AddItem(itemData);
    }

    /// <summary>
    /// Adds 10 each of ids 3140 through 3145, six ids, each with its own ItemData.
    /// </summary>
    private void AddBallTest() {
        Debug.Log("AddBallTest");
        ItemData itemData = new ItemData();
        itemData.hashId = 3140;
        itemData.amount = 10;
        DataManager.I.currData.AddItem(itemData);

        itemData = new ItemData();
        itemData.hashId = 3141;
        itemData.amount = 10;
        DataManager.I.currData.AddItem(itemData);

        itemData = new ItemData();
        itemData.hashId = 3142;
        itemData.amount = 10;
        DataManager.I.currData.AddItem(itemData);

        itemData = new ItemData();
        itemData.hashId = 3143;
        itemData.amount = 10;
        DataManager.I.currData.AddItem(itemData);

        itemData = new ItemData();
        itemData.hashId = 3144;
        itemData.amount = 10;
        DataManager.I.currData.AddItem(itemData);

        itemData = new ItemData();
        itemData.hashId = 3145;
        itemData.amount = 10;
        DataManager.I.currData.AddItem(itemData);
    }

    private void AddSkillBookTest() {
        Debug.Log("技能書");
        ItemData itemData = new ItemData();

        // Adds one of each id from 1254 to 1277 inclusive, 24 ids in all.
        for (int i = 1254; i < 1278; i++) {
            itemData = new ItemData();
            itemData.hashId = i;
            itemData.amount = 1;
            DataManager.I.currData.AddItem(itemData);
        }
    }




    /// <summary>
    /// 怪物碎片
    /// </summary>
    private void AddMonsterShard() {
        // One ItemData object is reassigned and passed to AddItem four times: 30 each of ids 3147,
        // 3148, 3149 and 3164.
        ItemData itemData = new ItemData();
        itemData.hashId = 3147;
        itemData.amount = 30;
        DataManager.I.currData.AddItem(itemData);

        itemData.hashId = 3148;
        itemData.amount = 30;
        DataManager.I.currData.AddItem(itemData);
        itemData.hashId = 3149;
        itemData.amount = 30;
        DataManager.I.currData.AddItem(itemData);
        itemData.hashId = 3164;
        itemData.amount = 30;
        DataManager.I.currData.AddItem(itemData);
    }
    /// <summary>
    /// 時光閘門碎片
    /// </summary>
    private void AddTimeGateShard() {
        // Adds a single stack of 300 of id 3101.
        ItemData itemData = new ItemData();
        itemData.hashId = 3101;
        itemData.amount = 300;
        DataManager.I.currData.AddItem(itemData);
    }
    /// <summary>
    /// 強化核心
    /// </summary>
    private void AddPowerCore() {
        // Adds a single stack of 300 of id 3123.
        ItemData itemData = new ItemData();
        itemData.hashId = 3123;
        itemData.amount = 300;
        DataManager.I.currData.AddItem(itemData);
    }

    /// <summary>
    /// Adds 300 each of ids 3116, 3117 and 3118 through one reassigned ItemData.
    /// </summary>
    private void AddEvoItem() {
        ItemData itemData = new ItemData();
        itemData.hashId = 3116;
        itemData.amount = 300;
        DataManager.I.currData.AddItem(itemData);
        itemData.hashId = 3117;
        itemData.amount = 300;
        DataManager.I.currData.AddItem(itemData);
        itemData.hashId = 3118;
        itemData.amount = 300;
        DataManager.I.currData.AddItem(itemData);
    }
    private void AddFruitItem() {
        ItemData itemData = new ItemData();
        itemData.hashId = 3601;
        itemData.amount = 300;
        DataManager.I.currData.UpdateItemAmount(3601, -250);
        itemData.hashId = 3602;
        itemData.amount = 300;
        DataManager.I.currData.UpdateItemAmount(3602, -260);
    }

    /// <summary>
    /// Adds 300 each of ids 3134 through 3137 through one reassigned ItemData.
    /// </summary>
    private void AddCaoYaoItem() {
        ItemData itemData = new ItemData();
        itemData.hashId = 3134;
        itemData.amount = 300;
        DataManager.I.currData.AddItem(itemData);
        itemData.hashId = 3135;
        itemData.amount = 300;
        DataManager.I.currData.AddItem(itemData);
        itemData.hashId = 3136;
        itemData.amount = 300;
        DataManager.I.currData.AddItem(itemData);
        itemData.hashId = 3137;
        itemData.amount = 300;
        DataManager.I.currData.AddItem(itemData);
    }
    /// <summary>
    /// 戰鬥徽章
    /// </summary>
    private void AddFightingBadge() {
        // Adds 300 each of ids 3166 and 3167.
        ItemData itemData = new ItemData();
        itemData.hashId = 3166;
        itemData.amount = 300;
        DataManager.I.currData.AddItem(itemData);
        itemData.hashId = 3167;
        itemData.amount = 300;
        DataManager.I.currData.AddItem(itemData);
    }
    /// <summary>
    /// 元素精華
    /// </summary>
    private void AddStone() {
        // Adds 20 each of the even ids from 3082 to 3094, seven ids in all, through one reassigned
        // ItemData.
        ItemData itemData = new ItemData();
        itemData.hashId = 3082;
        itemData.amount = 20;
        DataManager.I.currData.AddItem(itemData);
        itemData.hashId = 3084;
        itemData.amount = 20;
        DataManager.I.currData.AddItem(itemData);
        itemData.hashId = 3086;
        itemData.amount = 20;
        DataManager.I.currData.AddItem(itemData);
        itemData.hashId = 3088;
        itemData.amount = 20;
        DataManager.I.currData.AddItem(itemData);
        itemData.hashId = 3090;
        itemData.amount = 20;
        DataManager.I.currData.AddItem(itemData);
        itemData.hashId = 3092;
        itemData.amount = 20;
        DataManager.I.currData.AddItem(itemData);
        itemData.hashId = 3094;
        itemData.amount = 20;
        DataManager.I.currData.AddItem(itemData);
    }
    private void AddEvoITest() {
        ItemData itemData = new ItemData();

        for (int i = 3161; i < 3162; i++) {
            itemData = new ItemData();
            itemData.hashId = i;
            itemData.amount = 1;
            DataManager.I.currData.AddItem(itemData);
        }
    }
    #endregion
}
