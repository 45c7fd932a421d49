// Stand-in for the Google Play Games plug-in (SA.Common.Pattern.SA_Singleton<T>, GooglePlayConnection,
// GooglePlayManager, GPLeaderBoard, GPScore, GooglePlayerTemplate, result types, AndroidMessage).
// Connect signs a local player in at once. Submitted scores are kept per leaderboard (every submission is a row)
// and come back ranked best first, Rank 1..n. Answers are raised at once through the static events.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SA.Common.Pattern
{
	/// <summary>One plain instance per type, dropped on StandIn.Reset.</summary>
	public abstract class SA_Singleton<T> where T : SA_Singleton<T>, new()
	{
		static T _instance;

		static SA_Singleton()
		{
			StandIn.Resetting += () => { _instance = null; };
		}

		public static T Instance
		{
			get { return _instance ?? (_instance = new T()); }
		}

		public static T instance
		{
			get { return Instance; }
		}
	}
}

public enum GPBoardTimeSpan { ALL_TIME }
public enum GPCollectionType { GLOBAL }
public enum GP_ConnectionResultCode { SUCCESS = 0 }

public class GooglePlayResult
{
	public bool IsSucceeded;
	public string Message;

	public GooglePlayResult(bool ok, string message)
	{
		IsSucceeded = ok;
		Message = message;
	}
}

public class GP_LeaderboardResult : GooglePlayResult
{
	public GPLeaderBoard Leaderboard;

	public GP_LeaderboardResult(GPLeaderBoard board, bool ok, string message) : base(ok, message)
	{
		Leaderboard = board;
	}
}

public class GooglePlayConnectionResult
{
	public GP_ConnectionResultCode code;
	public bool IsSuccess { get { return code == GP_ConnectionResultCode.SUCCESS; } }
}

public class GooglePlayerTemplate
{
	public string playerId;
	public string name;
	public bool hasHiResImage;
	public bool hasIconImage;
	public Texture2D image;
	public Texture2D icon;
}

public class GPScore
{
	public int Rank;
	public long LongScore;
	public string PlayerId;
	public GooglePlayerTemplate Player;
}

public class GPLeaderBoard
{
	public string Id;
	// Every submission, kept in arrival order.
	readonly List<GPScore> _submitted = new List<GPScore>();

	public GPLeaderBoard(string id)
	{
		Id = id;
	}

	internal void Submit(GooglePlayerTemplate player, long score)
	{
		_submitted.Add(new GPScore { LongScore = score, PlayerId = player.playerId, Player = player });
	}

	/// <summary>All kept scores, best first, Rank 1..n (ties keep submission order).</summary>
	public List<GPScore> GetScoresList(GPBoardTimeSpan span, GPCollectionType collection)
	{
		// OrderByDescending is a stable sort: ties keep submission order.
		List<GPScore> ranked = _submitted.OrderByDescending(s => s.LongScore).ToList();
		for (int i = 0; i < ranked.Count; i++)
			ranked[i].Rank = i + 1;
		return ranked;
	}

	/// <summary>The local player's best ranked row; null when the player has submitted nothing.</summary>
	public GPScore GetCurrentPlayerScore(GPBoardTimeSpan span, GPCollectionType collection)
	{
		string me = SA.Common.Pattern.SA_Singleton<GooglePlayManager>.Instance.player.playerId;
		return GetScoresList(span, collection).Find(s => s.PlayerId == me);
	}
}

public class GooglePlayConnection : SA.Common.Pattern.SA_Singleton<GooglePlayConnection>
{
	public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

	static GooglePlayConnection()
	{
		StandIn.Resetting += () => { ActionConnectionResultReceived = null; };
	}

	public bool IsConnected { get; private set; }

	/// <summary>The local player signs in at once.</summary>
	public void Connect()
	{
		if (!IsConnected)
		{
			IsConnected = true;
			StandIn.Print("google play: signed in as " + SA.Common.Pattern.SA_Singleton<GooglePlayManager>.Instance.player.name);
		}
		if (ActionConnectionResultReceived != null)
			ActionConnectionResultReceived(new GooglePlayConnectionResult { code = GP_ConnectionResultCode.SUCCESS });
	}
}

public class GooglePlayManager : SA.Common.Pattern.SA_Singleton<GooglePlayManager>
{
	public static event Action<GooglePlayResult> ActionScoresListLoaded;
	public static event Action<GP_LeaderboardResult> ActionScoreSubmited;

	static GooglePlayManager()
	{
		StandIn.Resetting += () => { ActionScoresListLoaded = null; ActionScoreSubmited = null; };
	}

	public GooglePlayerTemplate player = new GooglePlayerTemplate { playerId = "local_player", name = "Player" };
	public List<GPLeaderBoard> LeaderBoards = new List<GPLeaderBoard>();
	public List<string> UnlockedAchievements = new List<string>();

	static bool Connected
	{
		get { return GooglePlayConnection.Instance.IsConnected; }
	}

	public GPLeaderBoard GetLeaderBoard(string leaderboardId)
	{
		return LeaderBoards.Find(b => b.Id == leaderboardId);
	}

	GPLeaderBoard Board(string leaderboardId)
	{
		GPLeaderBoard b = GetLeaderBoard(leaderboardId);
		if (b == null)
		{
			b = new GPLeaderBoard(leaderboardId);
			LeaderBoards.Add(b);
		}
		return b;
	}

	public void ShowLeaderBoardById(string leaderboardId)
	{
		StandIn.Print("google play: leaderboard " + leaderboardId + " shown");
	}

	/// <summary>
	/// maxResults, span and collection are ignored and no scores are fetched: the call only makes
	/// sure the board exists and reports success when signed in, unlike the plug-in, which requests
	/// up to maxResults scores from the Play Games service.
	/// </summary>
	public void LoadPlayerCenteredScores(string leaderboardId, GPBoardTimeSpan span, GPCollectionType collection, int maxResults)
	{
		GooglePlayResult r;
		if (!Connected)
			r = new GooglePlayResult(false, "not signed in");
		else
		{
			Board(leaderboardId);
			r = new GooglePlayResult(true, "scores loaded");
		}
		if (ActionScoresListLoaded != null) ActionScoresListLoaded(r);
	}

	public void SubmitScoreById(string leaderboardId, long score)
	{
		GP_LeaderboardResult r;
		if (!Connected)
			r = new GP_LeaderboardResult(null, false, "not signed in");
		else
		{
			GPLeaderBoard b = Board(leaderboardId);
			b.Submit(player, score);
			r = new GP_LeaderboardResult(b, true, "score submitted");
		}
		if (ActionScoreSubmited != null) ActionScoreSubmited(r);
	}

	public void UnlockAchievementById(string achievementId)
	{
		if (!Connected || UnlockedAchievements.Contains(achievementId)) return;
		UnlockedAchievements.Add(achievementId);
		StandIn.Print("google play: achievement " + achievementId + " unlocked");
	}
}

public class AndroidMessage
{
	public static AndroidMessage Create(string title, string message)
	{
		StandIn.Print(title + " " + message);
		return new AndroidMessage();
	}
}
