/*
 * One row of the language list, built from a dictionary read by the keys "name", "icon" and
 * "content". Init and SetSelect store the selection state and redraw the colors. A click shows a
 * wait view and, half a second later, switches the language, refreshes page labels and broadcasts
 * UI_LP_ClickChangeLanguage. LanguagePage handles that broadcast by re-marking the selected row;
 * the wait view is hidden last.
 */
using Ixvovik;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LanguageItem : MonoBehaviour
{
	public UnityEngine.UI.Image _imgNation;

	public Label _lbLan;

	public Outline _lbLanOutLine;

	public UnityEngine.UI.Button _btnChange;

	private Dictionary<string, string> _data;

	private bool _isSelect;

	public void Init(Dictionary<string, string> data, bool bSelect)
	{
		_data = data;
		_isSelect = bSelect;
		RefreshUI();
	}

	public void OnClickChangeLanguage()
	{
		if (_data == null)
		{
			return;
		}
		HudManager.Instance.PopWaitView(null);
		// Invoke finds the method by its name string, so renaming OnChangeLanguage breaks the
		// delayed call without a compile error.
		Invoke("OnChangeLanguage", 0.5f);
	}

	private void OnChangeLanguage()
	{
		Localization.Instance.SwitchLanguage(_data["name"]);
		PageManager.Instance.ChangeLanguageRefreshLabel();
		EventDispatcher.SendEvent(UIEventKeyDef.UI_LP_ClickChangeLanguage, new object[0]);
		HudManager.Instance.HideWaitView();
	}

	public void SetSelect(bool isSelect)
	{
		_isSelect = isSelect;
		RefreshUI();
	}

	public string GetLanguage()
	{
		if (_data != null)
		{
			return _data["name"];
		}

		return string.Empty;
	}

	private void RefreshUI()
	{
		if (_data != null)
		{
			_imgNation.overrideSprite = ResUtil.GetLanguageIcon(_data["icon"]);
			_lbLan.Text = _data["content"];

			// Selected and unselected rows differ only in text color and outline color.
			if (_isSelect)
			{
				_lbLan.OriginalText.color = new Color(1f, 1f, 0.9529412f, 1f);
				_lbLanOutLine.effectColor = new Color(0.49411765f, 0.19607843f, 0f, 0.5019608f);
			}
			else
			{
				_lbLan.OriginalText.color = new Color(0.8235294f, 0.88235295f, 0.92156863f, 1f);
				_lbLanOutLine.effectColor = new Color(0f, 0.20784314f, 0.44705883f, 0.5019608f);
			}
		}
	}
}
