/*
 * Base class for the on-screen prompts. Start hides the prompt at once, waits a frame, then finds
 * the player's EventProxy and lets the subclass subscribe its trigger. It also hooks level reset
 * and respawn, and places the text sprite through the UI camera. CompleteTutorial sets
 * alreadyPlayed, calls TriggerResume, drops the complete listener and fades everything out.
 * OnReset does the same without marking the prompt played, and OnDestroy unsubscribes what Start
 * added.
 */
using UnityEngine;
using System.Collections;
/// <summary>
/// Runs an instance of a way board tutorial. Playing and stopping on event callbacks.
/// </summary>
public abstract class Tutorial : MonoBehaviour 
{
    //both tutorials need access to it
    protected EventProxy playerEventProxy;
    /// <summary>
    /// Start does all its setup only when this is assigned. Without it, no listeners are registered
    /// and the sprite is not moved.
    /// </summary>
    public PackedSprite textSprite;
    public SpriteText m_text;
    //One tutorial must also reference the arrow
    public PackedSprite m_arrow;
    //Switch to true to prevent playing twice
    public bool alreadyPlayed;
    /// <summary>
    /// These are viewport coordinates of the UI camera, with x and y from 0 to 1 across the screen
    /// and z as distance from the camera. For example, (0.5, 0.5, 10) puts the text sprite at the
    /// screen centre, 10 units in front.
    /// </summary>
    public Vector3 viewportPosition;

    protected abstract void StartTutorial();
    protected abstract void RegisterTriggerCallback();
    protected abstract void RegisterCompleteCallback();
    protected abstract void RemoveCompleteCallback();
    protected abstract void RemoveCallbacks();
    protected abstract void CancelAnimations();
    protected abstract void HideSprites(bool immediately=false);
	
	IEnumerator Start() 
	{
		if(textSprite != null)
		{
			HideSprites(true);
			// Waiting one frame lets the other scene objects' Start run before the player and the
			// camera are looked up.
			yield return 0;
			if(!textSprite) 
			{
				throw new UnityException("Missing text from tutorials.");
			}
			//new approach using references to objects directly
			GameObject player = GameObject.Find("PlayerCharacter");
			if(player != null)
			{
				playerEventProxy = player.GetComponent<EventProxy>();
				if(playerEventProxy != null)
				{
					RegisterTriggerCallback();
					// Reset and respawn both go to OnReset, so the prompt is hidden and its
					// completion listener dropped whenever the player starts over.
					playerEventProxy.OnLevelReset += OnReset;
					playerEventProxy.OnRespawn += OnReset;
				}
			}
			//placing way boards in world space
			GameObject cam = GameObject.Find("UICamera");
			Camera uiCamera = null;
			if(cam) 
			{
				uiCamera = cam.GetComponent<Camera>();
			}
			if(uiCamera) 
			{
				Vector3 worldPosition = uiCamera.ViewportToWorldPoint(viewportPosition);
				textSprite.transform.position = worldPosition;
			}
		}
    }
    void OnDestroy() 
    {

		if(playerEventProxy != null)
		{
            RemoveCallbacks();
            playerEventProxy.OnLevelReset -= OnReset;
            playerEventProxy.OnRespawn -= OnReset;
        }
    }

    public void CompleteTutorial()
    {
        alreadyPlayed = true;
        if (playerEventProxy.gameObject != null)
        {
            playerEventProxy.TriggerResume();
        }

        // The listener is removed and animations are cancelled before hiding, so a looping fade-in
        // chain cannot undo the fade-out.
        RemoveCompleteCallback();
        CancelAnimations();
        HideSprites();
    }
    /*
    Removes the complete callback and hides the tutorial for re-passing through spot
    */
    void OnReset()
    {
        // Leaves alreadyPlayed and the trigger listener in place, so the prompt can play again
        // when the player passes the spot.
        RemoveCompleteCallback();
        CancelAnimations();
        HideSprites();
    }
}
