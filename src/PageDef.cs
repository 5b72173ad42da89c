/// <summary>
/// Names of scenes and pages that code opens by constant rather than by literal.
/// </summary>
public static class PageDef
{
	public const string PKSelectPage = "PKSelectPage";
	public const string UIScene = "UIScene";
}
