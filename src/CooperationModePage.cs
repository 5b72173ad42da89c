public class CooperationModePage : PageBase {

    /// <summary>
    /// Local page counter that starts at 1 with no bounds; each arrow sends the new index before
    /// storing it.
    /// </summary>
    private int curPageIndex = 1;
    
    public override void Init(params object[] options)
    {
        base.Init(options);
    }

    public void  OnLeftbtn(){
        // BossLevelSelectWidget ignores requests during a slide, but this counter still moves, so
        // the two can drift apart.
        EventDispatcher.SendEvent(UIEventKeyDef.UI_BossLevel_Change, curPageIndex-1);
        curPageIndex = curPageIndex - 1;

    }
     public void OnRight(){
      EventDispatcher.SendEvent(UIEventKeyDef.UI_BossLevel_Change, curPageIndex+1);
      curPageIndex = curPageIndex + 1;
    }

    public void CreateHouseBtn()
    {
        PageManager.Instance.GoPage("HousePage");
    }
	}
