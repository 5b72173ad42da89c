using Ixvovik;

/// <summary>
/// One friend row of the campaign's assist list (SelectAssistPage): the assist row, whose tap
/// selects this friend and clears the one selected before.
/// </summary>
public class FriendAssistWidget : AssistFightWidget
{
	public new void OnAssistFriendCellClicked()
	{
		if (IsSelected)
		{
			Select(false);
			EventDispatcher.SendEvent(UIEventKeyDef.UI_SAP_Level_Selected);
		}
		else
		{
			EventDispatcher.SendEvent(UIEventKeyDef.UI_SAP_Level_Selected, this);
			EventDispatcher.SendEvent(TutorialMainUI.EventType.SelectFriend_Clicked.ToString());
		}
	}
}
