/*
 * Lists the player's Facebook friends who do not have the app installed so they can be invited.
 * Init logs in, and only a successful login fetches the friends. Refresh builds one cell per
 * friend, then every cell starts selected. The search box filters cells by name, the select-all
 * button toggles every cell, and the send button invites the selected friends' ids and then closes
 * the page.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Ixvovik;
using LitJson;

public class FacebookInvitePage : PopPageBase
{
    public GameObject content;
    public GameObject itemPrefab;
    public InputField input;

    public List<FBFriendInfo> list;
    public FacebookInviteCell[] cells;
    public GameObject selectAllSign;
    public GameObject sendBtn;
    public GameObject sendBtn_Disable;

    private bool isSelectAll = false;

    public override void Init(params object[] options)
    {
        base.Init(options);

        // Any login state other than success leaves the page empty.
        FBManager.Instance.Login((state, msg) => 
        {
            if (state == FBManager.FBResultState.success)
            {
                GetFriends();
            }
        });
    }
    
    void GetFriends()
    {
        FBManager.Instance.GetNoInstallFriend((infos) =>
        {
            list = infos;
            Refresh();
            SelectAll();
        });
    }

    void SelectAll()
    {
        for (int i = 0; i < cells.Length; i++)
        {
            cells[i].Select(true);
        }
        isSelectAll = true;
        selectAllSign.gameObject.SetActive(true);
    }

    void Refresh()
    {
        // The cells array is sized to the friend count and filled in list order, so cells[i]
        // matches list[i].
        cells = new FacebookInviteCell[list.Count];
        for (int i = 0; i < list.Count; i++)
        {
            GameObject obj = Instantiate(itemPrefab) as GameObject;
            obj.transform.SetParent(content.transform, false);
            FacebookInviteCell cell = obj.GetComponent<FacebookInviteCell>();
            cell.Init(list[i], this);
            cells[i] = cell;
        }
        RectTransform rect = content.GetComponent<RectTransform>();
        // The height uses integer division: 5 friends give 93 * (5 / 2 + 1) = 93 * 3 = 279.
        rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (93 * (list.Count / 2 + 1)));
    }

    public void RefreshSendBtn()
    {
        bool flag = false;
        // The scan stops at the first selected cell. With no selected cells, or no cells at all,
        // only the disabled button shows.
        for (int i = 0; i < cells.Length; i++)
        {
            if (cells[i].IsSelected)
            {
                flag = true;
                break;
            }
        }
        sendBtn.gameObject.SetActive(flag);
        sendBtn_Disable.gameObject.SetActive(!flag);
    }

    #region Event
    public void OnSearchValueChanged()
    {
        string str = input.text;
        for (int i = 0; i < cells.Length; i++)
        {
            // This is a case-insensitive substring test on the name, so an empty search text shows
            // every cell.
            cells[i].gameObject.SetActive(cells[i].FBName.ToLower().Contains(str.ToLower()));
        }
    }

    public void OnCloseBtnClick()
    {
        Close();
    }

    public void OnSelectAllBtnClick()
    {
        isSelectAll = !isSelectAll;
        for (int i = 0; i < cells.Length; i++)
        {
            cells[i].IsSelected = isSelectAll;
        }
        selectAllSign.gameObject.SetActive(isSelectAll);
        RefreshSendBtn();
    }

    public void OnSendBtnClicke()
    {
        List<string> list = new List<string>();
        // The analytics event is sent on every press, before the code checks whether anything is
        // selected.
        TalkingDataUtils.SendInviteFriend("invite_friend_send");
        for (int i = 0; i < cells.Length; i++)
        {
            if (cells[i].IsSelected)
            {
                list.Add(cells[i].FBID);
            }
        }
        if (list.Count > 0)
        {
            // The page closes whenever the invite callback runs, whatever its success value. With
            // nothing selected no request is made and the page stays open.
            FBManager.Instance.FBInviteFriend(list, (success) =>
            {
                Close();
            });
        }
    }
    #endregion
}
