/*
 * Shows a 3D preview of the hero in the chosen slot under the scene object "Robot3D", mounts that
 * hero's primary weapon on its right-hand node, and turns the hero or the weapon when the player
 * drags. Init or the OnChangeSlot event sets slot and calls Refresh. Refresh works out the hero
 * id, removes every child except the camera, loads the hero prefab from Resources and then calls
 * RefreshWeapon. After Refresh, _playerModel points to the spawned hero rather than the root.
 * LateUpdate rebuilds when that hero is gone and keeps retrying the weapon until a hand node has
 * been found.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

public class Robot3D : MonoBehaviour, IPointerUpHandler, IDragHandler
{
	/// <summary>  
	/// 动画状态    
	/// </summary>  
	public enum Ani_type
	{
		idle,
		rife,
		snipper,
		shotgun,
		machinegun,
		idle_1,
	}

	public bool _isWeapon;


	//动作管理  
	public Animator _animator;


	// 角色模型  
	private GameObject _playerModel;

	//武器父物体
	private GameObject _weaponParent;

	//武器模型  
	private GameObject _weaponModel;

	//本人英雄信息
	private LansquenetRoleInfo _lansRoleInfo ;

	//武器挂载的手部节点
	private Transform _playerWeaponRoot;

	//使用中的英雄3D Camera 模型
	private GameObject  _CameraModel;
	private GameObject LansqObject;
	public int slot;

	private void Awake()
	{
		// Subscribed in Awake and removed in OnDestroy, so slot changes from RoleOrWeaponUpgrade
		// reach GetplayerLansqID for as long as this component exists.
		RoleOrWeaponUpgrade.OnChangeSlot += GetplayerLansqID;
	}


	public void Init( int id)
	{
		slot = id;
		Refresh();
	}

	//刷新英雄模型
	private void Refresh()
	{
		//找到英雄模型的父物体。
		_playerModel = GameObject.Find("Robot3D").gameObject;
		_CameraModel = _playerModel.transform.Find("Camera").gameObject;
		
		int lansqueID;
		// Slots below Length - 1 are read from the server slot list, and any other value is used
		// directly as the hero id. Example: with 4 slots, slot 2 reads slots[2], while slot 3 or
		// 1005 is taken as the id itself.
		if (slot < UserRoleManager.Instance.userRoleInfo.srvData.slots.Length - 1)
		{
			lansqueID=UserRoleManager.Instance.userRoleInfo.srvData.slots[slot];
		}
		else
			lansqueID=slot;
		//表格开启，默认底下为一个英雄模型
		StorageManager.Instance.lansquenetDict.TryGetValue(lansqueID, out _lansRoleInfo);
		// The preview prefab is named after the hero's table id. For example, id 12 loads
		// PVE/LansquenetPreview/Lansquenet_12.
		string modelPath=string.Format("PVE/LansquenetPreview/Lansquenet_{0}",_lansRoleInfo.lansProps.id);
		if (_playerModel.transform.childCount>0)
		{
			// GetComponentsInChildren returns the root and all active descendants, so the root and
			// the camera are skipped by reference. Destroy is deferred to the end of the frame and
			// also removes a destroyed node's children.
			Transform[] _childTransforms=_playerModel.transform.GetComponentsInChildren<Transform>();
			for (int itemIndex = 0; itemIndex < _childTransforms.Length; itemIndex++) {		
				if (_childTransforms [itemIndex] != _playerModel.transform&&_childTransforms [itemIndex] !=_CameraModel.transform) {
					//删除其他节点
					UnityEngine.Object.Destroy (_childTransforms [itemIndex].gameObject);
				}
			}
		}
		if (modelPath!=null) {
			LansqObject = UnityEngine.Object.Instantiate (Resources.Load (modelPath)) as GameObject;
			LansqObject.transform.SetParent (_playerModel.transform,false);
			// From here _playerModel is the new hero instance. Later drags turn the hero, not the
			// Robot3D root, and LateUpdate calls Refresh again if this instance is destroyed.
			_playerModel=LansqObject;
		}
		//刷新武器信息
		if (slot < UserRoleManager.Instance.userRoleInfo.srvData.slots.Length - 1){
			RefreshWeapon ();
		}

	}

	/// <summary>
	/// Maps a weapon type number one-to-one onto Ani_type, so 1 gives rife and 4 gives machinegun.
	/// </summary>
	int GetWeaponType(int wtype)
	{

		return wtype;
	}

	//刷新武器信息
	public void RefreshWeapon (string strPath=null,int wtype=(int)Ani_type.rife)
	{
		Ani_type aniType=(Ani_type)GetWeaponType(wtype);
		// With the hero inactive nothing is mounted, so _playerWeaponRoot stays null and
		// LateUpdate tries again on later frames.
		if (_playerModel.activeSelf) {
			if (strPath==null||strPath==string.Empty)
			{
				// With no path given, the weapon prefab and its type come from the primary weapon
				// of the hero in the current slot.
				LansquenetRoleInfo modelInfo = new LansquenetRoleInfo ();
				//使用中的英雄，Id
				StorageManager.Instance.lansquenetDict.TryGetValue (UserRoleManager.Instance.userRoleInfo.srvData.slots[slot],out  modelInfo);
				//使用中英雄的，主武器物品Id
				WeaponData weaponInfo = new WeaponData ();
				StorageManager.Instance.weaponDict.TryGetValue (modelInfo.srvData.primary,out weaponInfo);
				if (weaponInfo != null)
				{
					strPath = string.Format("PVE/GunsPreview/weapon_{0}",weaponInfo.weaponInfo.prefab_name);
					aniType = (Ani_type)GetWeaponType(weaponInfo.weaponInfo.type);
				}
			}
			if (strPath != null&&strPath!=string.Empty)
			{
				// Three skeleton layouts are tried in turn; if none matches, no weapon is made and
				// LateUpdate tries again.
				GameObject handNode = GameObject.Find (string.Format ("Robot3D/{0}/Dummy001/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 R Hand/hand_right_node", LansqObject.name));
				if (handNode == null)
					handNode = GameObject.Find (string.Format ("Robot3D/{0}/Crazy_boy/Dummy001/Bip001/Bip001 Pelvis/Bip001 Spine/Bip01 R Hand/hand_right_node", LansqObject.name));
				if (handNode == null)
					handNode = GameObject.Find (string.Format ("Robot3D/{0}/Spider_armor/Dummy001/Bip001/Bip001 Pelvis/Bip001 Spine/Bip01 R Hand/hand_right_node", LansqObject.name));
				if (handNode == null)
					return;
				// Parenting with worldPositionStays false keeps the zero local position and
				// identity rotation, so the weapon sits exactly on the hand node.
				GameObject m_client = GameObject.Instantiate(Resources.Load(strPath), Vector3.zero, Quaternion.identity) as GameObject;
				// Once this is set, LateUpdate stops calling RefreshWeapon.
				_playerWeaponRoot = handNode.transform;
				m_client.transform.SetParent(_playerWeaponRoot,false);
			}
		}
	}

	private void OnDestroy()
	{
		RoleOrWeaponUpgrade.OnChangeSlot -= GetplayerLansqID;
	}

	/// <summary>
	/// Plays the animation named after the weapon type, clears the weapon parent except children
	/// named L1 and L2, and mounts a new prefab instance as _weaponModel. Because Destroy is
	/// deferred, indexing with the cached childCount still visits each original child.
	/// </summary>
	public void UpdateWeapon(UnityEngine.Object weaponPrefab, int wtype)
	{
		Ani_type at=(Ani_type)GetWeaponType(wtype);
		PlayAni (at);
		
		
		for (int i = 0, childCount = _weaponParent.transform.childCount; i < childCount; i++)
		{
			if(_weaponParent.transform.GetChild (i).name != "L1" &&_weaponParent.transform.GetChild (i).name != "L2")
			{
				Destroy(_weaponParent.transform.GetChild (i).gameObject);
			}
		}
		
		GameObject go = Instantiate (weaponPrefab) as GameObject;
		MeshFilter meshFilter = go.GetComponent<MeshFilter> ();
		go.transform.SetParent (_weaponParent.transform, false);
		_weaponModel = go;
	}


	/// <summary>
	/// Only horizontal movement is used, as a spin about world up, and _isWeapon picks the hero or
	/// the weapon's parent. For example, a drag 10 pixels to the right rotates by -10 degrees.
	/// </summary>
	public void OnDrag(PointerEventData data)
	{
		Vector2 delta = data.delta;
		if (_playerModel != null && !_isWeapon)
		{
			_playerModel.transform.Rotate (Vector3.up * -delta.x);
		}
		if (_weaponModel != null && _isWeapon)
		{
			_weaponModel.transform.parent.Rotate (Vector3.up * -delta.x);
			// Automatic spinning pauses while the weapon is dragged and resumes in OnPointerUp.
			if (_itemRotate != null)
				_itemRotate._beRotate = false;
		}
	}

	private ItemAutoRotate _itemRotate;
	public void OnPointerUp(PointerEventData eventData)
	{
		if(_itemRotate != null && _weaponModel != null && _isWeapon)
			_itemRotate._beRotate = true;
	}
	
	//播放动画  
	public void PlayAni(Ani_type ait)
	{
		// Plays the state whose name equals the enum name on layer 0, so the Animator needs states
		// such as "rife" and "shotgun".
		_animator.Play(ait.ToString(), 0);
	}

	void LateUpdate()
	{
		if(_playerModel == null)
			Refresh();
		if (_playerWeaponRoot == null && slot < UserRoleManager.Instance.userRoleInfo.srvData.slots.Length - 1){
			RefreshWeapon ();
		}
	}
	public void GetplayerLansqID(int Lans_id)
	{
		slot = Lans_id;
		Refresh();
	}

}
