/*
 * Shows the last and best endless-run times and keeps them in PlayerPrefs under "LastRun" and
 * "BestRun". SetNewTime records a finished run and raises the best time when the run is longer. It
 * then fades in the new-high-score label or hides it, submits a new best as minutes:seconds text,
 * and saves both values. Show refreshes the labels and moves the panel on screen; Dismiss moves it
 * off.
 */
using UnityEngine;

public class EndlessRunScorePanel : MonoBehaviour {

    public Vector3 m_offscreen;
    public Vector3 m_onscreen;
    private float m_lastRun;
    private float m_bestRun;

    public MenuItemFadeIn m_newHighScoreLabel;
    public SpriteText m_lastRunLabel;
    public SpriteText m_bestRunLabel;
    

    public EndlessRunScorePanel () {
    }

#region Monobehaviors
	void Start () {
        Load();
	}
#endregion

#region Methods
    public void Dismiss() {
        transform.position = m_offscreen;
    }

    public void Show() {
        SetUpScores();
        transform.position = m_onscreen;
    }


    /// <summary>
    /// Missing keys leave the fields at zero, so a first launch shows 0:0.00 for both runs.
    /// </summary>
    void Load() {

        if (PlayerPrefs.HasKey("LastRun")) {
            m_lastRun = PlayerPrefs.GetFloat("LastRun");
        }

        if (PlayerPrefs.HasKey("BestRun")) {
            m_bestRun = PlayerPrefs.GetFloat("BestRun");

        }

        SetUpScores();
    }

    void Save() {

        PlayerPrefs.SetFloat("LastRun", m_lastRun);
        PlayerPrefs.SetFloat("BestRun", m_bestRun);

    }

    public void SetNewTime(float a_time) {

        m_lastRun = a_time;

        // A higher time counts as better here, so the best run is the longest one survived; an
        // equal time is not a new best.
        if (m_lastRun > m_bestRun) {
            m_bestRun = m_lastRun;
            m_newHighScoreLabel.BroadcastMessage("FadeIn", 0.5f, SendMessageOptions.DontRequireReceiver);

            int minutes = 0;
            float seconds = 0;

            ConvertSecondsToTime(m_bestRun, out minutes, out seconds);

            string scoretext = minutes.ToString() + ":" + seconds.ToString("0.00");

            HeyzapLib.submitScore(scoretext, "Fastest Time - " + scoretext, "12M");

        } else {
            m_newHighScoreLabel.BroadcastMessage("Hide", true, SendMessageOptions.DontRequireReceiver);
        }

        
        Save();
    }

    void SetUpScores() {
        int minutes = 0;
        float seconds = 0;
        
        ConvertSecondsToTime(m_lastRun, out minutes, out seconds);

        string lastrun = "Last Run: " + minutes.ToString() + ":" + seconds.ToString("0.00");

        m_lastRunLabel.Text = lastrun;

        minutes = 0;
        seconds = 0;

        ConvertSecondsToTime(m_bestRun, out minutes, out seconds);

        string bestrun = "Best Run: " + minutes.ToString() + ":" + seconds.ToString("0.00");

        m_bestRunLabel.Text = bestrun;

    }

    /// <summary>
    /// Example: 125.5 seconds gives 125.5 / 60 = 2.0917. Minutes is 2, and the fraction 0.0917
    /// times 60 gives 5.5 seconds, shown as 2:5.50.
    /// </summary>
    void ConvertSecondsToTime(float a_seconds, out int minutes, out float seconds) {
        minutes = (int)(a_seconds / 60f);
        seconds = (a_seconds / 60f) - minutes;
        seconds = seconds * 60f;
    }
#endregion

}
