// Plain stand-ins for the service plugins the game calls (not the services): the social
// platforms (Unity's Social with Game Center, Google Play Games and Amazon GameCircle) sign the
// local user in and keep reported scores and achievements in memory; ads are always ready and
// showing one prints a line; analytics events are printed; the Mobile Native rate-us pop-up
// prints its text and answers with the result the host or a test chose.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ShowLeaderboardUI();
	}

	// The platform of a device with no account: the user signs in at once, results stay here.
	public class Local : ISocialPlatform, ILocalUser
	{
		public readonly Dictionary<string, long> scores = new Dictionary<string, long>();
		public readonly Dictionary<string, double> achievements = new Dictionary<string, double>();

		public ILocalUser localUser { get { return this; } }
		public string userName { get { return "Player"; } }
		public bool authenticated { get; private set; }

		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			callback(true);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			scores[board] = score;
			callback(true);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			achievements[achievementID] = progress;
			callback(true);
		}

		public void ShowLeaderboardUI()
		{
			Console.WriteLine("Leaderboards:");
			foreach (KeyValuePair<string, long> score in scores) Console.WriteLine("  " + score.Key + ": " + score.Value);
		}
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	public class GameCenterPlatform : Local
	{
		public static bool showsCompletionBanner { get; private set; }

		public static void ShowDefaultAchievementCompletionBanner(bool value) { showsCompletionBanner = value; }
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform : Local
	{
		public static bool DebugLogEnabled;

		public static PlayGamesPlatform Activate()
		{
			PlayGamesPlatform platform = UnityEngine.Social.Active as PlayGamesPlatform ?? new PlayGamesPlatform();
			UnityEngine.Social.Active = platform;
			return platform;
		}
	}
}

namespace UnityEngine
{
	public static class Social
	{
		public static ISocialPlatform Active = new Local();

		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
		public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }

		internal static void Reset() { Active = new Local(); }
	}
}

namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		public static bool IsReady() { return true; }
		public static void Show() { Console.WriteLine("Showing an ad."); }
	}
}

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok }

	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			List<string> items = new List<string>();
			foreach (KeyValuePair<string, object> item in eventData) items.Add(item.Key + "=" + item.Value);
			Console.WriteLine("Analytics: " + customEventName + " {" + string.Join(", ", items) + "}");
			return AnalyticsResult.Ok;
		}
	}
}

public class GameCircleManager : UnityEngine.MonoBehaviour
{
}

public class GameCircleSocial : Local
{
	public static readonly GameCircleSocial Instance = new GameCircleSocial();
}

public enum MNDialogResult { RATED, REMIND, DECLINED }

public class MobileNativeRateUs
{
	// Host side: what the player answers to the next pop-up.
	public static MNDialogResult answer = MNDialogResult.DECLINED;

	readonly string title, message;
	string appUrl;
	public Action<MNDialogResult> OnComplete = delegate { };

	public MobileNativeRateUs(string title, string message)
	{
		this.title = title;
		this.message = message;
	}

	public void SetAndroidAppUrl(string url) { appUrl = url; }

	public void Start()
	{
		Console.WriteLine(title + " " + message + " (" + appUrl + ") -> " + answer);
		OnComplete(answer);
	}
}
