namespace Ixvovik
{
	/// <summary>
	/// The campaign part of a player's detail: the last stage level won and the stars got.
	/// </summary>
	public class DetailStageInfoData
	{
		public int last;
		public int stars;
	}
}
