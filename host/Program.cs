// The console start: boots the game in the menu scene (or --scene NAME), then reads protocol
// lines from standard input to its end, echoing and executing each one (blank lines and lines
// starting with # are skipped), one frame between lines.
using System;
using UnityEngine;

namespace Host
{
	static class Program
	{
		static void Main(string[] args)
		{
			string scene = "MenuScene";
			for (int i = 0; i + 1 < args.Length; i++)
				if (args[i] == "--scene") scene = args[i + 1];
			GameHost.Boot(scene);
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length > 0 && !line.StartsWith("#"))
				{
					Console.WriteLine("> " + line);
					GameHost.Execute(line, Console.Out);
				}
				Engine.Frame();
			}
		}
	}
}
