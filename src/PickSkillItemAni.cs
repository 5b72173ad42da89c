using System;
using Ixvovik;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A picked-up battle item's icon flying from where it dropped to its slot in the item bar; on
/// arrival it hands the item over and goes away.
/// </summary>
public class PickSkillItemAni : MonoBehaviour
{
	public Image icon;
	public Text countText;
	public float duration = 0.8f;

	private int _skillId;
	private int _count;
	private Vector3 _from;
	private Vector3 _to;
	private float _elapsed = -1;
	private Action<int, int> _onArrive;

	public void Init(int skillId, int count)
	{
		_skillId = skillId;
		_count = count;
		countText.text = "x" + count;
		SkillBase skill = DAO<SkillBase>.GetById(skillId);
		Sprite sprite;
		if (skill != null && BattleControl.Instance != null && BattleControl.Instance.IconMap.TryGetValue(skill.szIconName, out sprite))
		{
			icon.sprite = sprite;
		}
	}

	/// <summary>
	/// Flies from from to to over duration seconds (unscaled, so a slowed game doesn't hold it), then
	/// calls onArrive with the item id and count.
	/// </summary>
	public void PlayAni(Vector3 from, Vector3 to, Action<int, int> onArrive)
	{
		_from = from;
		_to = to;
		_onArrive = onArrive;
		_elapsed = 0;
		transform.position = from;
	}

	void Update()
	{
		if (_elapsed < 0)
		{
			return;
		}
		_elapsed += Time.unscaledDeltaTime;
		float t = duration > 0 ? Mathf.Clamp01(_elapsed / duration) : 1f;
		transform.position = Vector3.Lerp(_from, _to, t);
		if (t < 1f)
		{
			return;
		}
		_elapsed = -1;
		if (_onArrive != null)
		{
			_onArrive(_skillId, _count);
		}
		Destroy(gameObject);
	}
}
