/*
 * Keeps a character's rigidbodies frozen as kinematic triggers until death, then hands them to
 * physics so the body falls. Awake finds the chest bone and all child rigidbodies and puts them in
 * the frozen state, which ResetRagdoll restores. ShowDead and ShowDeadWithoutHit turn on gravity
 * and solid colliders, and ShowDead also kicks the chest.
 */
using UnityEngine;

/// <summary>
/// 布娃娃AI。客户端怪物使用的布娃娃AI
/// </summary>
public class RagdollAgent : MonoBehaviour
{
	private Rigidbody[] _allBones;
	private Collider[] _allColliders;
	private Rigidbody _chestRigidbody;
	
	protected virtual void Awake()
	{
		

		// Tries fixed skeleton paths in turn; the first one found is used as the chest.
		Transform chest = gameObject.transform.Find("Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1");
		if (chest == null)
		{
			chest = gameObject.transform.Find("Dummy001/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1");
		}
		
		if (chest == null)
		{
			chest = gameObject.transform.Find("Dummy001/Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1");
		}
		
		if (chest == null)
		{
			chest = gameObject.transform.Find("Spider_armor/Dummy001/Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1");
		}
		
		if (chest == null)
		{
			chest = gameObject.transform.Find("Crazy_boy/Dummy001/Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1");
		}
		
		if (chest == null)
		{
			chest = gameObject.transform.Find("Dummy001/Bone001");
		}
		
		_chestRigidbody = chest.gameObject.GetComponent<Rigidbody>();
		
		
		// Includes rigidbodies on this object itself as well as all active descendants.
		_allBones = gameObject.GetComponentsInChildren<Rigidbody>();
		
		for (int i = 0; i < _allBones.Length; i++)
		{
			_allBones[i].isKinematic = true;
			_allBones[i].useGravity = false;
			_allBones[i].velocity = Vector3.zero;
			_allBones[i].angularVelocity = Vector3.zero;
			Collider co = _allBones[i].GetComponent<Collider>();
			if (co != null)
			{
				co.isTrigger = true;
			}
		}
		
		
	}
	
	#region		显示死亡，并向打击方向弹开
	public virtual void ShowDead( GameObject hitPart, Vector3 direction, float hitForce, Vector3 hitPoint ) {
		for ( int i = 0; i < _allBones.Length; i++ )
		{
			_allBones[i].useGravity = true;
			_allBones[i].isKinematic = false;
			Collider co = _allBones[i].GetComponent<Collider>();
			if ( co )
			{
				co.isTrigger = false;
			}
		}
		
		// Direction is normalized so hitForce alone sets the impulse size, applied at hitPoint so
		// the body can also spin.
		_chestRigidbody.AddForceAtPosition( direction.normalized * hitForce,
		                                   hitPoint,
		                                   ForceMode.Impulse
		                                   );
	}
	#endregion
	
	/// <summary>
	/// Same frozen state as Awake, with velocities zeroed so a later ShowDead starts from rest.
	/// </summary>
	public virtual void ResetRagdoll() {
		for (int i = 0; i < _allBones.Length; i++)
		{
			_allBones[i].isKinematic = true;
			_allBones[i].useGravity = false;
			_allBones[i].velocity = Vector3.zero;
			_allBones[i].angularVelocity = Vector3.zero;
			Collider co = _allBones[i].GetComponent<Collider>();
			if (co != null)
			{
				co.isTrigger = true;
			}
		}
	}
	
	/// <summary>
	/// 显示死亡，不施加打击力
	/// </summary>
	public virtual void ShowDeadWithoutHit()
	{
		for (int i = 0; i < _allBones.Length; i++)
		{
			_allBones[i].useGravity = true;
			_allBones[i].isKinematic = false;
			Collider co = _allBones[i].GetComponent<Collider>();
			if ( co ) {
				co.isTrigger = false;
			}
		}
		
	}
}
