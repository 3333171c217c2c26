/*
 * Runs a gift panel with three gift tabs (ids 1000, 1001, 1002) and a fourth tab that rewards
 * watching rewarded videos. Each gift tab shows a reward list and one claim button. Claimed ids go
 * into the save's GiftID list, which greys the button and hides that tab's marker. Gift 1000 needs
 * a prior recharge, sends the player to the mall until then, and has a claim window counted down
 * from a server timestamp. Gift 1001 starts a purchase and waits on the static gift1001 flag
 * before paying out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GiftScript : MonoBehaviour
{
    /// <summary>
    /// Image name of the gift 1000 Pokémon; it is read back in the texture-load callback.
    /// </summary>
    public static string monster_image = string.Empty;
    /// <summary>
    /// Texture group under which that image is loaded and fetched.
    /// </summary>
    public static int TexGroupId = 12121;

    public ativeIndata data;
    private ativeMgrdata mgr;
    /// <summary>
    /// Gift1001a waits until this is true, then resets it to false after paying out.
    /// </summary>
    public static bool gift1001;
    public List<UISprite> iconList;
    public List<UILabel> lb;
    private GameData gd;
    public UISprite ShowIcon;
    public UILabel Shownamelab;
    public UILabel ShowNumlab;
    public UILabel ShowNote;
    public UILabel tipsLb;
    public GameObject show;
    public GameObject bg;
    /// <summary>
    /// Gift shown on the current tab (1000, 1001 or 1002). It drives ClickBtn and the expiry check
    /// in Update.
    /// </summary>
    private int giftId;
    public GameObject btn;
    public GameObject ColiderBg;
    public List<GameObject> TabButtons;
    public GameObject page_old;
    public GameObject page_new;
    public UILabel timelabel;
    public static string nowTime;
    /// <summary>
    /// Length in days of the gift 1000 claim window, counted from the stored start time.
    /// </summary>
    public int day;
    /// <summary>
    /// Seconds left in the claim window. It stays 0 until GetTime fills it, and is negative only if
    /// the window had already ended by then.
    /// </summary>
    private int CountDonwEndTime;
    private int hours;
    private int min;
    private int seconds;
    private int CountDonwDays;
    /// <summary>
    /// Seconds gathered since the countdown's last one-second tick.
    /// </summary>
    private float time;
    public GameObject mask;
    public UILabel mask_label;
    public GameObject MonsterInfo;
    private int pokermonId1;
    private UISlider slider_coin;
    private UISlider slider_diamond;
    private GameObject obj_loading;
    private UISprite sprite_video;
    private UILabel label_watch_times;
    /// <summary>
    /// Sprite names for the active and greyed claim button.
    /// </summary>
    private string button_red = "43";
    private string button_hui = "431";

    /// <summary>
    /// Video watches needed for the first video reward; max_diamond is the count for the second.
    /// </summary>
    private int max_coin = 30;

    private int max_diamond = 90;

    private void Start()
    {
        this.giftId = 1000;
        this.mgr = base.GetComponent<ativeMgrdata>();
        // The gift table must be built before btnShowGift reads items from it.
        this.mgr.InitList();
        this.gd = DataManager.I.currData;
        this.timelabel.text = "[000000]" + Localization.Get("k900024") + "[-]";
        UIEventListener.Get(this.TabButtons[0]).onClick = new UIEventListener.VoidDelegate(this.btnShowGift);
        UIEventListener.Get(this.TabButtons[1]).onClick = new UIEventListener.VoidDelegate(this.btnShowGift);
        // Requests the server time; the countdown only starts when its callback sets
        // CountDonwEndTime.
        this.GetTime();
        // Opens gift 1000 first; tab 2 is only switched on and wired after this call.
        this.btnShowGift(this.TabButtons[0]);
        this.TabButtons[2].gameObject.SetActive(true);
        UIEventListener.Get(this.TabButtons[2]).onClick = new UIEventListener.VoidDelegate(this.btnShowGift);
        // Gift ids map to tabs by subtracting 1000, so id 1002 hides the marker on TabButtons[2].
        if (this.gd.GiftID.Count > 0)
        {
            for (int i = 0; i < this.gd.GiftID.Count; i++)
            {
                this.TabButtons[this.gd.GiftID[i] - 1000].transform.Find("gantanhao").gameObject.SetActive(false);
            }
        }

        // Tab 3 opens the video page instead of a gift.
        UIEventListener.Get(TabButtons[3]).onClick = new UIEventListener.VoidDelegate(this.btnShowVideoReward);
        Transform tr_con = page_new.transform.Find("Content");
        GameObject go_btn_coin = tr_con.Find("lingqu_jinbi").gameObject;
        UIEventListener.Get(go_btn_coin).onClick = new UIEventListener.VoidDelegate(this.btnLinqu1);
        GameObject go_btn_diamond = tr_con.Find("lingqu_zuanshi").gameObject;
        UIEventListener.Get(go_btn_diamond).onClick = new UIEventListener.VoidDelegate(this.btnLinqu2);
        GameObject go_btn_watch = tr_con.Find("watch").gameObject;
        UIEventListener.Get(go_btn_watch).onClick = new UIEventListener.VoidDelegate(this.btnWatchVideo);

        obj_loading = tr_con.Find("loading").gameObject;
        sprite_video = tr_con.Find("video_icon").GetComponent<UISprite>();
        label_watch_times = tr_con.Find("lab_times").GetComponent<UILabel>();
        // Checks ad availability once a second from the start.
        InvokeRepeating("RefreshVideoStatus", 0, 1);
        RefreshRewardProgress();
    }

    private void Update()
    {
        // Time only builds up while there are seconds left.
        if (this.CountDonwEndTime > 0)
        {
            this.time = this.time + Time.deltaTime;
        }
        // Each full second removes one from the count and redraws it as days, hours, minutes and
        // seconds. Example: 90061 s left becomes 90060, giving hours 25, min 1501 - 1500 = 1,
        // seconds 0 and days 1. This is shown as 1 day, 1 hour, 1 min, 0 s.
        if (this.gd.CurrdataClick == "OneClick" && this.CountDonwEndTime > 0 && this.time >= 1f)
        {
            this.CountDonwEndTime--;
            this.hours = this.CountDonwEndTime / 3600;
            this.min = this.CountDonwEndTime / 60 - this.hours * 60;
            this.seconds = this.CountDonwEndTime % 60;
            this.CountDonwDays = this.hours / 24;
            this.timelabel.text = string.Format(Localization.Get("k900083"), new object[]
            {
                this.CountDonwDays,
                this.hours - 24 * this.CountDonwDays,
                this.min,
                this.seconds
            });
            this.time = 0f;
        }
        // A negative count from GetTime means the gift 1000 window is over. The button is greyed
        // and disabled and the tab marker is hidden, and this repeats every frame while it holds.
        if (this.CountDonwEndTime < 0 && this.giftId == 1000)
        {
            this.btn.GetComponent<UISprite>().spriteName = this.button_hui;
            this.timelabel.text = "[000000]" + Localization.Get("k900042") + "[-]";
            this.transform.Find("root/Sprite/btns/btn1/gantanhao").gameObject.SetActive(false);
            this.btn.GetComponent<BoxCollider>().enabled = false;
        }
    }

    /// <summary>
    /// Shows the loading spinner and icon while no rewarded video is ready, and the normal icon
    /// once one is.
    /// </summary>
    private void RefreshVideoStatus()
    {
        bool has_ads = UISingleton<MoreAppHandler>.Instance.HasRewardedVideo();
        if (has_ads)
        {
            if (obj_loading.activeSelf)
            {
                obj_loading.SetActive(false);
            }
            if (sprite_video.spriteName == "videocoin_loading")
            {
                sprite_video.spriteName = "videocoin_normal";
            }
        }
        else
        {
            if (!obj_loading.activeSelf)
            {
                obj_loading.SetActive(true);
            }
            if (sprite_video.spriteName == "videocoin_normal")
            {
                sprite_video.spriteName = "videocoin_loading";
            }
        }
        // The static flag is used up here, once per finished video, to redraw the watch count and
        // bars.
        if (MoreAppHandler.playedVideo)
        {
            MoreAppHandler.playedVideo = false;
            RefreshRewardProgress();
        }
    }

    /// <summary>
    /// Draws both bars from the one watch_times counter. Reaching a target fills that bar and sets
    /// its button sprite to linqu1, which the claim handlers treat as claimable. Example: 45
    /// watches show 30 / 30 with the first claimable, and 45 / 90 at 0.5 for the second.
    /// </summary>
    private void RefreshRewardProgress()
    {
        int currtimes = DataManager.I.currData.watch_times;
        Transform tr_con = page_new.transform.Find("Content");
        UISlider slider_coin = tr_con.Find("slider_bg1").Find("progress").GetComponent<UISlider>();
        UISlider slider_diamond = tr_con.Find("slider_bg2").Find("progress").GetComponent<UISlider>();
        UILabel lab_prog_coin = tr_con.Find("slider_bg1").Find("Label").GetComponent<UILabel>();
        UILabel lab_prog_diamond = tr_con.Find("slider_bg2").Find("Label").GetComponent<UILabel>();
        UISprite btn_lingqu_coin = tr_con.Find("lingqu_jinbi").GetComponent<UISprite>();
        UISprite btn_lingqu_diamond = tr_con.Find("lingqu_zuanshi").GetComponent<UISprite>();
        label_watch_times.text = currtimes.ToString();

        float coinProgress = 0, coinOver = currtimes - max_coin;
        if (coinOver >= 0 )
        {
            coinProgress = 1;
            lab_prog_coin.text = max_coin + " / " + max_coin;
            btn_lingqu_coin.spriteName = "linqu1";
        }
        else
        {
            coinProgress = (float)currtimes / max_coin;
            lab_prog_coin.text = currtimes + " / " + this.max_coin;
            btn_lingqu_coin.spriteName = "linqu2";
        }
        slider_coin.value = coinProgress;

        float diamondProgress = 0, diamondOver = currtimes - max_diamond;
        if (diamondOver >= 0)
        {
            diamondProgress = 1;
            lab_prog_diamond.text = max_diamond + " / " + max_diamond;
            btn_lingqu_diamond.spriteName = "linqu1";
        }
        else
        {
            diamondProgress = (float)currtimes / max_diamond;
            lab_prog_diamond.text = currtimes + " / " + max_diamond;
            btn_lingqu_diamond.spriteName = "linqu2";
        }
        slider_diamond.value = diamondProgress;
    }

    /// <summary>
    /// Starts an ad only when one is loaded; otherwise a message box reports that none is ready.
    /// </summary>
    private void btnWatchVideo(GameObject go)
    {
        if(UISingleton<MoreAppHandler>.Instance.HasRewardedVideo())
        {
            GameUIControl.Instance.ShowTips(true, Localization.Get("k5016"));
            Action cb = null;

            cb = () => {
                GameUIControl.Instance.ShowTips(false, string.Empty);
                UISingleton<MoreAppHandler>.Instance.ShowRewardedVideo();
            };

            // The video is shown once the save attempt is done, so progress is persisted before
            // the ad takes over.
            DataManager.I.TrySaveGameData(null);
            cb();
        }
        else
        {
            UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k80018"), null);
        }
    }

    /// <summary>
    /// Switches to the video page only for TabButtons[3]; goName also updates the tab highlight.
    /// </summary>
    private void btnShowVideoReward(GameObject go)
    {
        if (goName(go).name == this.TabButtons[3].name)
        {
            page_old.SetActive(false);
            page_new.SetActive(true);
        }
    }

    /// <summary>
    /// The sprite name set by RefreshRewardProgress is the claim gate. Claiming grants one of item
    /// 3909 and takes 30 watches off the counter, so extra watches carry over: 45 watches leave 15.
    /// </summary>
    private void btnLinqu1(GameObject go)
    {
        UISprite spr = go.GetComponent<UISprite>();
        if (spr.spriteName == "linqu1")
        {
            DataManager.I.currData.UpdateItemAmount(3909, 1);
            Item item = MonoSingleton<ItemMgr>.Instance.GetItem(3909);
            MonoSingleton<GetAwardsManager>.Instance.SetAwardsItem(1, item.database.icon, item.GetName(), 0);
            // Both rewards draw on this one counter, so claiming one also lowers the other's
            // progress.
            DataManager.I.currData.watch_times -= max_coin;
            RefreshRewardProgress();
        }
    }

    /// <summary>
    /// Works like btnLinqu1, but grants item 3910 and costs 90 watches.
    /// </summary>
    private void btnLinqu2(GameObject go)
    {
        UISprite spr = go.GetComponent<UISprite>();
        if (spr.spriteName == "linqu1")
        {
            DataManager.I.currData.UpdateItemAmount(3910, 1);
            Item item = MonoSingleton<ItemMgr>.Instance.GetItem(3910);
            MonoSingleton<GetAwardsManager>.Instance.SetAwardsItem(1, item.database.icon, item.GetName(), 0);
            DataManager.I.currData.watch_times -= max_diamond;
            RefreshRewardProgress();
        }
    }

    /// <summary>
    /// Fills CountDonwEndTime from a server timestamp. While CurrdataTime is empty, a call only
    /// stores the start time and leaves the countdown at 0.
    /// </summary>
    private void GetTime()
    {
        // Turns the countdown on; Update only ticks while this is OneClick.
        if (this.gd.CurrdataClick == string.Empty)
        {
            this.gd.CurrdataClick = "OneClick";
        }
        DateTimeHelper.GetTimeStamp(delegate (string ba)
        {
            // A null timestamp leaves the countdown untouched.
            if (ba != null)
            {
                if (this.gd.CurrdataTime == string.Empty)
                {
                    // The stamp without its first two characters becomes the stored start of the
                    // window.
                    this.gd.CurrdataTime = ba.Substring(2);
                }
                else
                {
                    // Adding four zeros multiplies a value by 10,000, which turns milliseconds
                    // into TimeSpan ticks. num is the window in milliseconds: for day = 7 it is
                    // 604,800,000, or 6,048,000,000,000 ticks. The result is the number of seconds
                    // from now to start plus window.
                    GiftScript.nowTime = ba.Substring(2) + "0000";
                    int num = 86400 * this.day * 1000;
                    long num2 = long.Parse(num.ToString() + "0000");
                    long num3 = long.Parse(this.gd.CurrdataTime + "0000") + num2;
                    long ticks = long.Parse(GiftScript.nowTime);
                    TimeSpan value = new TimeSpan(ticks);
                    TimeSpan value2 = new TimeSpan(num3);
                    this.CountDonwEndTime = (int)value2.Subtract(value).TotalSeconds;
                }
            }
        });
    }

    /// <summary>
    /// Shows one of the three gift tabs. It resets the pages and the detail popup, sets giftId,
    /// sets the claim button from the recharge flag and GiftID, then lists that gift's reward
    /// items.
    /// </summary>
    private void btnShowGift(GameObject go)
    {
        this.page_old.SetActive(true);
        this.page_new.SetActive(false);
        this.show.SetActive(false);
        this.bg.SetActive(false);
        if (this.goName(go).name == this.TabButtons[0].name)
        {
            this.giftId = 1000;
            this.tipsLb.text = Localization.Get("k900061");
            this.timelabel.gameObject.SetActive(true);
            // After a recharge the timer is hidden and the button offers the claim. If GiftID
            // already holds 1000, the button is greyed with the claimed label instead.
            if (this.gd.recharged)
            {
                this.timelabel.gameObject.SetActive(false);
                if (this.gd.GiftID.Count == 0)
                {
                    this.GOLingqu("k900079");
                }
                // Entries that do not match re-apply the active state. A match greys the button
                // and stops the loop, so the last state set is the one shown.
                for (int i = 0; i < this.gd.GiftID.Count; i++)
                {
                    if (this.gd.GiftID[i] == this.giftId)
                    {
                        this.btn.GetComponent<UISprite>().spriteName = this.button_hui;
                        this.btn.GetComponent<BoxCollider>().enabled = false;
                        this.btn.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get("k900084");
                        break;
                    }
                    this.GOLingqu("k900079");
                }
            }
            else
            {
                // Without a recharge the button stays active with the k900078 label, and ClickBtn
                // then leads to the mall.
                this.GOLingqu("k900078");
            }
            this.data = this.mgr.GetInData(this.giftId);
            this.pokermonId1 = this.data.PokemonID1;
            // An id of 0 means the gift has no Pokémon, and the info box keeps whatever state it
            // had.
            if (this.pokermonId1 != 0)
            {
                this.MonsterInfo.SetActive(true);
                PokemonDataInDB pokemonDataInDB = PokemonMgr.Instance.GetPokemonDataInDB(this.pokermonId1);
                UILabel nameLabel = this.MonsterInfo.transform.Find("Label").GetComponent<UILabel>();
                nameLabel.text = pokemonDataInDB.GetName();
                UITexture tex = this.MonsterInfo.transform.Find("Texture").GetComponent<UITexture>();
                TextureMgr mgr = ResourceMgr<Texture, TextureMgr>.Instance;
                GiftScript.monster_image = pokemonDataInDB.image;
                // The texture is only assigned once the load callback fires.
                mgr.LoadUncompressed(GiftScript.monster_image, GiftScript.TexGroupId, delegate ()
                {
                    tex.mainTexture = mgr.Get2(GiftScript.monster_image, GiftScript.TexGroupId);
                });
            }
        }
        else if (this.goName(go).name == this.TabButtons[1].name)
        {
            this.giftId = 1001;
            this.timelabel.gameObject.SetActive(false);
            this.tipsLb.text = Localization.Get("k6163");
            // Same pattern for 1001: the button is active with k4036 unless 1001 is already in
            // GiftID.
            if (this.gd.GiftID.Count == 0)
            {
                this.GOLingqu("k4036");
            }
            else
            {
                for (int k = 0; k < this.gd.GiftID.Count; k++)
                {
                    if (this.gd.GiftID[k] == this.giftId)
                    {
                        this.CloseGO(this.btn);
                        break;
                    }
                    this.GOLingqu("k4036");
                }
            }
            if (this.MonsterInfo.activeSelf)
            {
                this.MonsterInfo.SetActive(false);
            }
        }
        else if (this.goName(go).name == this.TabButtons[2].name)
        {
            this.giftId = 1002;
            this.timelabel.gameObject.SetActive(false);
            this.tipsLb.text = Localization.Get("k6164");
            if (this.gd.GiftID.Count == 0)
            {
                this.GOLingqu("k900079");
            }
            else
            {
                for (int l = 0; l < this.gd.GiftID.Count; l++)
                {
                    if (this.gd.GiftID[l] == this.giftId)
                    {
                        this.CloseGO(this.btn);
                        break;
                    }
                    this.GOLingqu("k900079");
                }
            }
            if (this.MonsterInfo.activeSelf)
            {
                this.MonsterInfo.SetActive(false);
            }
        }
        // Item slots from index 4 to the end of iconList are filled by index from the gift table;
        // an item id of 0 hides that slot.
        this.data = this.mgr.GetInData(this.giftId);
        for (int i = 4; i < this.iconList.Count; i++)
        {
            if (this.mgr.GetItemID(this.giftId)[i] != 0)
            {
                this.iconList[i].transform.parent.gameObject.SetActive(true);
                this.iconList[i].spriteName = MonoSingleton<ItemMgr>.Instance.GetItem(this.mgr.GetItemID(this.giftId)[i]).database.icon;
                this.lb[i].text = this.mgr.GetItemAmount(this.giftId)[i].ToString();
            }
            else
            {
                this.iconList[i].transform.parent.gameObject.SetActive(false);
            }
        }
        // Handlers are set with =, so each tab switch replaces them instead of adding more.
        for (int i = 4; i < this.iconList.Count; i++)
        {
            UIEventListener.Get(this.iconList[i].gameObject).onClick = new UIEventListener.VoidDelegate(this.ClickIcon);
        }
        UIEventListener.Get(this.btn).onClick = new UIEventListener.VoidDelegate(this.ClickBtn);
        UIEventListener.Get(this.ColiderBg).onClick = new UIEventListener.VoidDelegate(this.ClickIcon);
    }

    /// <summary>
    /// Highlights the tab whose name equals tab's and returns tab itself. Tabs are matched by name,
    /// so their names must differ.
    /// </summary>
    public GameObject goName(GameObject tab)
    {
        for (int i = 0; i < this.TabButtons.Count; i++)
        {
            if (tab.name == this.TabButtons[i].name)
            {
                tab.transform.Find("selected").gameObject.SetActive(true);
                tab.transform.Find("idle").gameObject.SetActive(false);
            }
            else
            {
                this.TabButtons[i].transform.Find("selected").gameObject.SetActive(false);
                this.TabButtons[i].transform.Find("idle").gameObject.SetActive(true);
            }
        }
        return tab;
    }

    /// <summary>
    /// A click on an object named Icon opens the item detail; any other click, such as on
    /// ColiderBg, closes it. The detail shows how many of the item the player owns, not the reward
    /// amount.
    /// </summary>
    private void ClickIcon(GameObject go)
    {
        if (go.name != "Icon")
        {
            this.show.SetActive(false);
            this.bg.SetActive(false);
        }
        else
        {
            this.show.SetActive(true);
            this.bg.SetActive(true);
            for (int i = 4; i < this.iconList.Count; i++)
            {
                if (go == this.iconList[i].gameObject)
                {
                    this.ShowIcon.spriteName = MonoSingleton<ItemMgr>.Instance.GetItem(this.mgr.GetItemID(this.giftId)[i]).database.icon;
                    this.Shownamelab.text = Localization.Get(MonoSingleton<ItemMgr>.Instance.GetItem(this.mgr.GetItemID(this.giftId)[i]).database.nameKey);
                    this.ShowNumlab.text = this.gd.GetItemAmount(this.mgr.GetItemID(this.giftId)[i], false).ToString();
                    this.ShowNote.text = Localization.Get(MonoSingleton<ItemMgr>.Instance.GetItem(this.mgr.GetItemID(this.giftId)[i]).database.descKey);
                }
            }
        }
    }

    /// <summary>
    /// Gift 1000 before a recharge opens the mall on the diamond recharge page and removes this
    /// panel.
    /// </summary>
    private void ClickBtn(GameObject go)
    {
        if (this.giftId == 1000 && !this.gd.recharged)
        {
            GameUIControl.Instance.LoadUINP(GameUIType.panel_Mall, delegate (GameObject bb)
            {
                UISingleton<Panel_Money>.Instance.Show(true, 0f);
                Panel_Mall.Instance.Show(Mall.GroupType.DiamondRecharge, false);
            });
            this.btn.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get("k900078");
            GameUIControl.Instance.DeletePanel(base.transform.gameObject);
        }
        else
        {
            if (go.name != "Icon")
            {
                this.show.SetActive(false);
                this.bg.SetActive(false);
            }
            // Gift 1001 pays out only after the purchase. A mask covers the panel and Gift1001a
            // waits for the flag.
            if (this.giftId == 1001)
            {
                this.mask.SetActive(true);
                this.mask_label.text = Localization.Get("k900043");
                MonoSingleton<OpenIABHandler>.Instance.PurchaseProduct("mf_diamond_item4");
                base.StartCoroutine("Gift1001a");
            }
            else
            {
                // Gifts 1000 and 1002 pay out at once. Each non-zero item slot is added to the
                // save with its reward amount and shown in the awards panel.
                for (int i = 4; i < this.iconList.Count; i++)
                {
                    if (this.mgr.GetItemID(this.giftId)[i] != 0)
                    {

                        this.gd.UpdateItemAmount(this.mgr.GetItemID(this.giftId)[i], this.mgr.GetItemAmount(this.giftId)[i]);
                        Panel_GetAwards.Instance.Show(this.mgr.GetItemAmount(this.giftId)[i], this.iconList[i].spriteName, MonoSingleton<ItemMgr>.Instance.GetItem(this.mgr.GetItemID(this.giftId)[i]).GetName(), null);
                    }
                }

                // Adding the id to GiftID makes a reopened tab show the greyed, claimed button.
                if (this.giftId == 1000)
                {
                    this.GetID1000Monster();
                    this.gd.GiftID.Add(1000);
                    this.CloseGO(go);
                    this.transform.Find("root/Sprite/btns/btn1/gantanhao").gameObject.SetActive(false);
                }
                else if (this.giftId == 1002)
                {
                    this.gd.GiftID.Add(1002);
                    this.CloseGO(go);
                    this.transform.Find("root/Sprite/btns/btn3/gantanhao").gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Grants the gift 1000 Pokémon when an id is set and found. The capture popup opens 1.5 s
    /// later, and only if CapturePokemon reports success.
    /// </summary>
    private void GetID1000Monster()
    {
        if (this.pokermonId1 != 0)
        {
            PokemonDataInDB pokemonDataInDB = PokemonMgr.Instance.GetPokemonDataInDB(this.pokermonId1);
            if (pokemonDataInDB != null)
            {
                PokemonData pd = pokemonDataInDB.RandomPokemon(1);
                if (pd != null && DataManager.I.currData.CapturePokemon(pd))
                {
                    LogicHelper.WaitForSeconds(delegate
                    {
                        GameUIControl.Instance.LoadUINP(GameUIType.Panel_GetCeleMonsterData, delegate (GameObject panel)
                        {
                            panel.GetComponent<UICapturedTip>().Open(CapturedTitle.GetANewPkm, pd, null, true);
                        });
                    }, 1.5f);
                }
            }
        }
    }

    /// <summary>
    /// Checks gift1001 once per frame until it turns true. It then grants the items, 50000 gold and
    /// 100000 exp2, records id 1001 and sets recharged, which unlocks gift 1000, then saves. The
    /// flag is reset so a later purchase waits again.
    /// </summary>
    private IEnumerator Gift1001a()
    {
        while (!GiftScript.gift1001)
        {
            yield return null;
        }
        this.mask.SetActive(false);
        for (int i = 4; i < this.iconList.Count; i++)
        {
            if (this.mgr.GetItemID(this.giftId)[i] != 0)
            {
                this.gd.UpdateItemAmount(this.mgr.GetItemID(this.giftId)[i], this.mgr.GetItemAmount(this.giftId)[i]);
                Panel_GetAwards.Instance.Show(this.mgr.GetItemAmount(this.giftId)[i], this.iconList[i].spriteName, MonoSingleton<ItemMgr>.Instance.GetItem(this.mgr.GetItemID(this.giftId)[i]).GetName(), null);
            }
        }
        this.gd.GiftID.Add(1001);
        this.gd.ChangeGold(50000);
        this.gd.exp2 += 100000;
        this.gd.Compensation = true;
        this.CloseGO(this.btn);
        this.transform.Find("root/Sprite/btns/btn2/gantanhao").gameObject.SetActive(false);
        this.gd.recharged = true;
        DataManager.I.TrySaveGameData(null);
        GiftScript.gift1001 = false;
        yield break;
    }

    /// <summary>
    /// Greyed, claimed and unclickable state of a claim button.
    /// </summary>
    private void CloseGO(GameObject go)
    {
        go.GetComponent<UISprite>().spriteName = this.button_hui;
        go.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get("k900084");
        go.GetComponent<BoxCollider>().enabled = false;
    }

    /// <summary>
    /// Active, clickable state with the label from the given key.
    /// </summary>
    private void GOLingqu(string labelKey)
    {
        this.btn.GetComponent<UISprite>().spriteName = this.button_red;
        this.btn.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get(labelKey);
        this.btn.GetComponent<BoxCollider>().enabled = true;
    }

    /// <summary>
    /// Shows tips on the mask for 1.2 s and then hides the mask. A running Gift1001a keeps waiting
    /// for its flag.
    /// </summary>
    public void FailToBuy(string tips)
    {
        base.StartCoroutine(this.BuyTips(tips));
    }

    private IEnumerator BuyTips(string tips)
    {
        this.mask.SetActive(true);
        this.mask_label.text = tips;
        yield return new WaitForSeconds(1.2f);
        this.CloseMask();
        yield break;
    }

    public void CloseMask()
    {
        this.mask.SetActive(false);
    }

    private void OnDestory()
    {
        Debug.Log("xxdd");
    }

}
