using UnityEngine;

/// <summary>
/// The bar on top of a page: its title and back button. Back tells the listeners first
/// (UI_TMW_ClickBack, the tutorials' ClickBack); unless one answers, the page goes back.
/// </summary>
public class TopMenu : MonoBehaviour
{
	public Label MenuName;

	public void BackBtnClicked()
	{
		EventDispatcher.SendEvent(TutorialTask.EventType.ClickBack.ToString());
		if (EventDispatcher.SendEvent(UIEventKeyDef.UI_TMW_ClickBack) == null)
		{
			PageManager.Instance.Back();
		}
	}
}
