// Stand-in for Unity: scenes, analytics, the event system and the sign-in service (Social).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; private set; }
		public int buildIndex { get; private set; }
		public Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
	}

	public static class SceneManager
	{
		static Scene active = new Scene(string.Empty, -1);
		public static event UnityAction<Scene, Scene> activeSceneChanged;
		public static Scene GetActiveScene() { return active; }

		internal static void Switch(Scene next)
		{
			var old = active;
			active = next;
			Host.Print("Scene: " + next.name + " (" + next.buildIndex + ")");
			if (activeSceneChanged != null) activeSceneChanged(old, next);
		}

		internal static void Clear() { activeSceneChanged = null; active = new Scene(string.Empty, -1); }
	}
}

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		/// <summary>
		/// Only prints the event and returns nothing, where Unity's CustomEvent returns an
		/// AnalyticsResult.
		/// </summary>
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Host.Print("Analytics: " + customEventName + " " + string.Join(" ", eventData.Select(e => e.Key + "=" + e.Value)));
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : Behaviour { }
}

namespace UnityEngine.SocialPlatforms
{
	public interface IScore
	{
		string userID { get; }
		long value { get; }
		int rank { get; }
	}

	public interface ILocalUser
	{
		bool authenticated { get; }
		string id { get; }
		string userName { get; }
		Texture2D image { get; }
		void Authenticate(Action<bool> callback);
	}
}

namespace UnityEngine
{
	/// <summary>Stand-in for the platform's sign-in service: sign-in succeeds unless the host set it to fail.</summary>
	public static class Social
	{
		class Score : IScore { public string userID { get; set; } public long value { get; set; } public int rank { get; set; } }

		class LocalUser : ILocalUser
		{
			public bool authenticated { get; set; }
			public string id { get { return "player-1"; } }
			public string userName { get { return "Player"; } }
			public Texture2D image { get; set; }
			public void Authenticate(Action<bool> callback)
			{
				authenticated = !SignInFails;
				if (authenticated) image = new Texture2D(96, 96, TextureFormat.RGBA32, false) { name = "avatar of " + userName };
				Host.Print("Social: sign-in " + (authenticated ? "succeeded" : "failed"));
				callback(authenticated);
			}
		}

		static readonly Dictionary<string, List<Score>> boards = new Dictionary<string, List<Score>>();
		static LocalUser user = new LocalUser();
		/// <summary>Set by the host to make sign-in fail.</summary>
		public static bool SignInFails { get; set; }
		public static ILocalUser localUser { get { return user; } }

		internal static void Clear() { boards.Clear(); user = new LocalUser(); SignInFails = false; }

		public static void ShowAchievementsUI() { Host.Print("Social: achievements UI"); }
		public static void ShowLeaderboardUI() { Host.Print("Social: leaderboard UI"); }

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!boards.ContainsKey(board)) boards[board] = new List<Score>();
			boards[board].RemoveAll(s => s.userID == user.id && s.value < score);
			if (!boards[board].Any(s => s.userID == user.id)) boards[board].Add(new Score { userID = user.id, value = score });
			callback(user.authenticated);
		}

		public static void LoadScores(string board, Action<IScore[]> callback)
		{
			List<Score> scores;
			boards.TryGetValue(board, out scores);
			var ranked = (scores ?? new List<Score>()).OrderByDescending(s => s.value).ToArray();
			for (int i = 0; i < ranked.Length; i++) ranked[i].rank = i + 1;
			callback(ranked);
		}
	}
}
