using System;
using System.IO;
using Example;
using GameSparks.Core;
using UnityEngine;
using Xunit;

/// Runs the game through the example's scenes on a fresh device and server folder, with the log
/// kept for the test to read.
public abstract class GameTest : IDisposable
{
	protected readonly Host host = new Host();
	protected readonly string folder = Path.Combine(Path.GetTempPath(), "darts-tests", Guid.NewGuid().ToString("N"));
	readonly StringWriter log = new StringWriter();
	readonly TextWriter stderr = Console.Error;

	protected GameTest()
	{
		Device("device-1");
		Environment.SetEnvironmentVariable("DARTS_SERVER_DIR", Path.Combine(folder, "server"));
		Environment.SetEnvironmentVariable("DARTS_FACEBOOK_USER", null);
		Environment.SetEnvironmentVariable("DARTS_RANDOM_SEED", "1");
		Console.SetError(log);
		host.Start();
	}

	/// Moves to another phone: its own data folder and device id.
	protected void Device(string id)
	{
		Environment.SetEnvironmentVariable("DARTS_DATA_DIR", Path.Combine(folder, id));
		Environment.SetEnvironmentVariable("DARTS_DEVICE_ID", id);
	}

	protected string Log { get { return log.ToString(); } }

	/// The active components of a type, in hierarchy order.
	protected static T[] Live<T>() { return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.SelectMany(Engine.LiveObjects(false), g => g.GetComponents<T>())); }

	/// Signs the player in as a guest on another phone, then comes back to this one's menu.
	protected void OtherPlayer(string device, string name)
	{
		Device(device);
		host.Start();
		this.SignInAsGuest(name);
		Device("device-1");
		host.Start();
	}

	/// A picture file of the given size, as a phone's photo picker hands it over.
	protected string Picture(int width, int height)
	{
		byte[] png = { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R',
			0, 0, 0, (byte)width, 0, 0, 0, (byte)height, 8, 6, 0, 0, 0 };
		string file = Path.Combine(folder, "photo.png");
		File.WriteAllBytes(file, png);
		return file;
	}

	/// Carries out the commands as the user types them; gives the screen after the last.
	public string Run(params string[] commands)
	{
		foreach (string command in commands) Assert.Null(host.Execute(command));
		return host.Screen();
	}

	public void Dispose()
	{
		Console.SetError(stderr);
		Engine.Reset();
		GS.Reset();
		Directory.Delete(folder, true);
	}
}

public static class Screens
{
	public const string Profile = "Canvas/ProfileUI(Clone)/";

	/// The guest sign-in of a new player who names themself.
	public static string SignInAsGuest(this GameTest test, string name)
	{
		return test.Run("press MenuSceneScript.OnDirectPlay", "type SetUserNamePopupUIScript.ifName " + name, "press SetUserNamePopupUIScript.OnConfirm");
	}
}
