/*
 * Shows a popup of player icons with scores for either stage or challenge rankings.
 * FriendIconsPopPage reads the type, a friend dictionary and the player's own score from Init,
 * then rebuilds the content. The player's own entry comes first when the score is positive,
 * followed by up to 20 friends, each a FriendIconItem filled from its FriendInfo. The title names
 * the stage or challenge index taken from the first available record.
 */
using UnityEngine;
using System.Collections.Generic;
using Ixvovik;
using UnityEngine.UI;

public class FriendIconItem : MonoBehaviour
{
    public PlayerIconWidget _player;
    public Label _name;
    public Label _score;

    private FriendInfo _data;
    private FriendIconWidgetType _type;

    /// <summary>
    /// The type decides whether the stage score or the challenge score is shown; a missing record
    /// shows an empty score.
    /// </summary>
    public void SetData(FriendIconWidgetType type, FriendInfo fi)
    {
        _type = type;
        _data = fi;
        Refresh();
    }

    /// <summary>
    /// Fills the item from the logged-in player's data instead of a FriendInfo; _data stays null,
    /// so Refresh leaves this item untouched.
    /// </summary>
    public void SetSelfData(int selfScore)
    {
        UserRoleSrvData urrInfo = UserRoleManager.Instance.userRoleInfo.srvData;
        _player.Refresh(urrInfo.icon, urrInfo.vip);
        _name.Text = urrInfo.name;
        _score.Text = selfScore.ToString();
    }

    private void Refresh()
    {
        if (_data != null)
        {
            _player.Refresh(_data.InfoData.icon, _data.InfoData.vip);
            _name.Text = _data.InfoData.name;

            if (_type == FriendIconWidgetType.stage)
            {
                if (_data.InfoData.stage != null)
                {
                    _score.Text = _data.InfoData.stage.score.ToString();
                }
                else
                {
                    _score.Text = string.Empty;
                }
            }
            else
            {
                if (_data.InfoData.challenge != null)
                {
                    _score.Text = _data.InfoData.challenge.score.ToString();
                }
                else
                {
                    _score.Text = string.Empty;
                }
            }
        }
    }
}

public class FriendIconsPopPage : PopPageBase {
    public GameObject _itemPrefab;
    public Label _title;
    public RectTransform _content;

    private Dictionary<int, FriendInfo> _data;
    private FriendIconWidgetType _type;
    private int _selfScore;

    public override void Init(params object[] options)
    {
        base.Init(options);

        // The type arrives boxed as an int and is cast through int to the enum; a null options[1]
        // skips the friend entries.
        _type = (FriendIconWidgetType)(int)options[0];
        _data = (Dictionary<int, FriendInfo>)options[1];
        _selfScore = (int)options[2];
        
        Refresh();
    }

    public void OnClickClose()
    {
        Close();
    }

    private void Refresh()
    {
        DestoryAllChild(_content);

        //插入自己Item
        int maxIndex = -1;
        // A score of zero or less leaves out the player's own entry; for challenges, a positive
        // score takes the title index from ChallengeDataManager.
        if (_selfScore > 0)
        {
            AddSelf(_selfScore);
            if (_type == FriendIconWidgetType.challenge)
            {
                maxIndex = ChallengeDataManager.Instance.maxIndex;
            }
        }

        //插入好友
        if (_data != null)
        {
            int count = 0;
            foreach (FriendInfo fi in _data.Values)
            {
                // Only the first friend with a record sets the index while it is still -1; later
                // friends never change it.
                if (maxIndex == -1)
                {
                    if (_type == FriendIconWidgetType.stage)
                    {
                        if (fi.InfoData.stage != null)
                        {
                            maxIndex = fi.InfoData.stage.id;
                        }
                    }
                    else
                    {
                        if (fi.InfoData.challenge != null)
                        {
                            maxIndex = fi.InfoData.challenge.index;
                        }
                    }
                }
                Add(fi);
                count++;

                // Stops after 20 friends, so there are at most 21 items counting the player's own.
                if (count >= 20)
                {
                    break;
                }
            }
        }


        //设置标题
        _title.Text = string.Empty;
        if (maxIndex >= 0)
        {
            if (_type == FriendIconWidgetType.stage)
            {
                int key = 0;
                int value = 0;
                int valueSmall = 0;
                // Takes the part above 10000 and the last three digits: maxIndex 30512 gives key 3
                // and valueSmall 512, so the Stage lookup uses 3512.
                key = maxIndex / 10000;
                value = maxIndex % 10000;
                valueSmall = value % 1000;
                key = key * 1000 + valueSmall;

                Stage data = DAO<Stage>.GetInfoWithCondition("Stage","id", key);
                if (data != null)
                {
                    string stage = string.Format("{0}-{1} {2}", data.chapter_id, data.no, Localization.Instance.GetText(data.name));
                    _title.Text = string.Format(Localization.Instance.GetText("warn019"), stage);
                }
            }
            else
            {
                // The index is shown plus one, so index 4 appears as 5.
                _title.Text = string.Format(Localization.Instance.GetText("warn065"), maxIndex + 1);
            }
        }
        
    }

    /// <summary>
    /// Destroy only takes effect at the end of the frame, so DetachChildren is needed to empty the
    /// content immediately, before new items are added and the grid width is measured.
    /// </summary>
    private void DestoryAllChild(Transform tf)
    {
        for (int i = 0; i < tf.childCount; ++i)
        {
            GameObject.Destroy(tf.GetChild(i).gameObject);
        }
        tf.DetachChildren();
    }

    private void AddSelf(int selfScore)
    {
        GameObject tempObj = GameObject.Instantiate<GameObject>(_itemPrefab);
        RectTransform tempRect = tempObj.GetComponent<RectTransform>();
        tempRect.SetParent(_content, false);
        FriendIconItem item = tempObj.GetComponent<FriendIconItem>();
        item.SetSelfData(selfScore);

        // Width is recomputed after every added item so the horizontal content grows with the
        // grid.
        float contentWidth = UiUtil.GetGridWidth(_content);
        _content.sizeDelta = new Vector2(contentWidth, _content.sizeDelta.y);
    }

    private void Add(FriendInfo fi)
    {
        GameObject tempObj = GameObject.Instantiate<GameObject>(_itemPrefab);
        RectTransform tempRect = tempObj.GetComponent<RectTransform>();
        tempRect.SetParent(_content, false);
        FriendIconItem item = tempObj.GetComponent<FriendIconItem>();
        item.SetData(_type, fi);

        float contentWidth = UiUtil.GetGridWidth(_content);
        _content.sizeDelta = new Vector2(contentWidth, _content.sizeDelta.y);
    }
}
