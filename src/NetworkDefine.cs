/*
 * Declares interfaces for a settable online flag and a settable relationship string.
 */
using GameSparks.RT;


public interface IGameSparkPlayerOnlineInterface
{
    bool isOnline { get; set; }

}

public interface IGameSparkFriendInterface
{
      string RELATIONSHIP { get; set; }

}
