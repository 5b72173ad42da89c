/// <summary>
/// The co-op mode page. IsAuto tells the co-op reports whether the running game was joined by
/// auto-match rather than from a room.
/// </summary>
public class CoopPage : CooperationModePage
{
	public static bool IsAuto;
}
