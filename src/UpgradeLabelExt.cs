/*
 * Upgrade stat line with a title, the current value, and an arrow and next value that appear only
 * when the value increases. Each Refresh method formats both values with the matching ConvertUtil
 * formatter, and Check decides whether the second value and the arrow are shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeLabelExt : MonoBehaviour
{
	private enum LabelDataFormatType
	{
		IntFormat,
		FloatFormat,
		FloatMultiply100Format,
		PercentFormat,
		PercentMultiply100Format
	}

	public Label _title;

	public Label _value1;

	public Image _arraw;

	public Label _value2;

	public void RefreshTitle(string title)
	{
		_title.Text = title;
	}

	public void RefreshInt(int v1, int v2)
	{
		_value1.Text = Ixvovik.ConvertUtil.ConvertIntString(v1);
		if (Check(v1, v2))
		{
			_value2.Text = Ixvovik.ConvertUtil.ConvertIntString(v2);
		}
	}

	/// <summary>
	/// Takes float values but formats them with the integer formatter.
	/// </summary>
	public void RefreshInt(float v1, float v2)
	{
		_value1.Text = Ixvovik.ConvertUtil.ConvertIntString(v1);
		if (Check(v1, v2))
		{
			_value2.Text = Ixvovik.ConvertUtil.ConvertIntString(v2);
		}
	}

	public void RefreshFloat(float v1, float v2)
	{
		_value1.Text = Ixvovik.ConvertUtil.ConvertFloatString(v1);
		if (Check(v1, v2))
		{
			_value2.Text = Ixvovik.ConvertUtil.ConvertFloatString(v2);
		}
	}

	public void RefreshFloatMultiply100(float v1, float v2)
	{
		_value1.Text = Ixvovik.ConvertUtil.ConvertFloatStringMultiply100(v1);
		if (Check(v1, v2))
		{
			_value2.Text = Ixvovik.ConvertUtil.ConvertFloatStringMultiply100(v2);
		}
	}

	public void RefreshPercent(float v1, float v2)
	{
		_value1.Text = Ixvovik.ConvertUtil.ConvertPercentString(v1);
		if (Check(v1, v2))
		{
			_value2.Text = Ixvovik.ConvertUtil.ConvertPercentString(v2);
		}
	}

	public void RefreshPercentMultiply100(float v1, float v2)
	{
		_value1.Text = Ixvovik.ConvertUtil.ConvertPercentStringMultiply100(v1);
		if (Check(v1, v2))
		{
			_value2.Text = Ixvovik.ConvertUtil.ConvertPercentStringMultiply100(v2);
		}
	}

	/// <summary>
	/// Shows the arrow and second value only when v2 is greater: 10 to 12 shows them, while 10 to
	/// 10 or 10 to 8 hides them, and then the second label's text is left unchanged.
	/// </summary>
	private bool Check(float v1, float v2)
	{
		if (v1 < v2)
		{
			_value2.gameObject.SetActive(true);
			_arraw.gameObject.SetActive(true);
			return true;
		}
		_value2.gameObject.SetActive(false);
		_arraw.gameObject.SetActive(false);
		return false;
	}
}
