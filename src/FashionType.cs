// Token: 0x0200B8F8 RID: 47352
public enum FashionType
{
	// Token: 0x0400B680 RID: 46720
	SKIN = 1,
	// Token: 0x0400B681 RID: 46721
	HAT,
	// Token: 0x0400B682 RID: 46722
	MASK
}
