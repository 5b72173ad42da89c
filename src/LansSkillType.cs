// Token: 0x0200ED70 RID: 60784
public enum LansSkillType
{
	// Token: 0x0400B662 RID: 46690
	Teamate_Atk,
	// Token: 0x0400B663 RID: 46691
	Teamate_Amor,
	// Token: 0x0400B664 RID: 46692
	Teamate_Cure
}
