using UnityEngine;

/// <summary>
/// The battle canvas's slot for the player level-up page (the level up itself is shown through
/// HudManager.PopUserLevelUpView).
/// </summary>
public class LevelUpPage : MonoBehaviour
{
}
