/*
 * Holds an element-specific beam effect at the weapon's port and drives its beam components.
 * Loading creates the fire, ice or plain lightning beam for attribute 1, 2 or 3, once only, and
 * attaches it to the port. Fire activates it, then spawns and fires each F3DLightning or F3DBeam
 * child according to the weapon type. stopFire despawns the same children and hides the beam.
 */
using UnityEngine;
using Ixvovik;

public class Beam : BaseItem
{
	
	Transform _port;
	GameObject _beam;
	public float chestScale;
	public float chestScaleCrit;
	
	void Awake()
	{
		_port = transform.Find("port");
	}
	public void Loading(int attribute)
	{
		if(_beam == null)
		{
			if (attribute == 1)
			{
				_beam = Instantiate(Resources.Load("Item/fire_lightning_gun_beam"), Vector3.zero, Quaternion.identity) as GameObject;
			}
			
			else if (attribute == 2)
			{
				_beam = Instantiate(Resources.Load("Item/ice_lightning_gun_beam"), Vector3.zero, Quaternion.identity) as GameObject;
			}
			
			else if (attribute == 3)
			{
				_beam = Instantiate(Resources.Load("Item/lightning_gun_beam"), Vector3.zero, Quaternion.identity) as GameObject;
			}
			
		}
		// Copies the port's world position and rotation, so the beam starts aligned with the port.
		_beam.transform.parent = _port;
		_beam.transform.position = _port.position;
		_beam.transform.rotation = _port.rotation;
	}
	

	/// <summary>
	/// Each child writes the out values in turn, so the hit reported is the last child's. With no
	/// matching children, or any other weapon type, the result stays an empty no-hit.
	/// </summary>
	public override void Fire(out RaycastHit hitPoint, out bool ishit, AIAgent _owner, Vector3 target, PVEWeaponManager.ItemWeaponType type)
	{
		hitPoint = new RaycastHit();
		ishit = false;
		_beam.SetActive(true);
		if (type == PVEWeaponManager.ItemWeaponType.LightLightning)
		{
			F3DLightning[] arrLightning = _beam.GetComponentsInChildren<F3DLightning>();
			for(int i =0; i < arrLightning.Length; i++)
			{
				arrLightning[i].OnSpawned();
				arrLightning[i].Fire(out hitPoint, out ishit, _owner, target);
			}
		}

		else if(type == PVEWeaponManager.ItemWeaponType.IceLightning || type == PVEWeaponManager.ItemWeaponType.FireLightning)
		{
			F3DBeam[] arrBeam = _beam.GetComponentsInChildren<F3DBeam>();
			for(int i =0; i < arrBeam.Length; i++)
			{
				arrBeam[i].OnSpawned();
				arrBeam[i].Fire(out hitPoint, out ishit, _owner, target);
			}

		}
	}

	/// <summary>
	/// The type arrives as an int and is matched against the same enum values Fire uses; any other
	/// value only hides the beam.
	/// </summary>
	public override void stopFire(int type)
	{
		if(_beam != null)
		{
			if(type == (int)PVEWeaponManager.ItemWeaponType.LightLightning)
			{			
				F3DLightning[] arrLightning = _beam.GetComponentsInChildren<F3DLightning>();
				for(int i =0; i < arrLightning.Length; i++)
				{
					arrLightning[i].OnDespawned();
				}
			}
			
			else if(type == (int)PVEWeaponManager.ItemWeaponType.IceLightning || type == (int)PVEWeaponManager.ItemWeaponType.FireLightning)
			{
				F3DBeam[] arrBeam = _beam.GetComponentsInChildren<F3DBeam>();
				for(int i =0; i < arrBeam.Length; i++)
				{
					arrBeam[i].OnDespawned();
				}
				
			}
			_beam.SetActive(false);
		}
	}
}
