/*
 * A RunTutorial that starts on the player's OnPlayPhaseTutorial event and completes on
 * OnChangePhase.
 */
using UnityEngine;

public class PhaseTutorial : RunTutorial {
	protected override void RegisterTriggerCallback() {
		playerEventProxy.OnPlayPhaseTutorial += StartTutorial;
	}
	
	protected override void RegisterCompleteCallback() {
		playerEventProxy.OnChangePhase += CompleteTutorial;
	}
	
	protected override void RemoveCompleteCallback() {
		playerEventProxy.OnChangePhase -= CompleteTutorial;
	}
	
	/// <summary>
	/// Only the start handler is unhooked here.
	/// </summary>
	protected override void RemoveCallbacks() {
		playerEventProxy.OnPlayPhaseTutorial -= StartTutorial;
	}
}
