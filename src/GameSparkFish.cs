/// <summary>
/// Serializable fish record with id, x and y position, score, status string and location array,
/// plus constants for active, inactive and broken statuses.
/// </summary>
[System.Serializable]
public class GameSparkFish
{
	public const string STATUS_ACTIVE = "active";
	public const string STATUS_INACTIVE = "inactive";
	public const string STATUS_BROKEN = "broken";
	public string id;
	public double position_x;
	public double position_y;
    public long score;
    public string status;
    public string[] location;
}
