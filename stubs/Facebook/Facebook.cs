// Stand-in for the Facebook SDK for Unity (Facebook.Unity): Init, ActivateApp and log-in. The
// log-in is the Facebook user that DARTS_FACEBOOK_USER names, with a token for that user; with
// none set it ends as cancelled, as when the user closes the Facebook dialog.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
	}

	public interface ILoginResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	public class AccessToken
	{
		/// A token of this stand-in is this prefix and the user's name.
		internal const string TokenPrefix = "facebook-token:";

		public static AccessToken CurrentAccessToken { get; internal set; }
		public string TokenString { get; private set; }
		public string UserId { get; private set; }

		internal static string UserOf(string token)
		{
			return token != null && token.StartsWith(TokenPrefix) ? token.Substring(TokenPrefix.Length) : null;
		}

		internal static AccessToken For(string user) { return new AccessToken { TokenString = TokenPrefix + user, UserId = user }; }
	}

	public static class FB
	{
		class LoginResult : ILoginResult
		{
			public string Error { get; set; }
			public bool Cancelled { get; set; }
			public AccessToken AccessToken { get; set; }
		}

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
		{
			IsInitialized = true;
			if (onInitComplete != null) onInitComplete();
		}

		public static void ActivateApp()
		{
			Debug.Log("FB.ActivateApp");
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			string user = Environment.GetEnvironmentVariable("DARTS_FACEBOOK_USER");
			AccessToken.CurrentAccessToken = string.IsNullOrEmpty(user) ? null : AccessToken.For(user);
			LoginResult result = new LoginResult { Cancelled = AccessToken.CurrentAccessToken == null, AccessToken = AccessToken.CurrentAccessToken };
			if (callback != null) callback(result);
		}
	}
}

namespace Facebook.MiniJSON
{
	// Imported by scripts that use none of its types.
	internal static class NamespaceOnly { }
}
