/*
 * A RunTutorial that registers and removes no player event callbacks.
 */
using UnityEngine;

public class GlideTutorial : RunTutorial {
	protected override void RegisterTriggerCallback() {
	}

	protected override void RemoveCallbacks() {
	}
	
	protected override void RemoveCompleteCallback() {
	}

	protected override void RegisterCompleteCallback() {
	}
}
