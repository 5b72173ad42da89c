namespace Ixvovik
{
	/// <summary>
	/// The PVP part of a player's detail: the army rank (ArmyRankLevel id) and the PVP grade
	/// (PvpRankLevel id).
	/// </summary>
	public class DetailPvpInfoData
	{
		public int rank_lv1;
		public int rank_lv2;
	}
}
