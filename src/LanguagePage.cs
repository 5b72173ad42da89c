/*
 * The page that lists supported languages. On entering, it gathers each language's info dictionary
 * and sorts the entries by their "sort" value. It then instantiates one LanguageItem per entry
 * under _rtContent and hands their buttons to the tap bar, with the current language preselected.
 * While the page is enabled, the UI_LP_ClickChangeLanguage handler re-marks every child against
 * Localization's current language.
 */
using Ixvovik;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LanguagePage : PageBase
{
	public GameObject _objItem;

	public RectTransform _rtContent;

	public TapBarWidget _tapBar;

	private void OnEnable()
	{
		EventDispatcher.RegEvent(UIEventKeyDef.UI_LP_ClickChangeLanguage, OnLanguageChanged);
	}

	private void OnDisable()
	{
		EventDispatcher.UnRegEvent(UIEventKeyDef.UI_LP_ClickChangeLanguage, OnLanguageChanged);
	}

	private void OnDestroy()
	{
		EventDispatcher.UnRegEvent(UIEventKeyDef.UI_LP_ClickChangeLanguage, OnLanguageChanged);
	}

	private object[] OnLanguageChanged(bool hasCallback, object[] options)
	{
		// Every child of _rtContent is expected to carry a LanguageItem.
		for (int i = 0; i < _rtContent.childCount; i++)
		{
			Transform child = _rtContent.GetChild(i);
			LanguageItem component = child.gameObject.GetComponent<LanguageItem>();

			if (Localization.Instance.CurLanguage == component.GetLanguage())
			{
				component.SetSelect(true);
			}
			else
			{
				component.SetSelect(false);
			}
		}

		return null;
	}

	protected override void OnEnter()
	{
		base.OnEnter();
		RefreshUI();
	}

	protected override void OnExit()
	{
		base.OnExit();
	}

	private void RefreshUI()
	{
		_tapBar._buttons = null;

		List<Dictionary<string, string>> list = new List<Dictionary<string, string>>();
		foreach (KeyValuePair<string, string> current in Localization.Instance.SupportedLanguages)
		{
			Dictionary<string, string> languagesInfo = Localization.Instance.GetLanguagesInfo(current.Key);

			// Languages that have no info dictionary are left out of the list.
			if (null != languagesInfo)
			{
				list.Add(languagesInfo);
			}
		}
		list.Sort(delegate(Dictionary<string, string> s1, Dictionary<string, string> s2)
		{
			// The values are compared as strings, so "10" sorts before "9".
			return s1["sort"].CompareTo(s2["sort"]);
		});

		// If no entry matches the current language, selIndex stays 0 and the first tab is
		// selected.
		int selIndex = 0;

		// The array is sized before the items are added so that Add can fill it by index.
		_tapBar._buttons = new UnityEngine.UI.Button[list.Count];

		for (int i = 0; i < list.Count; i++)
		{
			if (Localization.Instance.CurLanguage == list[i]["name"])
			{
				selIndex = i;

				Add(list[i], i, true);
			}
			else
			{
				Add(list[i], i, false);
			}
		}

		_tapBar.ReLoad(selIndex);
	}

	private void Add(Dictionary<string, string> data, int idx, bool isSelect)
	{
		GameObject gameObject = GameObject.Instantiate(_objItem) as GameObject;
		RectTransform component = gameObject.GetComponent<RectTransform>();
		// Passing false keeps the prefab's local layout under the content.
		component.SetParent(_rtContent, false);
		LanguageItem component2 = gameObject.GetComponent<LanguageItem>();
		component2.Init(data, isSelect);
		_tapBar._buttons[idx] = component2._btnChange;
	}
}
