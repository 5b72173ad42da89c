/// <summary>
/// Six pose values with None as zero, followed by crouch and stand variants.
/// </summary>
public enum EHiddenPoseType
{
	None,
	Crouch_L,
	Crouch_R,
	Stand_L,
	Stand_R,
	Stand_Shoot
}
