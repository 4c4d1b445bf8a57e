/*
 * Jitters an object's local position and rotation around the pose captured at Start. Shake sets an
 * intensity of 0.02 that drops by 0.002 each frame, so a shake lasts about ten frames. While the
 * intensity is positive, each frame offsets the position by a random point within a sphere of that
 * radius and moves each rotation component by up to a fifth of it. Afterwards the origin pose is
 * restored every frame. Pause events from the player's EventProxy freeze the object in its last
 * pose.
 */
using UnityEngine;

public class ObjectShake : MonoBehaviour {
    public Vector3 originPosition;

    public Quaternion originRotation;

    public float shakeDecay;

    public float shakeIntensity;

    private bool isPaused = false;

    private EventProxy eventProxy;

    public ObjectShake ()
	{
	}

	void Start () {
        // The origin is taken once, so any later local move is undone by the next frame's reset
        // while not paused.
        originPosition = transform.localPosition;
        originRotation = transform.localRotation;

        GameObject player = GameObject.Find("PlayerCharacter");
        if (player) {
            eventProxy = player.GetComponent<EventProxy>();
        }

        if (eventProxy){
            eventProxy.OnPause += Pause;
			eventProxy.OnResume += Resume;
        }
	}

    void Update() {

        if (!isPaused) {
            if (shakeIntensity > 0) {
                       transform.localPosition = originPosition + Random.insideUnitSphere * shakeIntensity;
                       transform.localRotation = new Quaternion(
                                                                originRotation.x + Random.Range (-shakeIntensity,shakeIntensity)*.2f,
                                                                originRotation.y + Random.Range (-shakeIntensity,shakeIntensity)*.2f,
                                                                originRotation.z + Random.Range (-shakeIntensity,shakeIntensity)*.2f,
                                                                originRotation.w + Random.Range (-shakeIntensity,shakeIntensity)*.2f);

                       shakeIntensity -= shakeDecay;
           } else {
                       transform.localPosition = originPosition;
                       transform.localRotation = originRotation;
           }
        }
    }

    public void Shake() {
        shakeIntensity = 0.02f;
        shakeDecay = 0.002f;
    }

    void Pause() {
		
		isPaused = true;
	}
	
	void Resume() {
		
		isPaused = false;
	}

    void OnDestroy(){

		if(eventProxy){
			eventProxy.OnPause -= Pause;
			eventProxy.OnResume -= Resume;
		}
	}
}
