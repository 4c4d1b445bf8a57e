/*
 * Checks save data through SerialisationManager: level unlocking and progress, soul counts, best
 * times, tutorial flags, the audio setting and score submission. Play is driven by raising events
 * on the player's proxy. Save and Proxy look their objects up on every access, so they stay valid
 * after World.Start or a level load replaces the scene. Calling World.Start(World.DataPath) reuses
 * the previous save folder, which is how persistence across restarts is tested.
 */
using UnityEngine;
using Xunit;

public class SerialisationTests
{
	static SerialisationManager Save { get { return World.Get<SerialisationManager>("SerialisationManager"); } }
	static EventProxy Proxy { get { return World.Player.GetComponent<EventProxy>(); } }

	[Fact]
	public void FinishingALevelUnlocksTheNextAndTheLastWrapsProgressToTheStart()
	{
		World.StartIn("Level1");
		Assert.True(Save.IsLevelUnlocked(1));
		Assert.False(Save.IsLevelUnlocked(2));
		Proxy.TriggerOnLevelStart();
		Proxy.TriggerCollectedSoul(6);
		// Completing with one of Level1's two souls still unlocks level 2 and sets progress to 2,
		// but records no best time, so it reads -1.
		Proxy.TriggerOnLevelComplete();
		Assert.True(Save.IsLevelUnlocked(2));
		Assert.False(Save.IsLevelUnlocked(3));
		Assert.Equal(2, Save.GetCurrentLevelProgress());
		Assert.Equal(-1f, Save.GetLevelsBestTime());

		// After a restart, the next run that collects every soul keeps its time as the level's
		// current and best time.
		World.Start(World.DataPath);
		Application.LoadLevel("Level1");
		World.Seconds(0.1f);
		Proxy.TriggerOnLevelStart();
		World.Seconds(1f);
		Proxy.TriggerCollectedSoul(6);
		Proxy.TriggerCollectedSoul(30);
		Proxy.TriggerOnLevelComplete();
		Assert.True(Save.GetLevelsBestTime() > 1f);
		Assert.Equal(Save.GetLevelsBestTime(), Save.GetLevelsCurrentTime());

		// Completing Level10 wraps progress back to 1 and marks only level 10 complete.
		Application.LoadLevel("Level10");
		World.Seconds(0.1f);
		Proxy.TriggerOnLevelStart();
		Proxy.TriggerCollectedSoul(6);
		Proxy.TriggerCollectedSoul(30);
		Proxy.TriggerOnLevelComplete();
		Assert.Equal(1, Save.GetCurrentLevelProgress());
		Assert.True(Save.IsLevelComplete(10));
		Assert.False(Save.IsLevelComplete(9));
		Assert.True(Save.GetLevelsBestTime() >= 0f);
	}

	[Fact]
	public void EverySoulCompletesALevelWithABestTimeThatOnlyImproves()
	{
		World.StartIn("Level1");
		Proxy.TriggerOnLevelStart();
		// Two seconds pass between start and completion, so the best time must fall between 1.9
		// and 2.2.
		World.Seconds(2f);
		Proxy.TriggerCollectedSoul(6);
		Proxy.TriggerCollectedSoul(30);
		Assert.Equal(2, Save.GetSoulsCollectedInLevel(1));
		Assert.Equal(2, Save.GetTotalSoulsInLevel(1));
		// -1 is returned where there is no data: the total for an unplayed level 3, and the count
		// for level 11.
		Assert.Equal(-1, Save.GetTotalSoulsInLevel(3));
		Assert.Equal(-1, Save.GetSoulsCollectedInLevel(11));
		Proxy.TriggerOnLevelComplete();
		float best = Save.GetLevelsBestTime();
		Assert.InRange(best, 1.9f, 2.2f);
		Assert.True(Save.IsLevelUnlocked(2));

		Application.LoadLevel("Level1");
		World.Seconds(0.1f);
		Proxy.TriggerOnLevelStart();
		World.Seconds(3f);
		Proxy.TriggerCollectedSoul(6);
		Proxy.TriggerCollectedSoul(30);
		Proxy.TriggerOnLevelComplete();
		// A slower 3-second run with every soul leaves the earlier best time unchanged.
		Assert.Equal(best, Save.GetLevelsBestTime());
	}

	[Fact]
	public void TutorialFlagsAudioScoresAndResetsAreKept()
	{
		World.StartIn("Level1");
		Save.TutorialShown(SerialisationManager.Tutorials.JUMP);
		Save.TutorialShown(SerialisationManager.Tutorials.SLIDE);
		Save.TurnOffTutorialShown(SerialisationManager.Tutorials.JUMP);
		Assert.False(Save.IsTutorialShown(SerialisationManager.Tutorials.JUMP));
		// A combined flag reads true here because SLIDE is shown, even though PHASE never was.
		Assert.True(Save.IsTutorialShown(SerialisationManager.Tutorials.SLIDE | SerialisationManager.Tutorials.PHASE));
		Save.SetAudioEnabled(false);
		Proxy.TriggerOnLevelStart();
		Proxy.TriggerCollectedSoul(6);
		// A score is submitted only if it beats the best so far: 300 and 400 are sent, 200 is not.
		Assert.Contains("Leaderboards: submit 300", World.Output(() => Save.SubmitScore(300)));
		Assert.DoesNotContain("Leaderboards", World.Output(() => Save.SubmitScore(200)));
		Assert.Contains("Leaderboards: submit 400", World.Output(() => Save.SubmitScore(400)));

		// Restarting on the same folder keeps the tutorial flags, the audio setting and the soul
		// count. ResetGame and ResetTutorialsShown then clear them.
		World.Start(World.DataPath);
		Assert.True(Save.IsTutorialShown(SerialisationManager.Tutorials.SLIDE));
		Assert.False(Save.IsAudioEnabled());
		Assert.Equal(1, Save.GetSoulsCollectedInLevel(1));
		Save.ResetGame();
		Assert.Equal(0, Save.GetSoulsCollectedInLevel(1));
		Save.ResetTutorialsShown();
		Assert.False(Save.IsTutorialShown(SerialisationManager.Tutorials.SLIDE));
	}
}
