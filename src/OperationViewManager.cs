/*
 * Runs a sequence of popups once per reset. PopView starts it only from none. Each step stores the
 * following step in _status before showing its page, and when one of four listed pop pages is
 * destroyed, OnPopPageDestory resumes from that stored step. The order is rank reward, 7-day sign,
 * sign, announcement, account bind prompt, then end. At end nothing more runs until Init or Clear
 * sets none again.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;

public class OperationViewManager : MonoBehaviour
{
    public enum Status
    {
        none = 0,
        rankReward,
        sign7,
        sign,
        announcement,
        bindFB,
        end
    }
    /// <summary>
    /// Holds the next step to run, not the page currently shown.
    /// </summary>
    Status _status;

    /// <summary>
    /// Gets the instance.
    /// </summary>
    /// <value>The instance.</value>
    public static OperationViewManager Instance
    {
        get
        {
            if (GameRoot.Instance != null)
            {
                return GameRoot.Instance.operationViewManager;
            }
            return null;
        }
    }

    /// <summary>
    /// Raises the awake event.
    /// </summary>
    void Awake()
    {
        EventDispatcher.RegEvent(UIEventKeyDef.UI_PopPage_Destory, OnPopPageDestory);
    }

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    void OnDestroy()
    {
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_PopPage_Destory, OnPopPageDestory);
    }

    object[] OnPopPageDestory(bool hasCallback, object[] options)
    {
        string key = (string)options[0];
        // Only these four page keys move the sequence forward, and any other page's destruction is
        // ignored.
        if (key == "RankRewardsPopPage" || key == "Sign7PopPage" || key == "SignPage" || key == "Announcement")
        {
            PopViewNext();
        }
        return null;
    }

    public void Init()
    {
        Clear();
    }

    public void Clear()
    {
        _status = Status.none;
    }

    public void PopView()
    {

        // From any value other than none, PopView does nothing, so a second call cannot restart
        // the sequence.
        if (_status == Status.none)
        {
            _status = Status.rankReward;
            PopRankReward();
        }
    }

    void PopViewNext()
    {
        // none, rankReward and end have no case here, so resuming from them is a no-op.
        switch (_status)
        {
            case Status.sign7: PopSign7(); break;
            case Status.sign: PopSign(); break;
            case Status.announcement: PopAnnouncement(); break;
            case Status.bindFB: PopBindFB(); break;
        }
    }

    bool IsUnLock()
    {
        if (GlobalMiscData.TutorialPhase != TutorialPhase.Challenge
            && GlobalMiscData.TutorialPhase != TutorialPhase.PK
            && StageManager.Instance.IsStageLevelWin(11060))
        {
            return true;
        }
        return false;
    }

    void PopRankReward()
    {
        // The rank reward step shows nothing and goes straight on to the 7-day sign step.
        _status = Status.sign7;
        PopViewNext();
    }

    void PopSign7()
    {
        // The status is set before popping, so the destroy event of Sign7PopPage resumes at the
        // sign step.
        _status = Status.sign;
        if (Sign7PopPage.CanPop())
        {
            PageManager.Instance.PopPage("Sign7PopPage");
        }
    }

    void PopSign()
    {
        _status = Status.announcement;
        // When signing is not possible, the sequence skips straight to the announcement step
        // instead of waiting for a page to close.
        if (SignPage.CanSign())
        {
            PageManager.Instance.PopPage("SignPage");
        }
        else
        {
            PopViewNext();
        }
    }

    void PopAnnouncement()
    {
        _status = Status.bindFB;
        PageManager.Instance.PopPage("Announcement");
    }

    void PopBindFB()
    {
        // end is set first, so the sequence stops after this step whether or not the prompt
        // appears.
        _status = Status.end;
        Debug.Log(string.Format("type={0} state={1}", LoginManager.Instance.GetAccountInfo().type, LocalDataManager.Instance.GetFaceBookTokenState()));
        // Only GameCenter or GooglePlay accounts with token state 1 see the prompt. Saving state 2
        // right after means later passes skip it while the state stays 2.
        if (LoginManager.Instance.GetAccountInfo().type == AccountType.GameCenter
            || LoginManager.Instance.GetAccountInfo().type == AccountType.GooglePlay)
        {
            if (LocalDataManager.Instance.GetFaceBookTokenState() == 1)
            {
                PopBindFBPage();
                LocalDataManager.Instance.SaveFaceBookTokenState(2);
            }
        }
    }

    void PopBindFBPage()
    {
        SimplePopPage.Options options = new SimplePopPage.Options();
        options.style = SimplePopPage.Style.TwoBtn;
        options.title = Localization.Instance.GetText("warn001");
        options.content = Localization.Instance.GetText("warn083");
        options.ignorAndroidBack = false;
        options.tipLBtn = Localization.Instance.GetText("button001");
        options.tipRBtn = Localization.Instance.GetText("button158");
        // The left button opens the notice. The right button starts a bind, and a non-zero error
        // code from it opens the notice.
        options.actionLBtn = () => 
            {
                PopBindFBNoticePage();
            };
        options.actionRBtn = () => 
            {
                FBManager.Instance.FBBind((ec) => 
                    {
                        if (ec != 0)
                        {
                            PopBindFBNoticePage();
                        }
                    });
            };
        HudManager.Instance.PopSimplePopView(options);
    }

    void PopBindFBNoticePage()
    {
        SimplePopPage.Options options = new SimplePopPage.Options();
        options.style = SimplePopPage.Style.TwoBtn;
        options.title = Localization.Instance.GetText("warn001");
        options.content = Localization.Instance.GetText("warn084");
        options.ignorAndroidBack = false;
        options.tipLBtn = Localization.Instance.GetText("button127");
        options.tipRBtn = Localization.Instance.GetText("button158");
        // The notice has no left action. Its right button retries the bind, and each failure opens
        // another notice.
        options.actionRBtn = () => 
            {
                FBManager.Instance.FBBind((ec) =>
                    {
                        if (ec != 0)
                        {
                            PopBindFBNoticePage();
                        }
                    });
            };
        HudManager.Instance.PopSimplePopView(options);
    }
}
