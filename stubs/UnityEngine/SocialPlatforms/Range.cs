// Stand-in for Unity's engine: UnityEngine.SocialPlatforms.Range, a run of indexes (from, count).
namespace UnityEngine.SocialPlatforms
{
	/// <summary>The indexes from, from + 1, ..., from + count - 1.</summary>
	public struct Range
	{
		public int from;
		public int count;

		public Range(int fromValue, int valueCount)
		{
			from = fromValue;
			count = valueCount;
		}
	}
}
