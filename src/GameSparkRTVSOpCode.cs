/// <summary>
/// Op codes of the versus game's RT packets.
/// </summary>
public enum GameSparkRTVSOpCode
{
	timeStamp = GameConstants.RTOpCodeSendUnixTimeStamp,
	serverClock = GameConstants.RTOpCodeSendSyncClockTrigger,
	gameStart = GameConstants.RTOpCodeVSGameRoundStart,
}
