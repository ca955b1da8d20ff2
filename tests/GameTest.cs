using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays on a fresh scene built by the example's scene builder, with a fresh save folder,
/// and reads what the game and the stand-ins print.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly StringWriter Log = new StringWriter();
	protected readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "quiz-test-" + Guid.NewGuid().ToString("N"));
	private readonly TextWriter console = Console.Out;
	protected CGameLogic Game;

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", SaveFolder);
		Environment.SetEnvironmentVariable("STUBS_DATA", null);
		Console.SetOut(Log);
	}

	protected CPlayer Player { get { return Game._Player; } }
	protected CGameScreen Screen { get { return Game._GameScreen; } }

	/// <summary>
	/// Starts the game; with a setup, on a saved player past the tutorial.
	/// </summary>
	protected void Start(Action<CPlayer> setup = null, int width = 640, int height = 1136)
	{
		if(setup != null)
		{
			CPlayer player = new CPlayer();
			player._SawTutorial = true;
			player._Progress = 2;
			setup(player);
			Directory.CreateDirectory(SaveFolder);
			File.WriteAllText(Path.Combine(SaveFolder, "player.json"), JsonConvert.SerializeObject(player));
		}
		Game = Driver.Start(width, height);
	}

	protected void Restart()
	{
		EngineHost.Quit();
		Game = Driver.Start();
	}

	protected void Tap(string name)
	{
		Assert.Null(Driver.Tap(name));
		Driver.Settle();
	}

	/// <summary>
	/// Taps, one by one, a shown key carrying each letter.
	/// </summary>
	protected void TypeAnswer(string letters)
	{
		foreach(char letter in letters)
		{
			Tap(Screen._Keyboard.First(k => k.gameObject.activeInHierarchy && k._Label.text == letter.ToString()).name);
		}
	}

	protected string Printed()
	{
		return Log.ToString();
	}

	/// <summary>
	/// How many printed lines hold the text.
	/// </summary>
	protected int Count(string text)
	{
		return Printed().Split('\n').Count(l => l.Contains(text));
	}

	public virtual void Dispose()
	{
		Console.SetOut(console);
		IAP.SetTestPayment(false);
		Exception[] thrown = EngineHost.Exceptions.ToArray();
		EngineHost.Unload();
		if(Directory.Exists(SaveFolder))
		{
			Directory.Delete(SaveFolder, true);
		}
		Assert.Empty(thrown);
	}
}
