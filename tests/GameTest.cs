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

	/// Lets time pass, half a second a step, until the screen shows the text.
	protected string Until(string text, float seconds)
	{
		for (float waited = 0; waited <= seconds; waited += 0.5f)
		{
			string screen = Run("wait 0.5");
			if (screen.Contains(text)) return screen;
		}
		throw new Xunit.Sdk.XunitException("not on the screen within " + seconds + " s: " + text + "\n" + host.Screen());
	}

	/// Taps each field twice: the first tap selects it, the second throws at it.
	protected string Throw(params string[] fields) { return Run(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.SelectMany(fields, f => new[] { "tap " + f, "tap " + f }))); }

	/// The selected and broken fields of the board on the screen.
	protected static string Board(string screen) { return System.Text.RegularExpressions.Regex.Match(screen, "board: selected (.*)").Groups[1].Value; }

	/// Three darts S1, DOUBLE, TRIPLE, in that order, that make the target from standing fields.
	protected static string[] Straight(int target, Func<string, bool> standing)
	{
		for (int a = 1; a <= 20; a++)
			for (int b = 1; b <= 20; b++)
				for (int c = 1; c <= 20; c++)
				{
					string[] darts = { "S1_" + a, "DOUBLE_" + b, "TRIPLE_" + c };
					if (a + 2 * b + 3 * c == target && System.Linq.Enumerable.All(darts, standing)) return darts;
				}
		return null;
	}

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
