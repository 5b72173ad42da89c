// Stand-in for the Facebook SDK's FB calls. No sign-in service is rebuilt: there is no account here, so every login and
// Graph call answers cancelled, on a later frame as the SDK's callbacks come, and a share completes with no post id; each
// answer goes to the caller's callback.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
	/// <summary>
	/// Facebook's entry points, answered through the callbacks the game passes: a login or Graph call on a later frame.
	/// </summary>
	public static class FB
	{
		public static void Init(Action onInitComplete, Action<bool> onHideUnity)
		{
			onInitComplete?.Invoke();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action<IResult> callback)
		{
			Later(() => callback?.Invoke(new FBResult { Cancelled = true }));
		}

		public static void API(string query, HttpMethod method, Action<IGraphResult> callback)
		{
			Later(() => callback?.Invoke(new FBResult { Cancelled = true }));
		}

		/// <summary>Runs the answer once, on a frame after this one (the plugins' kept frame loop).</summary>
		static void Later(Action answer)
		{
			DG.Tweening.TweenRunner.Add(dt => { answer(); return false; });
		}

		public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, Action<IShareResult> callback)
		{
			callback?.Invoke(new FBResult());
		}
	}
}
