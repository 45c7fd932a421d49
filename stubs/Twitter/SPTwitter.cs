// Stand-in for the Twitter plug-in (global-namespace SA_Singleton<T>, SPTwitter, TWResult). Init raises the inited
// event; AuthenticateUser signs a local user in and raises the auth event; PostWithAuthCheck prints the post and
// raises the posting event. Everything answers at once.
using System;
using UnityEngine;

/// <summary>The same plain singleton as the Google Play plug-in's, in the global namespace.</summary>
public abstract class SA_Singleton<T> : SA.Common.Pattern.SA_Singleton<T> where T : SA_Singleton<T>, new()
{
}

public class TWResult
{
	public bool IsSucceeded;
	public string data;

	public TWResult(bool ok, string data)
	{
		IsSucceeded = ok;
		this.data = data;
	}
}

public class SPTwitter : SA_Singleton<SPTwitter>
{
	public event Action<TWResult> OnTwitterInitedAction;
	public event Action<TWResult> OnAuthCompleteAction;
	public event Action<TWResult> OnPostingCompleteAction;

	public bool IsInited { get; private set; }
	public bool IsAuthed { get; private set; }

	public void Init()
	{
		IsInited = true;
		if (OnTwitterInitedAction != null) OnTwitterInitedAction(new TWResult(true, "inited"));
	}

	/// <summary>The local user signs in at once.</summary>
	public void AuthenticateUser()
	{
		if (!IsAuthed)
		{
			IsAuthed = true;
			StandIn.Print("twitter: signed in");
		}
		if (OnAuthCompleteAction != null) OnAuthCompleteAction(new TWResult(true, "authed"));
	}

	/// <summary>Signs in first when needed, then posts: prints "twitter post: &lt;text&gt;".</summary>
	public void PostWithAuthCheck(string status, Texture2D texture)
	{
		if (!IsAuthed) AuthenticateUser();
		StandIn.Print("twitter post: " + status);
		if (OnPostingCompleteAction != null) OnPostingCompleteAction(new TWResult(true, status));
	}
}
