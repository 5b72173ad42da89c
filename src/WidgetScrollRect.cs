/*
 * Builds the scrolling grid of the player's primary weapons. Init destroys the earlier cells,
 * queries every player_weapon row and creates one Weapon prefab cell per row, pairing the row with
 * its WeaponData from StorageManager. The row whose id equals the equipped primary is marked as
 * selected. Cells are kept in _weaponClone for DestroyWeapon and in weaponWidgetDict by row id, so
 * that when a cell broadcasts UI_CWE_WeaponSelected, Cancl clears the previous selection held in
 * _wib and records the new one.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.UI;

public class WidgetScrollRect : WidgetBase
{

    [SerializeField]
    private WeponInBag _wib;
    public RectTransform ContentTrans;
    public GridLayoutGroup ContentGrid;

    private WeaponData _weaponData;
    private int cellNUm;
    private List<int> _stageLevelList;

    private int _weaponID;
    private int _id;


    public GameObject Conten;
    List<GameObject> _weaponClone = new List<GameObject>();
    List<Dictionary<string, object>> weapon = new List<Dictionary<string, object>>();
    Dictionary<int, WeponInBag> weaponWidgetDict = new Dictionary<int, WeponInBag>();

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
        EventDispatcher.RegEvent(UIEventKeyDef.UI_CWE_WeaponSelected, Cancl);

    }

    void DetachEvent()
    {
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_CWE_WeaponSelected, Cancl);
    }
    public override void Init(params object[] options)
    {
        DestroyWeapon();
        RefreData();
        RefreshUI();
    }

    void RefreData()
    {
        weapon = DataStore.Instance.Query("select * from player_weapon as pw", new object[0]);
        cellNUm = weapon.Count;
    }

    void RefreshUI()
    {
        weaponWidgetDict.Clear();
        for (int i = 0; i < weapon.Count; i++)
        {
            GameObject weaponGo = Instantiate(Resources.Load("prefabs/UI/NewWidget/Weapon")) as GameObject;

            RectTransform _weaPonItemTrans = weaponGo.GetComponent<RectTransform>();
            _weaPonItemTrans.SetParent(ContentTrans, false);

            weaponGo.SetActive(true);
            WeaponSrvData srv = new WeaponSrvData();
            srv.InitWithDB((weapon[i]));
            // The row's id must exist in weaponDict; otherwise TryGetValue sets _weaponData to
            // null and the next line throws.
            StorageManager.Instance.weaponDict.TryGetValue(srv.id, out _weaponData);

            WeponInBag _weaponWidget = _weaPonItemTrans.GetComponent<WeponInBag>();
            weaponGo.name = weaponGo.name + "_" + _weaponData.weaponInfo.id;
            if ((int)weapon[i]["id"] == UserRoleManager.Instance.userRoleInfo.srvData.primary)
            {
                weaponGo.name += "_selected";
                _weaponWidget.Init(_weaponData, weapon[i], true);
                _wib = _weaponWidget;
            }
            else
            {
                _weaponWidget.Init(_weaponData, weapon[i], false);
            }
            // Dictionary.Add throws if two rows share an id.
            weaponWidgetDict.Add((int)weapon[i]["id"], _weaponWidget);            
            _weaponClone.Add(weaponGo);
        }

        float contentWidth = 0;
        if (cellNUm > 4)
        {
            // Width grows by one column per two cells, using integer division: cell width 200,
            // spacing 20 and 9 weapons give 220 * (9/2 + 1) = 1100. Four or fewer weapons leave
            // the width at 0.
            contentWidth = ((ContentGrid.cellSize.x + ContentGrid.spacing.x) * (cellNUm / 2 + 1));
        }
        float _contentWidth = contentWidth;
        ContentTrans.sizeDelta = new Vector2(contentWidth, 0);
  
        // The x position is set to the same value as the width.
        ContentTrans.anchoredPosition = new Vector2(_contentWidth, ContentTrans.anchoredPosition.y);
        
    }

    public void OnReplace()
    {
        EventDispatcher.SendEvent(UIEventKeyDef.UI_WIS_ItemSelected);
    }

    public void DestroyWeapon()
    {
        if (_weaponClone.Count != 0)
        {
            for (int i = 0; i < _weaponClone.Count; i++)
            {
                Destroy(_weaponClone[i].gameObject);
            }
            _weaponClone.Clear();
        }

    }

    object[] Cancl(bool hasCallback, object[] options)
    {
        Dictionary<string, object> weapon = (Dictionary<string, object>)options[0];
        if (_wib != null)
            _wib.CancleSelected();
        // The selected row's id must be a key from the last build, or the indexer throws.
        _wib = weaponWidgetDict[(int)weapon["id"]];
        return null;
    }
}
