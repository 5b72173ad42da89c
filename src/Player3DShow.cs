/*
 * Runs the 3D preview of the player found under the scene object "Player3D". The _isWeapon flag
 * picks whether the character model or a standalone weapon model is shown. Weapon and decoration
 * prefabs are loaded from Resources and parented under named bones of the character: the right
 * hand for weapons, the head for hats and masks. An item of the same tag is replaced. Each refresh
 * then plays an Animator state named after an Ani_type value. Dragging rotates the shown model,
 * and Update cycles random "show_idle" states whenever the current state has finished. Update also
 * repeats the refreshes while no bone has been looked up yet.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Ixvovik;

public class Player3DShow : MonoBehaviour, IDragHandler, IPointerUpHandler
{
    public bool _isWeapon;
    public Animator _animator;
    /// <summary>
    /// PlayAni passes ToString() of these values to Animator.Play, so each member name must match a
    /// state name on layer 0.
    /// </summary>
    public enum Ani_type
    {
        idle = 0,
        rife = 1,
        snipper = 2,
        shotgun = 3,
        machinegun = 4,
        idle_1 = 5,
    }
    private GameObject _playerModel;
    private GameObject _weaponParent;
    private GameObject _weaponModel;
    /// <summary>
    /// Holds whichever bone the last refresh looked up, either the right hand or the head node.
    /// Update treats null as "not set up yet".
    /// </summary>
    private Transform _playerWeaponRoot;
    public GameObject _Robot3D;
    public GameObject _Box3D;
    public GameObject _Player3d;

    private ItemAutoRotate _itemRotate;

    #region 启动时调用
    void Start()
    {
        // Requires "Player3D" to have PlayerModel and WeaponModel/RotateRoot children. The weapon
        // shown in weapon mode is the first child of RotateRoot, if one exists.
        _playerModel = GameObject.Find("Player3D").transform.Find("PlayerModel").gameObject;
        _weaponParent = GameObject.Find("Player3D").transform.Find("WeaponModel/RotateRoot").gameObject;
        _weaponModel = _weaponParent.transform.childCount > 0 ? _weaponParent.transform.GetChild(0).gameObject : null;
        _animator = GameObject.Find("Player3D").transform.Find("PlayerModel/PlayerRoot/Falcon_H").gameObject.GetComponent<Animator>();

        if (_isWeapon)
        {
            _playerModel.SetActive(false);
            if (_weaponModel != null)
            {
                _weaponModel.SetActive(true);
            }
        }
        else
        {
            _playerModel.SetActive(true);
            // Resets the character to face forward, so any rotation left from earlier drags is
            // cleared when the preview starts.
            _playerModel.transform.eulerAngles = new Vector3(0, 0, 0);
            if (_weaponModel != null)
            {
                _weaponModel.SetActive(false);
            }
        }

        _itemRotate = _weaponParent.GetComponent<ItemAutoRotate>();
        // These refreshes act only while the character model is active, so in weapon mode they
        // load nothing.
        RefreshWeapon();
		RefreshDecorationHat ();
		RefreshDecorationMask ();
    }
    #endregion

    //wtype武器型号
    private Ani_type GetWeaponType(int wtype)
    {
        // A plain cast. An int with no named member, such as 7, gives the state name "7".
        return (Ani_type)wtype;
    }

    //外部刷新武器
    public void RefreshWeapon(string strPath = null, int wtype = 1)
    {

        // wtype defaults to 1, which is rife. It is used only when a path is passed in; otherwise
        // the primary weapon's own type replaces it.
        Ani_type _ait = GetWeaponType(wtype);

        if (_playerModel == null)
        {
            _playerModel = GameObject.Find("Player3D").transform.Find("PlayerModel").gameObject;
        }

        if (_playerModel.activeSelf)
        {

            //加载武器模型
            string weaponPath = strPath;
            if (weaponPath == null || weaponPath == string.Empty)
            {
				// With no path given, the path is built from the equipped primary weapon. If there
				// is none, the path stays null or empty and nothing is loaded.
				WeaponData wdata = UserRoleManager.Instance.GetUserRoleWeapon(WeaponPosType.Primary);
				if (wdata != null) {
					weaponPath = string.Format("PVE/GunsPreview/weapon_{0}", wdata.weaponInfo.prefab_name);
					_ait = GetWeaponType(wdata.weaponInfo.type);
				}
            }

            if (weaponPath != null && weaponPath != string.Empty)
            {
                GameObject go = Instantiate(Resources.Load(weaponPath), Vector3.zero, Quaternion.identity) as GameObject;
                _playerWeaponRoot = GameObject.Find("Player3D/PlayerModel/PlayerRoot/Falcon_H/Dummy001/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 R Clavicle/Bip01 R UpperArm/Bip01 R Forearm/Bip01 R Hand/hand_right_node").transform;
                // GetComponentsInChildren includes the hand node itself, which the check below
                // skips. Every other descendant, meaning the old weapon, is destroyed. Destroy
                // takes effect at the end of the frame, so the old and new weapons coexist until
                // then.
                if (_playerWeaponRoot.childCount > 0)
                {
                    Transform[] _ts = _playerWeaponRoot.GetComponentsInChildren<Transform>();
                    for (int i = 0; i < _ts.Length; i++)
                    {
                        if (_ts[i] != _playerWeaponRoot)
                        {
                            GameObject.Destroy(_ts[i].gameObject);
                        }
                        else if (go == null)
                        {
                            GameObject.Destroy(_ts[i].gameObject);
                        }
                    }
                    _ts = null;
                }
                // Passing false keeps local values, so the weapon sits at the hand node's origin
                // with unit scale.
                go.transform.SetParent(_playerWeaponRoot, false);
                go.transform.localScale = Vector3.one;
            }

            //播放对应动画
            if(weaponPath==null)
            {
                // Only a null path falls back to idle_1. An empty strPath with no primary weapon
                // leaves the path empty, so the wtype animation plays instead.
                PlayAni(Ani_type.idle_1);
            }
            else
            {
                PlayAni(_ait);
            }
            
        }
    }


    //冒险帽装饰
    public void RefreshDecorationHat(string strPath = null, int wtype = 1)
    {
        // The model is looked up again on every call, so this works even before Start has run.
        _playerModel = GameObject.Find("Player3D").transform.Find("PlayerModel").gameObject;

        Ani_type _ait = GetWeaponType(wtype);

        if (_playerModel.activeSelf)
        {

            //加载装饰模型
            string weaponPath = strPath;

            if (weaponPath == null || weaponPath == string.Empty)
            {
                int DecId = UserRoleManager.Instance.userRoleInfo.srvData.hat;
                // An id of 0 means no hat. Descendants of the head node tagged "Hat" are removed,
                // and other head items such as a mask stay.
                if (DecId != 0)
                {
                    weaponPath = string.Format("PVE/DecorationPreview/Decoration_{0}", DecId);
                } else if (DecId == 0) {
                    _playerWeaponRoot = GameObject.Find("Player3D/PlayerModel/PlayerRoot/Falcon_H/Dummy001/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 Head/head_node").transform;
                    Transform[] _ts = _playerWeaponRoot.GetComponentsInChildren<Transform>();
                    // Starts at 1 because the first element returned is the head node itself.
                    for (int i = 1; i < _ts.Length; i++)
                    {
                        if (_ts[i] != _playerWeaponRoot && _ts[i].tag == "Hat") {
                            GameObject.Destroy(_ts[i].gameObject);
                        }
                    }
                    _ts = null;
                }
            }

            if (weaponPath != null && weaponPath != string.Empty)
            {
                GameObject go = Instantiate(Resources.Load(weaponPath), Vector3.zero, Quaternion.identity) as GameObject;
                _playerWeaponRoot = GameObject.Find("Player3D/PlayerModel/PlayerRoot/Falcon_H/Dummy001/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 Head/head_node").transform;
                if (_playerWeaponRoot.childCount > 0)
                {
                    Transform[] _ts = _playerWeaponRoot.GetComponentsInChildren<Transform>();
                    for (int i = 0; i < _ts.Length; i++)
                    {
                        // Only head children with the same tag as the new prefab are destroyed. A
                        // hat replaces a hat, and a mask loaded later is untouched.
                        if (_ts[i] != _playerWeaponRoot && _ts[i].tag == go.tag)
                        {
                            GameObject.Destroy(_ts[i].gameObject);
                        }
                        else if (go == null)
                        {
                            GameObject.Destroy(_ts[i].gameObject);
                        }
                    }
                    _ts = null;
                }
                go.transform.SetParent(_playerWeaponRoot, false);
                go.transform.localScale = Vector3.one;
            }

            //播放对应动画
            if (weaponPath == null)
            {
                // The decoration refreshes also drive the character animation, using wtype when a
                // path was resolved.
                PlayAni(Ani_type.idle_1);
            }
            else
            {
                PlayAni(_ait);
            }
        }
    }

	//口罩装饰
	public void RefreshDecorationMask(string strPath = null, int wtype = 1){
		// Same flow as RefreshDecorationHat, but it reads the mask id and clears items tagged
		// "Mask".
		_playerModel = GameObject.Find("Player3D").transform.Find("PlayerModel").gameObject;

		Ani_type _ait = GetWeaponType(wtype);

		if (_playerModel.activeSelf)
		{

			//加载装饰模型
			string weaponPath = strPath;

			if (weaponPath == null || weaponPath == string.Empty)
			{
				// An id of 0 means no mask. Existing mask items are removed, and nothing new is
				// loaded.
				int DecId = UserRoleManager.Instance.userRoleInfo.srvData.mask;
				if (DecId != 0)
				{
					weaponPath = string.Format("PVE/DecorationPreview/Decoration_{0}", DecId);
				}
				else if (DecId == 0)
				{
					_playerWeaponRoot = GameObject.Find("Player3D/PlayerModel/PlayerRoot/Falcon_H/Dummy001/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 Head/head_node").transform;
					Transform[] _ts = _playerWeaponRoot.GetComponentsInChildren<Transform>();
					for (int i = 0; i < _ts.Length; i++)
					{
						if (_ts[i] != _playerWeaponRoot && _ts[i].tag == "Mask")
						{
							GameObject.Destroy(_ts[i].gameObject);
						}
					}
					_ts = null;
				}
			}

			if (weaponPath != null && weaponPath != string.Empty)
			{
				GameObject go = Instantiate(Resources.Load(weaponPath), Vector3.zero, Quaternion.identity) as GameObject;
				_playerWeaponRoot = GameObject.Find("Player3D/PlayerModel/PlayerRoot/Falcon_H/Dummy001/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 Head/head_node").transform;
				if (_playerWeaponRoot.childCount > 0)
				{
					Transform[] _ts = _playerWeaponRoot.GetComponentsInChildren<Transform>();
					for (int i = 0; i < _ts.Length; i++)
					{
						if (_ts[i] != _playerWeaponRoot && _ts[i].tag == go.tag)
						{
							GameObject.Destroy(_ts[i].gameObject);
						}
						else if (go == null)
						{
							GameObject.Destroy(_ts[i].gameObject);
						}
					}
					_ts = null;
				}
				go.transform.SetParent(_playerWeaponRoot, false);
				go.transform.localScale = Vector3.one;
			}

			//播放对应动画
			if (weaponPath == null)
			{
				PlayAni(Ani_type.idle_1);
			}
			else
			{
				PlayAni(_ait);
			}
		}
	}

	//预览状态两个装饰
	public void RefreshPreviewDecoration(int Did,string strPath = null, int wtype = 1)
	{
		_playerModel = GameObject.Find("Player3D").transform.Find("PlayerModel").gameObject;

		Ani_type _ait = GetWeaponType(wtype);

		if (_playerModel.activeSelf)
		{

			//加载装饰模型
			string weaponPath = strPath;

			if (weaponPath == null || weaponPath == string.Empty)
			{
				// Looks up the decoration by Did and shows it without writing anything back, so a
				// later RefreshDecorationHat or RefreshDecorationMask restores the stored items.
				Ixvovik.Decoration Dec = UserRoleManager.Instance.GetUeserRoleDecoration (Did);
				if (Dec != null)
				{
					weaponPath = string.Format("PVE/DecorationPreview/Decoration_{0}", Dec.id);
				} 
			}

			if (weaponPath != null && weaponPath != string.Empty)
			{
				GameObject go = Instantiate(Resources.Load(weaponPath), Vector3.zero, Quaternion.identity) as GameObject;
				_playerWeaponRoot = GameObject.Find("Player3D/PlayerModel/PlayerRoot/Falcon_H/Dummy001/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 Head/head_node").transform;
				if (_playerWeaponRoot.childCount > 0)
				{
					Transform[] _ts = _playerWeaponRoot.GetComponentsInChildren<Transform>();
					for (int i = 0; i < _ts.Length; i++)
					{
						// Replacement is by tag, so a preview hat swaps out the worn hat but keeps
						// the mask.
						if (_ts[i] != _playerWeaponRoot && _ts[i].tag == go.tag)
						{
							GameObject.Destroy(_ts[i].gameObject);
						}
					}
					_ts = null;
				}
				go.transform.SetParent(_playerWeaponRoot, false);
				go.transform.localScale = Vector3.one;
			}

			//播放对应动画
			if (weaponPath == null)
			{
				PlayAni(Ani_type.idle_1);
			}
			else
			{
				PlayAni(_ait);
			}
		}
	}

	//预览状态装饰OK
	public void RefreshPreviewDecorationOK(int Did,string strPath = null, int wtype = 1)
	{
		_playerModel = GameObject.Find("Player3D").transform.Find("PlayerModel").gameObject;

		Ani_type _ait = GetWeaponType(wtype);

		if (_playerModel.activeSelf)
		{

			//加载装饰模型
			string weaponPath = strPath;

			if (weaponPath == null || weaponPath == string.Empty)
			{
				// Unlike RefreshPreviewDecoration, this writes the chosen id into the in-memory
				// srvData. Later hat and mask refreshes, including the ones from Update, then load
				// it.
				Ixvovik.Decoration Dec = UserRoleManager.Instance.GetUeserRoleDecoration (Did);
				// sub_type 2 is stored as the hat and sub_type 3 as the mask. Any other sub_type
				// is shown but not stored.
				if(Dec != null && Dec.sub_type == 2){
					UserRoleManager.Instance.userRoleInfo.srvData.hat = Dec.id;
				}
				if(Dec != null && Dec.sub_type == 3){
					UserRoleManager.Instance.userRoleInfo.srvData.mask = Dec.id;
				}
				if (Dec != null)
				{
					weaponPath = string.Format("PVE/DecorationPreview/Decoration_{0}", Dec.id);
				} 
			}

			if (weaponPath != null && weaponPath != string.Empty)
			{
				GameObject go = Instantiate(Resources.Load(weaponPath), Vector3.zero, Quaternion.identity) as GameObject;
				_playerWeaponRoot = GameObject.Find("Player3D/PlayerModel/PlayerRoot/Falcon_H/Dummy001/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 Head/head_node").transform;
				if (_playerWeaponRoot.childCount > 0)
				{
					Transform[] _ts = _playerWeaponRoot.GetComponentsInChildren<Transform>();
					for (int i = 0; i < _ts.Length; i++)
					{
						if (_ts[i] != _playerWeaponRoot && _ts[i].tag == go.tag)
						{
							GameObject.Destroy(_ts[i].gameObject);
						}
					}
					_ts = null;
				}
				go.transform.SetParent(_playerWeaponRoot, false);
				go.transform.localScale = Vector3.one;
			}

			//播放对应动画
			if (weaponPath == null)
			{
				PlayAni(Ani_type.idle_1);
			}
			else
			{
				PlayAni(_ait);
			}
		}
	}
		

    #region 销毁时调用
    void OnDestroy()
    {

    }
    #endregion

    #region 更新武器
    /// <summary>
    /// Replaces the standalone weapon under RotateRoot. Children named "L1" and "L2" are kept and
    /// everything else is destroyed.
    /// </summary>
    public void UpdateWeapon(Object weaponPrefab, int wtype)
    {
        Ani_type _ait = GetWeaponType(wtype);

        if (_weaponParent == null)
        {
            _weaponParent = GameObject.Find("Player3D").transform.Find("WeaponModel/RotateRoot").gameObject;
        }

        int childCount = _weaponParent.transform.childCount;
        // Destroy is deferred, so the child count and indices stay stable while this loop runs.
        for (int i = 0; i < childCount; i++)
        {
            if (_weaponParent.transform.GetChild(i).name != "L1" && _weaponParent.transform.GetChild(i).name != "L2")
            {
                Destroy(_weaponParent.transform.GetChild(i).gameObject);
            }

        }

        GameObject weapon = Instantiate(weaponPrefab) as GameObject;
        MeshFilter mesh = weapon.GetComponent<MeshFilter>();
        weapon.transform.SetParent(_weaponParent.transform, false);
        // Stored so that OnDrag rotates the new weapon.
        _weaponModel = weapon;
    }
    #endregion

    #region 滑动拖拽时调用
    public void OnDrag(PointerEventData data)
    {
        // Rotates about the Y axis by the negative horizontal drag in pixels, one degree per
        // pixel. Dragging 10 px right turns the model 10 degrees to the left.
        Vector2 delta = data.delta;
        if (_playerModel != null && !_isWeapon)
        {
            _playerModel.transform.Rotate(Vector3.up * -delta.x);
        }

        if (_weaponModel != null && _isWeapon)
        {
            // The parent, RotateRoot, is rotated rather than the weapon itself. Auto-rotation is
            // paused until OnPointerUp turns it back on.
            _weaponModel.transform.parent.Rotate(Vector3.up * -delta.x);
            _itemRotate._beRotate = false;
        }
    }
    #endregion

    #region 当指针抬起时调用
    public void OnPointerUp(PointerEventData eventData)
    {
        if (_itemRotate != null && _weaponModel != null && _isWeapon)
        {
            _itemRotate._beRotate = true;
        }
    }
    #endregion

    #region 播放动画
    public void PlayAni(Ani_type ait)
    {
        // The Animator is looked up on every call, so it follows the current "Player3D" object.
        _animator = GameObject.Find("Player3D").transform.Find("PlayerModel/PlayerRoot/Falcon_H").gameObject.GetComponent<Animator>();
        _animator.Play(ait.ToString(), 0);//播放动画
    }
    #endregion

    void Update()
    {
		// Repeats all three refreshes every frame until one of them assigns _playerWeaponRoot.
		// That happens only when a weapon or decoration path resolves, or when a hat id of 0
		// clears the head.
		if (_playerWeaponRoot == null) {
			RefreshWeapon ();
			RefreshDecorationHat ();
			RefreshDecorationMask ();
		}
        if (_animator == null)
        {
            _animator = GameObject.Find("Player3D").transform.Find("PlayerModel/PlayerRoot/Falcon_H").gameObject.GetComponent<Animator>();
        }
        else
        {
            //动画播放完毕后
            if (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1)
            {
                //形象展示的时候随机4种姿态
                if (GameObject.Find("FashionShowPage(Clone)") != null && GameObject.Find("FashionShowPage(Clone)").activeSelf == true)
                {
                    // On the fashion page, show_idle04 is requested first. If the state info still
                    // reports finished, a random pick from the four overrides it in the same
                    // frame.
                    _animator.Play("show_idle04");
                    if (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1)
                    {
                        // The int overload of Random.Range excludes the maximum, so values 0 to 3
                        // map to the four cases.
                        int _num = Random.Range(0, 4);
                        switch (_num)
                        {
                            case 0:
                                _animator.Play("show_idle01");
                                break;
                            case 1:
                                _animator.Play("show_idle02");
                                break;
                            case 2:
                                _animator.Play("show_idle03");
                                break;
                            case 3:
                                _animator.Play("show_idle04");
                                break;
                        }
                    }
                }
                else
                {
                    int _num = Random.Range(0, 4);
                    switch (_num)
                    {
                        case 0:
                            _animator.Play("show_idle01");
                            break;
                        case 1:
                            _animator.Play("show_idle02");
                            break;
                        case 2:
                            _animator.Play("show_idle03");
                            break;
                        case 3:
                            _animator.Play("show_idle04");
                            break;
                    }
                }
            }
        }
    }
}
