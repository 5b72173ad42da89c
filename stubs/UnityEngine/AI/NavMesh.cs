// Stand-in for Unity's engine: UnityEngine.AI (the game's agents use UnityEngine.NavMeshAgent; see Navigation.cs).
namespace UnityEngine.AI
{
	/// <summary>The navigation mesh: its area mask for all areas.</summary>
	public static class NavMesh
	{
		public const int AllAreas = -1;
	}
}
