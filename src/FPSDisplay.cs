using UnityEngine;

public class FPSDisplay : MonoBehaviour {

	SpriteText m_text;

	Vector3 screenPosition = Vector3.zero;

	/// <summary>
	/// Readout refreshes every updateInterval seconds, averaged across the frames in between.
	/// </summary>
	public float updateInterval = 0.5f;
	
	private float accum;
	private int frames;
	private float timeleft;

	// Use this for initialization
	void Start() {
        GameObject uiCamera = GameObject.Find("UICamera");

        if (uiCamera) {

            Camera cam = uiCamera.GetComponent<Camera>();
            if (cam) {
                screenPosition = cam.ViewportToWorldPoint(new Vector3(0.9f, 0.1f, 1f));
            } else {
                // A camera object without a Camera moves the text far off screen.
                screenPosition = new Vector3(-3000f, 0f, 0f);
            }

        }
        
        transform.position = screenPosition;

		m_text = GetComponent<SpriteText> ();



		timeleft = updateInterval;
	}
	
	// Update is called once per frame
	void Update () {
		timeleft -= Time.deltaTime;
		// A time-scale pause makes deltaTime zero; such a frame adds zero rather than dividing by
		// zero.
		accum += Time.deltaTime > 0 ? Time.timeScale/Time.deltaTime : 0f;
		++frames;

		if(timeleft <= 0) {
			float fps = accum/frames;
			m_text.Text = System.String.Format("{0:F2} FPS",fps);
			// Below 10 shows red, below 30 yellow, else green.
			if (fps < 10)
				m_text.SetColor(Color.red);
			else 
			{
				if(fps < 30)
					m_text.SetColor(Color.yellow);
				else
					m_text.SetColor(Color.green);
			}
			timeleft = updateInterval;
			accum = 0f;
			frames = 0;
		}
	}
}
