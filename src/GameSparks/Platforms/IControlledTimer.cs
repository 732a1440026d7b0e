/*
 * Extends the GameSparks RT timer with an Update method that takes a tick count.
 */
using GameSparks.RT;

namespace GameSparks.Platforms
{
	public interface IControlledTimer : IGameSparksTimer
	{
		void Update(long ticks);
	}
}
