// Stand-in for the iOS Game Center plug-in (GameCenterManager and its events, SA.IOSNative.GameKit GK_… types,
// ISN_Result). Init signs a local player in at once; reported scores are kept per leaderboard (every report is a
// row) and come back ranked best first, Rank 1..n. Answers are raised at once through the static events.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SA.IOSNative.GameKit;

public class ISN_Error
{
	public int Code;
	public string Description;

	public ISN_Error(int code, string description)
	{
		Code = code;
		Description = description;
	}
}

public class ISN_Result
{
	public ISN_Error Error;

	public ISN_Result(bool ok, string failure = null)
	{
		if (!ok) Error = new ISN_Error(1, failure);
	}

	public bool IsSucceeded { get { return Error == null; } }
}

namespace SA.IOSNative.GameKit
{
	public enum GK_TimeSpan { ALL_TIME }
	public enum GK_CollectionType { GLOBAL }

	public class GK_Player
	{
		public string Id;
		public string Alias;
	}

	public class GK_Score
	{
		public int Rank;
		public long LongScore;
		public string LeaderboardId;
		public GK_Player Player;
	}

	public class GK_AchievementTemplate
	{
		public string Id;
		public float Progress;
	}

	public class GK_Leaderboard
	{
		public string Id;
		// Every report, kept in arrival order.
		internal readonly List<GK_Score> Reported = new List<GK_Score>();

		public GK_Leaderboard(string id)
		{
			Id = id;
		}

		List<GK_Score> Ranked()
		{
			// OrderByDescending is a stable sort: ties keep report order.
			List<GK_Score> ranked = Reported.OrderByDescending(s => s.LongScore).ToList();
			for (int i = 0; i < ranked.Count; i++) ranked[i].Rank = i + 1;
			return ranked;
		}

		/// <summary>The score at a 1-based rank; null when none is there.</summary>
		public GK_Score GetScore(int position, GK_TimeSpan span, GK_CollectionType collection)
		{
			List<GK_Score> ranked = Ranked();
			return position >= 1 && position <= ranked.Count ? ranked[position - 1] : null;
		}

		/// <summary>The local player's best row; null when the player has reported nothing.</summary>
		public GK_Score GetCurrentPlayerScore(GK_TimeSpan span, GK_CollectionType collection)
		{
			GK_Player me = GameCenterManager.Player;
			return Ranked().Find(s => s.Player == me);
		}
	}

	public class GK_LeaderboardResult : ISN_Result
	{
		public GK_Leaderboard Leaderboard;

		public GK_LeaderboardResult(GK_Leaderboard board, bool ok, string failure = null) : base(ok, failure)
		{
			Leaderboard = board;
		}
	}

	public class GK_AchievementProgressResult : ISN_Result
	{
		public GK_AchievementTemplate Achievement;

		public GK_AchievementProgressResult(GK_AchievementTemplate a) : base(true)
		{
			Achievement = a;
		}
	}
}

public static class GameCenterManager
{
	public static event Action<ISN_Result> OnAuthFinished;
	public static event Action<ISN_Result> OnAchievementsLoaded;
	public static event Action<GK_AchievementProgressResult> OnAchievementsProgress;
	public static event Action<GK_LeaderboardResult> OnScoreSubmitted;
	public static event Action<GK_LeaderboardResult> OnLeadrboardInfoLoaded;
	public static event Action<ISN_Result> OnScoresListLoaded;

	static readonly List<GK_Leaderboard> _boards = new List<GK_Leaderboard>();
	public static List<GK_AchievementTemplate> Achievements = new List<GK_AchievementTemplate>();
	public static GK_Player Player { get; private set; }

	static GameCenterManager()
	{
		StandIn.Resetting += () =>
		{
			OnAuthFinished = null; OnAchievementsLoaded = null; OnAchievementsProgress = null;
			OnScoreSubmitted = null; OnLeadrboardInfoLoaded = null; OnScoresListLoaded = null;
			_boards.Clear();
			Achievements = new List<GK_AchievementTemplate>();
			Player = null;
		};
	}

	/// <summary>The local player signs in on the next frame, as the service answers; then the achievements load.</summary>
	public static void Init()
	{
		StandIn.Later(() =>
		{
			if (Player == null)
			{
				Player = new GK_Player { Id = "G:local_player", Alias = "Player" };
				StandIn.Print("game center: signed in as " + Player.Alias);
			}
			if (OnAuthFinished != null) OnAuthFinished(new ISN_Result(true));
			if (OnAchievementsLoaded != null) OnAchievementsLoaded(new ISN_Result(true));
		});
	}

	public static GK_Leaderboard GetLeaderboard(string id)
	{
		GK_Leaderboard b = _boards.Find(x => x.Id == id);
		if (b == null)
		{
			b = new GK_Leaderboard(id);
			_boards.Add(b);
		}
		return b;
	}

	public static void ReportScore(long score, string leaderboardId)
	{
		GK_LeaderboardResult r;
		if (Player == null)
			r = new GK_LeaderboardResult(null, false, "not signed in");
		else
		{
			GK_Leaderboard b = GetLeaderboard(leaderboardId);
			// Each report adds its own row, so one player can hold several ranks on a board; Game
			// Center itself keeps only one best score per player on a leaderboard.
			b.Reported.Add(new GK_Score { LongScore = score, LeaderboardId = leaderboardId, Player = Player });
			r = new GK_LeaderboardResult(b, true);
		}
		if (OnScoreSubmitted != null) OnScoreSubmitted(r);
	}

	public static void SubmitAchievement(float percent, string achievementId, bool showCompleteNotification)
	{
		if (Player == null) return;
		GK_AchievementTemplate a = Achievements.Find(x => x.Id == achievementId);
		if (a == null)
		{
			a = new GK_AchievementTemplate { Id = achievementId };
			Achievements.Add(a);
		}
		a.Progress = Math.Max(a.Progress, percent);
		if (showCompleteNotification && a.Progress >= 100f)
			StandIn.Print("game center: achievement " + achievementId + " completed");
		if (OnAchievementsProgress != null) OnAchievementsProgress(new GK_AchievementProgressResult(a));
	}

	public static void LoadLeaderboardInfo(string leaderboardId)
	{
		GK_LeaderboardResult r = Player == null
			? new GK_LeaderboardResult(null, false, "not signed in")
			: new GK_LeaderboardResult(GetLeaderboard(leaderboardId), true);
		if (OnLeadrboardInfoLoaded != null) OnLeadrboardInfoLoaded(r);
	}

	public static void LoadScore(string leaderboardId, int from, int to, GK_TimeSpan span, GK_CollectionType collection)
	{
		ISN_Result r;
		if (Player == null)
			r = new ISN_Result(false, "not signed in");
		else
		{
			GetLeaderboard(leaderboardId);
			r = new ISN_Result(true);
		}
		if (OnScoresListLoaded != null) OnScoresListLoaded(r);
	}
}
