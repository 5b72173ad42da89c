// Stand-in for Unity's engine: the social platform (Game Center / Google Play games); there is none here.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	/// <summary>The platform's social API: its local user never signs in here.</summary>
	public static class Social
	{
		public static ILocalUser localUser { get; } = new LocalUser();

		class LocalUser : ILocalUser
		{
			public void Authenticate(Action<bool> callback) { callback?.Invoke(false); }
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	/// <summary>The signed-in player of the social platform.</summary>
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
	}

	/// <summary>An achievement of the social platform.</summary>
	public interface IAchievement
	{
	}
}
