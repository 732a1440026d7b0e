// Stand-in for the GameSparks SDK's GameSparksUnity component, which the first scene holds: it
// starts the connection, raises GS.GameSparksAvailable(true) once running, and each frame hands
// the server stand-in's answers and messages to the scripts. One is kept across scenes.
using GameSparks.Core;
using GameSparks.Server;
using UnityEngine;

public class GameSparksUnity : MonoBehaviour
{
	static GameSparksUnity _running;
	bool _available;

	void Awake()
	{
		if (_running != null && _running != this)
		{
			Destroy(gameObject);
			return;
		}
		_running = this;
		DontDestroyOnLoad(gameObject);
	}

	void Update()
	{
		if (_running != this) return;
		GameSparksServer.Instance.Tick(Time.time);
		GS.CollectMessages();
		GS.Deliver();
		if (!_available)
		{
			_available = true;
			if (GS.GameSparksAvailable != null) GS.GameSparksAvailable(true);
		}
	}
}
