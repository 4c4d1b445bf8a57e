/*
 * Plays the EndlessRun scene from a tap until the runner has turned a corner, checks the in-run
 * HUD and the generated track, then drops the runner to cause a death and checks the reset. The
 * score panel is offscreen during the run and onscreen after it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EndlessTests
{
	[Fact]
	public void TheEndlessRunBuildsTrackAndTurnsCornersUntilADeathResetsIt()
	{
		World.StartIn("EndlessRun");
		EndlessRunScorePanel score = World.Get<EndlessRunScorePanel>("ScorePanel");
		World.Tap();
		// The run continues, jumping gaps, until the runner faces mostly along x (|forward.x| >
		// 0.9), which happens only after a corner; 60 s is the limit.
		World.RunJumpingGaps(60f, () => Mathf.Abs(World.Player.transform.forward.x) > 0.9f);
		Assert.True(Mathf.Abs(World.Player.transform.forward.x) > 0.9f, "the runner turned a corner");
		World.RunJumpingGaps(2f);
		Assert.True(World.State.m_isStarted);
		Assert.Equal(score.m_offscreen, score.transform.position);
		Assert.StartsWith("0:", World.Get<SpriteText>("Soul Count").Text);
		Assert.NotEqual("0:0", World.Get<SpriteText>("Soul Count").Text);

		// Live segments are those below x 5000, not counting the landing platform; each must show
		// exactly one scenery piece.
		EndlessRunnerSegment[] segments = World.Object("Platforms").GetComponentsInChildren<EndlessRunnerSegment>()
			.Where(s => !(s is EndlessRunnerSegmentLandingPlatform) && s.transform.position.x < 5000f).ToArray();
		Assert.NotEmpty(segments);
		foreach (EndlessRunnerSegment segment in segments)
		{
			Assert.Single(segment.m_sceneryPieces, p => p.GetComponent<Renderer>().enabled);
		}

		World.Player.transform.position += new Vector3(0, -13, 0);
		World.Seconds(0.5f);
		Assert.False(World.State.m_isStarted);
		Assert.Equal(score.m_onscreen, score.transform.position);
		Assert.True(World.Shows("Last Run: 0:"));
		Assert.True(World.Shows("Best Run: 0:"));
		Assert.True(World.Shows("Tap to start"));
		Assert.Equal(World.Get<EndlessRunnerSegment>("LevelLanding").m_endConnection, EndlessLevelGenerator.CurrentPathEndConnection);
		// After the death every live segment has been moved to x 1000 or beyond.
		Assert.All(segments, s => Assert.True(s.transform.position.x >= 1000f));
		Assert.Equal(new Vector3(0, 2.2f, -2f), World.Player.transform.position);
	}
}
