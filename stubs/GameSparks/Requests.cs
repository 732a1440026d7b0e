// Stand-in for the GameSparks SDK's requests (GameSparks.Api.Requests): each builds its JSON and
// sends it to the server stand-in; the typed answer reaches the callback on a later frame.
using System;
using GameSparks.Api.Responses;
using GameSparks.Core;
using Newtonsoft.Json.Linq;

namespace GameSparks.Api.Requests
{
	public abstract class GSTypedRequest<TRequest, TResponse> where TRequest : GSTypedRequest<TRequest, TResponse> where TResponse : GSTypedResponse
	{
		internal readonly JObject request = new JObject();

		protected GSTypedRequest() { request["@class"] = "." + GetType().Name; }

		protected TRequest Set(string key, object value)
		{
			request[key] = GSData.ToJson(value);
			return (TRequest)this;
		}

		public void Send(Action<TResponse> callback)
		{
			GS.Send(request, response =>
			{
				if (callback != null) callback((TResponse)Activator.CreateInstance(typeof(TResponse), new GSData(response)));
			});
		}
	}

	public class LogEventRequest : GSTypedRequest<LogEventRequest, LogEventResponse>
	{
		public LogEventRequest SetEventKey(string eventKey) { return Set("eventKey", eventKey); }
		public LogEventRequest SetEventAttribute(string attribute, string value) { return Set(attribute, value); }
		public LogEventRequest SetEventAttribute(string attribute, GSData value) { return Set(attribute, value); }
	}

	public class LogChallengeEventRequest : GSTypedRequest<LogChallengeEventRequest, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest SetEventKey(string eventKey) { return Set("eventKey", eventKey); }
		public LogChallengeEventRequest SetChallengeInstanceId(string challengeInstanceId) { return Set("challengeInstanceId", challengeInstanceId); }
		public LogChallengeEventRequest SetEventAttribute(string attribute, string value) { return Set(attribute, value); }
	}

	public class DeviceAuthenticationRequest : GSTypedRequest<DeviceAuthenticationRequest, AuthenticationResponse>
	{
		public DeviceAuthenticationRequest() { request["deviceId"] = GS.connection.DeviceId; }
		public DeviceAuthenticationRequest SetDisplayName(string displayName) { return Set("displayName", displayName); }
	}

	public class RegistrationRequest : GSTypedRequest<RegistrationRequest, RegistrationResponse>
	{
		public RegistrationRequest SetDisplayName(string displayName) { return Set("displayName", displayName); }
		public RegistrationRequest SetUserName(string userName) { return Set("userName", userName); }
		public RegistrationRequest SetPassword(string password) { return Set("password", password); }
	}

	public class AuthenticationRequest : GSTypedRequest<AuthenticationRequest, AuthenticationResponse>
	{
		public AuthenticationRequest SetUserName(string userName) { return Set("userName", userName); }
		public AuthenticationRequest SetPassword(string password) { return Set("password", password); }
		/// <summary>
		/// Durability is only sent as a field here; the GameSparks SDK stores a durable request on
		/// the device and resends it.
		/// </summary>
		public AuthenticationRequest SetDurable(bool durable) { return Set("durable", durable); }
	}

	public class FacebookConnectRequest : GSTypedRequest<FacebookConnectRequest, AuthenticationResponse>
	{
		public FacebookConnectRequest SetAccessToken(string accessToken) { return Set("accessToken", accessToken); }
		public FacebookConnectRequest SetDoNotLinkToCurrentPlayer(bool value) { return Set("doNotLinkToCurrentPlayer", value); }
		public FacebookConnectRequest SetErrorOnSwitch(bool value) { return Set("errorOnSwitch", value); }
		public FacebookConnectRequest SetSwitchIfPossible(bool value) { return Set("switchIfPossible", value); }
		public FacebookConnectRequest SetSyncDisplayName(bool value) { return Set("syncDisplayName", value); }
	}

	public class AccountDetailsRequest : GSTypedRequest<AccountDetailsRequest, AccountDetailsResponse> { }

	public class ChangeUserDetailsRequest : GSTypedRequest<ChangeUserDetailsRequest, ChangeUserDetailsResponse>
	{
		public ChangeUserDetailsRequest SetDisplayName(string displayName) { return Set("displayName", displayName); }
		public ChangeUserDetailsRequest SetUserName(string userName) { return Set("userName", userName); }
		public ChangeUserDetailsRequest SetOldPassword(string oldPassword) { return Set("oldPassword", oldPassword); }
		public ChangeUserDetailsRequest SetNewPassword(string newPassword) { return Set("newPassword", newPassword); }
		public ChangeUserDetailsRequest SetLanguage(string language) { return Set("language", language); }
		public ChangeUserDetailsRequest SetScriptData(GSRequestData scriptData) { return Set("scriptData", scriptData); }
	}

	public class GetUploadUrlRequest : GSTypedRequest<GetUploadUrlRequest, UploadUrlResponse> { }

	public class GetUploadedRequest : GSTypedRequest<GetUploadedRequest, UploadedResponse>
	{
		public GetUploadedRequest SetUploadId(string uploadId) { return Set("uploadId", uploadId); }
	}
}
