/*
 * Fills one row of the rank reward table from a RankAward record. SetData stores the record, then
 * RefreshUI runs in two steps: it picks the caption from the record's type and start, and it fills
 * up to four reward slots from the record's item fields. Types 0 and 10 share one caption scheme,
 * while types 1 and 11 each have their own fixed key list.
 */
using UnityEngine;
using Ixvovik;

public class RankRewardsCaptionItem : MonoBehaviour
{
    public Label _lbNo;

    public RankRewardsItem[] _items;

    private RankAward _data;

    /// <summary>
    /// ra must be non-null, since both refresh steps read it without a check.
    /// </summary>
    public void SetData(RankAward ra)
    {
        _data = ra;
        RefreshUI();
    }

    private void RefreshUI()
    {
        RefreshInfo();
        RefreshItem();
    }

    private void RefreshInfo()
    {
        // A type other than 0, 1, 10 or 11 leaves the label as it was.
        if (_data.type == 0 || _data.type == 10)
        {
            if (_data.start == 1)
            {
                _lbNo.Key = "challenge026";
            }
            else if (_data.start == 2)
            {
                _lbNo.Key = "challenge027";
            }
            else if (_data.start == 3)
            {
                _lbNo.Key = "challenge028";
            }
            else
            {
                // From fourth place on, the caption is a range: start 4 and end 10 format
                // challenge029 with 4 as argument 0 and 10 as argument 1.
                _lbNo.Text = string.Format(Localization.Instance.GetText("challenge029"),_data.start,_data.end);
            }
        }
        else if (_data.type == 1)
        {
            if (_data.start == 1)
            {
                _lbNo.Key = "pk057";
            }
            else if (_data.start == 2)
            {
                _lbNo.Key = "pk056";
            }
            else if (_data.start == 3)
            {
                _lbNo.Key = "pk055";
            }
            else if (_data.start == 4)
            {
                _lbNo.Key = "pk054";
            }
            else if (_data.start == 5)
            {
                _lbNo.Key = "pk053";
            }
            else
            {
                // Any start outside 1 to 5, including 0, falls through to this key.
                _lbNo.Key = "pk052";
            }
        }
        else if (_data.type == 11)
        {
            if (_data.start == 1)
            {
                _lbNo.Key = "pk046";
            }
            else if (_data.start == 2)
            {
                _lbNo.Key = "pk047";
            }
            else if (_data.start == 3)
            {
                _lbNo.Key = "pk048";
            }
            else if (_data.start == 4)
            {
                _lbNo.Key = "pk049";
            }
            else if (_data.start == 11)
            {
                // Start 11 has its own key, while 5 to 10 and every other value fall through to
                // pk051.
                _lbNo.Key = "pk050";
            }
            else
            {
                _lbNo.Key = "pk051";
            }
        }
    }

    private void RefreshItem()
    {
        // All slots are hidden first so that none stays visible from a previous record.
        for (int i = 0; i < _items.Length; i++)
        {
            _items[i].gameObject.SetActive(false);
        }
        // Slots are fixed, not packed: a record with only item1 and item3 set shows slots 0 and 2,
        // with slot 1 hidden. An id of 0 or below means no reward.
        if (_data.item1_id > 0)
        {
            _items[0].gameObject.SetActive(true);
            _items[0].Init(_data.item1_id, _data.item1_rev_id, _data.item1_num);
        }
        if (_data.item2_id > 0)
        {
            _items[1].gameObject.SetActive(true);
            _items[1].Init(_data.item2_id, _data.item2_rev_id, _data.item2_num);
        }
        if (_data.item3_id > 0)
        {
            _items[2].gameObject.SetActive(true);
            _items[2].Init(_data.item3_id, _data.item3_rev_id, _data.item3_num);
        }
        if (_data.item4_id > 0)
        {
            _items[3].gameObject.SetActive(true);
            _items[3].Init(_data.item4_id, _data.item4_rev_id, _data.item4_num);
        }
    }
}
