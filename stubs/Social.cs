// Stand-in for Unity's Social API (UnityEngine.Social) with its default platform, which keeps the
// scores and achievements reported to it and prints them when shown.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
		string userName { get; }
		string id { get; }
		bool underage { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ShowLeaderboardUI();
		void ShowAchievementsUI();
	}

	public class LocalUser : ILocalUser
	{
		public void Authenticate(Action<bool> callback) { callback(true); }
		public string userName { get { return "Local User"; } }
		public string id { get { return "0"; } }
		public bool underage { get { return false; } }
	}

	public class Local : ISocialPlatform
	{
		readonly Dictionary<string, long> scores = new Dictionary<string, long>();
		readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
		readonly ILocalUser user = new LocalUser();

		public ILocalUser localUser { get { return user; } }

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			long best;
			if (!scores.TryGetValue(board, out best) || score > best) scores[board] = score;
			callback(true);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			achievements[achievementID] = progress;
			callback(true);
		}

		public void ShowLeaderboardUI()
		{
			foreach (var s in scores) Debug.Log("Leaderboard " + s.Key + ": " + s.Value);
		}

		public void ShowAchievementsUI()
		{
			foreach (var a in achievements) Debug.Log("Achievement " + a.Key + ": " + a.Value + "%");
		}
	}
}

namespace UnityEngine
{
	public static class Social
	{
		public static ISocialPlatform Active { get; set; } = new Local();
		public static ILocalUser localUser { get { return Active.localUser; } }
	}
}
