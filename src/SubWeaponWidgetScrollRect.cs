/*
 * Builds the scrollable list of secondary weapons from the stored weapon-skill dictionary, one
 * SubWeapon prefab per entry. Init destroys the previous clones, reads the dictionary, then
 * instantiates and initialises each entry, marking the player's current secondary as selected.
 * While the list is enabled it listens for the selection event and clears the previously selected
 * entry, so only one marker stays lit.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using Ixvovik;

public class SubWeaponWidgetScrollRect : WidgetBase
{

    [SerializeField]
    private SubWeaponInBag _swib;
    private WeaponSkillData _weaponskilldata;

    public RectTransform ContentTrans;

    public GameObject Content;

    public GridLayoutGroup ContentGrid;

	int cellNum;
	
	List<int> _stageLevelList;
	int _subweaponId;
    int _id;
	List<GameObject> _sub_weaponClone = new List<GameObject>();
	Dictionary<int,WeaponSkillData> subweapon = new Dictionary<int, WeaponSkillData>();

    List<int> subweaponkey = new List<int>();


	void OnEnable()
    {
        AttachEvent();
	}
	void OnDisable()
	{
		DetachEvent();
	}
	void OnDestroy()
    {
        DetachEvent();
    }
	void AttachEvent()
    {
        EventDispatcher.RegEvent(UIEventKeyDef.UI_CWE_SubWeaponSelected,SubCancl);
	}
    void DetachEvent()
    {
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_CWE_SubWeaponSelected, SubCancl);
    }
    public override void Init(params object[] options)
	{
		DestroyWeapon ();
		RefreshData();
		RefreshUI();
	}


	void RefreshData(){
		subweapon = StorageManager.Instance.weaponSkillDict;
		cellNum = subweapon.Count;

        foreach (int k in subweapon.Keys)
        {
            subweaponkey.Add(k);
        }
	}
	void RefreshUI()
	{
		foreach (int k in subweapon.Keys)
        {
            GameObject clone = Instantiate(Resources.Load("prefabs/UI/NewWidget/SubWeapon")) as GameObject;
            RectTransform trans = clone.GetComponent<RectTransform>();
            trans.SetParent(ContentTrans, false);
            clone.SetActive(true);
			SkillSrvData skillData = new SkillSrvData();
			StorageManager.Instance.weaponSkillDict.TryGetValue(k,out _weaponskilldata);
            SubWeaponInBag subbag = trans.GetComponent<SubWeaponInBag>();
            clone.name = clone.name + "_" + _weaponskilldata.weaponInfo.id;
			// The entry whose key equals the player's current secondary id starts selected and is
			// remembered as _swib.
			if (k == UserRoleManager.Instance.userRoleInfo.srvData.secondary) {
                clone.name += "_selected";
				subbag.Init(_weaponskilldata,true);
				_swib = subbag;
			}else{
                subbag.Init(_weaponskilldata, false);
			}
			_sub_weaponClone.Add(clone);

			// The width stays zero for up to four weapons. Above that it spans cellNum / 2 + 1
			// columns; for example, 7 weapons with cell width 200 and spacing 10 give 210 * 4 =
			// 840. The same value is written on every pass of the loop, and the x position is set
			// to that width as well.
			float x = 0;

            //如果副武器内容超过 % 2 行 ，调整ContentTrans 大小
            if (cellNum > 4)
                x = ((ContentGrid.cellSize.x + ContentGrid.spacing.x) * (cellNum / 2 + 1));
			float temp = x;
			ContentTrans.sizeDelta = new Vector2 (x,0.0f);
			ContentTrans.anchoredPosition = new Vector2 (temp,ContentTrans.anchoredPosition.y);
        }
	}


	//clear weapon list
	public void DestroyWeapon(){
		if(_sub_weaponClone.Count != 0){
			for (int i=0;i<_sub_weaponClone.Count;i++){
				Destroy(_sub_weaponClone[i].gameObject);
			}	
			_sub_weaponClone.Clear();
		}
	}


    /// <summary>
    /// Runs on the selection event from a clicked entry. It first clears the old entry's marker,
    /// then remembers the new entry, and returns null.
    /// </summary>
    object[] SubCancl(bool hasCallback, params object[] options)
    {
        SubWeaponInBag _subWeaponClick = (SubWeaponInBag)options[0];

        if (_swib != null)
            _swib.subCancleSelected();
        _swib = _subWeaponClick;
        return null;
    }
}
