/*
 * Renders one stage node of the challenge overview. Its number comes from its sibling index, its
 * size and font depend on whether it is a boss, reward or plain node, and the current node shows
 * the inner highlight. SetCurrent restyles the node and places a friend icon widget beside it.
 * ShowAward creates an award popup from the page's prefab on first use and reuses it after that.
 * ChallengePage must be set before these calls, since both prefabs come from it.
 */
using System.Collections.Generic;
using Ixvovik;
using UnityEngine;
using UnityEngine.UI;

public class StageItem : WidgetBase
{
	public enum AwardType
	{
		None,
		Gold,
		Diamond
	}

	public ChallengeOverviewPage ChallengePage { get; set; }

	public Color curFont;

	public Color noCurFont;

	public Image inner;

	public Text text;

	public bool isBoss = false;

	public bool isReward = false;

	private int levelIndex;

	private bool isCurrent = false;

	private StageItemAwardShowWidget _awardWidget = null;

	public override void Init(params object[] options)
	{
		base.Init(options);
		// options[0] must be a boxed bool.
		isCurrent = (bool)options[0];
	}

	public int GetChallengeIndex()
	{
		// The node's order in the hierarchy defines its stage index, which is used for the label
		// and for the friend data lookup.
		return base.transform.GetSiblingIndex();
	}

	public void ShowAward(AwardType awardType, int awardCount)
	{
		if (_awardWidget != null)
		{
			_awardWidget.gameObject.SetActive(value: true);
			_awardWidget.Refresh(awardType, awardCount);
			return;
		}
		if (ChallengePage.awardShowPrefab == null)
		{
			return;
		}
		GameObject gameObject = Object.Instantiate(ChallengePage.awardShowPrefab);
		gameObject.transform.SetParent(base.transform, worldPositionStays: false);
		// The offset is minus half the node height, minus half the popup height, plus 10. E.g. a
		// node 128 high and a popup 60 high give -64 - 30 + 10 = -84, which places the popup below
		// the node.
		float num = (0f - base.transform.GetComponent<RectTransform>().sizeDelta.y) / 2f - gameObject.transform.GetComponent<RectTransform>().sizeDelta.y / 2f + 10f;
		// Nodes sitting below y -120 flip the offset, e.g. to +84, which places the popup above
		// the node.
		num = ((!(base.transform.localPosition.y < -120f)) ? num : (0f - num));
		gameObject.transform.localPosition = new Vector3(-82f, num, 0f);
		_awardWidget = gameObject.transform.GetComponent<StageItemAwardShowWidget>();
		_awardWidget.Init(awardType, awardCount);
	}

	public void HideAward()
	{
		if (_awardWidget != null)
		{
			_awardWidget.gameObject.SetActive(value: false);
		}
	}

	private void Refresh()
	{
		if (!(text == null))
		{
			// The label is one-based: sibling index 0 shows "1".
			text.text = base.transform.GetSiblingIndex() + 1 + string.Empty;
			RectTransform component = GetComponent<RectTransform>();
			if (isBoss)
			{
				component.sizeDelta = new Vector2(140.8f, 140.8f);
				text.fontSize = 46;
				text.rectTransform.localPosition = new Vector2(0f, -90f);
			}
			else if (isReward)
			{
				component.sizeDelta = new Vector2(128f, 128f);
				text.fontSize = 46;
				text.rectTransform.localPosition = new Vector2(0f, -90f);
			}
			else
			{
				component.sizeDelta = new Vector2(115.2f, 115.2f);
				text.fontSize = 43;
				text.rectTransform.localPosition = new Vector2(0f, -90f);
			}
			if (isCurrent)
			{
				inner.gameObject.SetActive(value: true);
				text.color = new Color(curFont.r, curFont.g, curFont.b, 1f);
				if (isBoss)
				{
					// sizeDelta is measured against the anchors, so boss and reward nodes use
					// negative values while plain nodes use a fixed 115.
					inner.rectTransform.sizeDelta = new Vector2(-36f, -36f);
				}
				else if (isReward)
				{
					inner.rectTransform.sizeDelta = new Vector2(-30f, -30f);
				}
				else
				{
					inner.rectTransform.sizeDelta = new Vector2(115f, 115f);
				}
			}
			else
			{
				inner.gameObject.SetActive(value: false);
				text.color = new Color(noCurFont.r, noCurFont.g, noCurFont.b, 1f);
			}
		}
	}

	public void SetCurrent(bool isCurrent, int selfScore)
	{
		this.isCurrent = isCurrent;
		Refresh();
		AddFriendIcon(selfScore);
	}

	public void AddFriendIcon(int selfScore)
	{
		float num = 27f;
		float num2 = 11f;
		int challengeIndex = GetChallengeIndex();
		Dictionary<int, FriendInfo> friendChallengeData = FriendManager.Instance.GetFriendChallengeData(challengeIndex);
		// Nothing is added when there is no friend data for this stage and the player's own score
		// is not positive.
		if (friendChallengeData == null && selfScore <= 0)
		{
			return;
		}
		RectTransform component = base.gameObject.GetComponent<RectTransform>();
		// The gap to the node is 27, or 11 for a boss node.
		float num3 = num;
		if (isBoss)
		{
			num3 = num2;
		}
		GameObject gameObject = Object.Instantiate(ChallengePage.friendIconPrefab);
		ChallengePage.AddToFriendCache(gameObject);
		gameObject.transform.SetParent(base.transform.parent, worldPositionStays: false);
		// The icon is a sibling of the node, placed at the node's x plus its width plus the gap,
		// e.g. a plain node at x 0 gives 115.2 + 27 = 142.2.
		gameObject.transform.localPosition = new Vector3(((Transform)component).localPosition.x + component.sizeDelta.x + num3, ((Transform)component).localPosition.y, ((Transform)component).localPosition.z);
		FriendIconsWidget component2 = gameObject.GetComponent<FriendIconsWidget>();
		component2.SetData(FriendIconWidgetType.challenge, friendChallengeData, selfScore);
	}
}
