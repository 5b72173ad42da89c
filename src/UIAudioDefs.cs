/// <summary>
/// Resource paths of the UI's music and sound clips, loaded by UIAudioManager.
/// </summary>
public static class UIAudioDefs
{
	/// <summary>
	/// Each value is a const string, so C# copies it into every caller at compile time; after a
	/// path changes, code in other assemblies that reads it sees the new value only once it is
	/// rebuilt.
	/// </summary>
	public const string Bg_Game = "Audio/UI/Bg_Game";
	public const string Btn_GameStart = "Audio/UI/Btn_GameStart";
	public const string Btn_Normal = "Audio/UI/Btn_Normal";
	public const string Ef_Buy_Aide_Suc = "Audio/UI/Ef_Buy_Aide_Suc";
	public const string Ef_Buy_Gold = "Audio/UI/Ef_Buy_Gold";
	public const string Ef_Buy_TiLi = "Audio/UI/Ef_Buy_TiLi";
	public const string Ef_Got_DaoJu = "Audio/UI/Ef_Got_DaoJu";
	public const string Ef_Gun_LvUp = "Audio/UI/Ef_Gun_LvUp";
	public const string Ef_Gun_LvUp_Progress = "Audio/UI/Ef_Gun_LvUp_Progress";
	public const string Ef_Gun_Part_LvUp = "Audio/UI/Ef_Gun_Part_LvUp";
	public const string Ef_Gun_StarUp = "Audio/UI/Ef_Gun_StarUp";
	public const string Ef_Obtain_Gun = "Audio/UI/Ef_Obtain_Gun";
	public const string Ef_PK_Match_Loading = "Audio/UI/Ef_PK_Match_Loading";
	public const string Ef_Player_LvUp = "Audio/UI/Ef_Player_LvUp";
	public const string Ef_Task_Receive = "Audio/UI/Ef_Task_Receive";
	public const string Ef_Widget_LvUp = "Audio/UI/Ef_Widget_LvUp";
	public const string Fire_BG = "Audio/UI/Fire_BG";
	public const string UI_Buy_Zhufu = "Audio/UI/UI_Buy_Zhufu";
	public const string UI_WinPage_Star = "Audio/UI/UI_WinPage_Star";
}
