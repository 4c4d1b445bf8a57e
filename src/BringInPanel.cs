/*
 * Animates a panel's local scale open and shut with two coroutines started by name. BringIn waits
 * m_time seconds, then grows the width from zero to one and then the height. Dismiss shrinks the
 * height first and then the width. Each entry point stops the other coroutine by name before
 * starting its own, so the two never fight over the scale; starting by string name is what lets
 * StopCoroutine find them. Start can bring the panel in at once when m_bringInAtStart is set.
 */
using UnityEngine;
using System.Collections;

public class BringInPanel : MonoBehaviour {

    public float m_widthSpeed;

    public float m_heightSpeed;

    public float m_time;

    public bool m_bringInAtStart = false;

    private DownloadObbExample obb;

    public BringInPanel () {
    }

#region Monobehaviors
	public void Start () {
	
        if (m_bringInAtStart) {
            BringIn();
        }

        obb = GetComponent<DownloadObbExample>();
	}
#endregion

#region Methods
    public void BringIn() {

        StopCoroutine("Deactivate");
        StartCoroutine("Activate", m_time);
            
        
    }

    public void Dismiss() {

        StopCoroutine("Activate");
        StartCoroutine("Deactivate");
    }
#endregion


#region CoRoutines

	IEnumerator Activate(float time = 0f) {

        yield return new WaitForSeconds(time);

        // The working scale starts at zero width and height with z held at 1, whatever the panel's
        // current scale is.
        Vector3 scale = Vector3.zero;
        scale.z = 1f;

        // The panel initially grows horizontally to fit 
        while (transform.localScale.x < 1f) {
            // Example: m_widthSpeed 4 at 60 frames per second adds about 0.067 a frame, reaching 1
            // in roughly 15 frames; the clamp keeps the last step from overshooting.
            scale.x += m_widthSpeed * Time.deltaTime;
            if (scale.x > 1f) {
                scale.x = 1f;
            }
            transform.localScale = scale;
            yield return null;
        }

        // then it grows vertically
        while (transform.localScale.y < 1f) {
            scale.y += m_heightSpeed * Time.deltaTime;
            if(scale.y > 1f) {
                scale.y = 1f;
            }
            transform.localScale = scale;
            yield return null;
        }

    }

    IEnumerator Deactivate() {

        yield return new WaitForSeconds(0f);

        // Starting from Vector3.one means a panel dismissed while half open jumps to full size
        // before it shrinks.
        Vector3 scale = Vector3.one;

        // The panel first shrinks vertically
        while (transform.localScale.y > 0f) {
            scale.y -= m_heightSpeed * Time.deltaTime;
            if (scale.y < 0f) {
                scale.y = 0f;
            }
            transform.localScale = scale;
            yield return null;
        }

        // then it shrinks horizontally
        while (transform.localScale.x > 0f) {
            scale.x -= m_widthSpeed * Time.deltaTime;
            if(scale.x < 0f) {
                scale.x = 0f;
            }
            transform.localScale = scale;
            yield return null;
        }
    }
#endregion
}
