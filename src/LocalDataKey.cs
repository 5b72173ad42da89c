/*
 * Holds string key names as public static fields, not constants or readonly, so code can reassign
 * them. Most carry the LDK_ prefix and a few do not. Changing a value changes the key, so anything
 * stored under the old string is not found under the new one.
 */
using UnityEngine;

public class LocalDataKey
{
	public static string EnterCgMoviePlay = "LDK_EnterCgMoviePlay";
	
	public static string GameVersion = "LDK_GameVersion";
	public static string AccountType = "LDK_AccountType";
	public static string AccountToken = "LDK_AccountToken";
	public static string FaceBookToken = "LDK_FaceBookToken";
	public static string FaceBookTokenState = "LDK_FaceBookTokenState";
	public static string ChapterIndexSelected = "LDK_ChapterIndexSelected";
	public static string ChapterTypeSelected = "LDK_ChapterTypeSelected";
	public static string LevelIndexSelected = "LDK_LevelIndexSelected";
	public static string LevelTypeSelected = "LDK_LevelTypeSelected";
	public static string BattlePrepareGood_1 = "LDK_BattlePrepareGood_1";
	public static string BattlePrepareGood_2 = "LDK_BattlePrepareGood_2";
	public static string BattlePrepareGood_3 = "LDK_BattlePrepareGood_3";
	public static string CoopPrepareRevivalX1State = "CoopPrepareRevivalX1State";
	public static string UserTimeZone = "UserTimeZone";


    /// <summary>
    /// Ends in an underscore, so text appended to it stays separated from the name.
    /// </summary>
    public static string ChapterStoryShowPre = "LDK_ChapterStoryShowPre_";
    public static string StoryAutoNewChapterSignPre = "LDK_StoryAutoNewChapterSignPre_";

    public static string IsFirstChallengeCompleted = "LDK_IsFirstChallengeCompleted";   //首次通关玩法

    public static string FirstSurvivalBtnClicked = "LDK_FirstSurvivalBtnClicked";	//第一次点击生存玩法
    public static string FirstPvPBtnClicked = "LDK_FirstPvPBtnClicked";		//第一次点击PvP玩法
	public static string ActivityBtnClickedDay = "ActivityBtnClickedDay"; //活动玩法入口按钮每日点击

	public static string SettingMusicKey = "SettingMusicKey";
}
