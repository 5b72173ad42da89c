using UnityEngine;
using Ixvovik;
using DG.Tweening;

/// <summary>
/// Rank list UI. at main ui Rightside.
/// </summary>
public class RankListUI : WidgetBase
{

    [Header("----- Ani -----")]
    public UIAniAgent _aniAgent;
    public GameMainPage _woner;

    /// <summary>
    /// Slides the rank panel into view with the "RankShow" clip; the clip name has to exist on the
    /// animator agent.
    /// </summary>
    public void OnRankListClickPop()
    {
        _aniAgent.Play("RankShow");
    }

    public void OnRankListClickPush()
    {
        _aniAgent.Play("RankHide");
    }

}
