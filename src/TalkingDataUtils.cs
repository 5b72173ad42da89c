using UnityEngine;
using UnityEngine.Purchasing;
using Ixvovik;
using System.Collections.Generic;

/// <summary>
/// 统计数据是事件唯一必填参数，请务必先确认您工程中是否添加了参数。
/// 请勿用任何事件标识符作为事件参数。
/// 数字类型的参数不能是字符型。
/// 数组/列表类型参数不能包含字符null。
/// 历史记录中只有最后20个参数条目会被保留，如有重复还会更少。
/// 将任何ID参数作为数字类型发送将会被舍弃。
/// SDK会根据以下类别生成事件信息：游戏中的道具，已通过的和未通过的关卡，等级，职业，性别，获得金币钻石，物品种类，服务器，升级，成就，货币余额，现有的，各种事件，游戏中使用的货币，等级和错误等等 ...
/// </summary>
public class TalkingDataUtils : MonoBehaviour
{
    void Awake()
    {
    }

    void OnApplicationPause(bool pauseStatus)
    {
    }

    /// <summary>
    /// 游戏内部切换tab、页面、步骤时请记录事件
    /// </summary>
    public static PVP_Mode_list _pvpMode = PVP_Mode_list.none;
    /// <summary>
    /// 事件统计
    /// </summary>
    /// <param name="actionId"></param>
    public static void OnEvent(string actionId, Dictionary<string, object> parameters)
    {
    }

    /// <summary>
    /// 注册
    /// </summary>
    public static void Tutorial_register()
    {
    }

    /// <summary>
    /// 单人模式统计
    /// </summary>
    public static void Tutorial_sp()
    {
    }
    /// <summary>
    /// 单人模式统计
    /// </summary>
    public static void Tutorial_01()
    {
    }
    /// <summary>
    /// 单人模式统计
    /// </summary>
    public static void Tutorial_02()
    {
    }
    /// <summary>
    /// 单人模式统计
    /// </summary>
    public static void Tutorial_03()
    {
    }
    /// <summary>
    /// 单人模式统计
    /// </summary>
    public static void Tutorial_04()
    {
    }
    /// <summary>
    /// 单人模式统计
    /// </summary>
    public static void Tutorial_05()
    {
    }
    /// <summary>
    /// 单人模式统计
    /// </summary>
    public static void Tutorial_06()
    {
    }

    public static void Tutorial_07()
    {
    }

    public static void Tutorial_08()
    {
    }

    public static void Tutorial_09()
    {
    }
    /// <summary>
    /// player下部东西如hangar store等  （PvE等级）
    /// </summary>
    public static void Tutorial_10()
    {
    }

    /// <summary>
    /// 第一次功能
    /// </summary>
    public static void Tutorial_11()
    {
    }

    /// <summary>
    /// 第一次功能
    /// </summary>
    public static void Tutorial_12()
    {
    }

    /// <summary>
    /// 第一次功能
    /// </summary>
    public static void Tutorial_13()
    {
        // Level is sent as text, not as a number.
        Dictionary<string, object> parameters = new Dictionary<string ,object>();
        parameters.Add("level", UserRoleManager.Instance.userRoleInfo.srvData.lv.ToString());
        OnEvent(TalkingDataEvent.Tutorial_13, parameters);
    }

    /// <summary>
    /// 第一次功能
    /// </summary>
    public static void Tutorial_14()
    {
    }


    public static void Tutorial_15()
    {
    }

    public static void Tutorial_16()
    {
    }
    public static void Tutorial_17()
    {
    }

    public static void Tutorial_18()
    {
    }

    public static void Tutorial_19()
    {
    }

    public static void Tutorial_20()
    {
    }

    public static void Tutorial_21()
    {
    }
    /// <summary>
    /// quit
    /// </summary>
    public static void Tutorial_22()
    {
    }

    /// <summary>
    ///  209 1v1 普通自动
    /// </summary>
    public static void pk_1v1_auto()
    {
    }

    /// <summary>
    /// 210 1v1 普通交友
    /// </summary>
    public static void pk_1v1_invite()
    {
    }
    /// <summary>
    /// 211 2v2 普通随机
    /// </summary>
    public static void pk_2v2_auto()
    {
    }
    /// <summary>
    /// 212 2v2 普通交友
    /// </summary>
    public static void pk_2v2_invite()
    {
    }

    /// <summary>
    /// 251 PVE死亡 所有一体模式的副本都要记录 不分简单 普通 困难
    /// </summary>
    public static void pve_dead()
    {
    }

    /// <summary>
    /// PVE记录
    /// </summary>
    public static void pve_begin(int levelid)
    {
    }
    /// <summary>
    /// PVE记录
    /// </summary>
    public static void pve_complete(int levelid)
    {
    }
    /// <summary>
    /// PVE记录
    /// </summary>
    public static void pve_quit(int levelid)
    {
    }

    /// <summary>
    /// 健身中死亡
    /// </summary>
    public static void challenge_dead(int levelid)
    {
    }

    #region 钻石购买

    /// <summary>
    /// 265 商城购买钻石记录
    /// </summary>
    public static void store_buy(int goodsid, int price)
    {
    }

    /// <summary>
    /// 266 金币购买记录
    /// </summary>
    public static void gold_buy(int number, int price)
    {
    }

    #endregion

    /// <summary>
    /// 294 新手演练点击统计
    /// </summary>
    public static void NewbieTrainClick()
    {
    }
    /// <summary>
    /// 295 新手演练 返回天数
    /// </summary>
    public static void NewbieTrainClamp(int day)
    {
    }

    #region 扫荡

    /// <summary>
    /// 296 扫荡48H前开始点扫荡按键
    /// </summary>
    public static void OnRaidBtnClick()
    {

    }
    /// <summary>
    /// 296 扫荡48H前开始点扫荡按键
    /// </summary>
    public static void OnRaidByTimes(int times)
    {
    }

    /// <summary>
    /// 297 扫荡中点击商品
    /// </summary>
    public static void OnClickStore()
    {
    }

    /// <summary>
    /// 297 扫荡中点击商品
    /// </summary>
    public static void OnClickStoreItem()
    {
    }

    /// <summary>
    /// 298 扫荡结束点击领取奖励按钮
    /// </summary>
    public static void OnRaidOverByTimes(int times)
    {
    }

    /// <summary>
    /// 第一次进入健身房
    /// </summary>
    public static void OnFirstChallengeEnter()
    {
    }

    /// <summary>
    /// 中途退出健身房
    /// </summary>
    public static void OnFirstChallengeExit(int levelId)
    {
    }

    #endregion

    /// <summary>
    /// 用于记录
    /// </summary>
    public static void pvp_error(pvp_error_list pel)
    {
    }

    public static void pvp_win()
    {
    }

    /// <summary>
    /// 统计没次购买体力次数
    /// </summary>
    public static void BuyEp(int count)
    {
    }

    /// <summary>
    /// 统计雇佣好友按钮点击 请求次数 花费钻石
    /// </summary>
    public static void HireFriend(int times, int gems)
    {

    }

    /// <summary>
    /// 充值请求
    /// </summary>
    public static void OnChargeRequest(string orderId, string iapId, double currencyAmount, string currencyType, double virtualCurrencyAmount, string paymentType)
    {
    }

    /// <summary>
    /// 推送充值成功
    /// </summary>
    public static void OnCargeSuccess(string orderId)
    {
    }

    /// <summary>
    /// 统计签到ID次数
    /// </summary>
    /// <param name="idx">当前签到是第几天</param>
    public static void ReSign(int idx)
    {

    }

    /// <summary>
    /// 统计点击刷新次数
    /// </summary>
    public static void BuyMallRefresh(int count)
    {

    }

    /// <summary>
    /// 统计点击邀请好友按钮次数
    /// </summary>
    public static void SendInviteFriend(string id)
    {

    }

    /// <summary>
    /// PVE进入退出
    /// </summary>
    public static void GoLevel(int id)
    {
    }

    /// <summary>
    /// PVE 完成
    /// </summary>
    public static void FinishLevel(int id)
    {
    }

    /// <summary>
    /// 注册
    /// </summary>
    public static void OnFirstFBRegistered()
    {
    }
    /// <summary>
    /// 注册
    /// </summary>
    public static void OnFirstFBRegisteredSucc()
    {
    }
    /// <summary>
    /// 注册
    /// </summary>
    public static void OnFirstFBRegisteredFail()
    {
    }
    /// <summary>
    /// 注册
    /// </summary>
    public static void OnFirstFBRegisteredFailP()
    {
    }



    /// <summary>
    /// 注册
    /// </summary>
    public static void OnFirstGCRegistered()
    {

    }
    /// <summary>
    /// 注册
    /// </summary>
    public static void OnFirstGCRegisteredSucc()
    {

    }
    /// <summary>
    /// 注册
    /// </summary>
    public static void OnFirstGCRegisteredFail()
    {

    }
    /// <summary>
    /// 注册
    /// </summary>
    public static void OnFirstGCRegisteredFailP()
    {

    }



    /// <summary>
    /// 注册
    /// </summary>
    public static void OnFirstGPRegistered()
    {
    }
    /// <summary>
    /// 注册
    /// </summary>
    public static void OnFirstGPRegisteredSucc()
    {
    }
    /// <summary>
    /// 注册
    /// </summary>
    public static void OnFirstGPRegisteredFail()
    {

    }
    /// <summary>
    /// 注册
    /// </summary>
    public static void OnFirstGPRegisteredFailP()
    {

    }


    /// <summary>
    /// 注册
    /// </summary>
    public static void OnFirstNewRegistered()
    {
    }
    /// <summary>
    /// 注册
    /// </summary>
    public static void OnFirstNewRegisteredSucc()
    {
    }
    /// <summary>
    /// 注册
    /// </summary>
    public static void OnFirstNewRegisteredCancel()
    {
    }

    /// <summary>
    /// 注册
    /// </summary>
    public static void OnFirstTouristRegistered()
    {
    }
    /// <summary>
    /// 注册
    /// </summary>
    public static void OnFirstTouristRegisteredSucc()
    {
    }

    /// <summary>
    /// quit
    /// </summary>
    public static void OnDBExit()
    {
    }

    /// <summary>
    /// app
    /// </summary>
    public static void OnFirstOpenGame(bool isOk)
    {
    }

    /// <summary>
    /// app
    /// </summary>
    public static void OnFirstEnterPage()
    {

    }

    /// <summary>
    /// app
    /// </summary>
    public static void OnFirstEnterPageReady()
    {

    }

    /// <summary>
    /// app
    /// </summary>
    public static void OnFirstAndroid6_Verification()
    {
    }


    /// <summary>
    /// 首次事件记录  比如第一次登陆 第一次进入页面 第一次玩PVE。
    /// </summary>
    static bool _firstEnter = false;
    /// <summary>
    /// 只应该发送一次，以后不发送
    /// </summary>
    /// <param name="eventName"></param>
    static void OnFirstEventRecord(string eventName)
    {
    }

    /// <summary>
    /// Network type and ping are accepted but nothing is recorded.
    /// </summary>
    public static void LogNetworkInfo(string networkType, double pingValue)
    {
    }

    /// <summary>
    /// Maps 1 to 4 to difficulty suffixes; any other mode gives "_None".
    /// </summary>
    public static string GetGveMode(int mode) {
        string modeStr = "_None";
        switch (mode) {
            case 1:
                modeStr = "_Easy";
                break;
            case 2:
                modeStr = "_Hard";
                break;
            case 3:
                modeStr = "_Epic";
                break;
            case 4:
                modeStr = "_Legendary";
                break;
        }
        return modeStr;
    }

    /// <summary>
    /// Builds a name such as GVE_Start_Hard_Auto and level lv_12, but neither is passed on.
    /// </summary>
    public static void SendGVEStartEvent(int mode, bool isAuto, int lv) {
        string eventStr = "GVE_Start";
        string modeStr = GetGveMode(mode);
        eventStr += modeStr;
        if (isAuto) {
            eventStr += "_Auto";
        }
        else {
            eventStr += "_Invite";
        }
        var param = new Dictionary<string, object>{
            {"level", "lv_" + lv.ToString()}
        };
    }

    /// <summary>
    /// Like the start event, with a win or loss result; the built data is not sent.
    /// </summary>
    public static void SendGVEEndEvent(int mode, bool isAuto, int lv, bool win) {
        string eventStr = "GVE_End";
        string modeStr = GetGveMode(mode);
        eventStr += modeStr;
        if (isAuto) {
            eventStr += "_Auto";
        }
        else {
            eventStr += "_Invite";
        }
        var param = new Dictionary<string, object>{
            {"level", "lv_" + lv.ToString()},
            {"result", win ? "win" : "loss"}
        };
    }

    /// <summary>
    /// The first value is none, matching the default of _pvpMode.
    /// </summary>
    public enum PVP_Mode_list
    {
        none,
        /// <summary>
        /// 自动匹配1v1
        /// </summary>
        pk_1v1_auto,
        /// <summary>
        /// 好友邀请1v1
        /// </summary>
        pk_1v1_invite,
        /// <summary>
        /// 自动匹配2v2
        /// </summary>
        pk_2v2_auto,
        /// <summary>
        /// 好友邀请2v2
        /// </summary>
        pk_2v2_invite
    }

    public enum pvp_error_list
    {
        /// <summary>
        /// 自动失败
        /// </summary>
        auto_faild,
        /// <summary>
        /// 链接闪退
        /// </summary>
        flash,
        /// <summary>
        /// 成功退出
        /// </summary>
        quit,
        /// <summary>
        /// 网络失败
        /// </summary>
        net_disconnect,
        /// <summary>
        /// 正常输了
        /// </summary>
        lost,
        /// <summary>
        /// 其他
        /// </summary>
        other
    }
}
