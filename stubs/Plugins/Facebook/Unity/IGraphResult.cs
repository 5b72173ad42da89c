// Stand-in for the Facebook SDK's result of a Graph API call.
using System.Collections.Generic;

namespace Facebook.Unity
{
	/// <summary>A Graph call's result, with the response's fields.</summary>
	public interface IGraphResult : IResult
	{
		IDictionary<string, object> ResultDictionary { get; }
	}
}
