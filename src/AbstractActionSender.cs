using UnityEngine;
using Ixvovik;

/// <summary>
/// The co-op action sender an ActionController carries. Each sender sends the actions of its own
/// kind of unit; the others are left as they are.
/// </summary>
public abstract class AbstractActionSender : MonoBehaviour
{
	public abstract void Init(Pawn pawn);

	public virtual void SendAbility(AbilityParam param) {}

	public virtual void SendPlayerCrouch(Vector3 toPos) {}

	public virtual void SendPlayerReload() {}

	public virtual void SendPlayerReloadEnd() {}

	public virtual void SendPlayerShoot(Vector3 shotDirection, int hitTargetID, BodyType hitPart, Vector3 hitPos, int finalDamage, float eulerAnglesY) {}

	public virtual void SendPlayerStand() {}

	public virtual void SendPlayerSwitchCover(int leftOrRight, Vector3 pos) {}

	public virtual void SendPlayerSwitchWeapon(int weaponId) {}

	public virtual void SendPlayerUseSkill(int skillId, int targetId, Vector3 targetPos) {}

	public virtual void SendPlayerSkillFire(int skillId, Vector3 targetPos) {}

	public virtual void CollectCurSkillUsedAllDmg(int targetId, int targetBodyPart, int finalDmg) {}

	public virtual void SendPlayerHealthSync(int hp, int damage) {}

	public virtual void SendPlayerScore(int score) {}

	public virtual void SendPlayerRotate(float angleY, int rotateNow) {}

	public virtual void SendDead() {}
}
