/// <summary>
/// Names of the data-change events sent through EventDispatcher when the player's stored data changes.
/// </summary>
public static class DataEventDef
{
	public const string Data_Challenge_TotalScore_Changed = "Data_Challenge_TotalScore_Changed";
	public const string Data_DiamondChanged = "Data_DiamondChanged";
	public const string Data_EPChanged = "Data_EPChanged";
	public const string Data_Exp_LvChanged = "Data_Exp_LvChanged";
	public const string Data_Friend_Add = "Data_Friend_Add";
	public const string Data_Friend_Del = "Data_Friend_Del";
	public const string Data_GoldChanged = "Data_GoldChanged";
	public const string Data_PlayerModuleStatus_Change = "Data_PlayerModuleStatus_Change";
	public const string Data_Storage_Prop_CountChanged = "Data_Storage_Prop_CountChanged";
	public const string Data_Task_Change = "Data_Task_Change";
}
