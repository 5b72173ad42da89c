using UnityEngine;

/// <summary>
/// The script of the Loading and LeaveGame scenes: loads the scene that PageManager.GoScene asked
/// for and clears PageManager._inLoadingS so the next GoScene is accepted.
/// </summary>
public class LoadingScene : MonoBehaviour
{
	void Start()
	{
		string sceneName = PageManager.Instance.GetLoadingSceneName();
		if (sceneName != null)
		{
			Application.LoadLevelAsync(sceneName);
		}
		PageManager._inLoadingS = false;
	}
}
