using System.Collections.Generic;

/// <summary>
/// One ranking (friend or zone, one RankListMode) as the server sent it: the period's start time
/// and its items split by RankScoreType into this week's, last week's, older and recommended rows.
/// </summary>
public class RankList
{
	public RankListMode type;
	public int time;
	public List<RankItem> currWeekList = new List<RankItem>();
	public List<RankItem> prevWeekList = new List<RankItem>();
	public List<RankItem> oldList = new List<RankItem>();
	public List<RankItem> recommendList = new List<RankItem>();

	public static RankList CreateList(RankType rankType, int time, RankListMode mode, RankItem[] items)
	{
		RankList list = new RankList();
		list.type = mode;
		list.time = time;
		if (items == null)
		{
			return list;
		}
		for (int i = 0; i < items.Length; i++)
		{
			switch (items[i]._rankScoreType)
			{
				case RankScoreType.currWeek:
					list.currWeekList.Add(items[i]);
					break;
				case RankScoreType.prevWeek:
					list.prevWeekList.Add(items[i]);
					break;
				case RankScoreType.old:
					list.oldList.Add(items[i]);
					break;
				case RankScoreType.recommend:
					list.recommendList.Add(items[i]);
					break;
			}
		}
		return list;
	}

	/// <summary>
	/// Highest score first in each part; recommended rows keep the server's order.
	/// </summary>
	public void SortFriendList()
	{
		SortByScore(currWeekList);
		SortByScore(prevWeekList);
		SortByScore(oldList);
	}

	public void SortZoneList()
	{
		SortByScore(currWeekList);
	}

	/// <summary>
	/// Equal scores keep their id order, so a list sorts the same way every time.
	/// </summary>
	private static void SortByScore(List<RankItem> items)
	{
		items.Sort((a, b) => a.score != b.score ? b.score.CompareTo(a.score) : a.id.CompareTo(b.id));
	}
}
