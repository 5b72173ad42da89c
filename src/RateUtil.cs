/*
 * Shows a two-button prompt asking the player to rate the app, and decides when it may appear,
 * keeping its state in PlayerPrefs. The right button opens the store page and sets hasRate, which
 * blocks every later prompt. In challenge mode the left button sets a key for the current local
 * date, which blocks the challenge prompt until the date changes. Both checks return false unless
 * the static rateFlag is true.
 */
using UnityEngine;
using Ixvovik;

public class RateUtil:MonoBehaviour
{
    private static RateUtil _instance;

    private static readonly string packageName = "com.torberix.herofire";

    public static bool rateFlag = false;

    public static void ShowRateView(RateType type)
    {
        SimplePopPage.Options op = new SimplePopPage.Options();
        op.style = SimplePopPage.Style.TwoBtn;
        op.title = Localization.Instance.GetText("warn079");
        if (type == RateType.PVP)
        {
            op.content = Localization.Instance.GetText("warn077");
        }
        else if (type == RateType.CHALLENGE)
        {
            op.content = Localization.Instance.GetText("warn078");
            op.actionLBtn = () =>
            {
                OnCancleInChallenge();
            };
        }
        op.tipLBtn = Localization.Instance.GetText("button127");
        op.tipRBtn = Localization.Instance.GetText("button128");
        op.actionRBtn = () =>
        {
            Application.OpenURL("market://details?id=" + RateUtil.packageName);
            RateUtil.OnRateClick();
        };
        HudManager.Instance.PopSimplePopView(op);
    }

    public enum RateType
    {
        PVP = 0,
        CHALLENGE = 1,
    }

    public static void OnRateClick()
    {
        PlayerPrefs.SetInt("hasRate", 1);
    }

    public static void OnCancleInChallenge()
    {
        PlayerPrefs.SetInt("rate_"+System.DateTime.Now.ToString("yyyyMMdd"), 1);
    }

    public static bool CheckNeedShowRateInPVP()
    {
        if (!rateFlag)
            return false;
        if (PlayerPrefs.GetInt("hasRate") == 1)
            return false;
        return true;
    }

    public static bool CheckNeedShowRateInChallenge(int max_level, int max_score)
    {
        if (!rateFlag)
            return false;
        if (PlayerPrefs.GetInt("hasRate") == 1)
            return false;
        // The challenge prompt also needs a nonzero saved max score and a max_level of at least
        // 12, so a max_level of 11 returns false.
        if (ChallengeDataManager.Instance.maxScore == 0)
            return false;
        if (max_level < 12)
            return false;
        if (PlayerPrefs.GetInt("rate_" + System.DateTime.Now.ToString("yyyyMMdd")) == 1)
            return false;
        return true;
    }
}
