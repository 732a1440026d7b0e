using System;

namespace Example
{
	/// Starts the game at its menu (or at the scene given as the argument), then reads the user's
	/// acts from standard input, one a line, and prints the screen after each. The scripts' log goes
	/// to standard error.
	public static class Program
	{
		public static void Main(string[] args)
		{
			Host host = new Host();
			host.Start(args.Length > 0 ? args[0] : "MenuScene");
			Console.Write(host.Screen());
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				Console.WriteLine("> " + line);
				string note = host.Execute(line);
				if (note != null) Console.WriteLine(note);
				Console.Write(host.Screen());
			}
		}
	}
}
