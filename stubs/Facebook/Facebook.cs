// Stand-in for the Facebook SDK (Facebook.Unity.FB) and the game's Facebook helper scripts that came with it
// (FBLogin, FBGraph, FBShare, FBRequest, FBAppEvents). A local user logs in when the login prompt is shown;
// a posted score is kept (one per user, as the Graph scores API does); GetScores hands the kept scores to
// SocialController.Scores in Graph JSON shape and redraws; a share succeeds and reaches SocialController.ShareSuccessful.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public static class FB
	{
		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get; internal set; }

		internal const string LocalUserId = "fb_local_user";
		internal const string LocalUserName = "Player";
		// user id -> last posted score
		internal static readonly Dictionary<string, long> PostedScores = new Dictionary<string, long>();

		static FB()
		{
			StandIn.Resetting += () => { IsInitialized = false; IsLoggedIn = false; PostedScores.Clear(); };
		}

		public static void Init(InitDelegate onInitComplete)
		{
			IsInitialized = true;
			if (onInitComplete != null) onInitComplete();
		}
	}
}

public static class FBLogin
{
	/// <summary>The local user accepts the prompt at once and is logged in; then the callback runs.</summary>
	public static void PromptForLogin(Action callback = null)
	{
		if (!Facebook.Unity.FB.IsLoggedIn)
		{
			Facebook.Unity.FB.IsLoggedIn = true;
			StandIn.Print("facebook: logged in as " + Facebook.Unity.FB.LocalUserName);
		}
		if (callback != null) callback();
	}

	public static bool IsFbLogged()
	{
		return Facebook.Unity.FB.IsLoggedIn;
	}
}

public static class FBGraph
{
	public static void GetPlayerInfo()
	{
		if (!Facebook.Unity.FB.IsLoggedIn) return;
		Singleton<SocialController>.Instance.Username = Facebook.Unity.FB.LocalUserName;
	}

	/// <summary>The local user has no friends playing.</summary>
	public static void GetFriends()
	{
		if (!Facebook.Unity.FB.IsLoggedIn) return;
		Singleton<SocialController>.Instance.Friends = new List<object>();
	}

	public static void GetInvitableFriends()
	{
	}

	/// <summary>Kept scores, best first, as Graph JSON: { "score": long, "user": { "id", "name" } }; then RedrawFbUI.</summary>
	public static void GetScores()
	{
		if (!Facebook.Unity.FB.IsLoggedIn) return;
		List<KeyValuePair<string, long>> kept = new List<KeyValuePair<string, long>>(Facebook.Unity.FB.PostedScores);
		kept.Sort((a, b) => b.Value.CompareTo(a.Value));
		List<object> scores = new List<object>();
		foreach (KeyValuePair<string, long> s in kept)
		{
			Dictionary<string, object> user = new Dictionary<string, object>();
			user["id"] = s.Key;
			user["name"] = s.Key == Facebook.Unity.FB.LocalUserId ? Facebook.Unity.FB.LocalUserName : s.Key;
			Dictionary<string, object> entry = new Dictionary<string, object>();
			entry["score"] = s.Value;
			entry["user"] = user;
			scores.Add(entry);
		}
		Singleton<SocialController>.Instance.Scores = scores;
		Singleton<SocialController>.Instance.RedrawFbUI();
	}

	public static void PostAchievement(string achievementUrl)
	{
		if (!Facebook.Unity.FB.IsLoggedIn) return;
		StandIn.Print("facebook achievement: " + achievementUrl);
	}
}

public static class FBShare
{
	/// <summary>
	/// Keeps the score as the local user's (replacing the previous one) and as PlayerConf.FbScore,
	/// prints it, then calls back.
	/// </summary>
	public static void PostScore(int score, Action callback = null)
	{
		if (!Facebook.Unity.FB.IsLoggedIn) return;
		Facebook.Unity.FB.PostedScores[Facebook.Unity.FB.LocalUserId] = score;
		Singleton<GlobalController>.Instance.PlayerConf.FbScore = score;
		StandIn.Print("facebook score posted: " + score);
		if (callback != null) callback();
	}

	/// <summary>The share dialog completes: prints, then SocialController.ShareSuccessful.</summary>
	public static void ShareMarsRush()
	{
		StandIn.Print("facebook: game link shared");
		Singleton<SocialController>.Instance.ShareSuccessful();
	}
}

public static class FBRequest
{
	public static void RequestChallenge()
	{
		StandIn.Print("facebook: challenge request sent");
	}
}

public static class FBAppEvents
{
	public static void LaunchEvent()
	{
	}
}
