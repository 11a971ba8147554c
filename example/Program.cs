// Console host: Host [--save DIR] [--platform P] [--store S] [--free] [--language L] [COMMANDFILE]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		GameHost.HostOptions options = new GameHost.HostOptions();
		string file = null;
		// Any argument that is not a known flag becomes the command file, with the last one
		// winning. A bad enum or platform name prints the argument and the error, then exits with
		// 2.
		for (int i = 0; i < args.Length; ++i)
		{
			try
			{
				switch (args[i])
				{
					case "--save": options.SaveFolder = args[++i]; break;
					case "--platform": options.Platform = Platform(args[++i]); break;
					case "--store": options.Store = Enum.Parse<AppDef.EStore>(args[++i]); break;
					case "--free": options.Free = true; break;
					case "--language": options.Language = Enum.Parse<SystemLanguage>(args[++i]); break;
					default: file = args[i]; break;
				}
			}
			catch (ArgumentException e)
			{
				Console.Error.WriteLine(args[i] + ": " + e.Message);
				return 2;
			}
		}

		TextReader input = file != null ? new StreamReader(file) : Console.In;
		GameHost.Start(options);
		string line;
		// Blank lines are dropped and every other line is echoed after "> ". Lines starting with #
		// are echoed but not run. The session ends at end of input, on quit, or once the engine
		// requests a quit, and OnApplicationQuit is broadcast after any of these.
		while ((line = input.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0)
				continue;
			Console.WriteLine("> " + line);
			if (line.StartsWith("#"))
				continue;
			if (!Run(line) || Engine.QuitRequested)
				break;
		}
		GameHost.Quit();
		return 0;
	}

	// The device platforms a build runs on; the editor's test paths (free purchases, skipped ads)
	// are not a device.
	static RuntimePlatform Platform(string name)
	{
		RuntimePlatform platform = Enum.Parse<RuntimePlatform>(name);
		// Enum.Parse is case-sensitive here, so android is rejected as an unknown name.
		if (platform != RuntimePlatform.LinuxPlayer && platform != RuntimePlatform.Android && platform != RuntimePlatform.IPhonePlayer)
			throw new ArgumentException("platform must be LinuxPlayer, Android or IPhonePlayer");
		return platform;
	}

	// Runs one command and prints its result; false ends the session.
	static bool Run(string line)
	{
		// Only the first space splits, so paths keep their spaces: "tap UI Root/Camera/BtnStart"
		// gives cmd tap and arg "UI Root/Camera/BtnStart". The wait command reads its seconds in
		// the invariant culture, so 0.5 parses on any locale.
		int space = line.IndexOf(' ');
		string cmd = space < 0 ? line : line.Substring(0, space);
		string arg = space < 0 ? "" : line.Substring(space + 1).Trim();
		List<string> result = null;
		switch (cmd)
		{
			case "wait": GameHost.Wait(float.Parse(arg, CultureInfo.InvariantCulture)); break;
			case "tap": if (!GameHost.Tap(arg)) Console.WriteLine("not found: " + arg); break;
			case "key": if (!GameHost.Key(arg)) Console.WriteLine("unknown key: " + arg); break;
			case "show": result = GameHost.Show(arg); break;
			case "list": result = GameHost.List(arg); break;
			case "pause": GameHost.Pause(); break;
			case "resume": GameHost.Resume(); break;
			case "quit": return false;
			default: Console.WriteLine("unknown command: " + cmd); break;
		}
		if (result != null)
		{
			foreach (string r in result)
				Console.WriteLine(r);
		}
		return true;
	}
}
