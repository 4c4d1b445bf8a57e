/*
 * Serves as an event hub on a GameObject: other components subscribe to its events and raise them
 * through the matching Trigger methods. Every Trigger call queues a closure on this proxy and runs
 * it at once only if no handler of this proxy is running. An event raised from inside a handler is
 * therefore delivered after that handler returns, in FIFO order, instead of nesting. Proxies join
 * a static map keyed by GameObject instance ID in Awake and leave it in OnDestroy, which lets Find
 * locate the proxy of another object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Dispatching proxy for in-game events.
/// </summary>
public class EventProxy : MonoBehaviour
{
	#region Delegates
	public delegate void EventHandler();
	public delegate void CheckpointTriggered(Checkpoint script);
	public delegate void CollectedSoulEventHandler(int ID);
	public delegate void TargetableObjectEventHandler(GameObject target);
	#endregion

	#region Events
	public event EventHandler
		OnHitPlatform,
		OnLand,
		OnHitPhasePlatform,
		OnLevelReset,
		OnLevelStart,
		OnLevelComplete,
		OnPause,
		OnResume,
		OnPlayerDeath,
		OnPlayerEndlessRunDeath,
		OnRespawn,
		OnSwipeUp,
		OnSwipeDown,
		OnTap,
		OnJump,
		OnSlide,
		OnFinishSlide,
		OnFall,
		OnFallDeath,
		OnChangePhase,
		OnHitWall,
		OnHitDeathWall,
		OnGlide;

	public event CollectedSoulEventHandler
		OnCollectedSoul;

	public event CheckpointTriggered
		OnCheckpointHit;

	public event EventHandler
		OnPlayJumpTutorial,
		OnPlayPhaseTutorial,
		OnPlaySlideTutorial;

	public event EventHandler
		OnTapToStart,
		OnVisorInPlace,
		OnVisorUp,
		OnLogoFinished,
		OnLogoDismissed,
		OnSystemOnline,
		OnTargetMovedToLeftSide,
		OnTargetMovedToRightSide,
		OnExitScreen,
		OnEnterScreen; // Hud View Events

	public event TargetableObjectEventHandler
		OnEnterHUDView,
		OnExitHUDView;

	/// <summary>
	/// Reuses the int delegate of the soul event; TriggerLevelButtonPressed passes a button index
	/// through it.
	/// </summary>
	public event CollectedSoulEventHandler
		LevelButtonPressed;

	public event EventHandler
		OnSplashScreenGone;

	public event EventHandler
		OnAudioOn,
		OnAudioOff;

	public event EventHandler
		OnLeftSegment;
	#endregion

	#region Public Controls
	/// <summary>
	/// Each Trigger method passes the event's delegate as it stands at call time, so handlers added
	/// or removed before a queued dispatch runs do not change who receives it.
	/// </summary>
	public void TriggerOnHitPlatform()
	{
		Trigger(this.OnHitPlatform);
	}
	public void TriggerOnLand()
	{
		Trigger(this.OnLand);
	}
	public void TriggerOnHitPhasePlatform()
	{
		Trigger(this.OnHitPhasePlatform);
	}
	public void TriggerOnLevelReset()
	{
		Trigger(this.OnLevelReset);
	}
	public void TriggerOnLevelStart()
	{
		Trigger(this.OnLevelStart);
	}
	public void TriggerOnLevelComplete()
	{
		Trigger(this.OnLevelComplete);
	}
	public void TriggerPause()
	{
		Trigger(this.OnPause);
	}
	public void TriggerResume()
	{
		Trigger(this.OnResume);
	}
	public void TriggerOnPlayerDeath()
	{
		Trigger(this.OnPlayerDeath);
	}
	public void TriggerOnEndlessRunDeath()
	{
		Trigger(this.OnPlayerEndlessRunDeath);
	}
	public void TriggerOnRespawn()
	{ 
		Trigger(this.OnRespawn);
	}
	public void TriggerOnSwipeUp()
	{
		Trigger(this.OnSwipeUp);
	}
	public void TriggerOnSwipeDown()
	{
		Trigger(this.OnSwipeDown);
	}
	public void TriggerOnTap()
	{
		Trigger(this.OnTap);
	}
	public void TriggerJump()
	{
		Trigger(this.OnJump);
	}
	public void TriggerSlide()
	{
		Trigger(this.OnSlide);
	}
	public void TriggerFinishSlide()
	{
		Trigger(this.OnFinishSlide);
	}
	public void TriggerFall()
	{
		Trigger(this.OnFall);
	}
	public void TriggerFallDeath()
	{
		Trigger(this.OnFallDeath);
	}
	public void TriggerPhaseChange()
	{
		Trigger(this.OnChangePhase);
	}
	public void TriggerHitWall()
	{
		Trigger(this.OnHitWall);
    }
	public void TriggerHitDeathWall()
	{
		Trigger(this.OnHitDeathWall);
	}
	public void TriggerGlide()
	{
		Trigger(this.OnGlide);
	}
	public void TriggerCollectedSoul(int id)
	{
		Trigger(this.OnCollectedSoul, id);
	}
	public void TriggerCheckpointHit(Checkpoint script)
	{
		Trigger(this.OnCheckpointHit, script);
	}
	public void TriggerPlayJumpTutorial()
	{
		Trigger(this.OnPlayJumpTutorial);
	}
	public void TriggerPlayPhaseTutorial()
	{
		Trigger(this.OnPlayPhaseTutorial);
	}
	public void TriggerPlaySlideTutorial()
	{
		Trigger(this.OnPlaySlideTutorial);
	}
	public void TriggerOnEnterHUDView(GameObject target)
	{
		Trigger(this.OnEnterHUDView, target);
	}
	public void TriggerOnExitHUDView(GameObject target)
	{
		Trigger(this.OnExitHUDView, target);
	}
	public void TriggerAudioOn()
	{
		Trigger(this.OnAudioOn);
	}
	public void TriggerAudioOff()
	{
		Trigger(this.OnAudioOff);
	}

	//hud stuff
	public void TriggerOnTapToStart()
	{
		Trigger(this.OnTapToStart);
	}
	public void TriggerVisorInPlace()
	{
		Trigger(this.OnVisorInPlace);
	}
	public void TriggerVisorUp()
	{
		Trigger(this.OnVisorUp);
	}
	public void TriggerLogoFinished()
	{
		Trigger(this.OnLogoFinished);
	}
	public void TriggerLogoDismissed()
	{
		Trigger(this.OnLogoDismissed);
	}
	public void TriggerSystemOnline()
	{
		Trigger(this.OnSystemOnline);
	}
	public void TriggerLeftSideTarget()
	{
		Trigger(this.OnTargetMovedToLeftSide);
	}
	public void TriggerRightSideTarget()
	{
		Trigger(this.OnTargetMovedToRightSide);
	}
	public void TriggerExitScreen()
	{
		Trigger(this.OnExitScreen);
	}
	public void TriggerEnterScreen()
	{
		Trigger(this.OnEnterScreen);
	}
	public void TriggerLevelButtonPressed(int index)
	{
		Trigger(this.LevelButtonPressed, index);
	}
	public void TriggerSplashScreenGone()
	{
		Trigger(this.OnSplashScreenGone);
	}
	public void TriggerLeftSegment()
	{
		Trigger(this.OnLeftSegment);
	}
	#endregion

	#region Event Handling Code
	/// <summary>
	/// Holds only this proxy's pending dispatches; other proxies keep their own queues.
	/// </summary>
	private Queue<Action> eventQueue;
	/// <summary>
	/// Set while a handler runs, so CheckQueue leaves newly queued events waiting instead of
	/// starting them inside that handler.
	/// </summary>
	private bool isProcessing;

	private static Dictionary<int, EventProxy> eventProxies;

	/// <summary>
	/// Must run before any Trigger, since the queue is created here; the first proxy to wake also
	/// creates the shared map.
	/// </summary>
	public void Awake()
	{
		eventQueue = new Queue<Action>();
		isProcessing = false;

		if (eventProxies == null)
		{
			eventProxies = new Dictionary<int, EventProxy>();
		}

		// Dictionary.Add throws if the same GameObject registers a second proxy; OnDestroy removes
		// the entry.
		eventProxies.Add(gameObject.GetInstanceID(), this);

	}

	public void OnDestroy()
	{
		eventProxies.Remove(gameObject.GetInstanceID());
	}

	public static EventProxy Find(GameObject gameObject)
	{
		return Find(gameObject.GetInstanceID());
	}

	/// <summary>
	/// Requires that some proxy has run Awake, since the map is created there. A missing ID logs an
	/// error, pauses the editor with Debug.Break and returns null, so callers get null rather than
	/// an exception.
	/// </summary>
	public static EventProxy Find(int instanceId)
	{
		if (eventProxies.ContainsKey(instanceId) == true)
		{
			return eventProxies[instanceId];
		}

		Debug.LogError(string.Format("Unable to find the EventProxy component for {0}", instanceId));
		Debug.Break();
		return null;
	}

	/// <summary>
	/// An empty args array suits the parameterless events; DynamicInvoke passes args positionally,
	/// so their count and types must match the delegate's parameters.
	/// </summary>
	private void Trigger(Delegate eventHandler, params object[] args)
	{
		eventQueue.Enqueue(() =>
		{
			// If a handler throws, the flag is still cleared, so later events on this proxy are
			// delivered; the exception goes on to the caller.
			isProcessing = true;

			try
			{
				if (eventHandler != null)
				{
					eventHandler.DynamicInvoke(args);
				}
			}
			finally
			{
				isProcessing = false;
			}

			// Runs the next queued event once this one is done, which drains the queue as a chain
			// of nested calls.
			CheckQueue();
		});

		// Starts the closure at once when idle; during another handler it only stays queued.
		CheckQueue();
	}

	/// <summary>
	/// Runs at most one closure per call. Example: handler A triggers B and C, and both queue; when
	/// A returns, its closure calls CheckQueue and B runs, then B's closure calls CheckQueue and C
	/// runs.
	/// </summary>
	private void CheckQueue()
	{
		if (isProcessing == false && eventQueue.Count > 0)
		{
			Action nextAction = eventQueue.Dequeue();
			nextAction();
		}
	}
	#endregion
}
