// Token: 0x02009A45 RID: 39493
public enum BroadcastDataType
{
	// Token: 0x0400B693 RID: 46739
	GVE_Loading_progress = 900,
	// Token: 0x0400B694 RID: 46740
	GVE_Unit_Spawn = 1000,
	// Token: 0x0400B695 RID: 46741
	GVE_Unit_MovePath,
	// Token: 0x0400B696 RID: 46742
	GVE_Unit_MovePos,
	// Token: 0x0400B697 RID: 46743
	GVE_Unit_RotateToTarget,
	// Token: 0x0400B698 RID: 46744
	GVE_Unit_UseSkill,
	// Token: 0x0400B699 RID: 46745
	GVE_Unit_HealthSync,
	// Token: 0x0400B69A RID: 46746
	GVE_Unit_Idle,
	// Token: 0x0400B69B RID: 46747
	GVE_Unit_Dead = 1100,
	// Token: 0x0400B69C RID: 46748
	GVE_Unit_AllDead,
	// Token: 0x0400B69D RID: 46749
	GVE_Player_SwitchCover = 2001,
	// Token: 0x0400B69E RID: 46750
	GVE_Player_Crounch = 2003,
	// Token: 0x0400B69F RID: 46751
	GVE_Player_Stand,
	// Token: 0x0400B6A0 RID: 46752
	GVE_Player_Reload,
	// Token: 0x0400B6A1 RID: 46753
	GVE_Player_SwitchWeapon,
	// Token: 0x0400B6A2 RID: 46754
	GVE_Player_UseSkill,
	// Token: 0x0400B6A3 RID: 46755
	GVE_Player_SendShoot,
	// Token: 0x0400B6A4 RID: 46756
	GVE_Player_ReloadEnd,
	// Token: 0x0400B6A5 RID: 46757
	GVE_Player_HealthSync,
	// Token: 0x0400B6A6 RID: 46758
	GVE_Player_ReSpawn,
	// Token: 0x0400B6A7 RID: 46759
	GVE_Player_SkillFire,
	// Token: 0x0400B6A8 RID: 46760
	GVE_Player_Rotate,
	// Token: 0x0400B6A9 RID: 46761
	GVE_Player_Score,
	// Token: 0x0400B6AA RID: 46762
	GVE_Player_Dead,
	// Token: 0x0400B6AB RID: 46763
	GVE_Player_TeamOver,
	// Token: 0x0400B6AC RID: 46764
	GVE_Revival_UseCoin
}
