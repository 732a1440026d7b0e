/// <summary>
/// The environments GameConstants.ENV is compared with; the test mode is DEV_LOCAL.
/// </summary>
public static class GameEnvType
{
	public const int GameEnvTestMode = GameConstants.DEV_LOCAL;
}
