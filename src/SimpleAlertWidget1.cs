/*
 * Shows the title background and sets the title text, or hides the background when the title is
 * null; an empty string still shows it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimpleAlertWidget1 : MonoBehaviour {

	public Image _titleBg;
	public Label _titleLb;
	public void SetTitle(string title)
	{
		if (title == null) {
			_titleBg.gameObject.SetActive (false);
		} else {
			_titleBg.gameObject.SetActive (true);
			_titleLb.Text = title;
		}
	}
}
