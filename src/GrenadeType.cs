// Token: 0x02008B2F RID: 35631
public enum GrenadeType
{
	// Token: 0x0400B4E0 RID: 46304
	Grenade,
	// Token: 0x0400B4E1 RID: 46305
	Poison,
	// Token: 0x0400B4E2 RID: 46306
	GveGrenade
}
