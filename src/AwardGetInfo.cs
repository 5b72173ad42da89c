/*
 * Popup that shows the rewards of one newbie sign-in entry. Init takes a NewbieSignAward as its
 * first option and flattens its six item slots into AwardList as id, rev id and count triples.
 * RefreshUI hands each triple to the matching AllGameAwardItemWidgets and hides widgets whose slot
 * id is zero. The cancel handler sends the destroy event with the object's name and then destroys
 * the popup. The second close handler only hides the sign-in page found in Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;


public class AwardGetInfo : PopPageBase
{
    Dictionary<string, System.Object> PropsShow = new Dictionary<string, object>();
    Dictionary<string, System.Object> AwardItem = new Dictionary<string, object>();
    List<int> AwardList = new List<int>();

    public AllGameAwardItemWidgets[] alaiw;
    GameObject sign7Page;
    NewbieSignAward _nsa;
    // Use this for initialization
    void Start()
    {
        sign7Page = GameObject.Find("MainUIRoot/Sign7PopPage");
    }

    // Update is called once per frame
    void Update()
    {
    }

    public override void Init(params object[] options)
    {
        NewbieSignAward nsa = (NewbieSignAward)options[0];
        _nsa = nsa;
        // Clearing first keeps the list at exactly 18 entries per Init, so index i*3 always lines
        // up with slot i+1.
        AwardList.Clear();
        AwardList.Add(_nsa.item1_id);
        AwardList.Add(_nsa.item1_rev_id);
        AwardList.Add(_nsa.item1_num);
        AwardList.Add(_nsa.item2_id);
        AwardList.Add(_nsa.item2_rev_id);
        AwardList.Add(_nsa.item2_num);
        AwardList.Add(_nsa.item3_id);
        AwardList.Add(_nsa.item3_rev_id);
        AwardList.Add(_nsa.item3_num);
        AwardList.Add(_nsa.item4_id);
        AwardList.Add(_nsa.item4_rev_id);
        AwardList.Add(_nsa.item4_num);
        AwardList.Add(_nsa.item5_id);
        AwardList.Add(_nsa.item5_rev_id);
        AwardList.Add(_nsa.item5_num);
        AwardList.Add(_nsa.item6_id);
        AwardList.Add(_nsa.item6_rev_id);
        AwardList.Add(_nsa.item6_num);
        
        RefreshUI();
    }



    private void RefreshUI()
    {
        // Returns early when more widgets are assigned than there are reward items, so no widget
        // reads past the end of the award list.
        if (alaiw.Length * 3 > AwardList.Count)
        {
            return;
        }

        for (int i = 0; i < alaiw.Length; i++)
        {
            // An id of zero marks an empty slot. For example, widget 2 reads indices 6, 7 and 8,
            // which hold the third slot's id, rev id and count.
            if (AwardList[i * 3] != 0)
            {
                alaiw[i].gameObject.SetActive(true);
                alaiw[i].init(AwardList[i * 3], AwardList[i * 3 + 1], AwardList[i * 3 + 2]);
            }
            else
            {
                alaiw[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 点击操作
    /// </summary>
    public void OnClickCancel()
    {
        // The event carries the object's name and is sent before Destroy, while the object still
        // exists.
        EventDispatcher.SendEvent(UIEventKeyDef.UI_PopPage_Destory, new object[] { gameObject.name });
        GameObject.Destroy(gameObject);
    }

    public void OnClickClose7()
    {
        sign7Page.SetActive(false);
    }
}
