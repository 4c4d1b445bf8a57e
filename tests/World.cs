// Test helpers: a fresh program on the example's scenes, with a save folder of its own.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(CollectionBehavior.CollectionPerAssembly, DisableTestParallelization = true)]

public static class World
{
	public static string DataPath;

	/// <summary>Starts the program afresh at the main menu; the save folder is new unless one is given.</summary>
	public static void Start(string dataPath = null)
	{
		Host.Reset();
		DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "runner-tests-" + Guid.NewGuid().ToString("N"));
		Application.persistentDataPath = DataPath;
		Scenes.Register();
		Host.Start();
	}

	/// <summary>Starts afresh and loads a scene as the game would after the menu.</summary>
	public static void StartIn(string scene)
	{
		Start();
		Application.LoadLevel(scene);
		Host.Step();
		Host.Step();
	}

	public static void Seconds(float seconds) { Host.Run(seconds); }

	/// <summary>Starts afresh and goes through the intro to the main menu.</summary>
	public static void StartAtMenu(string dataPath = null)
	{
		Start(dataPath);
		Until(() => Shows("Tap to start"), 15f, "tap to start");
		Press("Menu", "TapToStart");
	}

	/// <summary>What the program prints while the action runs.</summary>
	public static string Output(Action action)
	{
		TextWriter original = Console.Out;
		StringWriter captured = new StringWriter();
		Console.SetOut(captured);
		try { action(); }
		finally { Console.SetOut(original); }
		return captured.ToString();
	}

	public static string Panel(string manager)
	{
		UIPanel panel = Get<UIPanelManager>(manager).CurrentPanel;
		return panel ? panel.name : null;
	}

	public static void Tap() { Program.Touch(new Vector2(Screen.width * 0.75f, Screen.height / 2f), new Vector2(0, 0)); }

	public static void Swipe(float dx, float dy) { Program.Touch(new Vector2(Screen.width / 2f, Screen.height / 2f), new Vector2(dx, dy)); }

	public static void Press(string objectName, string method)
	{
		GameObject.Find(objectName).SendMessage(method);
		Host.Step();
	}

	public static GameObject Object(string name) { return GameObject.Find(name); }
	public static T Get<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }

	public static GameObject Player { get { return GameObject.Find("PlayerCharacter"); } }
	public static PlayerState State { get { return Player.GetComponent<PlayerState>(); } }

	/// <summary>Runs the game for the given time, jumping whenever the runner is about to run off its ground.</summary>
	public static void RunJumpingGaps(float seconds, Func<bool> until = null)
	{
		for (int i = 0; i < (int)(seconds / Host.FrameTime) && (until == null || !until()); i++)
		{
			if (State.m_isStarted && State.m_isLanded && !GroundAt(Player.transform.position + Player.transform.forward * 1.2f + Vector3.down * 1.5f)) Swipe(0, 200);
			else Host.Step();
		}
	}

	static bool GroundAt(Vector3 point)
	{
		return UnityEngine.Object.FindSceneObjectsOfType(typeof(BoxCollider)).Cast<BoxCollider>().Any(b =>
		{
			Vector3 local = Quaternion.Inverse(b.transform.rotation) * (point - b.transform.position);
			Vector3 half = Vector3.Scale(b.size, b.transform.lossyScale) * 0.5f;
			return !b.isTrigger && b.gameObject.layer == Scenes.PlatformLayer && Math.Abs(local.x) <= half.x && Math.Abs(local.y) <= half.y + 0.6f && Math.Abs(local.z) <= half.z;
		});
	}

	public static string[] Texts { get { return Program.VisibleTexts(); } }
	public static bool Shows(string text) { return Texts.Any(t => t.Contains(text)); }

	/// <summary>Steps frames until the condition holds; fails after the given seconds.</summary>
	public static void Until(Func<bool> condition, float seconds, string what)
	{
		int frames = (int)(seconds / Host.FrameTime);
		for (int i = 0; i < frames && !condition(); i++) Host.Step();
		Assert.True(condition(), "timed out waiting for " + what);
	}
}
