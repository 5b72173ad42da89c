// Token: 0x0200F307 RID: 62215
public enum EventGoType
{
	// Token: 0x0400B809 RID: 47113
	challenge = 1,
	// Token: 0x0400B80A RID: 47114
	pk,
	// Token: 0x0400B80B RID: 47115
	campaign,
	// Token: 0x0400B80C RID: 47116
	gve,
	// Token: 0x0400B80D RID: 47117
	charge,
	// Token: 0x0400B80E RID: 47118
	recruit_training,
	// Token: 0x0400B80F RID: 47119
	sign_7,
	// Token: 0x0400B810 RID: 47120
	sign,
	// Token: 0x0400B811 RID: 47121
	store_sweepstakes,
	// Token: 0x0400B812 RID: 47122
	store_item_weapon,
	// Token: 0x0400B813 RID: 47123
	store_item_soldier
}
