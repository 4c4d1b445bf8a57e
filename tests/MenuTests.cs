/*
 * Drives the menu scene through the World helpers and checks the result by stepping the simulated
 * clock, then reading panel names, visible text, transforms and printed output. Each test begins
 * from a fresh program via World.Start or World.StartAtMenu, so menu state does not carry over
 * between tests. The intro test follows the splash fade, visor drop, boot text, tap-to-start and
 * music. The other tests cover the short repeat visit, panel buttons and store links, level-select
 * swiping and resetting, and which routes out of the menu actually load a scene.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void IntroRunsFromSplashToTheMainMenuWithMusic()
	{
		World.Start();
		PackedSprite splash = World.Get<PackedSprite>("SplashScreen");
		World.Seconds(3.5f);
		// After 3.5 simulated seconds the splash only has to have started fading; an alpha below 1
		// is enough, so the exact fade curve does not matter.
		Assert.True(splash.color.a < 1f);
		// The visor must land exactly on zero, because the comparison uses ==, not a tolerance.
		World.Until(() => World.Get<Transform>("Visor").position.y == 0f, 5f, "the visor to drop");
		World.Until(() => World.Shows("Booting..."), 5f, "the logo status text");
		Assert.True(World.Get<Transform>("LoadingPanel").localScale.x > 0f);
		World.Until(() => World.Shows("System Online."), 5f, "system online");
		World.Until(() => World.Shows("Tap to start"), 5f, "tap to start");
		// No panel is current before the tap, so Panel returns null here.
		Assert.Null(World.Panel("MenuPanels"));

		// Press sends the message and steps one frame, so the panel change can be read straight
		// after.
		World.Press("Menu", "TapToStart");
		Assert.Equal("MainMenu", World.Panel("MenuPanels"));
		Assert.False(World.Shows("Tap to start"));
		AudioSource music = World.Get<Menu>("Menu").menuMusic;
		Assert.True(music.isPlaying);
		// A precision of 3 means the volume must already be 1 to three decimal places.
		Assert.Equal(1f, music.volume, 3);

		// A menu with no save manager plays its music all the same.
		World.Start();
		World.Object("SerialisationManager").SetActiveRecursively(false);
		World.Seconds(0.5f);
		Assert.True(World.Get<Menu>("Menu").menuMusic.isPlaying);
	}

	[Fact]
	public void ARepeatVisitBringsTheMenuAfterTwoSeconds()
	{
		World.StartAtMenu();
		// This is the second load of MainMenu in the same run; StartAtMenu made the first.
		Application.LoadLevel("MainMenu");
		Host.Step();
		World.Seconds(1.8f);
		// At 1.8 seconds the splash has been moved far off to the left, yet no panel is shown. At
		// 2.1 seconds the main menu is current, which brackets the two-second delay.
		Assert.True(World.Get<Transform>("SplashScreen").position.x < -1000f);
		Assert.Null(World.Panel("MenuPanels"));
		World.Seconds(0.3f);
		Assert.Equal("MainMenu", World.Panel("MenuPanels"));
	}

	[Fact]
	public void MenuPanelsAndLinksOpen()
	{
		World.StartAtMenu();
		World.Press("Menu", "BringInExtras");
		Assert.Equal("ExtrasMenu", World.Panel("MenuPanels"));
		World.Press("Menu", "BringInPastGames");
		Assert.Equal("OtherGames", World.Panel("MenuPanels"));
		World.Press("Menu", "BringInCredits");
		Assert.True(World.Shows("Game scripts: the development team"));
		World.Press("Menu", "BringInOptions");
		Assert.Equal("OptionsPanel", World.Panel("MenuPanels"));
		// The leaderboard and store buttons print console lines rather than change panels, so
		// World.Output captures what they print.
		Assert.Contains("Leaderboards: show", World.Output(() => World.Press("Menu", "BringInLeaderboard")));
		foreach (string store in new[] { "GetZombieJuice", "GetPhoton", "GetHotTail" })
		{
			// Substring(3) drops "Get", so for example "GetPhoton" must open a URL ending
			// ".Photon". The multiline anchors and optional \r let the pattern match one line
			// inside longer output.
			Assert.Matches(@"(?m)^Open URL: https://play\.google\.com/store/apps/details\?id=com\.\w+\." + store.Substring(3) + @"\r?$", World.Output(() => World.Press("Menu", store)));
		}

		string download = World.Output(() => World.Press("Menu", "YesDownloadOBB"));
		Assert.Contains("would download", download);
		Assert.Contains("would load assets", download);
	}

	[Fact]
	public void LevelSelectShowsLevelsSwipesAndResetsALevel()
	{
		World.StartAtMenu();
		World.Press("Menu", "BringInLevelSelect");
		World.Seconds(1.2f);
		Assert.Equal("First Light", World.Get<SpriteText>("LevelTitle").Text);
		// Before any play the first level reads "0/??"; after one soul it reads "1/2".
		Assert.True(World.Shows("0/??"));
		Assert.False(World.Shows("Locked"));

		// A negative x swipe moves to the next level, and a positive one moves back.
		World.Swipe(-200, 0);
		World.Seconds(0.5f);
		Assert.Equal("The Long Gap", World.Get<SpriteText>("LevelTitle").Text);
		Assert.True(World.Shows("Locked"));
		Assert.Equal(1, World.Get<SuperSprite>("LevelImage").animIndex);
		World.Swipe(200, 0);
		World.Seconds(0.5f);
		Assert.Equal("First Light", World.Get<SpriteText>("LevelTitle").Text);
		Assert.False(World.Shows("Locked"));

		// Collect a soul in Level1, then come back to the menu.
		World.Press("Menu", "StartLevel");
		World.Until(() => Application.loadedLevelName == "Level1", 5f, "Level1");
		World.Tap();
		World.Until(() => World.Get<SpriteText>("SoulCounter").Text == "1", 10f, "a soul");
		World.Press("HUDPlaceHolder", "MenuPressed");
		World.Seconds(2.5f);
		World.Press("Menu", "BringInLevelSelect");
		World.Seconds(1.2f);
		Assert.True(World.Shows("1/2"));
		// The reset button is shown and hidden through its scale (1 or 0), not through an active
		// flag.
		Assert.Equal(1f, World.Get<Transform>("ResetLevelButton").localScale.x);

		World.Press("LevelSelect", "ResetLevel");
		World.Seconds(1f);
		Assert.True(World.Shows("0/2"));
		Assert.Equal(0f, World.Get<Transform>("ResetLevelButton").localScale.x);
	}

	[Fact]
	public void LevelsStartFromTheMenuOnlyWhenUnlocked()
	{
		World.StartAtMenu();
		World.Press("Menu", "BringInLevelSelect");
		World.Seconds(1.2f);
		// On a fresh save the second level is locked, so StartLevel leaves MainMenu loaded even
		// after 3 seconds.
		World.Swipe(-200, 0);
		World.Seconds(0.5f);
		World.Press("Menu", "StartLevel");
		World.Seconds(3f);
		Assert.Equal("MainMenu", Application.loadedLevelName);

		World.Swipe(200, 0);
		World.Seconds(0.5f);
		World.Press("Menu", "StartLevel");
		// Just after StartLevel on an unlocked level, the music has begun fading but the scene has
		// not changed yet; Level1 follows within 3 seconds.
		Assert.True(World.Get<Menu>("Menu").menuMusic.volume < 1f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		World.Until(() => Application.loadedLevelName == "Level1", 3f, "Level1");

		World.Press("HUDPlaceHolder", "MenuPressed");
		World.Seconds(2.5f);
		World.Press("Menu", "MenuContinuePressed");
		World.Until(() => Application.loadedLevelName == "Level1", 3f, "Continue into Level1");

		World.Press("HUDPlaceHolder", "MenuPressed");
		World.Seconds(2.5f);
		Host.PressKey(KeyCode.Space);
		// The key has to be read in a stepped frame before the load can begin.
		Host.Step();
		World.Until(() => Application.loadedLevelName == "Level1", 3f, "Space into Level1");

		World.Press("HUDPlaceHolder", "MenuPressed");
		World.Seconds(2.5f);
		World.Press("Menu", "StartEndlessRun");
		World.Until(() => Application.loadedLevelName == "EndlessRun", 3f, "the endless run");
	}
}
