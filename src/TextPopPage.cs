/*
 * A popup that shows a title and content passed to Init, and on OnClickClose closes itself before
 * running an optional callback.
 */
using UnityEngine;


public class TextPopPage : PopPageBase {
	
	public Label _title;
	
	public Label _content;

	private string _strContent;

	private string _strTitle;

	private System.Action _onCloseAction;

	public override void Init(params object[] options)
	{
		base.Init (options);
		// The arguments must be the title at index 0 and the content at index 1, each a string or
		// null. A null value keeps the prefab text.
		_strTitle = (string)options[0];
		_strContent = (string)options[1];
		RefreshUI ();
	}

	public void SetCloseCallback(System.Action onClose)
	{
		_onCloseAction = onClose;
	}

	public void OnClickClose()
	{
		Close ();
		if (_onCloseAction != null) 
		{
			_onCloseAction();
		}
	}
	
	private void RefreshUI () {
		if (_strContent != null && _content != null) 
		{
			_content.Text  = _strContent;
		}
		if (_strTitle != null && _title != null)
		{
			_title.Text = _strTitle;
		}
	}
}
