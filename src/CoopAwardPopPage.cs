/*
 * Pop-up listing the rewards of the stage level passed as the first Init option, one
 * CoopAwardItemWidget per reward, rebuilt from scratch on each refresh.
 */
using UnityEngine;
using Ixvovik;

public class CoopAwardPopPage : PopPageBase
{
    public RectTransform _rtContent;

    public GameObject _itemPrefabs;

    GveStageLevel _stageLevelData;

    //Override methods
    public override void Init(params object[] options)
    {
        base.Init(options);
        _stageLevelData = (GveStageLevel)options[0];
        RefreshUI();
    }
    
    #region User Event in unity inspector
    public void OnClose()
    {
        Close();
    }
    #endregion
    
    private void RefreshUI()
    {
        DestoryAllChild(_rtContent);
        if (_stageLevelData == null)
        {
            return;
        }

        for (int i = 1; i <= 10; ++i)
        {
            string name = "award" + i;
            // Reads fields award1 to award10 by name through reflection; an id of 0 or less marks
            // an empty slot and is skipped.
            int propId = System.Convert.ToInt32(_stageLevelData.GetType().GetField(name).GetValue(_stageLevelData));
            if (propId <= 0)
                continue;
            Add(propId);
        }
    }

    private void Add(int propId)
    {
        GameObject go = GameObject.Instantiate(_itemPrefabs);
        RectTransform itemRect = go.GetComponent<RectTransform>();
        itemRect.SetParent(_rtContent, false);
        CoopAwardItemWidget itemWidget = go.GetComponent<CoopAwardItemWidget>();
        itemWidget.Init(propId);

        // The width is recalculated after every added item, so the content grows with the list.
        float gridWidth = UiUtil.GetGridWidth(_rtContent);
        _rtContent.sizeDelta = new Vector2(gridWidth, _rtContent.sizeDelta.y);
    }

    private void DestoryAllChild(Transform tf)
    {
        // Destroy takes effect at the end of the frame, so childCount stays stable during this
        // loop; DetachChildren then unparents the old children at once, so only new items sit
        // under the content.
        for (int i = 0; i < tf.childCount; ++i)
        {
            GameObject.Destroy(tf.GetChild(i).gameObject);
        }
        tf.DetachChildren();
    }
}
