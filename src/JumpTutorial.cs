/*
 * Jump tutorial on top of SlideTutorial: it starts on the player's OnPlayJumpTutorial event and
 * completes on OnJump. It only starts while the PlayerCharacter is landed; in mid-air it resumes
 * the player instead of starting. A missing player or PlayerState only logs a warning.
 */
using UnityEngine;

public class JumpTutorial : SlideTutorial {

    protected override void StartTutorial()
    {
        GameObject TutorialPlayer = GameObject.Find("PlayerCharacter");
        if (TutorialPlayer != null)
        {
            PlayerState playerState = TutorialPlayer.GetComponent<PlayerState>();
            if (playerState != null)
            {
                if (playerState.m_isLanded)
                    base.StartTutorial();
                else
                {
                    // not landed, so force the player to continue
                    playerEventProxy.TriggerResume();
                }
            }
            else 
            {
                Debug.LogWarning("state is null");
            }
        }
        else 
        {
            Debug.LogWarning("player is null");
        }
    }

	protected override void RegisterTriggerCallback() {
		playerEventProxy.OnPlayJumpTutorial += StartTutorial;
	}
	
	protected override void RegisterCompleteCallback() {
		playerEventProxy.OnJump += CompleteTutorial;
	}
	
	protected override void RemoveCompleteCallback() {
		playerEventProxy.OnJump -= CompleteTutorial;
	}
	
	/// <summary>
	/// Unhooks both the start and the completion handlers.
	/// </summary>
	protected override void RemoveCallbacks() {
		playerEventProxy.OnPlayJumpTutorial -= StartTutorial;
		playerEventProxy.OnJump -= CompleteTutorial;
	}
}
