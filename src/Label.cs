/*
 * Puts localized or literal text into the UI Text on the same GameObject. Setting Key selects key
 * mode and setting Text selects literal mode, and each refreshes at once. Awake refreshes from the
 * serialized WordKey.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;

public class Label : MonoBehaviour
{
	/// <summary>
	/// 禁止漂移字体
	/// </summary>
	[SerializeField]
	public bool isLockFont = false;
	
	private Text _originalText;
	private string _text;
	/// <summary>
	/// Shared by every Label and loaded from Resources on the first refresh.
	/// </summary>
	private static Font f_orb;private static Font f_or;

    [SerializeField]
    public  string WordKey = Localization.defaultKey;
	private bool _isUseKey = true;
	
	public Text OriginalText
	{
		get
		{
			return _originalText;
		}
	}
	
	public string Text
	{
		set
		{
			_text = value;
			_isUseKey = false;
			RefreshText();
		}
		get
		{
			return _text;
		}
	}
	
	public string Key
	{
		set
		{
			WordKey = value;
			_isUseKey = true;
			RefreshText();
		}
		get
		{
			return WordKey;
		}
	}
	
	void Awake() 
	{
		RefreshText();
	}
	
    public void ReLoadText()
    {
        RefreshText();
    }

	private void RefreshText()
	{
		if (_isUseKey)
		{
            _text = Localization.Instance.GetText(WordKey);
		}
		
		// The Text component is looked up once; without one, the string is kept but shown nowhere.
		if (_originalText == null)
		{
			_originalText = transform.GetComponent<Text>();
		}
		
		if (_originalText != null)
		{
			_originalText.text = _text;
			
			// 替换错误字体
			Font __font = _originalText.font;
			FontStyle __fontStyle = _originalText.fontStyle;
			if (f_or == null)
			{
				f_or = Resources.Load("Fonts/Oswald-Regular",typeof(Font)) as Font;
			}
			if (f_orb == null)
			{
				f_orb = Resources.Load("Fonts/Oswald-Bold",typeof(Font)) as Font;
			}
			
			FontStyle __FontStyle = FontStyle.Normal;
			// Oswald-Regular with Bold style becomes Oswald-Bold with Normal style; any other font
			// or style is left alone.
			if (__font == f_or && __fontStyle == FontStyle.Bold)
			{
				_originalText.font = f_orb;
				_originalText.fontStyle = __FontStyle;
			}
		}
	}
}
