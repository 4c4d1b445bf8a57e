/*
 * Shows or hides a button by scaling it, each axis at its own per-second speed. Show widens from
 * zero to one, then heightens. Hide flattens the height, then narrows the width. Each coroutine
 * acts only from an exact resting scale, so Show on a button that is not fully collapsed, or Hide
 * on one that is not fully open, does nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ButtonVisibilityController : MonoBehaviour {

    public float m_panelWidthSpeed;
    public float m_panelHeightSpeed;

    public ButtonVisibilityController () {
    }

#region Methods
    public void Show() {
        StartCoroutine(ActivateButton());
    }

    public void Hide() {
        StartCoroutine(DeactivateButton());
    }

#endregion
#region CoRoutines
    IEnumerator ActivateButton() {

        // Only an x scale of exactly zero counts as hidden. The clamps below land on exactly 0 and
        // 1, which is what lets these exact float comparisons hold after an animation.
        if (transform.localScale.x == 0f) {

            Vector3 buttonScale = Vector3.zero;
            buttonScale.z = 1f;

            while (buttonScale.x < 1f) {
                buttonScale.x += m_panelWidthSpeed * Time.deltaTime;
                if (buttonScale.x > 1f) {
                    buttonScale.x = 1f;
                }
                transform.localScale = buttonScale;
                yield return null;
            }

            while (buttonScale.y < 1f) {
                buttonScale.y += m_panelHeightSpeed * Time.deltaTime;
                if (buttonScale.y > 1f) {
                    buttonScale.y = 1f;
                }
                transform.localScale = buttonScale;
                yield return null;
            }
        }

        yield return null;
    }

    IEnumerator DeactivateButton() {

        if (transform.localScale.x == 1f) {

            Vector3 buttonScale = Vector3.one;


            while (buttonScale.y > 0f) {
                buttonScale.y -= m_panelHeightSpeed * Time.deltaTime;
                if (buttonScale.y < 0f) {
                    buttonScale.y = 0f;
                }
                transform.localScale = buttonScale;
                yield return null;
            }

            while (buttonScale.x > 0f) {
                buttonScale.x -= m_panelWidthSpeed * Time.deltaTime;
                if (buttonScale.x < 0f) {
                    buttonScale.x = 0f;
                }
                transform.localScale = buttonScale;
                yield return null;
            }
        }

        yield return null;

    }
#endregion
}
