// Stand-in for the Facebook SDK's result objects, as this stand-in answers them.
using System.Collections.Generic;

namespace Facebook.Unity
{
	/// <summary>One answer to a Facebook call: cancelled (no account signs in here), or a share done with no post id.</summary>
	internal class FBResult : IShareResult, IGraphResult
	{
		public string Error { get; set; }
		public bool Cancelled { get; set; }
		public string RawResult { get; set; }
		public string PostId { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; }
	}
}
