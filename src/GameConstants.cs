/*
 * Shared configuration: an environment selector, default image resource paths, board marks and
 * their order, display colors, bonus amounts, real-time op codes and a file name format.
 */
using UnityEngine;

public class GameConstants
{
	public const int DEV = 0;
	public const int PROD = 1;
	public const int DEV_LOCAL = 2;

	/// <summary>
	/// This is static rather than const, so the environment can be changed at runtime; it defaults
	/// to DEV.
	/// </summary>
	public static int ENV = DEV;

	public const string DEV_LOCAL_HOST_ID = "";
	public const string DEV_LOCAL_PEER_ID = "";
	public const string AVATAR_DEFAULT_LOCAL_PATH = "Images/icon_guest";
	public const string COVER_DEFAULT_LOCAL_PATH = "Images/cover_01";


    public const int MARKS_BULL = 50;
	public const int CHANCE_PER_ROUND = 3;
	/// <summary>
	/// Holds each number from 1 to 20 once. GameSet reads this array directly, so writing into it
	/// alters every game built afterwards.
	/// </summary>
	public static int[] MARKS_ORDER = new int[]{ 20, 5, 12, 9, 14, 11, 8, 16, 7, 19, 3, 17, 2, 15, 10, 6, 13, 4, 18, 1 };
	public static float RANDOM_RADIUS_FACTOR = 4.5f;
	public static Color COLOR_DEFAULT_BLUE_ALPHA = new Color (0, 0, 1, 0.5f);
	public static Color COLOR_DEFAULT_RED_ALPHA = new Color (1, 0, 0, 0.5f);

	public static Color COLOR_DEFAULT_BLUE = new Color (0, 0, 1);
	public static Color COLOR_DEFAULT_RED = new Color (1, 0, 0);


    public const long BONUS_DOUBLE_OUT = 500;
    public const long BONUS_TRIBLE_OUT = 1500;
    public const long BONUS_MASTER_OUT = 1500;
    public const long BONUS_STRIGHT = 4500;
    public const long BONUS_SINGLE_FLUSH = 1000;
    public const long BONUS_DOUBLE_FLUSH = 3000;
    public const long BONUS_TRIBLE_FLUSH = 10000;
    public const long BONUS_FISH = 1500;

	public const int RTOpCodeSendUnixTimeStamp = 101;
	public const int RTOpCodeSendSyncClockTrigger = 102;
	public const int RTOpCodeVSGameRoundStart = 111;

	/// <summary>
	/// Template for string.Format; an id of abc gives display_avatar_abc.
	/// </summary>
	public const string FORMAT_FILE_NAME_DISPLAY_AVATAR = "display_avatar_{0}";
}
