/*
 * Keeps local client state in Unity PlayerPrefs: the game version, the login account and its
 * Facebook token, and per-player choices such as the selected stage, battle goods, story flags and
 * first-click markers. Most per-player keys end in "_" plus the actor id from
 * GetCurLoginedActorId, so each player on one device gets separate values. The version, account,
 * Facebook, time zone, battle goods and music keys have no actor id and are shared. Most values
 * have Get, Save and Clear methods built on the same key, and each Get returns a fixed default
 * when the key is absent.
 */
using System.Collections.Generic;
using UnityEngine;
using Ixvovik;

public class LocalDataManager : MonoBehaviour
{
    /// <summary>
    /// Reached through GameRoot, so this returns null whenever GameRoot.Instance is null.
    /// </summary>
    static public LocalDataManager Instance {
        get {
            if (GameRoot.Instance != null) {
                return GameRoot.Instance.localDataManager;
            }
            return null;
        }
    }
	
	/// <summary>
	/// Needs no setup because every value is read from PlayerPrefs when asked for; it only reports
	/// success.
	/// </summary>
	public bool Init()
	{
		return true;
	}
	
	// 清除游戏数据
	public void ClearGameInfo()
	{
		ClearGameVersion();
	}
	
	// 清除玩家登录数据
	public void ClearUserLocalData()
	{
		// Per-actor clears inside this group build their keys from the current actor id, so they
		// remove only the values of the player who is logged in now.
		ClearAccount();
		ClearStageSelected();
		ClearBattlePrepareGoodsSelected();
		ClearUserTimeZone();
		ClearChapterStory();
		ClearStoryAutoNewChapterSign();
        ClearIsFirstChallengeCompletedSign();
        ClearSurvivalFirstClicked();
        ClearPvPFirstClicked();
	}
	
	public string GetLocalGameVersion()
	{
		// Falls back to CommonConstants.STRING_GAME_VERSION when no version has been saved.
		string gameVersion = PlayerPrefs.GetString(LocalDataKey.GameVersion, CommonConstants.STRING_GAME_VERSION);
		
		return gameVersion;
	}

	public AccountInfo GetAccountInfo()
	{
		AccountInfo info = new AccountInfo();
		
		// An absent key reads as -1, which is then cast to AccountType, and an absent token reads
		// as null, so callers must handle both.
		AccountType accountType = (AccountType)PlayerPrefs.GetInt(LocalDataKey.AccountType, -1);
		string AccountToken = PlayerPrefs.GetString(LocalDataKey.AccountToken, null);
		
        info.type  = accountType;
		info.token = AccountToken;
		
		return info;
	}

    public string GetFaceBookToken()
    {
        string faceBookToken = PlayerPrefs.GetString(LocalDataKey.FaceBookToken, null);

        return faceBookToken;
    }

    public int GetFaceBookTokenState()
    {
        // Reads 0 when no state has been saved.
        int state = PlayerPrefs.GetInt(LocalDataKey.FaceBookTokenState, 0);

        return state;
    }
	
	public StageSelect GetLastSavedStageSelected()
	{
		StageSelect ss;
		// All four keys use the current actor id; when nothing is saved the result is chapter
		// index 1, chapter type 1, level index 1 and level type 0.
		int logicId = GetCurLoginedActorId();
        ss.cIndex = PlayerPrefs.GetInt(LocalDataKey.ChapterIndexSelected + "_" + logicId, 1);
        ss.cType = (ChapterType)PlayerPrefs.GetInt(LocalDataKey.ChapterTypeSelected + "_" + logicId, 1);
        ss.lIndex = PlayerPrefs.GetInt(LocalDataKey.LevelIndexSelected + "_" + logicId, 1);
        ss.lType = (LevelType)PlayerPrefs.GetInt(LocalDataKey.LevelTypeSelected + "_" + logicId, 0);
		
		return ss;
	}
	
	/// <summary>
	/// Returns the key prefix for a battle type, or null for any type not listed, and callers use
	/// the null result to reject that type.
	/// </summary>
	public string GetBattleTypeString(PreparePage.BattleType battleType)
	{
		string battleString = null;
		
		switch(battleType)
		{
		case PreparePage.BattleType.NormalPvE:
			battleString = "NormalPvE_";
			break;
		case PreparePage.BattleType.TeamPvE:
			battleString = "TeamPvE_";
			break;
		case PreparePage.BattleType.VehiclePvE:
			battleString = "VehiclePvE_";
			break;
        case PreparePage.BattleType.Chlg:
			battleString = "Chlg_";
			break;
		case PreparePage.BattleType.PvP:
			battleString = "PvP_";
			break;
		default:
			break;
		}
		
		return battleString;
	}
	
	public List<int> GetBattlePrepareGoodsSelected(PreparePage.BattleType battleType)
	{
		string strBattleType = GetBattleTypeString( battleType );
		if( null == strBattleType )
		{
			// An unmapped battle type gives the same three -1 slots as a type with nothing saved.
			return new List<int>{-1, -1, -1};
		}
		
		List<int> goodsSelected;
        // Keys are the prefix plus the slot name, for example "PvP_" followed by
        // BattlePrepareGood_1; they carry no actor id, so all players on the device share them.
        goodsSelected = new List<int>
        {
            PlayerPrefs.GetInt(strBattleType + LocalDataKey.BattlePrepareGood_1, -1),
            PlayerPrefs.GetInt(strBattleType + LocalDataKey.BattlePrepareGood_2, -1),
            PlayerPrefs.GetInt(strBattleType + LocalDataKey.BattlePrepareGood_3, -1)
        };
		
		return goodsSelected;
	}
	
	/// <summary>
	/// Overwrites any stored version; ClearGameVersion makes the next read fall back to the
	/// built-in constant.
	/// </summary>
	public bool SaveGameVersion(string gameVersion)
	{
		PlayerPrefs.SetString(LocalDataKey.GameVersion, gameVersion);
		
		return true;
	}
	
	public bool ClearGameVersion()
	{
		PlayerPrefs.DeleteKey(LocalDataKey.GameVersion);
		
		return true;
	}

	public bool SaveAccount(AccountType type, string token)
	{
        // The enum is stored as its int value, and GetAccountInfo casts it back.
        PlayerPrefs.SetInt(LocalDataKey.AccountType,  (int)type);
		PlayerPrefs.SetString(LocalDataKey.AccountToken,  token);
		
		return true;
	}

    public bool SaveFaceBookToken(string token)
    {
        PlayerPrefs.SetString(LocalDataKey.FaceBookToken, token);

        return true;
    }

    public bool SaveFaceBookTokenState(int state)
    {
        PlayerPrefs.SetInt(LocalDataKey.FaceBookTokenState, state);

        return true;
    }

	public bool ClearAccount()
	{
        // Also removes both Facebook keys, so a cleared account reads back as type -1 with null
        // tokens.
        PlayerPrefs.DeleteKey(LocalDataKey.AccountType);
		PlayerPrefs.DeleteKey(LocalDataKey.AccountToken);
        PlayerPrefs.DeleteKey(LocalDataKey.FaceBookToken);
        PlayerPrefs.DeleteKey(LocalDataKey.FaceBookTokenState);
		
		return true;
	}

	public bool SaveStageSelected(StageSelect ss)
	{
		// Must run while the same actor is current as on the later read, or the saved choice is
		// written under a different player's keys.
		int logicId = GetCurLoginedActorId();
		PlayerPrefs.SetInt(LocalDataKey.ChapterIndexSelected + "_" + logicId, ss.cIndex);
		PlayerPrefs.SetInt(LocalDataKey.ChapterTypeSelected + "_" + logicId, (int)ss.cType);
		PlayerPrefs.SetInt(LocalDataKey.LevelIndexSelected + "_" + logicId, ss.lIndex);
		PlayerPrefs.SetInt(LocalDataKey.LevelTypeSelected + "_" + logicId, (int)ss.lType);
		
		return true;
	}
	
	public bool ClearStageSelected()
	{
		int logicId = GetCurLoginedActorId();
		PlayerPrefs.DeleteKey(LocalDataKey.ChapterIndexSelected + "_" + logicId);
		PlayerPrefs.DeleteKey(LocalDataKey.ChapterTypeSelected + "_" + logicId);
		PlayerPrefs.DeleteKey(LocalDataKey.LevelIndexSelected + "_" + logicId);
		PlayerPrefs.DeleteKey(LocalDataKey.LevelTypeSelected + "_" + logicId);
		
		return true;
	}
	
	public bool SaveBattlePrepareGoodsSelected(PreparePage.BattleType battleType, List<int> goodsSelected)
	{
		// Only lists of exactly three slots are stored; any other count returns false and writes
		// nothing.
		if( goodsSelected.Count != 3 )
		{
			return false;
		}
		
		string strBattleType = GetBattleTypeString( battleType );
		if( null == strBattleType )
		{
			return false;
		}

		PlayerPrefs.SetInt(strBattleType + LocalDataKey.BattlePrepareGood_1, goodsSelected[0]);
		PlayerPrefs.SetInt(strBattleType + LocalDataKey.BattlePrepareGood_2, goodsSelected[1]);
		PlayerPrefs.SetInt(strBattleType + LocalDataKey.BattlePrepareGood_3, goodsSelected[2]);
	
		return true;
	}

	public bool ClearBattlePrepareGoodsSelected()
	{
		// Casts each value from 1 to 5 to BattleType and deletes that type's three slot keys.
		int maxBattleTypeCount = 5;
		for( int idx = 1; idx <= maxBattleTypeCount; idx++ )
		{
			string strBattleType = GetBattleTypeString( (PreparePage.BattleType)idx );
			PlayerPrefs.DeleteKey(strBattleType+LocalDataKey.BattlePrepareGood_1);
			PlayerPrefs.DeleteKey(strBattleType+LocalDataKey.BattlePrepareGood_2);
			PlayerPrefs.DeleteKey(strBattleType+LocalDataKey.BattlePrepareGood_3);
		}
	
		return true;
	}
	
	public bool SaveCoopPrepareRevivalX1State(int state)
	{	
		int logicId = GetCurLoginedActorId();
		
		PlayerPrefs.SetInt( LocalDataKey.CoopPrepareRevivalX1State + "_" + logicId.ToString(), state );
		return true;
	}
	
	public int GetCoopPrepareRevivalX1State()
	{
		int logicId = GetCurLoginedActorId();
		
		// Defaults to 1 when the current actor has no saved state.
		return PlayerPrefs.GetInt( LocalDataKey.CoopPrepareRevivalX1State + "_" + logicId.ToString(), 1 );
	}
	
	public void ClearCoopPrepareRevivalX1State()
	{
		int logicId = GetCurLoginedActorId();
		
		PlayerPrefs.DeleteKey( LocalDataKey.CoopPrepareRevivalX1State + "_" + logicId.ToString() );
	}
	
	public bool SaveUserTimeZone(int tzOffset)
	{
		PlayerPrefs.SetInt( LocalDataKey.UserTimeZone, tzOffset );
		
		return true;
	}
	
	public int GetUserTimeZone()
	{
		// Returns -1 when no offset has been saved; the key is shared across actors.
		int tzOffset = PlayerPrefs.GetInt( LocalDataKey.UserTimeZone, -1 );
		
		return tzOffset;
	}
	
	public bool ClearUserTimeZone()
	{
        PlayerPrefs.DeleteKey(LocalDataKey.UserTimeZone);
		
		return true;
	}
	
	public bool SaveChapterStory(int chapterId, StoryType type, int isShowed)
	{
		// Stored per actor, chapter and story type, with the value passed through unchanged.
		string key = GetChapterStoryKey(chapterId, type);
		
		PlayerPrefs.SetInt( key, isShowed );
		
		return true;
	}
	
	public int GetChapterStory(int chapterId, StoryType type)
	{
		string key = GetChapterStoryKey(chapterId, type);
		
		// Returns 0 when this story has no saved value for the current actor.
		int showed = PlayerPrefs.GetInt( key, 0 );
		return showed;
	}
	
	public bool ClearChapterStory()
	{
		// Deletes both the start and end keys for every chapter in the loaded Chapter list, for
		// the current actor only.
		List<Chapter> chapterList = DAO<Chapter>.GetAllInfos("Chapter");
		
		string startKey = string.Empty;
		string endKey = string.Empty;
		
		for( int idx = 0 ; idx < chapterList.Count ; ++idx )
		{
			startKey = GetChapterStoryKey(chapterList[idx].id, StoryType.Start);
			endKey   = GetChapterStoryKey(chapterList[idx].id, StoryType.End);
			PlayerPrefs.DeleteKey(startKey);
			PlayerPrefs.DeleteKey(endKey);
		}
		
		return true;
	}
	
	public bool SaveStoryAutoNewChapterSign(int chapterId, bool isAutoDone)
	{
		string key = GetStoryAutoNewChapterSignKey(chapterId);
		
		// Stored as 1 or 0; on read, any nonzero value counts as done.
		int signData = (isAutoDone == true)? 1 : 0; 
		
		PlayerPrefs.SetInt(key, signData);
		
		return true;
	}
	
	public bool GetStoryAutoNewChapterSign(int chapterId)
	{
		string key = GetStoryAutoNewChapterSignKey(chapterId);
		
		int signData =  PlayerPrefs.GetInt( key, 0 );
		
		return (signData == 0)? false : true;
	}
	
	public bool ClearStoryAutoNewChapterSign()
	{
		// Deletes the sign key for each chapter in the loaded Chapter list, using the current
		// actor id.
		List<Chapter> chapterList = DAO<Chapter>.GetAllInfos("Chapter");
		
		string key = string.Empty;
		
		for( int idx = 0 ; idx < chapterList.Count ; ++idx )
		{
			key = GetStoryAutoNewChapterSignKey(chapterList[idx].id);
			PlayerPrefs.DeleteKey(key);
		}
		
		return true;
	}

    public bool SaveFirstChallengeCompleted(bool isCompleted)
    {
        int logicId = GetCurLoginedActorId();
        // Key is the prefix plus "_" plus the actor id, for example actor 1001 gives the prefix
        // followed by "_1001".
        string key = string.Format("{0}_{1}",
                                   LocalDataKey.IsFirstChallengeCompleted,
                                   logicId);

        int state = 0;
        state = (isCompleted == true) ? 1 : 0;
        PlayerPrefs.SetInt(key, state);

        return true;
    }

    public bool GetIsFirstChallengeCompleted()
    {
		int logicId = GetCurLoginedActorId();
        string key  = string.Format("{0}_{1}",
                                    LocalDataKey.IsFirstChallengeCompleted,
                                    logicId);
        
        int state       = PlayerPrefs.GetInt(key, 0);
        // Only a stored 1 counts as completed; 0, a missing key or any other number reads as
        // false.
        bool isComplete = (state == 1);
        return isComplete;
    }

    public bool ClearIsFirstChallengeCompletedSign()
    {
        int logicId = GetCurLoginedActorId();
        string key = string.Format("{0}_{1}",
                                   LocalDataKey.IsFirstChallengeCompleted,
                                   logicId);
        PlayerPrefs.DeleteKey(key);
        return true;
    }

    public bool IsSurvivalFirstClicked()
    {
        string key = GetKeyWithActorId(LocalDataKey.FirstSurvivalBtnClicked);
        int state = PlayerPrefs.GetInt(key, 0);
        // True only for a stored 1; a missing key reads as 0.
        return state == 1;
    }

    public bool SaveSurvivalFirstClicked(bool isClicked)
    {
        string key = GetKeyWithActorId(LocalDataKey.FirstSurvivalBtnClicked);
        int state = (isClicked == true) ? 1 : 0;
        PlayerPrefs.SetInt(key, state);
        return true;
    }

    public bool ClearSurvivalFirstClicked()
    {
        string key = GetKeyWithActorId(LocalDataKey.FirstSurvivalBtnClicked);
        PlayerPrefs.DeleteKey(key);
        return true;
    }

	public bool IsPvPFirstClicked()
    {
        string key = GetKeyWithActorId(LocalDataKey.FirstPvPBtnClicked);
        int state = PlayerPrefs.GetInt(key, 0);
        return state == 1;
    }

    public bool SavePvPFirstClicked(bool isClicked)
    {
        string key = GetKeyWithActorId(LocalDataKey.FirstPvPBtnClicked);
        int state = (isClicked == true) ? 1 : 0;
        PlayerPrefs.SetInt(key, state);
        return true;
    }

    public bool ClearPvPFirstClicked()
    {
        string key = GetKeyWithActorId(LocalDataKey.FirstPvPBtnClicked);
        PlayerPrefs.DeleteKey(key);
        return true;
    }
	
	public int GetActivityClickedDay()
	{
		// Returns 0 when the current actor has never saved a day.
		string key = GetKeyWithActorId(LocalDataKey.ActivityBtnClickedDay);
        int state = PlayerPrefs.GetInt(key, 0);
        return state;
	}
	
	public bool SaveActivityClickedDay(int day)
	{
		string key = GetKeyWithActorId(LocalDataKey.ActivityBtnClickedDay);
		PlayerPrefs.SetInt(key, day);
		return true;
	}
	
	public bool ClearActivityClickedDay()
	{
		string key = GetKeyWithActorId(LocalDataKey.ActivityBtnClickedDay);
        PlayerPrefs.DeleteKey(key);
        return true;
	}

	public int GetSettingMusicState()
	{
		string key = LocalDataKey.SettingMusicKey;
		// Defaults to 1 and has no actor id, so one music setting applies to every player on the
		// device.
		int state = PlayerPrefs.GetInt(key, 1);
		return state;
	}
	
	public bool SaveSettingMusic(int state)
	{
		string key = LocalDataKey.SettingMusicKey;
		PlayerPrefs.SetInt(key, state);
		return true;
	}

	public bool ClearSettingMusic()
	{
		string key = LocalDataKey.SettingMusicKey;
        PlayerPrefs.DeleteKey(key);
        return true;
	}

    private string GetChapterStoryKey(int chapterId, StoryType type)
    {
		// Any type other than Start is written as "E".
		string strType = (type == StoryType.Start) ? "S" : "E";
		
		int logicId = GetCurLoginedActorId();
		// ChapterStoryShowPre + actor_id + chapterId + startType-endType
		string key = string.Format("{0}_{1}_{2}_{3}",
		                           LocalDataKey.ChapterStoryShowPre,
		                           logicId,
		                           chapterId,
		                           strType);
		
		// For example, actor 1001, chapter 3 and a Start story give ChapterStoryShowPre followed
		// by "_1001_3_S".
		return key;
    }
	
	private string GetStoryAutoNewChapterSignKey(int chapterId)
    {
		int logicId = GetCurLoginedActorId();
		// StoryAutoNewChapterSignPre + actor_id + chapterId
		string key = string.Format("{0}_{1}_{2}",
                                   LocalDataKey.StoryAutoNewChapterSignPre,
                                   logicId,
		                           chapterId);
		
		return key;
    }
	
	/// <summary>
	/// Uses the last logged-in player's id first, then the role info's server data id, and falls
	/// back to 0 when neither is available.
	/// </summary>
	private int GetCurLoginedActorId()
	{
		int logicId = 0;
		PlayerInfo lastLoginInfo = LoginManager.Instance.GetLastLoginedPlayerInfo();
		if( null != lastLoginInfo )
		{
			logicId = lastLoginInfo.id;
		}
		else if( UserRoleManager.Instance.userRoleInfo != null )
		{
			logicId = UserRoleManager.Instance.userRoleInfo.srvData.id;
		}
		return logicId;
	}

    /// <summary>
    /// Adds "_" and the current actor id to a base key; the Format call turns the int into text.
    /// </summary>
    private string GetKeyWithActorId(string orginalKey)
    {
        int actorId = GetCurLoginedActorId();
        string key = string.Format("{0}_{1}", orginalKey, actorId);
        return key;
    }
}
