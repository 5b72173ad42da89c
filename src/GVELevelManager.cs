/*
 * Drives one co-op level scene as a singleton. Awake sends the client back to the UI scene's
 * CoopPage unless GVEManager is in the InBattle state. Otherwise it claims the singleton, builds
 * the battle UI in GVE mode, loads this level's config and bunker prefabs, and sends a start
 * event. Later GVEGameRoutine calls OnGameStart to play the music, and calls TryToUseDebugData
 * when debug data applies.
 */
using UnityEngine;
using System;
using Ixvovik;
/** 单例 -- 管理 GVE 回合流程的管理脚本**/
public class GVELevelManager : MonoBehaviour {

    private static GVELevelManager _instance;
    public DebugMode debugMode;
    public AudioClip bgMusic;

    private AudioSource source;

    public static GVELevelManager Instance
    {
        get { return _instance; }
    }

	/// <summary>
	/// Always returns false, so every debug branch is skipped.
	/// </summary>
	public bool IsDebug
    {
        get { return false;  }
    }
   
    #region 系统函数


    void Awake()
    {
        /** DeBug 走单机逻辑 **/                
        if (!IsDebug && GVEManager.Instance.State != GVEState.InBattle)
        {        
            // Returns before the singleton is assigned, so Instance stays unset for this scene.
            PageManager.Instance.GoScene("UIScene", new object[] { "CoopPage" });
            return;
        }

        if (null == _instance)
        {
            _instance = this;
        }
        else
        {
            // Destroys only this component, not its GameObject.
            Destroy(this);
            return;
        }

        //加载战斗UI
        UnityEngine.Object loadedRes = ResManager.GetInstance().Load("Prefabs/Pve/BattleUI_PVE");
        GameObject uiObject = GameObject.Instantiate(loadedRes) as GameObject;
        uiObject.name = "BattleUI";
        uiObject.GetComponent<PVEUIManager>().EnableGVEMode();

        // debug
        if (UserRoleManager.Instance.userRoleInfo != null)
        {
            debugMode.isDebug = false;
            // Level config is loaded only when role info is present.
            LoadGVELevelConfig();
        }

        // debug
        if (IsDebug)
        {
            GlobalMiscData.Instance._gameMode = GlobalMiscData.GameMode.TeamPVE;
            GVEManager.Instance.DebugAsRoomHost();

            GVEPlayer netPlayer = new GVEPlayer(0, 1, true, GVEPlayer.PlayerRoomState.Prepared);

            GVEPlayer offline = new GVEPlayer(1, 2);

            GvEMemberInfo info = new GvEMemberInfo();
            info.hp = 20000;
            info.moveSpeed = 5.0f;
            info.armor = 1000;
            info.primaryWeaponId = 102001;
            info.fightPower = 10000;
            info.name = "HiJack";

            offline.MemInfo = info;
            
            GVEPlayerManager.Instance.Init(new GVEPlayer[] {netPlayer}, null);
        }

        // PlayBackGround uses this source, so OnGameStart must come after Awake.
        source = this.GetComponent<AudioSource>();
        TalkingDataUtils.SendGVEStartEvent(GVEManager.Instance.CurStage.ConfigData.mode, CoopPage.IsAuto, UserRoleManager.Instance.userRoleInfo.srvData.lv);
    }    

    private void LoadGVELevelConfig()
    {
        String sceneName = GVEManager.Instance.CurStageLevel.scene;
        int levelId = GVEManager.Instance.CurLevelId;

        String levelFormat = "Coop/{0}/LevelConfig_{1}";
        String bunkerFormat = "Coop/{0}/Bunkers";

        // For example, scene "X" with level id 3 loads "Coop/X/LevelConfig_3".
        UnityEngine.Object loadedRes = ResManager.GetInstance().Load(String.Format(levelFormat, sceneName, levelId));
        GameObject prefabObject = GameObject.Instantiate(loadedRes) as GameObject;
        prefabObject.name = "LevelConfig";

        UnityEngine.Object loadedRes2 = ResManager.GetInstance().Load(String.Format(bunkerFormat, sceneName));
        // The bunker prefab is optional. When present it goes under the "scene" object, and
        // passing false keeps its own local transform.
        if (loadedRes2 != null)
        {
            GameObject bunkerObject = GameObject.Instantiate(loadedRes2) as GameObject;
            bunkerObject.transform.SetParent(GameObject.Find("scene").transform, false);
        }
    }
    #endregion

    #region Game Flow Control
    public void OnGameStart()
    {
        PlayBackGround();        
    }
    #endregion

    #region GVELevelModule
    public void PlayBackGround()
    {
        //播放背景音乐
        if (LocalDataManager.Instance.GetSettingMusicState() == 0)
            return;

        source.loop = true;
        source.clip = bgMusic;
        source.Play();
    }
    #endregion

    #region 数据获取
    public void TryToUseDebugData(ActorData data)
    {
        // Fills the passed ActorData in place from the debug settings.
        debugMode.DebugMe(data);
    }
    #endregion
}
