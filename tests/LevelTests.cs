/*
 * Plays Level1 through the World helpers and checks game rules: starting on a tap, jumping,
 * sliding and swapping phase, soul collection and checkpoints, falling and gliding back, the jump
 * tutorial, the pause menu, the end screen and unlocking, saved progress across a restart, and
 * audio toggling. Sounds are checked through captured log text that begins with "Sound:". A second
 * class places tutorial zones in the runner's path to check which ones pause the run and what
 * resumes it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
	/// <summary>
	/// Taps to start and waits up to 3 s for the first landing, so a test begins with the runner on
	/// the ground.
	/// </summary>
	static void StartLevel1()
	{
		World.StartIn("Level1");
		World.Tap();
		World.Until(() => World.State.m_isLanded, 3f, "landing");
	}

	/// <summary>
	/// Moves the runner to x 0 at the given z, with y 1 unless another height is given.
	/// </summary>
	static void Teleport(float z, float y = 1f)
	{
		World.Player.transform.position = new Vector3(0, y, z);
	}

	[Fact]
	public void ARunStartsOnATapThenJumpsSlidesAndSwapsPhase()
	{
		World.StartIn("Level1");
		Assert.False(World.State.m_isStarted);
		// Before the tap, a second of time leaves the runner at z 0.
		World.Seconds(1f);
		Assert.Equal(0f, World.Player.transform.position.z);

		// Output from the tap and from the next second is joined, so the land sound is found in
		// either.
		string landing = World.Output(() => World.Tap());
		Assert.True(World.State.m_isStarted);
		landing += World.Output(() => World.Seconds(1f));
		Assert.Contains("Sound: land on PlayerCharacter", landing);
		Assert.True(World.Shows("First Light"));
		Assert.Equal(1f, World.Get<Transform>("PauseButton").localScale.y);
		Assert.True(World.Get<Timer>("SerialisationManager").GetTime() > 0.5f);
		// Speed is sampled 0.5 s apart to show that the runner speeds up.
		float speed = World.Get<PlayerPhysics>("PlayerCharacter").m_currentSpeed;
		World.Seconds(0.5f);
		Assert.True(World.Get<PlayerPhysics>("PlayerCharacter").m_currentSpeed > speed);
		Assert.True(World.Player.GetComponent<Animation>().IsPlaying("run"));

		// An upward swipe of 200 jumps; within 0.2 s the runner is above y 1.3.
		string jump = World.Output(() => World.Swipe(0, 200));
		Assert.True(World.State.m_isInAir);
		Assert.Contains("Sound: jump on PlayerCharacter", jump);
		Assert.True(World.Player.GetComponent<Animation>().IsPlaying("jump"));
		World.Seconds(0.2f);
		Assert.True(World.Player.transform.position.y > 1.3f);
		World.Until(() => World.State.m_isLanded, 2f, "landing after the jump");

		// A downward swipe slides, and the slide is over by 1.1 s.
		string slide = World.Output(() => World.Swipe(0, -200));
		Assert.True(World.State.m_isSliding);
		Assert.Contains("Sound: slide on PlayerCharacter", slide);
		Assert.True(World.Player.GetComponent<Animation>().IsPlaying("slide"));
		World.Seconds(1.1f);
		Assert.False(World.State.m_isSliding);

		// A tap on the ground swaps phase: the positive platform's collider flips, its laser is
		// active exactly when that collider is enabled, and the negative platform's collider is
		// the opposite.
		bool phase = World.State.m_onPositivePhase;
		Collider positive = World.Get<Collider>("PhasePlatformPositive");
		bool solid = positive.enabled;
		string swap = World.Output(() => World.Tap());
		Assert.NotEqual(phase, World.State.m_onPositivePhase);
		Assert.NotEqual(solid, positive.enabled);
		Assert.Equal(positive.enabled, World.Object("PhasePlatformPositiveLaser").active);
		Assert.Equal(!positive.enabled, World.Get<Collider>("PhasePlatformNegative").enabled);
		Assert.Contains("Sound: phase", swap);
	}

	[Fact]
	public void ASoulIsCollectedOnceAndACheckpointRecordsTheRunner()
	{
		StartLevel1();
		World.Until(() => World.Get<SpriteText>("SoulCounter").Text == "1", 5f, "the soul");
		SerialisationManager save = World.Get<SerialisationManager>("SerialisationManager");
		Assert.Equal(1, save.GetSoulsCollectedInLevel(1));
		// The soul with m_iD 6 is the one on the path; once collected, its collider is off and the
		// save counts 1 for level 1.
		Collectable soul = World.Object("Collectables").GetComponentsInChildren<Collectable>().First(c => c.m_iD == 6);
		Assert.True(soul.IsCollected);
		Assert.False(soul.GetComponent<Collider>().enabled);

		// The checkpoint stores the current speed, a position with z between 8.5 and 10, and the
		// phase at the moment it was hit.
		World.Until(() => World.State.m_lastCheckpointHit, 5f, "the checkpoint");
		Checkpoint checkpoint = World.State.m_lastCheckpointHit;
		Assert.Equal(World.Get<PlayerPhysics>("PlayerCharacter").m_currentSpeed, checkpoint.m_speed, 1);
		Assert.InRange(checkpoint.m_playerPosition.z, 8.5f, 10f);
		Assert.Equal(World.State.m_onPositivePhase, checkpoint.m_isPositivePhaseOn);

		// Back through the soul: it is not counted again.
		Teleport(5f);
		World.Seconds(0.5f);
		Assert.Equal("1", World.Get<SpriteText>("SoulCounter").Text);
		Assert.Equal(1, save.GetSoulsCollectedInLevel(1));
	}

	[Fact]
	public void AFallBringsTheRunnerBackGlidingAtTheCheckpointOrTheStart()
	{
		StartLevel1();
		// A fall before any checkpoint puts the runner back at the start (0, 2.2, -2), gliding and
		// waiting for a tap.
		Teleport(2f, -14f);
		World.Seconds(0.2f);
		Assert.False(World.State.m_isStarted);
		Assert.True(World.State.m_isGliding);
		Assert.Equal(new Vector3(0, 2.2f, -2f), World.Player.transform.position);

		World.Tap();
		World.Until(() => World.State.m_lastCheckpointHit, 8f, "the checkpoint");
		Checkpoint checkpoint = World.State.m_lastCheckpointHit;
		// After the checkpoint, a teleport to z 19.8 leads to a fall; the respawn is 1 above and 2
		// behind the checkpoint position, with the glide animation.
		Teleport(19.8f);
		World.Until(() => !World.State.m_isStarted, 3f, "the fall");
		Assert.Equal(checkpoint.m_playerPosition + new Vector3(0, 1, -2), World.Player.transform.position);
		Assert.True(World.Player.GetComponent<Animation>().IsPlaying("glide"));

		World.Tap();
		World.Until(() => World.State.m_isLanded, 3f, "landing after the glide");
		// After the next tap the runner lands between 0.2 behind and 1 ahead of the checkpoint.
		Assert.InRange(World.Player.transform.position.z, checkpoint.m_playerPosition.z - 0.2f, checkpoint.m_playerPosition.z + 1f);
	}

	[Fact]
	public void AJumpTutorialPausesTheRunUntilTheRunnerJumps()
	{
		StartLevel1();
		World.Until(() => World.State.m_isJumpTutorial, 10f, "the jump tutorial");
		World.Seconds(0.5f);
		// Half a second after the tutorial starts, z no longer changes and the prompt is shown.
		float z = World.Player.transform.position.z;
		World.Seconds(0.5f);
		Assert.Equal(z, World.Player.transform.position.z);
		Assert.True(World.Shows("Swipe up to jump"));

		// The prompt loops while it waits; the swipe and the jump each resume the run once, and a
		// later jump does not.
		World.Seconds(4f);
		int resumes = 0;
		// The handler is attached after the prompt has looped for 4 s, so only resumes from the
		// swipe onward are counted.
		World.Player.GetComponent<EventProxy>().OnResume += () => resumes++;
		World.Swipe(0, 200);
		Assert.False(World.State.m_isJumpTutorial);
		Assert.True(World.State.m_isInAir);
		World.Seconds(0.5f);
		Assert.False(World.Shows("Swipe up to jump"));
		Assert.True(World.Get<JumpTutorial>("JumpPrompt").alreadyPlayed);
		World.Until(() => World.State.m_isLanded, 2f, "landing over the gap");
		// Landing past z 21 means the jump cleared the gap.
		Assert.True(World.Player.transform.position.z > 21f);
		Assert.Equal(2, resumes);
		World.Swipe(0, 200);
		World.Seconds(0.2f);
		Assert.Equal(2, resumes);
	}

	[Fact]
	public void ThePauseMenuPausesResumesRestartsAndLeaves()
	{
		StartLevel1();
		World.Until(() => World.Get<SpriteText>("SoulCounter").Text == "1", 5f, "the soul");
		World.Press("HUDPlaceHolder", "PausePressed");
		Assert.Equal("PausedPanel", World.Panel("HUDPlaceHolder"));
		// While paused, the runner's z stays the same for 0.5 s.
		float z = World.Player.transform.position.z;
		World.Seconds(0.5f);
		Assert.Equal(z, World.Player.transform.position.z);

		World.Press("HUDPlaceHolder", "OptionsPressed");
		Assert.Equal("OptionsPanel", World.Panel("HUDPlaceHolder"));
		World.Press("HUDPlaceHolder", "BackToPauseMenu");
		Assert.Equal("PausedPanel", World.Panel("HUDPlaceHolder"));
		// Resetting the level from the pause menu brings the level's collected souls back to 0.
		World.Press("HUDPlaceHolder", "ResetLevelPressed");
		Assert.Equal(0, World.Get<SerialisationManager>("SerialisationManager").GetSoulsCollectedInLevel(1));

		World.Press("HUDPlaceHolder", "ResumePressed");
		Assert.Equal("HUDPanel", World.Panel("HUDPlaceHolder"));
		World.Seconds(0.5f);
		Assert.True(World.Player.transform.position.z > z);

		GameObject before = World.Player;
		// Restart reloads Level1 with a new player at z 0; the old player object is destroyed.
		World.Press("HUDPlaceHolder", "RestartPressed");
		World.Seconds(1f);
		Assert.False(before);
		Assert.Equal("Level1", Application.loadedLevelName);
		Assert.Equal(0f, World.Player.transform.position.z);

		World.Press("HUDPlaceHolder", "MenuPressed");
		World.Seconds(0.1f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void ReachingTheGoalShowsTheEndScreenAndUnlocksTheNextLevel()
	{
		StartLevel1();
		World.Until(() => World.Get<SpriteText>("SoulCounter").Text == "1", 5f, "the soul");
		// The teleport to z 68.5 after one soul reaches the goal: 500 points, 2 stars, a
		// leaderboard submission of 500, and level 2 unlocked as the current progress.
		Teleport(68.5f);
		string output = World.Output(() => World.Seconds(1f));
		Assert.Equal("EndscreenPanel", World.Panel("HUDPlaceHolder"));
		Assert.True(World.Shows("You scored 500 points. That's a 2 star performance"));
		Assert.Contains("Leaderboards: submit 500", output);
		Assert.True(World.Get<SerialisationManager>("SerialisationManager").IsLevelUnlocked(2));
		Assert.Equal(2, World.Get<SerialisationManager>("SerialisationManager").GetCurrentLevelProgress());

		World.Press("HUDPlaceHolder", "ContinuePressed");
		World.Until(() => Application.loadedLevelName == "Level2", 3f, "Level2");
	}

	[Fact]
	public void SavedProgressSurvivesARestart()
	{
		StartLevel1();
		// Both souls are collected, z 22 first and then z 5, so level select later shows 2/2.
		Teleport(22f);
		World.Until(() => World.Get<SpriteText>("SoulCounter").Text == "1", 5f, "the second soul");
		Teleport(5f);
		World.Until(() => World.Get<SpriteText>("SoulCounter").Text == "2", 5f, "the first soul");
		Teleport(68.5f);
		World.Seconds(1f);
		// Audio is switched off before leaving, and an endless run is ended by a 13-unit drop so
		// that a new best run is recorded.
		World.Press("HUDPlaceHolder", "ToggleAudioPressed");
		Application.LoadLevel("EndlessRun");
		Host.Step();
		World.Tap();
		World.Seconds(2f);
		World.Player.transform.position += new Vector3(0, -13, 0);
		World.Seconds(0.5f);
		Assert.True(World.Shows("New best run!"));
		string bestRun = World.Get<SpriteText>("BestRun").Text;

		// StartAtMenu with the same DataPath restarts from the saved data, so the unlock, the
		// completion, the progress, the audio setting and the best run must all be read back.
		World.StartAtMenu(World.DataPath);
		SerialisationManager save = World.Get<SerialisationManager>("SerialisationManager");
		Assert.True(save.IsLevelUnlocked(2));
		Assert.True(save.IsLevelComplete(1));
		Assert.Equal(2, save.GetCurrentLevelProgress());
		Assert.False(save.IsAudioEnabled());
		World.Press("Menu", "BringInLevelSelect");
		World.Seconds(1.2f);
		Assert.True(World.Shows("2/2"));
		World.Swipe(-200, 0);
		World.Seconds(0.5f);
		Assert.False(World.Shows("Locked"));
		Application.LoadLevel("EndlessRun");
		Host.Step();
		Host.Step();
		// After two steps in EndlessRun, the best run text matches the one shown before the
		// restart.
		Assert.Equal(bestRun, World.Get<SpriteText>("BestRun").Text);
	}

	[Fact]
	public void AudioTurnsOffAndOnFromTheMenuAndTheHud()
	{
		World.StartAtMenu();
		World.Press("Menu", "ToggleAudioPressed");
		Assert.False(World.Get<SerialisationManager>("SerialisationManager").IsAudioEnabled());
		// With audio turned off from the menu, loading Level1 and playing for a second logs no
		// Sound: lines.
		Assert.DoesNotContain("Sound:", World.Output(() =>
		{
			Application.LoadLevel("Level1");
			World.Seconds(0.2f);
			World.Tap();
			World.Seconds(1f);
		}));

		World.Press("HUDPlaceHolder", "ToggleAudioPressed");
		Assert.True(World.Get<SerialisationManager>("SerialisationManager").IsAudioEnabled());
		// The HUD toggle turns audio back on, so the next tap logs a phase sound; a second toggle
		// silences it again, and the off state lasts through a restart at the menu.
		Assert.Contains("Sound: phase", World.Output(World.Tap));
		World.Press("HUDPlaceHolder", "ToggleAudioPressed");
		Assert.DoesNotContain("Sound:", World.Output(World.Tap));
		Assert.DoesNotContain("Sound:", World.Output(() => World.StartAtMenu(World.DataPath)));
	}
}

public class TutorialZoneTests
{
	/// <summary>
	/// Builds a thin 4x4x0.5 trigger box across the track at the given z with the given pause and
	/// phase settings, and returns the zone object.
	/// </summary>
	static GameObject Zone(string name, float z, bool pauses, bool phase)
	{
		return Host.Build(() =>
		{
			GameObject zone = Scenes.Make(name, null, new Vector3(0, 1, z));
			Scenes.Box(zone, new Vector3(4, 4, 0.5f), true);
			TutorialPausabilityOnOff settings = zone.AddComponent<TutorialPausabilityOnOff>();
			settings.m_doesPause = pauses;
			settings.m_phase = phase;
			return zone;
		});
	}

	[Fact]
	public void SlideAndPhaseZonesPauseOnlyWhenTheySayAndResumeOnTheirAction()
	{
		World.StartIn("Level1");
		World.Tap();
		// Zones are laid out by z around the current phase: at 2 a pausing zone for the other
		// phase, at 3 a slide zone that does not pause, at 6 a pausing slide zone, and at 9 a
		// pausing zone for the current phase.
		bool phase = World.State.m_onPositivePhase;
		Zone("PhaseTutorialOther", 2f, true, !phase);
		Zone("SlideTutorialQuiet", 3f, false, true);
		Zone("SlideTutorial", 6f, true, true);
		Zone("PhaseTutorial", 9f, true, phase);

		// At the quiet slide zone the slide tutorial is on, the zone at 2 has set no phase
		// tutorial, and the runner keeps moving.
		World.Until(() => World.State.m_isSlideTutorial, 5f, "the quiet slide zone");
		Assert.False(World.State.m_isPhaseTutorial);
		float z = World.Player.transform.position.z;
		World.Seconds(0.3f);
		Assert.True(World.Player.transform.position.z > z);
		// Past the slide zone at 6 the runner halts until a downward swipe, which starts a slide
		// and clears the tutorial.
		World.Until(() => World.Player.transform.position.z > 5.1f, 3f, "the slide zone");
		World.Seconds(0.5f);
		z = World.Player.transform.position.z;
		World.Seconds(0.3f);
		Assert.Equal(z, World.Player.transform.position.z);
		World.Swipe(0, -200);
		Assert.True(World.State.m_isSliding);
		Assert.False(World.State.m_isSlideTutorial);

		// The phase zone at 9 halts the runner until a tap, which swaps phase, clears the tutorial
		// and lets the run go on.
		World.Until(() => World.State.m_isPhaseTutorial, 3f, "the phase zone");
		z = World.Player.transform.position.z;
		World.Seconds(0.3f);
		Assert.Equal(z, World.Player.transform.position.z);
		World.Tap();
		Assert.False(World.State.m_isPhaseTutorial);
		Assert.NotEqual(phase, World.State.m_onPositivePhase);
		World.Seconds(0.3f);
		Assert.True(World.Player.transform.position.z > z);
	}
}
