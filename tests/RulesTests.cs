/*
 * Combines one end-to-end run of the program as a child process with in-process checks of bit
 * helpers, event ordering, movement along a path, touch buttons and the endless level generator.
 * The first test writes a command script to the child's standard input, reads all of its standard
 * output, and gives it a new temp folder so the save starts empty. The remaining tests drive Host
 * and World directly. Between them they assert exact bit values, event order, clamping at a path's
 * end, tap movement limits, corner spacing and how segments are turned.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class RulesTests
{
	[Fact]
	public void TheStartTracksTheInstallAndActionsThroughTheNativeTracker()
	{
		// The script's waits add up to 34 seconds, which gives the run time to reach Level1, die
		// and respawn before "show" prints the state.
		string script = "wait 10\npress Menu TapToStart\npress Menu BringInLevelSelect\nwait 2\npress Menu StartLevel\nwait 2\ntap 700 320\nwait 8\nswipe up\nwait 12\nshow\n";
		// The assembly path and the new data path are each quoted, so paths containing spaces stay
		// single arguments.
		ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + typeof(Program).Assembly.Location + "\" \"" + Path.Combine(Path.GetTempPath(), "runner-start-" + System.Guid.NewGuid().ToString("N")) + "\"")
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			UseShellExecute = false
		};
		using (Process process = Process.Start(start))
		{
			process.StandardInput.Write(script);
			// Closing stdin ends the script. Reading all output before WaitForExit keeps the child
			// from blocking on a full output pipe.
			process.StandardInput.Close();
			string output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			Assert.Contains("Tracker: init for advertiser", output);
			Assert.Contains("Tracker: would send install", output);
			Assert.Contains("Tracker: would send action OnRespawnWithCheckpoint", output);
			Assert.Contains("scene: Level1", output);
		}
	}

	[Fact]
	public void BitStringsSetClearAndReadEachBit()
	{
		char c = (char)0;
		BitStringUtility.SetBitChar(ref c, 2, true);
		BitStringUtility.SetBitChar(ref c, 0, true);
		// Bits 2 and 0 set give 4 + 1 = 5.
		Assert.Equal(5, (int)c);
		BitStringUtility.SetBitChar(ref c, 2, false);
		Assert.False(BitStringUtility.GetBitChar(c, 2));
		Assert.True(BitStringUtility.GetBitChar(c, 0));

		short s = 0;
		// Bit 15 is the sign bit of a short. Clearing it again leaves only bit 3, which is 8.
		BitStringUtility.SetBitShort(ref s, 15, true);
		BitStringUtility.SetBitShort(ref s, 3, true);
		Assert.True(BitStringUtility.GetBitShort(s, 15));
		Assert.True(BitStringUtility.GetBitShort(s, 3));
		BitStringUtility.SetBitShort(ref s, 15, false);
		Assert.Equal(8, s);

		int i = 7;
		BitStringUtility.SetBitInt(ref i, 1, false);
		// 7 has bits 0–2 set; clearing bit 1 gives 5.
		Assert.Equal(5, i);
		BitStringUtility.SetBitInt(ref i, 30, true);
		Assert.True(BitStringUtility.GetBitInt(ref i, 30));
		Assert.False(BitStringUtility.GetBitInt(ref i, 1));
	}

	[Fact]
	public void EventsRaisedInsideAHandlerRunAfterItInTheOrderRaised()
	{
		Host.Reset();
		EventProxy proxy = Host.Build(() => Scenes.Add<EventProxy>("Proxy"));
		List<string> order = new List<string>();
		// Events raised inside a handler run after that handler returns, so "start ends" comes
		// before "jump" and "slide".
		proxy.OnLevelStart += () =>
		{
			order.Add("start begins");
			proxy.TriggerJump();
			proxy.TriggerSlide();
			order.Add("start ends");
		};
		proxy.OnJump += () => order.Add("jump");
		proxy.OnSlide += () => order.Add("slide");
		proxy.OnCollectedSoul += id => order.Add("soul " + id);
		proxy.TriggerOnLevelStart();
		proxy.TriggerCollectedSoul(4);
		Assert.Equal(new[] { "start begins", "start ends", "jump", "slide", "soul 4" }, order);
		Assert.Same(proxy, EventProxy.Find(proxy.gameObject));

		// A handler that throws does not stop later events on the proxy.
		proxy.OnPause += () => { throw new System.InvalidOperationException("handler failed"); };
		// The exception reaches the caller of TriggerPause, yet the next trigger still runs its
		// handlers.
		Assert.ThrowsAny<System.Exception>(() => proxy.TriggerPause());
		proxy.TriggerJump();
		Assert.Equal("jump", order.Last());
	}

	[Fact]
	public void MovingOnAPathAdvancesAtMostTheGivenDistance()
	{
		Host.Reset();
		Spline line = Host.Build(() =>
		{
			Spline spline = Scenes.Add<Spline>("Line");
			Scenes.Make("A", spline.transform, new Vector3(0, 0, 0));
			Scenes.Make("B", spline.transform, new Vector3(0, 0, 10));
			return spline;
		});
		float t = 0f;
		// Starting at t 0 on a 10-unit line and moving 1 unit, the result is 1 unit from the
		// origin and t moves forward.
		Vector3 p = line.MoveOnPath(Vector3.zero, ref t, 1f, 100);
		Assert.Equal(1f, p.magnitude, 2);
		Assert.True(t > 0f && line.GetPositionOnSpline(t).z >= p.z);
		t = 2f;
		// t starts past the end and only 0.5 units remain, so a 3-unit move stops at the end: t is
		// 1 and the point is (0,0,10).
		p = line.MoveOnPath(new Vector3(0, 0, 9.5f), ref t, 3f, 100);
		Assert.Equal(1f, t);
		Assert.Equal(new Vector3(0, 0, 10), p);
	}

	static void Touch(float x, float y, TouchPhase phase)
	{
		// Each call replaces all current touches with this single touch.
		Host.SetTouches(new Touch(new Vector2(x, y), phase));
	}

	[Fact]
	public void TouchButtonsSplitTheScreenAndATapMustStayPut()
	{
		Host.Reset();
		// The test expects a touch at x 100 to report both buttons down, and one at x 700 to
		// report only button 2.
		Touch(100, 300, TouchPhase.Began);
		Assert.True(InputWrapper.GetButton1Down());
		Assert.True(InputWrapper.GetButton1());
		Assert.True(InputWrapper.GetButton2Down());
		Touch(700, 300, TouchPhase.Began);
		Assert.False(InputWrapper.GetButton1Down());
		Assert.True(InputWrapper.GetButton2Down());
		// A release 15 and 10 pixels from where the touch began still counts as a tap and releases
		// button 2. A release 60 pixels away, further down, does not.
		Touch(715, 310, TouchPhase.Ended);
		Assert.True(InputWrapper.GetButton2Up());
		Assert.False(InputWrapper.GetButton1Up());
		// These calls are not asserted; they read the down state before the next touch is set.
		InputWrapper.GetButton2Down();
		Touch(700, 300, TouchPhase.Began);
		InputWrapper.GetButton2Down();
		Touch(760, 300, TouchPhase.Ended);
		Assert.False(InputWrapper.GetButton2Up());
		Touch(300, 300, TouchPhase.Stationary);
		Assert.True(InputWrapper.GetButton2());
		Assert.True(InputWrapper.GetButton1());
		// A stationary touch holds both buttons, but a moving one drops button 2.
		Touch(300, 300, TouchPhase.Moved);
		Assert.False(InputWrapper.GetButton2());
	}

	[Fact]
	public void TheGeneratorKeepsCornersApartAndTurnsThePathAtThem()
	{
		// The segment list may end with a newline and hold a blank line.
		World.Start();
		Application.LoadLevel("EndlessRun");
		Host.Step();
		EndlessLevelGenerator generator = World.Get<EndlessLevelGenerator>("EndlessLevelGenerator");
		// The list is replaced after the first step, and the next step reads the edited text.
		generator.m_segmentTypes = new TextAsset(generator.m_segmentTypes.text + "\n\n");
		Host.Step();
		Assert.Same(World.Get<EndlessRunnerSegment>("LevelLanding").m_endConnection, EndlessLevelGenerator.CurrentPathEndConnection);
		EventProxy proxy = World.Player.GetComponent<EventProxy>();
		// A very large minimum time between corners forces straight segments: 12 left-segment
		// events add 12 segments rated 2 or 3, and the orientation stays forward.
		generator.m_minTimeBetweenCorners = 1000f;
		for (int i = 0; i < 12; i++) proxy.TriggerLeftSegment();
		Host.Step();
		EndlessRunnerSegment[] straight = World.Object("Platforms").GetComponentsInChildren<EndlessRunnerSegment>().Where(s => s.GetRating() > 0).ToArray();
		Assert.Equal(12, straight.Length);
		Assert.All(straight, s => Assert.InRange(s.GetRating(), 2, 3));
		Assert.Equal(EndlessLevelGenerator.Orientation.FORWARD, EndlessLevelGenerator.CurrentOrientation);

		generator.m_minTimeBetweenCorners = 0f;
		EndlessRunnerSegment corner = null;
		// With the minimum at 0, up to 40 events are sent until a segment rated 1 (a corner)
		// appears.
		for (int i = 0; i < 40 && corner == null; i++)
		{
			proxy.TriggerLeftSegment();
			corner = World.Object("Platforms").GetComponentsInChildren<EndlessRunnerSegment>().FirstOrDefault(s => s.GetRating() == 1);
		}
		Assert.NotNull(corner);
		Assert.Equal(corner is EndlessRunnerSegmentLeftCorner ? EndlessLevelGenerator.Orientation.LEFT : EndlessLevelGenerator.Orientation.RIGHT, EndlessLevelGenerator.CurrentOrientation);
		Assert.Equal(0f, corner.transform.localEulerAngles.y, 1);
		generator.m_minTimeBetweenCorners = 1000f;
		proxy.TriggerLeftSegment();
		// The segment placed after the corner must be turned 270 degrees after a left corner or 90
		// after a right one, and must start where the corner ends, to two decimals in x and z.
		World.Seconds(10f);
		EndlessRunnerSegment after = World.Object("Platforms").GetComponentsInChildren<EndlessRunnerSegment>().Last();
		Assert.Equal(corner is EndlessRunnerSegmentLeftCorner ? 270f : 90f, after.transform.localEulerAngles.y, 1);
		Assert.Equal(corner.m_endConnection.position.x, after.m_startConnection.position.x, 2);
		Assert.Equal(corner.m_endConnection.position.z, after.m_startConnection.position.z, 2);

		// Scenery travels to its target in its turned segment's own space.
		EndlessScenerySegment piece = Host.Build(() =>
		{
			GameObject turned = Scenes.Make("TurnedSegment");
			turned.transform.localEulerAngles = new Vector3(0, 90, 0);
			EndlessScenerySegment p = Scenes.Add<EndlessScenerySegment>("Scenery", turned.transform);
			p.m_baseTargetPosition = new Vector3(6, 0, 10);
			// With no vertical variance, the local position can be compared exactly.
			p.m_randomVerticalVarianceInTargetPosition = 0f;
			return p;
		});
		Host.Step();
		piece.SpawnSegment(false);
		World.Seconds(1f);
		Assert.Equal(new Vector3(6, 0, 10), piece.transform.localPosition);
	}
}
