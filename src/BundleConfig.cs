/// <summary>
/// One entry of the asset manifest: a bundle's name, the asset and scene paths it holds, and the
/// bundles it depends on (all, and directly).
/// </summary>
public class BundleConfig
{
	public string name;
	public string[] paths;
	public string[] scenePaths;
	public string[] allDeps;
	public string[] directDeps;
}
