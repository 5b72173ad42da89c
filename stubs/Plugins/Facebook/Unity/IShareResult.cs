// Stand-in for the Facebook SDK's result of a share.
namespace Facebook.Unity
{
	/// <summary>A share's result, with the id of the post when one was made.</summary>
	public interface IShareResult : IResult
	{
		string PostId { get; }
	}
}
