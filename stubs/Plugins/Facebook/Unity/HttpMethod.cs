// Stand-in for the Facebook SDK's Graph request methods.
namespace Facebook.Unity
{
	/// <summary>The HTTP method of a Graph request.</summary>
	public enum HttpMethod
	{
		GET
	}
}
