/*
 * Fades the screen to and from a colour by drawing an EZ GUI sprite over the camera view and
 * changing its colour over time. Awake builds the overlay as a child of this camera object, sizes
 * it to the orthographic view and shows the starting transparent colour. StartFade sets a target
 * and a colour change per second. Update then steps the current colour toward the target each
 * frame and snaps to it once the colour gap is smaller than one frame's step. SetScreenOverlayColor
 * writes the colour into a one-pixel texture and into the sprite colour.
 */
using UnityEngine;

// This script is applied onto an empty GameObject
// It overlays the screen with a black quad which can be faded in and out
// to create a fade to and from black effect.
//
// This script requires an object with a camera component to be in the scene (i.e. PlayerCharacter)

public class CameraFade : MonoBehaviour
{
	GameObject m_overlayObject;											// object containing the image that fades the screen
	PackedSprite m_overlaySprite;										// image that fades the screen
	Material m_overlayMaterial;											// copy of material used to fade the screen
	
	Texture2D m_FadeTexture;											// one pixel large texture used to set the cyrent overlay color
    GUIStyle m_BackgroundStyle = new GUIStyle();
	
	Color m_CurrentScreenOverlayColor = new Color( 0, 0, 0, 0 );		// default starting color: black and fully transparent
	Color m_TargetScreenOverlayColor = new Color( 0, 0, 0, 0 );			// default target color: black and fully transparent
	Color m_DeltaColor = new Color( 0, 0, 0, 0 );						// the delta-color is basically the "speed / second" at which the current color should change
	
	
	public Color CurrentColor { get { return m_CurrentScreenOverlayColor; } }
	
	
	void Awake()
	{
		// Create an object that contains the PackedSprite (uses the current object as the parent)
		m_overlayObject = new GameObject( "FadeOverlay" );
	
		// Make sure the fade overlay is rendered in the Ez GUI layer, otherwise it will occlude the rest of Ez GUI
		m_overlayObject.layer = LayerMask.NameToLayer( "ezgui" );
		
		// Attach the quad object to the camera
		m_overlayObject.transform.parent = transform;
	
		// Set the quad object to be in front of the camera, filling the entire screen
		m_overlayObject.transform.position = transform.position + new Vector3( 0, 0, 20f );
		
		// Make the overlay persistent
		DontDestroyOnLoad( m_overlayObject );
	
		// Add the sprite component to the overlay object
		m_overlayObject.AddComponent<PackedSprite>();
	
		// Get a reference to the sprite object
		m_overlaySprite = m_overlayObject.GetComponent<PackedSprite>();
		m_overlaySprite.SetTexture( m_FadeTexture );
	
		// Set EzGUI properties of the sprite
		Camera camera = GetComponent<Camera>();
		
		m_overlaySprite.RenderCamera = camera;
		// Orthographic size is half the view height in world units, so this fills the screen; e.g.
		// size 5 at 16:9 gives 10 high by about 17.8 wide.
		m_overlaySprite.height = camera.orthographicSize * 2;
		m_overlaySprite.width = m_overlaySprite.height * camera.aspect;
	
		// Get instance of a copy of the overlay sprite's material
		m_overlayMaterial = m_overlayObject.renderer.material;
		m_overlayMaterial.shader = Shader.Find( "Sprite/Vertex Colored, Fast" );
	
		// One pixel with no mipmaps, so a single SetPixel sets the colour of the whole overlay.
		m_FadeTexture = new Texture2D( 1, 1, TextureFormat.ARGB32, false );
	
		m_BackgroundStyle.normal.background = m_FadeTexture;
		
		SetScreenOverlayColor( m_CurrentScreenOverlayColor );
	}
	
	public bool IsFading()
	{
		// All four channels are compared, so the fade continues until the current colour equals
		// the target exactly.
		return ( m_CurrentScreenOverlayColor != m_TargetScreenOverlayColor );
	}
	
	void Update ()
	{
		if ( IsFading() )
		{
			// If the screen is currently fading, check to see if the colours match yet and if
			// not then change the current screen overlay colour by the delta-color amount.
			if ( Vector4.Distance(m_CurrentScreenOverlayColor, m_TargetScreenOverlayColor) < Vector4.Magnitude(m_DeltaColor) * Time.deltaTime )
			{
				// If the current and target colours match (or close enough), then set the current
				// colour (and the screen overlay color) to the target, which will stop the fading.
				// Also set the delta-color to 0 since there is no more fading to do.
				m_CurrentScreenOverlayColor = m_TargetScreenOverlayColor;
				SetScreenOverlayColor( m_CurrentScreenOverlayColor );
				m_DeltaColor = new Color( 0f, 0f, 0f, 0f );
			}
			else
			{
				// If Alpha values don't yet match, add the delta-color (scaled by delta-time) to the current
				// alpha and set that to be the new current screen overlay color
				SetScreenOverlayColor( m_CurrentScreenOverlayColor + m_DeltaColor * Time.deltaTime );
			}
		}
	}
	
	public void SetScreenOverlayColor( Color newScreenOverlayColor )
	{
		m_CurrentScreenOverlayColor = newScreenOverlayColor;
		
		m_FadeTexture.SetPixel( 0, 0, m_CurrentScreenOverlayColor );
		// Apply uploads the changed pixel; without it the SetPixel change would not show.
		m_FadeTexture.Apply();
		
		m_overlaySprite.SetTexture( m_FadeTexture );
		m_overlaySprite.SetColor( m_CurrentScreenOverlayColor );
	}
	

	public void StartFade( Color newScreenOverlayColor, float fadeDuration )
	{
		// A zero or negative duration sets the colour at once, with no stepping, and ends any fade.
		if ( fadeDuration <= 0 )
		{
			SetScreenOverlayColor( newScreenOverlayColor );
			m_TargetScreenOverlayColor = newScreenOverlayColor;
			m_DeltaColor = new Color( 0f, 0f, 0f, 0f );
		}
		else
		{
			m_TargetScreenOverlayColor = newScreenOverlayColor;
			
			// Calculate the delta which is the amount the overlay color should change every second
			m_DeltaColor = ( m_TargetScreenOverlayColor - m_CurrentScreenOverlayColor ) / fadeDuration;
		}
	}
}
