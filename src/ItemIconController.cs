/*
 * An item icon with a press-and-hold detail panel. Init finds Props by id, doing nothing if none
 * is found, or takes a Props directly. It fills the icon, count, color and localized name, type
 * and description, and shows the fragment marker for fragments. Pointer down shows the detail, and
 * pointer up or exit hides it.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ItemIconController : MonoBehaviour
{
	[SerializeField]
	private Image _bg;

	[SerializeField]
	private Image _icon;

	[SerializeField]
	private Text _count;

    [SerializeField]
    private Image _fragment;

	[SerializeField]
	private GameObject _detail;

	[SerializeField]
	private Image _detail_item_bg;

	[SerializeField]
	private Image _detail_item_icon;

	[SerializeField]
	private Text _detail_name;

	[SerializeField]
	private Text _detail_type;

	[SerializeField]
	private Text _detail_desc;

	/// <summary>
	/// Builds a resource path. An empty icon falls back to equip_01, and consumables use the id
	/// instead, e.g. id 5 gives "Textures/Common/Accoutre/iteml_icon_5".
	/// </summary>
	private string GetIconName(Ixvovik.Props prop)
	{
		string icon = prop.icon;

		if (icon.Equals(string.Empty))
		{
			icon = "equip_01";
		}

		if (prop.type == (int)PropType.Consumable)
		{
			icon = string.Concat(new object[]
			{
				"iteml_icon_",
				prop.id
			});
		}

		icon = string.Format("Textures/Common/Accoutre/{0}", icon);

		return icon;
	}

	private string GetTypeName(Ixvovik.Props prop)
	{
		string result = string.Empty;

		PropType propType = (PropType)prop.type;
		// Enum ToString gives the member name, or the number as text when no member matches.
		result = propType.ToString();

		return result;
	}

	public void Init(int id, int count)
	{
		Ixvovik.Props byId = Ixvovik.DAO<Ixvovik.Props>.GetById(id);
		if (byId != null)
		{
			Init(byId, count);
		}
	}

	public void Init(Ixvovik.Props prop, int count)
	{
        if (prop.type == (int)PropType.Fragment)
        {
            _fragment.gameObject.SetActive(true);
        }

        Sprite icon = Ixvovik.ResUtil.GetSmallPropIconByProp(prop);
        _icon.overrideSprite = icon;
        _count.text = count.ToString();

        // One color tints the background, the detail background and the detail name.
        var color = Ixvovik.ResUtil.GetColorByPropColor(prop.color);
        _detail_item_bg.color = color;
        _bg.color = color;
        _detail_item_icon.overrideSprite = icon;
        _detail_type.text = Ixvovik.Localization.Instance.GetText(prop.tname);
        _detail_name.text = Ixvovik.Localization.Instance.GetText(prop.name);
        _detail_name.color = color;
        _detail_desc.text = Ixvovik.Localization.Instance.GetText(prop.desc);
	}

	private void ShowDetail()
	{
		_detail.SetActive(true);
	}

	private void HideDetail()
	{
		_detail.SetActive(false);
	}

	public void OnPointerDown()
	{
		ShowDetail();
	}

	public void OnPointerUp()
	{
		HideDetail();
	}

	/// <summary>
	/// Leaving the icon hides the detail just as releasing does.
	/// </summary>
	public void OnPointerExit()
	{
		HideDetail();
	}
}
