// Stand-in for the Facebook SDK's result of a call.
namespace Facebook.Unity
{
	/// <summary>What a Facebook call answers: an error, a cancel, or the raw response.</summary>
	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		string RawResult { get; }
	}
}
