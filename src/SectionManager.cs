/*
 * Holds the level being played and derives everything else from one level id: the chapter, chapter
 * type, level index and level type are digits of subLevelId, and the resource paths are built from
 * them. SetSubLevelId must be called first. It stores the id, then looks up the stage, the stage
 * level row and the bunker config. If no stage level exists for the id it returns false, and
 * bunkerConfig keeps its previous value. The HP properties return 0 until a bunker config has been
 * loaded.
 */
using System;
using Ixvovik;
using UnityEngine;


public class SectionManager : MonoBehaviour
{
    int curChapter;         // 第几章 [1, 10]， 跟Chapter.id对应

    //必须用SetSubLevelId方法设置
    int subLevelId;

    public LevelType levelType;
    public ChapterType chapterType;
    public Ixvovik.Stage stage;
    public Ixvovik.StageLevel stageLevel;

	public Ixvovik.BunkerConfig bunkerConfig;
    public static string levelName;
    public static int stageId;

    /// <summary>
    /// Reached through GameRoot rather than a static field, and returns null before GameRoot
    /// exists.
    /// </summary>
    public static SectionManager Instance
    {
        get
        {
            if (GameRoot.Instance != null)
                return GameRoot.Instance.sectionManager;
            else
                return null;
        }
    }

    //==================下面属性和方法用于pve
    public bool Init()
    {
        return true;
    }

    /// <summary>
    /// For id 21031 this gives "Stage/Chapter2/0203e/Bunkers" plus a suffix. The suffix is empty
    /// for Normal, "_N" for Difficult and "_H" for any other chapter type.
    /// </summary>
    public string BunkerPath
    {
        get
        {
            ChapterType chapterType = CurChapterType;
            string typePostfix = String.Empty;
            if (chapterType != ChapterType.Normal)
            {
                typePostfix = chapterType == ChapterType.Difficult ? "_N" : "_H";
            }

            string levelString = string.Format("{0}{1}{2}", CurChapterId.ToString("D2"), CurLevelIndex.ToString("D2"), IsElite ? "e" : string.Empty);
            return string.Format("Stage/Chapter{0}/{1}/Bunkers{2}", CurChapterId, levelString, typePostfix); 
        }
    }

    /// <summary>
    /// Uses the same folder scheme and suffix as BunkerPath, ending in "LevelConfig" instead.
    /// </summary>
    public string LevelConfigPath
    {
        get
        {

            ChapterType chapterType = CurChapterType;
            string typePostfix = String.Empty;
            if (chapterType != ChapterType.Normal)
            {
                typePostfix = chapterType == ChapterType.Difficult ? "_N" : "_H";
            }

            string levelString = string.Format("{0}{1}{2}", CurChapterId.ToString("D2"), CurLevelIndex.ToString("D2"), IsElite ? "e" : string.Empty);

            return string.Format("Stage/Chapter{0}/{1}/LevelConfig{2}", CurChapterId, levelString, typePostfix); 
        }
    }

    public bool IsZombieLevel()
    {
        return false;
    }

    public bool IsInVehicleLevel()
    {
        return false;
    }

    public string LeveFolderlName
    {
        get
        {
            // For id 21031 this gives "Level0203e".
            return string.Format("Level{0}{1}{2}", CurChapterId.ToString("D2"), CurLevelIndex.ToString("D2"), IsElite ? "e" : string.Empty);
        }
    }

    //章类型和章序号如何计算？
    //章类型--配置表：普通/专家/极限
    //章序号--DB_Chapter.id（章Id）

    /// <summary>
    /// stage配置表中Id，当前章序号，[1, 10]
    /// </summary>
    public int CurChapterId
    {
        // Everything above the last four digits: 21031 gives 2.
        get { return subLevelId / 10000; }
    }

    /// <summary>
    /// 当前章类型，普通/专家/疯狂
    /// </summary>
    public ChapterType CurChapterType
    {
        // The thousands digit, cast to ChapterType: 21031 gives 1.
        get { return (ChapterType)((subLevelId % 10000) / 1000); }
    }

    /// <summary>
    /// 当前处于本章的序号，[1, 10]
    /// </summary>
    public int CurLevelIndex
    {
        // The tens digit only, since the hundreds digit is dropped: 21031 gives 3.
        get { return (subLevelId % 100) / 10; }  
    }

    /// <summary>
    /// 当前关卡Id(根据Stage表里面的定义来算取)
    /// </summary>
    public int CurLevelId
    {
        get { return subLevelId; }
    }

    /// <summary>
    /// 当前关卡类型：精英/雇佣
    /// </summary>
    public LevelType CurLevelType
    {
        // The units digit, cast to LevelType.
        get { return (LevelType)(subLevelId % 10); }
    }


    public bool IsElite
    {
        // True when the units digit is 1, as in 21031.
        get { return ((subLevelId % 10) == 1); }
    }

    public Ixvovik.Stage CurStage
    {
        get { return stage; }
    }

    public bool SetSubLevelId(int levelId)
    {
        subLevelId = levelId;
        stage = StageManager.Instance.GetStageWithStageLevelId(subLevelId);
        stageLevel = DAO<StageLevel>.GetById(levelId);

        if (stageLevel == null)
        {
            return false;
        }

        bunkerConfig = DAO<BunkerConfig>.GetById(stageLevel.lv_bunker);
        return true;
    }

	public StageSelect GetStageSelect()
	{
		StageSelect info = new StageSelect(CurChapterId, CurChapterType, CurLevelIndex, CurLevelType);
		return info;
	}

	public Int32 PlayerBunkerHp
	{
		get
		{
		    if (bunkerConfig == null)
		    {
		        return 0;
		    }

			return bunkerConfig.iPlayerBunkerHP;
		}
	}

	public Int32 EnemyBunkerHp
	{
		get
		{
		    if (bunkerConfig == null)
		    {
		        return 0;
		    }

			return bunkerConfig.iEnemyBunkerHP;
		}
	}
	
	public Int32 BarrelHp
	{
		get
		{
			if (bunkerConfig == null)
			{
				return 0;
			}

			return bunkerConfig.iBarrelHP;
		}
	}
	
	public Int32 BarrelDamage
	{
		get
		{
			if (bunkerConfig == null)
			{
				return 0;
			}

			return bunkerConfig.iBarrelDemage;
		}
	}
}
