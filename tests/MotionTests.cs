/*
 * Builds small hand-made scenes around a bare player object, then checks creatures, scenery,
 * triggers and spline riding frame by frame. Build resets the host and creates the player on the
 * player layer with a CharacterController and EventProxy. It then runs the test's own setup inside
 * Host.Build and steps one frame, so start-up code has run before any assertion. s_player is
 * static state that each Build replaces, which depends on the assembly-wide setting that turns off
 * parallel test runs. Clips and Path are helpers that add named animation clips and ordered spline
 * control points.
 */
using UnityEngine;
using Xunit;

public class MotionTests
{
	/// <summary>
	/// The current test's player, used to fire pause and resume events and to move the runner into
	/// triggers.
	/// </summary>
	static GameObject s_player;

	static void Build(System.Action build)
	{
		Host.Reset();
		Host.Build(() =>
		{
			// The player is made before build() runs, so a test's setup can already use s_player;
			// TriggersAnimate adds a clip to it.
			s_player = Scenes.Make("PlayerCharacter");
			s_player.layer = Scenes.PlayerLayer;
			s_player.AddComponent<CharacterController>();
			s_player.AddComponent<EventProxy>();
			build();
		});
		Host.Step();
	}

	static Animation Clips(GameObject g, params string[] clips)
	{
		Animation animation = g.AddComponent<Animation>();
		// Adds every named clip so that IsPlaying and per-clip state can be checked later.
		foreach (string clip in clips) animation.AddClip(clip, 1f);
		return animation;
	}

	static Spline Path(string name, params Vector3[] points)
	{
		Spline spline = Scenes.Add<Spline>(name);
		// Control points become children of the spline in argument order, so the order of the
		// points sets the path direction.
		foreach (Vector3 p in points) Scenes.Make("Point", spline.transform, p);
		return spline;
	}

	[Fact]
	public void CreaturesFollowTheirPathsFlyInTheirAreaAndWakeTheGiant()
	{
		GameObject raven = null, second = null, bird = null, area = null, giant = null, crow = null;
		// Setup runs inside World.Output so that exception text printed during start-up is
		// captured and checked below.
		string errors = World.Output(() => Build(() =>
		{
			// With no path, a creature flies straight ahead.
			crow = Scenes.Make("Crow", null, new Vector3(0, 20, 0));
			crow.AddComponent<Rigidbody>();
			crow.AddComponent<SphereCollider>();
			Clips(crow, "fly");
			crow.AddComponent<FollowPath>();

			GameObject path = Scenes.Make("RavenPath");
			GameObject first = Scenes.Make("Node1", path.transform, new Vector3(0, 0, 20));
			second = Scenes.Make("Node2", path.transform, new Vector3(20, 0, 20));
			foreach (GameObject node in new[] { first, second })
			{
				node.AddComponent<SphereCollider>().isTrigger = true;
				node.AddComponent<CreaturePathNode>().animName = "glide";
			}
			first.GetComponent<CreaturePathNode>().nextNode = second.transform;
			first.GetComponent<CreaturePathNode>().nextSpeed = 10f;
			raven = Scenes.Make("Raven");
			raven.AddComponent<Rigidbody>();
			raven.AddComponent<SphereCollider>();
			Clips(raven, "fly", "glide");
			FollowPath follow = raven.AddComponent<FollowPath>();
			follow.pathParent = path.transform;
			follow.startSpeed = 10f;

			area = Scenes.Make("FlyArea", null, new Vector3(0, 5, 0));
			area.AddComponent<SphereCollider>().radius = 3f;
			bird = Scenes.Make("Bird", null, new Vector3(0, 5, 0));
			Clips(bird, "fly");
			RandomFlyScript fly = bird.AddComponent<RandomFlyScript>();
			fly.m_flyArea = area;
			fly.m_speed = 4f;
			fly.m_direction = 1f;

			giant = Scenes.Make("Giant", null, new Vector3(0, 0, 50));
			Clips(giant, "fly");
			giant.AddComponent<CreatureAnimation>();
			GameObject wake = Scenes.Make("GiantTrigger", null, new Vector3(0, 0, 10));
			Scenes.Box(wake, new Vector3(4, 4, 1), true);
			wake.AddComponent<GiantTrigger>().giant = giant;
		}));
		Assert.DoesNotContain("Exception", errors);
		// With no pathParent, the crow's velocity is exactly 20 along +z.
		Assert.Equal(new Vector3(0, 0, 20), crow.rigidbody.velocity);

		// The raven switches to "glide" when it reaches its first node, because that is the node's
		// animName.
		World.Until(() => raven.GetComponent<Animation>().IsPlaying("glide"), 5f, "the raven at its first node");
		World.Seconds(1.5f);
		// Starting from the first node at speed 10, with the second node 20 units away along +x,
		// after 1.5 s the raven should be within 12 units of it and heading mostly along +x.
		Assert.True(Vector3.Distance(raven.transform.position, second.transform.position) < 12f);
		Assert.True(raven.rigidbody.velocity.normalized.x > 0.7f);
		// The pause goes through the player's proxy; while paused, the raven's position must not
		// move and its Animation component is disabled.
		s_player.GetComponent<EventProxy>().TriggerPause();
		Vector3 paused = raven.transform.position;
		World.Seconds(0.5f);
		Assert.Equal(paused, raven.transform.position);
		Assert.False(raven.GetComponent<Animation>().enabled);

		// The fly area's radius is 3, and 3.5 leaves a half-unit margin; the bird must stay inside
		// it on every one of 60 frames.
		for (int i = 0; i < 60; i++)
		{
			Host.Step();
			Assert.True(Vector3.Distance(bird.transform.position, area.transform.position) < 3.5f);
		}

		Assert.False(giant.active);
		// The wake box is centred at z 10, so moving the player 10 along z puts it inside. Two
		// steps then give the trigger time to activate the giant.
		s_player.GetComponent<CharacterController>().Move(new Vector3(0, 0, 10));
		Host.Step();
		Host.Step();
		Assert.True(giant.active);
		Assert.True(giant.GetComponent<Animation>().IsPlaying("fly"));
		// The giant wakes playing "fly" at speed 0.4, and a level reset on its own proxy
		// deactivates it again.
		Assert.Equal(0.4f, giant.GetComponent<Animation>()["fly"].speed);
		giant.GetComponent<EventProxy>().TriggerOnLevelReset();
		Assert.False(giant.active);
	}

	[Fact]
	public void APausedCreatureHoldsItsTurnAndSpeedRampUntilResumed()
	{
		GameObject raven = null;
		Build(() =>
		{
			GameObject path = Scenes.Make("RavenPath");
			Scenes.Make("Node", path.transform, new Vector3(10, 0, 20)).AddComponent<SphereCollider>().isTrigger = true;
			raven = Scenes.Make("Raven");
			raven.AddComponent<Rigidbody>();
			raven.AddComponent<SphereCollider>();
			Clips(raven, "fly");
			raven.AddComponent<FollowPath>().pathParent = path.transform;
		});

		// The 0.2 s lets the raven start moving and turning before the pause, so the frozen
		// rotation is a real test.
		World.Seconds(0.2f);
		EventProxy proxy = s_player.GetComponent<EventProxy>();
		proxy.TriggerPause();
		Vector3 position = raven.transform.position;
		Quaternion rotation = raven.transform.rotation;
		World.Seconds(0.5f);
		Assert.Equal(position, raven.transform.position);
		Assert.Equal(rotation, raven.transform.rotation);
		// Resuming must release the hold, so the position changes within 0.2 s.
		proxy.TriggerResume();
		World.Seconds(0.2f);
		Assert.NotEqual(position, raven.transform.position);
	}

	[Fact]
	public void SceneryBobsSpinsShakesAndRidesSplines()
	{
		GameObject buoy = null, fan = null, lamp = null, cart = null, stone = null;
		Spline track = null;
		Build(() =>
		{
			buoy = Scenes.Make("Buoy", null, new Vector3(0, 2, 0));
			YAnimator bob = buoy.AddComponent<YAnimator>();
			bob.yOffset = 0.5f;
			// The buoy starts at y 2, and the test expects y 2.5 after half a second, the full 0.5
			// offset above its start.
			bob.speed = (float)System.Math.PI;
			fan = Scenes.Make("Fan");
			RotateFanScript spin = fan.AddComponent<RotateFanScript>();
			spin.rotationAxis = Vector3.up;
			// At 90 degrees per second for 0.5 s the fan turns 45 degrees; the range up to 49
			// allows for frame rounding.
			spin.speed = 90f;
			lamp = Scenes.Make("Lamp", null, new Vector3(1, 1, 1));
			lamp.AddComponent<ObjectShake>();
			track = Path("Track", new Vector3(0, 0, 0), new Vector3(0, 0, 10), new Vector3(10, 0, 10));
			cart = Scenes.Make("Cart");
			SplineAnimator ride = cart.AddComponent<SplineAnimator>();
			ride.spline = track;
			// The track has three points, and with speed 0.5 the cart reaches the last one,
			// (10,0,10), within 2.5 s, facing +x along the final leg.
			ride.speed = 0.5f;
			stone = Scenes.Make("Stone", null, new Vector3(0, 4, 5));
			stone.AddComponent<Rigidbody>();
			// The stone starts at height 4 with a Rigidbody; within half a second it must have
			// dropped below that height.
			stone.AddComponent<SplineAnimatorGravity>().spline = track;
		});

		World.Seconds(0.5f);
		Assert.Equal(2.5f, buoy.transform.position.y, 1);
		Assert.InRange(fan.transform.localEulerAngles.y, 45f, 49f);
		// The cart's position must match the spline at its own passedTime exactly, with no
		// smoothing in between.
		Assert.Equal(track.GetPositionOnSpline(cart.GetComponent<SplineAnimator>().passedTime), cart.transform.position);
		Assert.True(stone.transform.position.y < 4f);
		World.Seconds(2f);
		Assert.Equal(new Vector3(10, 0, 10), cart.transform.position);
		Assert.True(cart.transform.forward.x > 0.9f);

		// Shake moves the lamp on the next frame, and within half a second it returns exactly to
		// local (1,1,1).
		lamp.GetComponent<ObjectShake>().Shake();
		Host.Step();
		Assert.NotEqual(new Vector3(1, 1, 1), lamp.transform.localPosition);
		World.Seconds(0.5f);
		Assert.Equal(new Vector3(1, 1, 1), lamp.transform.localPosition);
	}

	[Fact]
	public void TriggersAnimateBlendAndActivateWhatTheyName()
	{
		GameObject door = null, hidden = null, leaf = null;
		Build(() =>
		{
			Clips(s_player, "wave");
			door = Scenes.Make("Door");
			Clips(door, "open");
			// The trigger boxes are 4×4×1 and sit at z 3, 6 and 9, so each Move of 3 along z takes
			// the runner into the next one.
			GameObject animate = Scenes.Make("DoorTrigger", null, new Vector3(0, 0, 3));
			Scenes.Box(animate, new Vector3(4, 4, 1), true);
			AnimationTrigger trigger = animate.AddComponent<AnimationTrigger>();
			trigger.objectToTrigger = door;
			trigger.animationToTrigger = "open";
			// In parent mode the named object's children animate.
			GameObject gate = Scenes.Make("Gate");
			leaf = Scenes.Make("Leaf", gate.transform);
			Clips(leaf, "open");
			AnimationTrigger parent = Scenes.Make("GateTrigger", null, new Vector3(0, 0, 3)).AddComponent<AnimationTrigger>();
			Scenes.Box(parent.gameObject, new Vector3(4, 4, 1), true);
			parent.objectToTrigger = gate;
			parent.animationToTrigger = "open";
			parent.isParentObject = true;
			hidden = Scenes.Make("Bridge");
			hidden.active = false;
			GameObject activate = Scenes.Make("BridgeTrigger", null, new Vector3(0, 0, 6));
			Scenes.Box(activate, new Vector3(4, 4, 1), true);
			activate.AddComponent<ActivateScript>().objectToActivate = hidden;
			GameObject blend = Scenes.Make("WaveTrigger", null, new Vector3(0, 0, 9));
			Scenes.Box(blend, new Vector3(4, 4, 1), true);
			Clips(blend, "wave");
			blend.AddComponent<BlendAnimationTrigger>().animationName = "wave";
		});

		CharacterController runner = s_player.GetComponent<CharacterController>();
		runner.Move(new Vector3(0, 0, 3));
		Host.Step();
		Assert.True(door.GetComponent<Animation>().IsPlaying("open"));
		Assert.True(leaf.GetComponent<Animation>().IsPlaying("open"));
		runner.Move(new Vector3(0, 0, 3));
		Host.Step();
		Assert.True(hidden.active);
		runner.Move(new Vector3(0, 0, 3));
		Host.Step();
		Assert.True(s_player.GetComponent<Animation>().IsPlaying("wave"));
		// The blend trigger plays the player's own "wave" clip once, on animation layer 2.
		Assert.Equal(2, s_player.GetComponent<Animation>()["wave"].layer);
		Assert.Equal(WrapMode.Once, s_player.GetComponent<Animation>()["wave"].wrapMode);
	}

	[Fact]
	public void ARunnerOnASplinePlatformIsCarriedAlongItAndLetGoAtItsEnd()
	{
		Spline path = null;
		// This test builds a floor and a full player with Scenes.BuildPlayer instead of using
		// Build, because the runner needs real ground and PlayerState.
		Host.Reset();
		Host.Build(() =>
		{
			Scenes.Box(Scenes.Make("Floor", null, new Vector3(0, -0.5f, 0)), new Vector3(100, 1, 100), false, Scenes.PlatformLayer);
			Scenes.BuildPlayer("Level2", new Vector3(0, 1.1f, 0));
			path = Path("PlatformPath", new Vector3(0, 1, 3), new Vector3(0, 1, 8), new Vector3(4, 1, 12), new Vector3(10, 1, 13));
			GameObject platform = Scenes.Make("MovingPlatform");
			Scenes.Box(platform, new Vector3(2, 0.2f, 2), false, Scenes.PlatformLayer);
			SplineAnimator ride = platform.AddComponent<SplineAnimator>();
			ride.spline = path;
			ride.speed = 0.1f;
			// Boarding happens at the first path point, (0,1,3). The Alight box near the last
			// point has m_removeSpline set, so it detaches the runner there.
			Scenes.Box(Scenes.Make("Board", null, new Vector3(0, 1, 3)), new Vector3(4, 4, 1), true).gameObject.AddComponent<NewSplineTrigger>().m_newSpline = path;
			NewSplineTrigger off = Scenes.Box(Scenes.Make("Alight", null, new Vector3(9.5f, 1, 13)), new Vector3(1, 4, 4), true).gameObject.AddComponent<NewSplineTrigger>();
			off.m_newSpline = path;
			off.m_removeSpline = true;
		});
		Host.Step();
		// The run begins only after the level start event; without it the runner never reaches the
		// board trigger.
		World.Player.GetComponent<EventProxy>().TriggerOnLevelStart();
		World.Until(() => World.State.m_attachedToSpline, 3f, "boarding");
		Assert.Same(path, World.Get<PlayerSpline>("PlayerCharacter").spline);
		World.Until(() => World.Player.transform.position.x > 2f, 6f, "the turn");
		Vector3 p = World.Player.transform.position;
		// The runner's distance from the path must stay under 0.2 while it goes through the turn.
		Assert.True(path.GetShortestConnection(p, 5).magnitude < 0.2f, "the runner stays on the path");
		Assert.True(World.Player.transform.forward.x > 0.3f);
		World.Until(() => !World.State.m_attachedToSpline, 6f, "alighting");
		Assert.Null(World.Get<PlayerSpline>("PlayerCharacter").spline);
		float x = World.Player.transform.position.x;
		World.Seconds(0.5f);
		// After letting go, the runner keeps its last heading, gaining more than 0.5 in x within
		// half a second.
		Assert.True(World.Player.transform.position.x > x + 0.5f);
	}
}
