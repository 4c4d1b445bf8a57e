/*
 * Loops a named animation on a creature and, while m_movementSpeed is non-zero, moves it forward
 * at that many units per second. Pause and resume events from the EventProxy on the same object
 * zero the speed and stop the animation, then restore both. Reset returns the creature to the
 * position saved at the last checkpoint, and Restart returns it to the position captured in Awake.
 * Objects named "Giant" play at 0.4 speed and are deactivated on either path.
 */
using UnityEngine;

[RequireComponent (typeof (EventProxy))]
public class CreatureAnimation : MonoBehaviour {


	public int m_movementSpeed = 0;
	private Vector3 startPosition;

	public string animationName = "fly";


	private int m_resumeSpeed;
	private EventProxy eventProxy;
	private Vector3 savedPosition;
	private Quaternion savedRotation;

	public CreatureAnimation ()
	{
	}

	void Pause() {
		m_resumeSpeed = m_movementSpeed;
		animation.Stop();
		m_movementSpeed = 0;
	}

	void Resume() {
		m_movementSpeed = m_resumeSpeed;
		animation.Play ();
	}

	void Awake () {
		startPosition = transform.localPosition;	
	}

	// Use this for initialization
	void Start () {
	
		eventProxy = GetComponent<EventProxy>();
		if(eventProxy != null) {
			eventProxy.OnLevelReset += Reset;
			eventProxy.OnPause += Pause;
			eventProxy.OnResume += Resume;
			eventProxy.OnCheckpointHit += delegate(Checkpoint checkpoint) {
				Debug.Log ("getting called?");
				savedPosition = transform.localPosition;
			};
		}

		animation[animationName].wrapMode = WrapMode.Loop;
		// A random start point in the loop keeps creatures sharing this clip out of step.
		animation[animationName].normalizedTime = Random.Range (0.0f,1.0f);
		if(gameObject.name == "Giant") {
			animation[animationName].speed = 0.4f;
		}

		savedPosition = transform.localPosition;

		animation.Play (animationName);

	}
	
	// Update is called once per frame
	void Update () {
		
		if (m_movementSpeed != 0) {
			transform.Translate (Vector3.forward * Time.deltaTime * m_movementSpeed);
		}

	}
	
	public void Reset () {

		transform.localPosition = savedPosition;

		if(gameObject.name == "Giant") {
			gameObject.SetActiveRecursively(false);
		}
	}


	public void Restart () {

		transform.localPosition = startPosition;

		if(gameObject.name == "Giant") {
			gameObject.SetActiveRecursively(false);
		}
	}
}
