/*
 * Lists award drops per level in a UITableView, one LevelDrop row for each entry of
 * ChallengeManager.AllAwards. Awake sets the table's row count to the number of award lists. It
 * also wires the refresh callback, which relabels a row with its index plus one, returns the row's
 * old icons to the pool and spawns a non-touchable award icon for each award. Reload then fills
 * the table.
 */
using UnityEngine;
using System.Collections.Generic;
using Ixvovik;
using Ixvovik.Protocol;
using UnityEngine.UI;

public class LevelDrop : UITableCell
{
    public Text title;
    string textFormat;
    public GameObject lootRoot;

    public Text gold;

    int _level;


    void Awake()
    {
        // The title's authored text is kept as the format string, so this must run before Level is
        // first set. Setting Level to 3 then formats {0} as 3.
        textFormat = title.text;
        gold.text = (ChallengeManager.Instance.Gold + ChallengeManager.Instance.AwardGold).ToString();
    }

    public int Level
    {
        get { return _level; }
        set { _level = value; title.text = string.Format(textFormat, _level); }
    }

    public void ClearDrop()
    {
        int count = lootRoot.transform.childCount;
        for (int i = 0; i < count; i++)
        {
            // Icons are returned to the pool instead of destroyed, so CreatePropIcon can spawn
            // them again.
            PoolUtils.Despawn(lootRoot.transform.GetChild(i).gameObject);
        }
    }

    public void AddDrop(GameObject drop)
    {
        drop.transform.SetParent(lootRoot.transform);
    }

    public override void Refresh(params object[] options)
    {
        base.Refresh(options);
    }
}


public class MoreDropsPage : PopPageBase
{

    public UITableView dropsView;

    List<List<Response.SrvAward>> awards;

    void Awake()
    {
        awards = ChallengeManager.Instance.AllAwards;
        dropsView.CellTotalOfTable = () =>
        {
            return awards.Count;
        };
        dropsView.CellRefreshWithIndex = (UITableCell cell, int tag) =>
        {
            LevelDrop drop = (LevelDrop)cell;
            // Table indexes start at 0, so row 0 is labeled level 1.
            drop.Level = tag + 1;
            drop.ClearDrop();
            for (int i = 0; i < awards[tag].Count; i++)
            {
                GameObject icon = CreatePropIcon(awards[tag][i].id, awards[tag][i].count);
                drop.AddDrop(icon);
            }

        };
        dropsView.Reload();
    }

    public void OnClickClose()
    {
        Close();
    }


    GameObject CreatePropIcon(int id, int count)
    {

        GameObject iconObj = PoolUtils.Spawn("Prefabs/UI/Widgets/AwardWidget_Touchable");
        AwardWidget_Touchable icon = iconObj.GetComponent<AwardWidget_Touchable>();
        // Icons in this list ignore touches.
        icon.TouchAble = false;
        icon.Init(id, count);
        return iconObj;
    }

    void OnDestroy()
    {
        if (awards != null)
        {
            awards.Clear();
            awards = null;
        }
    }
}
