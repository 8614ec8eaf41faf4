// The player: what Unity's player does for the scripts (load scenes, run frames, deliver input), as a console
// program reading one command a line from a script file or standard input.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		Player.Setup(Directory.GetCurrentDirectory());
		// dotnet run --project host [-- script-file|- [first-scene]]
		Player.Start(args.Length > 1 ? args[1] : "Start");
		TextReader reader = args.Length > 0 && args[0] != "-" ? File.OpenText(args[0]) : Console.In;
		string line;
		while (!Engine.QuitRequested && (line = reader.ReadLine()) != null) Player.Run(line);
		Engine.Quit();
		return 0;
	}
}
