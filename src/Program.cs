using System;
using UnityEngine;

/// <summary>
/// The start: registers the scenes, hands the first one to the engine stand-in and runs the typed
/// commands from standard input until they end or the game quits.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		Console.OutputEncoding = System.Text.Encoding.UTF8;
		if (args.Length > 0) Scenes.AfterLoader = args[0];
		Scenes.Register();
		Host.LoadNow(CharDBHolder.SceneName);
		Host.Run(Console.In);
	}
}
