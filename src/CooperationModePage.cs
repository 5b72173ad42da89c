public class CooperationModePage : PageBase {

    /// <summary>
    /// Local page counter that starts at 1 with no bounds; each arrow sends the new index and
    /// stores it once the chapter widget has taken it.
    /// </summary>
    private int curPageIndex = 1;
    
    public override void Init(params object[] options)
    {
        base.Init(options);
    }

    public void  OnLeftbtn(){
        // BossLevelSelectWidget ignores requests during a slide and answers only those it takes,
        // so this counter moves with it.
        if (EventDispatcher.SendEvent(UIEventKeyDef.UI_BossLevel_Change, curPageIndex-1) != null)
            curPageIndex = curPageIndex - 1;

    }
     public void OnRight(){
      if (EventDispatcher.SendEvent(UIEventKeyDef.UI_BossLevel_Change, curPageIndex+1) != null)
        curPageIndex = curPageIndex + 1;
    }

    public void CreateHouseBtn()
    {
        PageManager.Instance.GoPage("HousePage");
    }
	}
