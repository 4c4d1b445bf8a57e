/*
 * Pins an object to a screen edge, corner or centre. It converts a viewport point from the camera
 * named "UICamera" into world space once, at Start. The enums pick viewport coordinates of 0, 0.5
 * or 1 per axis. zPosition is passed as the viewport z, which is the distance in front of that
 * camera.
 */
using UnityEngine;

public class CustomScreenPlacement : MonoBehaviour {

    public enum Vertical {

        CENTER,

        TOP,
        
        BOTTOM
    }

    public enum Horizontal {

        CENTER,

        LEFT,

        RIGHT
    }

    Camera UICamera;

    public float zPosition;

    float yPosition;
    float xPosition;

    public Vertical VerticalScreenPlacement;
    public Horizontal HorizontalScreenPlacement;
    
#region Monobehaviors
    void Start () {

        UICamera = GameObject.Find("UICamera").GetComponent<Camera>();
    
        switch (VerticalScreenPlacement) {
            case Vertical.CENTER:
                yPosition = 0.5f;
                break;
            case Vertical.TOP:
                yPosition = 1f;
                break;
            case Vertical.BOTTOM:
                yPosition = 0f;
                break;
        }

        switch (HorizontalScreenPlacement) {
            case Horizontal.CENTER:
                xPosition = 0.5f;
                break;
            case Horizontal.LEFT:
                xPosition = 0f;
                break;
            case Horizontal.RIGHT:
                xPosition = 1f;
                break;
        }

        // Example: TOP and RIGHT give the viewport point (1, 1, zPosition), the top-right corner.
        Vector3 position = new Vector3(xPosition, yPosition, zPosition);

        position = UICamera.ViewportToWorldPoint(position);

        transform.position = position;
    
	}
#endregion

}
