using UnityEngine;

/// <summary>
/// A reward icon that, while pressed, shows the prop's details in a floating panel (placed under
/// the float root when one is set). TouchAble off makes it a plain icon.
/// </summary>
public class AwardWidget_Touchable : AwardWidget
{
	public AwardFloatInfoWidget floatInfo;
	public bool TouchAble = true;

	private int _propId;

	/// <summary>
	/// Takes an AwardData, or a prop id and a count.
	/// </summary>
	public override void Init(params object[] options)
	{
		if (options[0] is AwardData)
		{
			_propId = ((AwardData)options[0]).id;
			base.Init(options);
		}
		else
		{
			Init((int)options[0], (int)options[1]);
		}
	}

	public void Init(int id, int count)
	{
		_propId = id;
		AwardData data = new AwardData();
		data.id = id;
		data.count = count;
		base.Init(data);
		if (floatInfo != null)
		{
			floatInfo.gameObject.SetActive(false);
		}
	}

	public void SetFloatRoot(Transform root)
	{
		floatInfo.transform.SetParent(root, true);
	}

	public void OnTouchDown()
	{
		if (!TouchAble || floatInfo == null)
		{
			return;
		}
		floatInfo.Refresh(StorageManager.Instance.GetProps(_propId));
		floatInfo.gameObject.SetActive(true);
		floatInfo.transform.SetAsLastSibling();
	}

	public void OnTouchUp()
	{
		if (floatInfo != null)
		{
			floatInfo.gameObject.SetActive(false);
		}
	}
}
