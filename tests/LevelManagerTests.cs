/*
 * Sets up a four-scene game in the host: MainMenu; a Start scene with the UI camera kept across
 * loads, the player and the LevelManager; and two identical levels, each with ground, a leaving
 * trigger, one soul, a soul counter and a death wall at z 30. The test drives the manager through
 * loading, pausing with Escape, dying and respawning, moving to the next level, restarting,
 * collider resets, camera fades and quitting. It checks that the player object survives level
 * loads but not the return to the menu.
 */
using UnityEngine;
using Xunit;

public class LevelManagerTests
{
	/// <summary>A manager scene holding the player and the UI camera, and levels without a player of their own.</summary>
	static LevelManager Build()
	{
		Host.Reset();
		// Save data goes to the temp directory, so the test writes nothing under the usual
		// persistent path.
		Application.persistentDataPath = System.IO.Path.GetTempPath();
		Host.AddScene("MainMenu", () => Scenes.Make("Menu"));
		Host.AddScene("Start", () =>
		{
			GameObject camera = Scenes.Make("UICamera");
			camera.AddComponent<Camera>();
			camera.AddComponent<CameraFade>();
			camera.AddComponent<DontDestroyOnLoad>();
			Scenes.BuildPlayer("Level2", new Vector3(0, 1.2f, 0));
			GameObject manager = Scenes.Make("LevelManager");
			manager.tag = "LevelManager";
			manager.AddComponent<LevelManager>();
		});
		foreach (string name in new[] { "Level1", "Level2" })
		{
			Host.AddScene(name, () =>
			{
				GameObject level = Scenes.Make(name);
				GameObject platforms = Scenes.Make("Platforms", level.transform);
				Scenes.Box(Scenes.Make("Ground", platforms.transform, new Vector3(0, -0.5f, 20)), new Vector3(4, 1, 50), false, Scenes.PlatformLayer);
				Scenes.Box(Scenes.Make("LeavingTrigger", platforms.transform), Vector3.one, true);
				Scenes.Add<Collectable>("Soul", level.transform, new Vector3(5, 1, 5)).gameObject.AddComponent<SphereCollider>().isTrigger = true;
				level.AddComponent<LevelScript>();
				Scenes.Add<SpriteText>("SoulText").gameObject.AddComponent<UpdateSoulText>();
				Scenes.Box(Scenes.Make("DeathWall", null, new Vector3(0, 1, 30)), new Vector3(4, 4, 1), true).gameObject.AddComponent<Deathzone>();
			});
		}
		// The static start scene name sets which level the Start scene moves to; it still reads
		// Level1 after quitting.
		LevelManager.m_startSceneName = "Level1";
		Host.Start();
		Application.LoadLevel("Start");
		World.Seconds(0.5f);
		return Object.FindObjectOfType(typeof(LevelManager)) as LevelManager;
	}

	[Fact]
	public void TheManagerKeepsItsPlayerAcrossLevelsRespawnsRestartsAndQuits()
	{
		LevelManager manager = Build();
		GameObject player = World.Player;
		Assert.Equal("Level1", Application.loadedLevelName);
		Assert.Equal("Level1", manager.GetCurrentLevel().name);
		// Each level holds one soul, so the counter reads 0/1.
		Assert.Equal("0/1", World.Get<SpriteText>("SoulText").Text);
		Assert.False(World.Object("Ground").GetComponent<Collider>().isTrigger);
		World.Seconds(1.5f);
		// By 1.5 s the fade from loading has finished, leaving white at alpha 0.
		Assert.Equal(new Color(1, 1, 1, 0), World.Get<CameraFade>("UICamera").CurrentColor);

		World.Tap();
		World.Until(() => World.State.m_isLanded, 2f, "landing");
		// Escape pauses: the runner's z stays put for 0.5 s and the camera darkens to alpha 0.7.
		Host.PressKey(KeyCode.Escape);
		Host.Step();
		float z = player.transform.position.z;
		World.Seconds(0.5f);
		Assert.Equal(z, player.transform.position.z);
		Assert.Equal(0.7f, World.Get<CameraFade>("UICamera").CurrentColor.a, 2);
		player.GetComponent<EventProxy>().TriggerResume();

		// z 29 is just before the death wall at z 30; the screen fades, then the runner is back
		// between z -2 and -1, gliding.
		player.transform.position = new Vector3(0, 1, 29);
		World.Seconds(0.2f);
		Assert.True(World.Get<CameraFade>("UICamera").CurrentColor.a > 0.3f);
		World.Seconds(0.4f);
		Assert.InRange(player.transform.position.z, -2f, -1f);
		Assert.True(player.GetComponent<PlayerState>().m_isGliding);

		manager.LoadNextLevel();
		World.Seconds(2f);
		Assert.Equal("Level2", Application.loadedLevelName);
		Assert.True(player);
		Assert.Same(player, World.Player);
		Assert.Equal("Level2", manager.GetCurrentLevel().name);

		World.Tap();
		World.Seconds(1f);
		manager.RestartLevel();
		Assert.False(World.State.m_isStarted);

		GameObject extra = Scenes.Make("Extra");
		Scenes.Box(Scenes.Make("Step", extra.transform), Vector3.one, true);
		// After AddNewColliders and Reset, Step is no longer a trigger while the level's
		// LeavingTrigger still is.
		manager.AddNewColliders(extra);
		manager.Reset();
		Assert.False(World.Object("Step").GetComponent<Collider>().isTrigger);
		Assert.True(World.Object("LeavingTrigger").GetComponent<Collider>().isTrigger);

		// A fade with no duration ends a fade under way, and a fade between colours of one alpha ends.
		CameraFade fade = World.Get<CameraFade>("UICamera");
		fade.StartFade(Color.white, 1f);
		World.Seconds(0.5f);
		fade.StartFade(Color.red, 0f);
		World.Seconds(0.5f);
		Assert.Equal(Color.red, fade.CurrentColor);
		Assert.False(fade.IsFading());
		fade.StartFade(Color.white, 0.55f);
		World.Seconds(1f);
		Assert.Equal(Color.white, fade.CurrentColor);
		Assert.False(fade.IsFading());

		manager.QuitGame();
		World.Seconds(2f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		// UnityEngine.Object converts to false once destroyed, so these show that QuitGame removed
		// the player and the manager.
		Assert.False(player);
		Assert.False(manager);
		Assert.Equal("Level1", LevelManager.m_startSceneName);

	}
}
