// Starts the game: `dotnet run --project host [COMMANDS_FILE]`. Commands come one a line from the file
// or from standard input; progress is kept in deathrun.prefs (or the file named by DEATHRUN_PREFS).
using System;
using System.IO;

public static class Program
{
	public static int Main(string[] args)
	{
		string prefs = Environment.GetEnvironmentVariable("DEATHRUN_PREFS") ?? "deathrun.prefs";
		var host = new GameHost(prefs);
		Console.Write(host.Execute("screen"));
		TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		string line;
		while (!host.Quit && (line = input.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			Console.Write(host.Execute(line));
		}
		host.Execute("quit");
		return 0;
	}
}
