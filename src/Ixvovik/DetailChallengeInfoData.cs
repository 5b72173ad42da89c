namespace Ixvovik
{
	/// <summary>
	/// The survival (challenge) part of a player's detail: the furthest step and the best score.
	/// </summary>
	public class DetailChallengeInfoData
	{
		public int index;
		public int score;
	}
}
