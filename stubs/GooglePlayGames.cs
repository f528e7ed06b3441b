// Stand-in for Google Play Games (GooglePlayGames), a sign-in service: once activated it is
// Social.Active, keeping and showing scores and achievements as Unity's default platform does.
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public class Builder
		{
			public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
		}
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform : Local
	{
		static PlayGamesPlatform instance;
		public static bool DebugLogEnabled { get; set; }

		public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration) { instance = new PlayGamesPlatform(); }

		public static PlayGamesPlatform Activate()
		{
			if (instance == null) instance = new PlayGamesPlatform();
			Social.Active = instance;
			return instance;
		}
	}
}
