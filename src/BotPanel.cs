using System.Globalization;
using Ixvovik;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The name plate over a bot or boss: name, level, type icon, strike property and HP percent.
/// </summary>
public class BotPanel : MonoBehaviour
{
	public Text nameText;
	public Text levelText;
	public Text hpText;
	public Image icon;
	public GameObject infoRoot;

	/// <summary>
	/// One icon per strike type (Fire, Cold, Elec), shown for the boss's weak property.
	/// </summary>
	public GameObject[] propertyIcons;

	public void SetName(string botName)
	{
		nameText.text = botName;
	}

	public void SetLevel(string level)
	{
		levelText.text = level;
	}

	/// <summary>
	/// Colours the name with a hex colour such as "#ff8800" or "ff8800"; anything else leaves it.
	/// </summary>
	public void SetColor(string color)
	{
		uint rgb;
		if (string.IsNullOrEmpty(color) || !uint.TryParse(color.TrimStart('#'), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out rgb))
		{
			return;
		}
		nameText.color = new Color32((byte)(rgb >> 16), (byte)(rgb >> 8), (byte)rgb, 255);
	}

	public void SetIcon(string iconName)
	{
		icon.sprite = ResUtil.LoadSpriteWithPath(ResUtil.GetCommonPath(ResUtil.CommonPathType.Icon) + iconName);
		icon.gameObject.SetActive(icon.sprite != null);
	}

	/// <summary>
	/// Shows the icon of strike type strikeType (StrikeType value); 0 shows none.
	/// </summary>
	public void SetBossProperty(int strikeType)
	{
		for (int i = 0; i < propertyIcons.Length; i++)
		{
			propertyIcons[i].SetActive(i == strikeType - 1);
		}
	}

	/// <summary>
	/// Shows the HP fraction as a whole percent, rounded up so a living boss never reads 0%.
	/// </summary>
	public void HpText(float percent)
	{
		hpText.text = Mathf.CeilToInt(Mathf.Clamp01(percent) * 100) + "%";
	}

	public void ShowPanel()
	{
		infoRoot.SetActive(true);
	}

	/// <summary>
	/// Hides the name and level; the type icon stays unless hideAll.
	/// </summary>
	public void HidePanel(bool hideAll)
	{
		infoRoot.SetActive(false);
		icon.gameObject.SetActive(!hideAll && icon.sprite != null);
	}
}
