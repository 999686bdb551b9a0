/*
 * Sends analytics events from gameplay code to native tracking plugins. TrackingManager is a
 * singleton created on first use. Most of its methods build a two-element JSON array, the event
 * name followed by an object of properties, and pass the same text to TrackHelper and usually to a
 * second tracker. A few also send TrackingIO fixed event names and ad ids. TrackingIO and
 * TrackHelper each forward one value to a static method of a native Android class through
 * PlatformAssistant, and skip the call in the Windows and macOS editors. Creating the singleton
 * reports the ItemManager currency values read at that moment.
 */
using System.Text;
using LitJson;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Static bridge: each method passes one argument to the native method named by the matching
/// constant.
/// </summary>
public class TrackingIO {
    private const string ANDROID_CLASS = "com.rq.plugin.TrackingIOHelper";
    private const string TRACK_EVENT = "TrackEvent";
    private const string SHOW_AD = "ShowAd";
    private const string CLICK_AD = "ClickAd";
    private const string SET_GAME_TIME = "SetGameTime";

    public static void EventTrack(string eventName) {
        // Only the Windows and macOS editors return early. Every other platform goes on to
        // PlatformAssistant, which decides what the call does when not on Android.
        if (Application.platform == RuntimePlatform.WindowsEditor
            || Application.platform == RuntimePlatform.OSXEditor) {
            return;
        }
        PlatformAssistant.CallAndroidStatic(ANDROID_CLASS, TRACK_EVENT, eventName);
    }

    public static void ShowAd(string adId) {
        if (Application.platform == RuntimePlatform.WindowsEditor
            || Application.platform == RuntimePlatform.OSXEditor) {
            return;
        }
        PlatformAssistant.CallAndroidStatic(ANDROID_CLASS, SHOW_AD, adId);
    }

    public static void ClickAd(string adId) {
        if (Application.platform == RuntimePlatform.WindowsEditor
            || Application.platform == RuntimePlatform.OSXEditor) {
            return;
        }
        PlatformAssistant.CallAndroidStatic(ANDROID_CLASS, CLICK_AD, adId);
    }

    public static void SetGameTime(long gameTime) {
        if (Application.platform == RuntimePlatform.WindowsEditor
            || Application.platform == RuntimePlatform.OSXEditor) {
            return;
        }
        // The game time is passed as a long, unlike the string arguments of the other three
        // methods.
        PlatformAssistant.CallAndroidStatic(ANDROID_CLASS, SET_GAME_TIME, gameTime);
    }
}
/// <summary>
/// Forwards a whole JSON payload string, as built by TrackingManager, to a second native class
/// under the same editor guard.
/// </summary>
public class TrackHelper {
    private const string ANDROID_CLASS = "com.rq.plugin.TrackHelper";
    private const string TRACK_EVENT = "TrackEvent";

    public static void EventTrack(string jsonstring) {
        if (Application.platform == RuntimePlatform.WindowsEditor
            || Application.platform == RuntimePlatform.OSXEditor) {
            return;
        }
        PlatformAssistant.CallAndroidStatic(ANDROID_CLASS, TRACK_EVENT, jsonstring);
    }
}
public class TrackingManager {
    // 游戏初始化
    private const string game_init = "gt_init_info";
    // 引导结束
    private const string game_tutorial = "gt_guide_step";
    // 关卡开始
    private const string level_start = "gt_startplay";
    // 关卡结束
    private const string level_end = "gt_end_play";

    // 广告 点击打开
    private const string click_video = "gt_ad_button_click";
    // 广告 开始展示
    private const string show_video = "gt_ad_show";
    // 广告 结束展示
    private const string show_video_end = "gt_ad_show_end";

    // 应得资源统计
    private const string get_currency = "gt_get_coins";
    // 资源使用
    private const string cost_currency = "gt_cost_coins";
    // 升级
    private const string level_up = "gt_pt_levelup";

    //PVE模式结束进度
    private const string pve_stage_end = "gt_guanqia_pws";

    /// <summary>
    /// Set only by GetInstance and never cleared in this class, so GameInit runs once, on the first
    /// GetInstance call.
    /// </summary>
    private static TrackingManager inst;
    public static TrackingManager GetInstance() {
        if (inst == null) {
            inst = new TrackingManager();
            inst.GameInit();
        }
        return inst;
    }

    public void GameInit() {
        // Sends three init payloads in turn. The first two go to TrackHelper, each with a
        // coin_type label and a count read from ItemManager. The third goes to the other tracker
        // with only the builder level.
        StringBuilder jsb = new StringBuilder();

        JsonWriter writer = new JsonWriter(jsb);
        writer.WriteArrayStart();
        writer.Write(game_init);
        writer.WriteObjectStart();
        writer.WritePropertyName("lev");
        writer.Write(ItemManager.Builder.Lv);
        writer.WritePropertyName("coin_type");
        writer.Write("钻石");
        writer.WritePropertyName("coin_left");
        writer.Write(ItemManager.Gems);
        writer.WriteObjectEnd();
        writer.WriteArrayEnd();
        TrackHelper.EventTrack(jsb.ToString());
        // The builder must be cleared before the next payload, or the second text would contain
        // the first. Reset lets the writer start a new top-level array after the previous one
        // closed.
        jsb.Clear();
        writer.Reset();

        writer.WriteArrayStart();
        writer.Write(game_init);
        writer.WriteObjectStart();
        writer.WritePropertyName("lev");
        writer.Write(ItemManager.Builder.Lv);
        writer.WritePropertyName("coin_type");
        writer.Write("元素");
        writer.WritePropertyName("coin_left");
        writer.Write(ItemManager.Units);
        writer.WriteObjectEnd();
        writer.WriteArrayEnd();
        TrackHelper.EventTrack(jsb.ToString());
        jsb.Clear();
        writer.Reset();


        // This third payload leaves out the currency fields.
        writer.WriteArrayStart();
        writer.Write(game_init);
        writer.WriteObjectStart();
        writer.WritePropertyName("lev");
        writer.Write(ItemManager.Builder.Lv);
        writer.WriteObjectEnd();
        writer.WriteArrayEnd();
        UmengTrack.EventTrack(jsb.ToString());
    }

    /// <summary>
    /// 成功完成引导
    /// </summary>
    /// <param name="guideId"></param>
    public void FinishTutorial(GuideType guideId, int step = 0) {
        // Setting index 0 and then index 1 on the empty array appends in order, giving [eventName,
        // {properties}]. guideId is sent as its enum member name, and step is sent as a number
        // that defaults to 0.
        JSONArray jarray = new JSONArray();
        jarray[0] = new JSONData(game_tutorial);
        jarray[1] = new JSONClass();
        jarray[1].Add("guide_type", new JSONData(guideId.ToString()));
        jarray[1].Add("guide_step", new JSONData(step));
        TrackHelper.EventTrack(jarray.ToString());
        UmengTrack.EventTrack(jarray.ToString());
    }

    /// <summary>
    /// 开始 关卡
    /// </summary>
    public void StartLevel(int groupindex) {
        // A group index of 3 gives "Level_3", which is used both in the payload and in the
        // level-progress call.
        string levelname = "Level_" + groupindex;
        JSONArray jarray = new JSONArray();
        jarray[0] = new JSONData(level_start);
        jarray[1] = new JSONClass();
        jarray[1].Add("level_id", new JSONData(levelname));
        TrackHelper.EventTrack(jarray.ToString());
        UmengTrack.EventTrack(jarray.ToString());
        // Across this class, progress status 1 is sent for a start, 2 for success and 3 for
        // failure, for both Level_ and Stage_ names.
        UmengTrack.PlayLevelTrack(1, levelname);
    }

    /// <summary>
    /// 关卡成功
    /// </summary>
    /// <param name="levelId">第几关</param>
    /// <param name="duration">用时</param>
    public void LevelSuccess(int levelId, int duration) {
        string levelname = "Level_" + levelId;
        StringBuilder jsb = new StringBuilder();
        JsonWriter writer = new JsonWriter(jsb);
        // Built with LitJson rather than SimpleJSON but in the same [name, {properties}] shape.
        // LevelSuccess and LevelFailed differ only in the result text and the status code.
        writer.WriteArrayStart();
        writer.Write(level_end);
        writer.WriteObjectStart();
        writer.WritePropertyName("ectype_name");
        writer.Write(levelname);
        writer.WritePropertyName("result");
        writer.Write("success");
        writer.WritePropertyName("duration");
        writer.Write(duration);
        writer.WriteObjectEnd();
        writer.WriteArrayEnd();
        TrackHelper.EventTrack(jsb.ToString());
        UmengTrack.EventTrack(jsb.ToString());
        UmengTrack.PlayLevelTrack(2, levelname);
    }

    /// <summary>
    /// 关卡失败
    /// </summary>
    /// <param name="levelId">第几关</param>
    /// <param name="duration">用时</param>
    public void LevelFailed(int levelId, int duration) {
        string levelname = "Level_" + levelId;
        StringBuilder jsb = new StringBuilder();
        JsonWriter writer = new JsonWriter(jsb);
        writer.WriteArrayStart();
        writer.Write(level_end);
        writer.WriteObjectStart();
        writer.WritePropertyName("ectype_name");
        writer.Write(levelname);
        writer.WritePropertyName("result");
        writer.Write("fail");
        writer.WritePropertyName("duration");
        writer.Write(duration);
        writer.WriteObjectEnd();
        writer.WriteArrayEnd();
        TrackHelper.EventTrack(jsb.ToString());
        UmengTrack.EventTrack(jsb.ToString());
        UmengTrack.PlayLevelTrack(3, levelname);
    }

    /// <summary>
    ///视频  按钮点击统计
    /// </summary>
    public void VideoBtnClick(string videoType) {
        // 基础版本写死
        JSONArray jarray = new JSONArray();
        // All three ad fields carry the same videoType string. This click reports only to the JSON
        // trackers, while ClickVideo reports to TrackingIO.
        jarray[0] = new JSONData(click_video);
        jarray[1] = new JSONClass();
        jarray[1].Add("ad_type", new JSONData(videoType));
        jarray[1].Add("ad_position_type", new JSONData(videoType));
        jarray[1].Add("ad_position", new JSONData(videoType));
        TrackHelper.EventTrack(jarray.ToString());
        UmengTrack.EventTrack(jarray.ToString());
    }

    /// <summary>
    /// 视频 点击统计
    /// </summary>
    /// <param name="videoType"></param>
    public void ClickVideo(string videoType) {
        // Sends no JSON. It fires two fixed TrackingIO event names and then reports the click with
        // videoType as the ad id.
        TrackingIO.EventTrack("event_2");
        TrackingIO.EventTrack("event_5");
        TrackingIO.ClickAd(videoType);
    }

    /// <summary>
    /// 视频 开始统计
    /// </summary>
    /// <param name="videoType"></param>
    public void PlayVideoStart(string videoType) {
        JSONArray jarray = new JSONArray();
        jarray[0] = new JSONData(show_video);
        jarray[1] = new JSONClass();
        jarray[1].Add("ad_type", new JSONData(videoType));
        jarray[1].Add("ad_position_type", new JSONData(videoType));
        jarray[1].Add("ad_position", new JSONData(videoType));
        TrackHelper.EventTrack(jarray.ToString());
        UmengTrack.EventTrack(jarray.ToString());
        // After the shared JSON is sent, TrackingIO gets its own start events and then ShowAd,
        // with videoType as the ad id.
        TrackingIO.EventTrack("event_1");
        TrackingIO.EventTrack("event_4");
        TrackingIO.ShowAd(videoType);
    }

    /// <summary>
    /// 视频 结束统计
    /// </summary>
    /// <param name="videoType"></param>
    public void PlayVideoEnd(string videoType, int state = 1) {
        JSONArray jarray = new JSONArray();
        jarray[0] = new JSONData(show_video_end);
        jarray[1] = new JSONClass();
        jarray[1].Add("ad_type", new JSONData(videoType));
        jarray[1].Add("ad_position_type", new JSONData(videoType));
        jarray[1].Add("ad_position", new JSONData(videoType));
        // Only a state of exactly 1 is reported as success. A state of 0, 2 or any other value is
        // reported as fail.
        if (state == 1) {
            jarray[1].Add("result", new JSONData("success"));
        }
        else {
            jarray[1].Add("result", new JSONData("fail"));
        }
        TrackHelper.EventTrack(jarray.ToString());
        UmengTrack.EventTrack(jarray.ToString());
        // The end sends two more fixed TrackingIO events but makes no ad-id call.
        TrackingIO.EventTrack("event_3");
        TrackingIO.EventTrack("event_6");
    }

    /// <summary>
    /// 资源获取
    /// </summary>
    public void GetCurrency(string itemType, string gettype, int value) {
        // Sends two payloads. The full one, including coin_num, goes to TrackHelper. After
        // clearing and resetting, a second payload without coin_num goes to the other tracker's
        // value-event method, so value reaches TrackHelper only.
        StringBuilder jsb = new StringBuilder();
        JsonWriter writer = new JsonWriter(jsb);
        writer.WriteArrayStart();
        writer.Write(get_currency);
        writer.WriteObjectStart();
        writer.WritePropertyName("coin_type");
        writer.Write(itemType);
        writer.WritePropertyName("method");
        writer.Write(gettype);
        writer.WritePropertyName("coin_num");
        writer.Write(value);
        writer.WriteObjectEnd();
        writer.WriteArrayEnd();
        TrackHelper.EventTrack(jsb.ToString());
        jsb.Clear();
        writer.Reset();

        writer.WriteArrayStart();
        writer.Write(get_currency);
        writer.WriteObjectStart();
        writer.WritePropertyName("coin_type");
        writer.Write(itemType);
        writer.WritePropertyName("method");
        writer.Write(gettype);
        writer.WriteObjectEnd();
        writer.WriteArrayEnd();
        UmengTrack.EventValueTrack(jsb.ToString());
    }

    /// <summary>
    /// 使用资源统计
    /// </summary>
    public void CostCurrency(string itemType, string costtype, int value) {
        // Mirrors GetCurrency with the cost event name. The amount again reaches TrackHelper only.
        StringBuilder jsb = new StringBuilder();
        JsonWriter writer = new JsonWriter(jsb);
        writer.WriteArrayStart();
        writer.Write(cost_currency);
        writer.WriteObjectStart();
        writer.WritePropertyName("coin_type");
        writer.Write(itemType);
        writer.WritePropertyName("method");
        writer.Write(costtype);
        writer.WritePropertyName("coin_num");
        writer.Write(value);
        writer.WriteObjectEnd();
        writer.WriteArrayEnd();
        TrackHelper.EventTrack(jsb.ToString());
        jsb.Clear();
        writer.Reset();

        writer.WriteArrayStart();
        writer.Write(cost_currency);
        writer.WriteObjectStart();
        writer.WritePropertyName("coin_type");
        writer.Write(itemType);
        writer.WritePropertyName("method");
        writer.Write(costtype);
        writer.WriteObjectEnd();
        writer.WriteArrayEnd();
        UmengTrack.EventValueTrack(jsb.ToString());
    }
    /// <summary>
    /// 角色升级统计
    /// </summary>
    public void LevelUp(TurretItem turret) {
        // TrackHelper gets the name and level as JSON, while the other tracker gets only the level
        // number through its level-up call.
        JSONArray jarray = new JSONArray();
        jarray[0] = new JSONData(level_up);
        jarray[1] = new JSONClass();
        jarray[1].Add("Name", new JSONData(turret.displayName));
        jarray[1].Add("Lv", new JSONData(turret.Lv));
        TrackHelper.EventTrack(jarray.ToString());
        UmengTrack.LevelUpTrack(turret.Lv);
    }

    /// <summary>
    /// 点击PVE 按钮
    /// </summary>
    public void ClickPveButton() {
        // The array holds only the event name, with no property object. ClickPveStartButton builds
        // the same shape.
        JSONArray jarray = new JSONArray();
        jarray[0] = new JSONData("gt_click-pws");
        TrackHelper.EventTrack(jarray.ToString());
        UmengTrack.EventTrack(jarray.ToString());
    }

    /// <summary>
    /// 点击PVE 模式中开始关卡按钮后的统计
    /// </summary>
    public void ClickPveStartButton() {
        JSONArray jarray = new JSONArray();
        jarray[0] = new JSONData("gt_start-pws");
        TrackHelper.EventTrack(jarray.ToString());
        UmengTrack.EventTrack(jarray.ToString());
    }

    /// <summary>
    /// boss 关卡中选 buff
    /// </summary>
    /// <param name="buff"></param>
    public void PveSelectBuff(PVEBuff buff) {
        JSONArray jarray = new JSONArray();
        jarray[0] = new JSONData("gt_buff");
        jarray[1] = new JSONClass();
        // rarity is sent as its enum member name rather than as the number PVEBuffItem uses to
        // pick sprites.
        jarray[1].Add("buff_type", new JSONData(buff.rarity.ToString()));
        jarray[1].Add("buff_name", new JSONData(buff.displayName));
        TrackHelper.EventTrack(jarray.ToString());
        UmengTrack.EventTrack(jarray.ToString());
    }

    /// <summary>
    /// 跟随英雄 释放技能
    /// </summary>
    /// <param name="heroName"></param>
    public void PveReleaseHeroSkill(string heroName) {
        JSONArray jarray = new JSONArray();
        jarray[0] = new JSONData("gt_jn_pws");
        jarray[1] = new JSONClass();
        jarray[1].Add("hero_name", new JSONData(heroName));
        TrackHelper.EventTrack(jarray.ToString());
        UmengTrack.EventTrack(jarray.ToString());
    }


    /// <summary>
    /// 燃爆积分转换成经验
    /// </summary>
    /// <param name="integral">积分</param>
    /// <param name="levelBefore">转换前级数</param>
    /// <param name="levelAfter">转换后级数</param>
    public void PveGetRankIntegral(int integral, string levelBefore, string levelAfter) {
        JSONArray jarray = new JSONArray();
        jarray[0] = new JSONData("gt_duanwei");
        jarray[1] = new JSONClass();
        // The points are sent as a number, while both levels are passed through as the caller's
        // strings.
        jarray[1].Add("get_exp", new JSONData(integral));
        jarray[1].Add("nowlev", new JSONData(levelBefore));
        jarray[1].Add("aflev", new JSONData(levelAfter));
        TrackHelper.EventTrack(jarray.ToString());
        UmengTrack.EventTrack(jarray.ToString());
    }
    /// <summary>
    /// Reports a PVE reward with the item name, the count and the caller's method string, in the
    /// usual [name, {properties}] shape, to both JSON trackers.
    /// </summary>
    public void PveGetReward(string itemName, int num, string method) {
        JSONArray jarray = new JSONArray();
        jarray[0] = new JSONData("gt_jiangli_pws");
        jarray[1] = new JSONClass();
        jarray[1].Add("name", new JSONData(itemName));
        jarray[1].Add("num", new JSONData(num));
        jarray[1].Add("method", new JSONData(method));
        TrackHelper.EventTrack(jarray.ToString());
        UmengTrack.EventTrack(jarray.ToString());
    }
    /// <summary>
    /// PVE 成功结束
    /// </summary>
    /// <param name="id">第几关</param>
    /// <param name="duration">用时</param>
    public void PveStageSuccess(int id, int duration) {
        // A stage id of 4 gives "Stage_4". It is stored under ID and reused for the progress call
        // with status 2.
        string stagename = "Stage_" + id;
        JSONArray jarray = new JSONArray();
        jarray[0] = new JSONData(pve_stage_end);
        jarray[1] = new JSONClass();
        jarray[1].Add("ID", new JSONData(stagename));
        jarray[1].Add("result", new JSONData("success"));
        jarray[1].Add("duration", new JSONData(duration));
        TrackHelper.EventTrack(jarray.ToString());
        UmengTrack.EventTrack(jarray.ToString());
        UmengTrack.PlayLevelTrack(2, stagename);
    }

    /// <summary>
    /// PVE 失败结束
    /// </summary>
    /// <param name="id">第几关</param>
    /// <param name="duration">用时</param>
    public void PveStageFailed(int id, int duration) {
        // Same as PveStageSuccess except that result is fail and the progress status is 3.
        string stagename = "Stage_" + id;
        JSONArray jarray = new JSONArray();
        jarray[0] = new JSONData(pve_stage_end);
        jarray[1] = new JSONClass();
        jarray[1].Add("ID", new JSONData(stagename));
        jarray[1].Add("result", new JSONData("fail"));
        jarray[1].Add("duration", new JSONData(duration));
        TrackHelper.EventTrack(jarray.ToString());
        UmengTrack.EventTrack(jarray.ToString());
        UmengTrack.PlayLevelTrack(3, stagename);
    }
}
