/*
 * A general popup configured by an Options object passed as the first Init argument. RefreshUI
 * fills the texts and picks one of three button layouts from the style. BtnClicked runs the action
 * for the pressed button and then always closes through the base class. The overridden Close, used
 * for other close requests, does nothing when ignorAndroidBack is set.
 */
using UnityEngine;
using UnityEngine.UI;


public class SimplePopPage : PopPageBase {

	public class Options
	{
		/// <summary>
		/// These defaults are read from Localization whenever an Options object is created. The
		/// middle and right buttons share the key button002.
		/// </summary>
		public string tipLBtn = Ixvovik.Localization.Instance.GetText("button001");
		public string tipMBtn = Ixvovik.Localization.Instance.GetText("button002");
		public string tipRBtn = Ixvovik.Localization.Instance.GetText("button002");

		public Style style = Style.OneBtn;
		public bool needX = false;
		public bool ignorAndroidBack = false;    //不处理android back键
		public string title;
		public string content;
		public Sprite Icon=null;

		public System.Action actionLBtn= null;
		public System.Action actionMBtn= null;
		public System.Action actionRBtn= null;
		public System.Action actionXBtn= null;
	}

	public Label titleLabel;
	public Label contentLabel;

	public Button btnLeft;
	public Button btnMid;
	public Button btnRight;
	public Button btnX;

	public Label btnLeftLabel;
	public Label btnMidLabel;
	public Label btnRightLabel;

	public Image icon;

	private Options _options;
	
	public enum Style
	{
		OneBtn,
		TwoBtn,
		HaveIcon
	}
	
	enum BtnTag
	{
		Left,
		Middle,
		Right,
		X
	}
	
	public override void Init(params object[] options)
	{
		base.Init(options);
		// The first argument must be an Options, or null, which leaves the UI unfilled. Any other
		// type makes the cast throw.
		_options = (Options)options[0];
		RefreshUI ();
		// Announces this popup to tutorial listeners, passing the page itself.
		EventDispatcher.SendEvent(TutorialUpgradeWeapon.EventType.Tutorial_PopView_Show.ToString(), this);
	}

	public override void Close()
	{
		if (_options.ignorAndroidBack == false)
		{
			base.Close ();
		}
	}

	/// <summary>
	/// The index matches BtnTag order: 0 is left, 1 middle, 2 right and 3 the X button. Any other
	/// value runs no action but still closes.
	/// </summary>
	public void BtnClicked(int index)
	{
		switch ((BtnTag)index) {
		case BtnTag.Left:
			if (_options.actionLBtn != null)
				_options.actionLBtn ();
			break;
		case BtnTag.Middle:
			if (_options.actionMBtn != null)
				_options.actionMBtn ();
			break;
		case BtnTag.Right:
			if (_options.actionRBtn != null)
				_options.actionRBtn ();
			break;
		case BtnTag.X:
			if (_options.actionXBtn != null)
				_options.actionXBtn ();
			break;
		default:
			break;
		}
		// Calls base.Close directly, so button presses close the popup even when ignorAndroidBack
		// blocks Close.
		base.Close ();
	}

	private void RefreshUI()
	{
		if (_options == null) 
		{
			return;
		}
		// A null title or content leaves the text already in the prefab.
		if (_options.title != null)
			titleLabel.Text = _options.title;
		if (_options.content != null)
			contentLabel.Text = _options.content;
		if (_options.Icon != null) {
			icon.sprite = _options.Icon;
		}

		// TwoBtn falls into the default branch, which shows left and right buttons without the
		// icon. HaveIcon shows the same buttons with the icon.
		switch (_options.style) {
		case Style.OneBtn:
			btnMid.gameObject.SetActive (true);
			btnLeft.gameObject.SetActive (false);
			btnRight.gameObject.SetActive (false);
			btnMidLabel.Text = _options.tipMBtn;
			icon.gameObject.SetActive(false);
			break;
		case Style.HaveIcon:
			btnMid.gameObject.SetActive (false);
			btnLeft.gameObject.SetActive (true);
			btnRight.gameObject.SetActive (true);
			btnLeftLabel.Text = _options.tipLBtn;
			btnRightLabel.Text = _options.tipRBtn;
			icon.gameObject.SetActive(true);
			break;
		default:
			icon.gameObject.SetActive(false);
			btnMid.gameObject.SetActive (false);
			btnLeft.gameObject.SetActive (true);
			btnRight.gameObject.SetActive (true);
			btnLeftLabel.Text = _options.tipLBtn;
			btnRightLabel.Text = _options.tipRBtn;
			break;
		}
		// The X button is optional in the prefab and is shown only when needX is set.
		if (btnX != null) {
			btnX.gameObject.SetActive (_options.needX);
		}
	}
}
