/*
 * Identifies a chosen stage by chapter index and type and by level index and type. Default gives
 * chapter 1 and level 1, both Normal.
 */
using UnityEngine;

public struct StageSelect
{
	public int cIndex;
	public ChapterType cType;
	public int lIndex;
	public LevelType lType;

	public StageSelect( int chapterIndex, ChapterType chapterType, int levelIndex, LevelType levelType )
	{
		cIndex = chapterIndex;
		cType = chapterType;
		lIndex = levelIndex;
		lType = levelType;
	}

	public static StageSelect Default
	{
		get{ return new StageSelect(1, ChapterType.Normal, 1, LevelType.Normal); }
	}
}
