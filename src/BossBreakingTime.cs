using UnityEngine;

/// <summary>
/// Shows a boss's break countdown: GetBrekingTime(duration, isBreak) starts it on the boss
/// information panels of the scene.
/// </summary>
public static class BossBreakingTime
{
	public static System.Action<float, bool> GetBrekingTime = ShowOnBossPanels;

	private static void ShowOnBossPanels(float duration, bool isBreak)
	{
		BossBattleInforUIAgent[] panels = Object.FindObjectsOfType<BossBattleInforUIAgent>();
		for (int i = 0; i < panels.Length; i++)
		{
			panels[i].SetBreakTime(isBreak, duration);
		}
	}
}
