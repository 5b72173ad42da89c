// Stand-in for Unity's engine: UnityEngine.SceneManagement, scene loading by name.
namespace UnityEngine.SceneManagement
{
	/// <summary>Loads scenes by name through the engine loop.</summary>
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
	}
}
