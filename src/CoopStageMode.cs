// Token: 0x0200F3F3 RID: 62451
public enum CoopStageMode
{
	// Token: 0x0400B843 RID: 47171
	normal = 1,
	// Token: 0x0400B844 RID: 47172
	hard,
	// Token: 0x0400B845 RID: 47173
	epic,
	// Token: 0x0400B846 RID: 47174
	legendary
}
