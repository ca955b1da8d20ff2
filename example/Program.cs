/*
 * Starts the game and drives it from standard input, one command per line. An optional "--screen
 * WxH" argument sets the screen size before Driver.Start builds and loads the scene. Each
 * non-empty line is echoed, split into a command and its argument, and passed to Driver or
 * EngineHost. Commands that change the game are followed by Driver.Settle. Any refusal text is
 * printed.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start of the game: builds the scene, runs frames and reads one command a line from standard input.
/// </summary>
public static class Program
{
	private const string Help = "commands: tap NAME | type TEXT | key Escape|F9|F10 | wait SECONDS | show | pause | resume | resize W H | quit";

	public static int Main(string[] args)
	{
		int width = 640, height = 1136;
		// For "--screen 800x1200", the value after the flag splits on 'x' into width 800 and
		// height 1200.
		int at = Array.IndexOf(args, "--screen");
		if(at >= 0 && at + 1 < args.Length)
		{
			string[] size = args[at + 1].Split('x');
			width = int.Parse(size[0]);
			height = int.Parse(size[1]);
		}
		Driver.Start(width, height);
		Console.WriteLine(Help);
		string line;
		// The quit flag is checked before reading, so no further line is consumed once the game
		// asks to quit; a null line means input has ended.
		while(!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if(line.Length == 0)
			{
				continue;
			}
			Console.WriteLine("> " + line);
			// Splitting only at the first space keeps "type NEW YORK" whole as the argument "NEW
			// YORK".
			string[] parts = line.Split(new[] { ' ' }, 2);
			string arg = parts.Length > 1 ? parts[1].Trim() : "";
			switch(parts[0])
			{
			case "tap":
				Say(Driver.Tap(arg));
				break;
			case "type":
				Say(Driver.Type(arg) ? null : "refused: no keyboard is open");
				break;
			case "key":
				KeyCode key;
				if(Enum.TryParse(arg, true, out key) && key != KeyCode.None)
				{
					Driver.Key(key);
				}
				else
				{
					Say("unknown key " + arg);
				}
				break;
			case "wait":
				Driver.Settle(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture));
				// Skips the settle after the switch: wait runs exactly the frames it asked for.
				continue;
			case "show":
				Driver.Show().ForEach(Console.WriteLine);
				// Only reads the screen, so no frames run.
				continue;
			case "pause":
				EngineHost.Pause(true);
				break;
			case "resume":
				EngineHost.Pause(false);
				break;
			case "resize":
				int[] wh = arg.Split(' ').Select(int.Parse).ToArray();
				EngineHost.SetScreenSize(wh[0], wh[1]);
				break;
			case "quit":
				EngineHost.Quit();
				// Returns at once, so the Quit after the loop does not run a second time.
				return 0;
			default:
				Console.WriteLine(Help);
				continue;
			}
			Driver.Settle();
		}
		// The phone ends the app through OnApplicationQuit, whether the game asked or input ran out.
		EngineHost.Quit();
		return 0;
	}

	/// <summary>
	/// A null refusal means the command landed, and nothing is printed.
	/// </summary>
	private static void Say(string refusal)
	{
		if(refusal != null)
		{
			Console.WriteLine(refusal);
		}
	}
}
