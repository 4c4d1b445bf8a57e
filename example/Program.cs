// The start: a console host that plays the engine's part. It builds the scenes, steps frames of
// 1/30 s and turns one command a line from standard input into touches, keys and button presses.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	public const string Help = "commands: wait SECONDS | tap X Y | swipe up|down|left|right | key NAME | press OBJECT METHOD | show";

	public static int Main(string[] args)
	{
		string data = args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "touch-runner");
		Host.Reset();
		Application.persistentDataPath = data;
		Scenes.Register();
		Host.Start();
		Console.WriteLine(Help);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (line.Trim().Length > 0 && !line.TrimStart().StartsWith("#")) Run(line);
		}
		return 0;
	}

	/// <summary>Runs one command; returns false when it is not understood.</summary>
	public static bool Run(string line)
	{
		string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		try
		{
			switch (words[0])
			{
				case "wait":
					Host.Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
					return true;
				case "tap":
					Touch(new Vector2(float.Parse(words[1]), float.Parse(words[2])), Vector2Zero());
					return true;
				case "swipe":
					Vector2 direction = words[1] == "up" ? new Vector2(0, 1) : words[1] == "down" ? new Vector2(0, -1) :
						words[1] == "left" ? new Vector2(-1, 0) : new Vector2(1, 0);
					Touch(new Vector2(Screen.width / 2f, Screen.height / 2f), new Vector2(direction.x * 200f, direction.y * 200f));
					return true;
				case "key":
					Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
					Host.Step();
					return true;
				case "press":
					GameObject target = GameObject.Find(words[1]);
					if (!target)
					{
						Console.WriteLine("No object named " + words[1]);
						return false;
					}
					target.SendMessage(words[2]);
					Host.Step();
					return true;
				case "show":
					Show();
					return true;
			}
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
		{
		}
		Console.WriteLine(Help);
		return false;
	}

	static Vector2 Vector2Zero() { return new Vector2(0, 0); }

	/// <summary>A touch that begins at a point and ends one frame later, moved by the offset.</summary>
	public static void Touch(Vector2 start, Vector2 offset)
	{
		Host.SetTouches(new Touch(start, TouchPhase.Began));
		Host.Step();
		Host.SetTouches(new Touch(new Vector2(start.x + offset.x, start.y + offset.y), TouchPhase.Ended));
		Host.Step();
	}

	/// <summary>Prints the scene, the panels shown and the texts a player would see.</summary>
	public static void Show()
	{
		Console.WriteLine("scene: " + Application.loadedLevelName);
		foreach (UIPanelManager manager in UnityEngine.Object.FindSceneObjectsOfType(typeof(UIPanelManager)).Cast<UIPanelManager>())
		{
			Console.WriteLine("panel: " + (manager.CurrentPanel ? manager.CurrentPanel.name : "none") + " (" + manager.name + ")");
		}
		foreach (string text in VisibleTexts()) Console.WriteLine("text: " + text);
		GameObject player = GameObject.Find("PlayerCharacter");
		if (player) Console.WriteLine("player: at " + player.transform.position + ", speed " + player.GetComponent<PlayerPhysics>().m_currentSpeed.ToString("0.0"));
	}

	/// <summary>Texts that are not hidden, not faded out, drawn, not shrunk to nothing or parked far off screen, and not on a panel that is away.</summary>
	public static string[] VisibleTexts()
	{
		return UnityEngine.Object.FindSceneObjectsOfType(typeof(SpriteText)).Cast<SpriteText>()
			.Where(t => !t.IsHidden() && t.color.a > 0.01f && t.renderer.enabled && t.Text.Length > 0 && t.transform.position.magnitude < 500f && OnShownPanel(t.transform))
			.Select(t => t.Text).Concat(UnityEngine.Object.FindSceneObjectsOfType(typeof(UIListItem)).Cast<UIListItem>()
			.Where(i => OnShownPanel(i.transform)).Select(i => i.Text)).ToArray();
	}

	static bool OnShownPanel(Transform t)
	{
		for (; t != null; t = t.parent)
		{
			UIPanel panel = t.GetComponent<UIPanel>();
			if ((panel && !panel.IsShowing) || t.localScale.x == 0 || t.localScale.y == 0) return false;
		}
		return true;
	}
}
