// Stand-in for the GameSparks SDK's responses (GameSparks.Api.Responses): typed views of the
// server stand-in's JSON answers.
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
	public class GSTypedResponse
	{
		public GSTypedResponse(GSData data) { BaseData = data; }
		public GSData BaseData { get; }
		public bool HasErrors { get { return BaseData.GetGSData("error") != null; } }
		public GSData Errors { get { return BaseData.GetGSData("error"); } }
		public GSData ScriptData { get { return BaseData.GetGSData("scriptData"); } }
		public override string ToString() { return BaseData.JSON; }
	}

	public class AuthenticationResponse : GSTypedResponse
	{
		public AuthenticationResponse(GSData data) : base(data) { }
		public bool? NewPlayer { get { return BaseData.GetBoolean("newPlayer"); } }
		public string UserId { get { return BaseData.GetString("userId"); } }
	}

	public class RegistrationResponse : AuthenticationResponse
	{
		public RegistrationResponse(GSData data) : base(data) { }
	}

	public class LogEventResponse : GSTypedResponse
	{
		public LogEventResponse(GSData data) : base(data) { }
	}

	public class LogChallengeEventResponse : GSTypedResponse
	{
		public LogChallengeEventResponse(GSData data) : base(data) { }
	}

	public class AccountDetailsResponse : GSTypedResponse
	{
		public AccountDetailsResponse(GSData data) : base(data) { }
		public string DisplayName { get { return BaseData.GetString("displayName"); } }
	}

	public class ChangeUserDetailsResponse : GSTypedResponse
	{
		public ChangeUserDetailsResponse(GSData data) : base(data) { }
	}

	public class UploadUrlResponse : GSTypedResponse
	{
		public UploadUrlResponse(GSData data) : base(data) { }
		public string Url { get { return BaseData.GetString("url"); } }
	}

	public class UploadedResponse : GSTypedResponse
	{
		public UploadedResponse(GSData data) : base(data) { }
		public string Url { get { return BaseData.GetString("url"); } }
	}
}
