// Token: 0x0200C193 RID: 49555
public enum BuffType
{
	// Token: 0x0400B791 RID: 46993
	None,
	// Token: 0x0400B792 RID: 46994
	Attack_Add,
	// Token: 0x0400B793 RID: 46995
	Amor_Add,
	// Token: 0x0400B794 RID: 46996
	HP_Add,
	// Token: 0x0400B795 RID: 46997
	CritRate_Add
}
