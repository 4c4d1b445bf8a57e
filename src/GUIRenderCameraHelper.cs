/*
 * On start it finds the UICamera object and throws if it is absent. It then walks this object's
 * hierarchy depth-first and sets the render or ray camera of every PackedSprite,
 * EZScreenPlacement, UIButton, UIManager and SpriteText it meets to that camera.
 */
using UnityEngine;

public class GUIRenderCameraHelper : MonoBehaviour {
	
	private Camera UICam;
	
	// Use this for initialization
	void Start () {
		GameObject UICamObj = GameObject.Find("UICamera");
		if(!UICamObj)
		{
			throw new UnityException("Could not find UICamera in GUIRenderCameraHelper");
		}
		else
		{
			UICam = UICamObj.GetComponent<Camera>();
		}
		
		RecursiveSetRenderCamera(transform);
	}
	
	private void RecursiveSetRenderCamera(Transform root)
	{
		SetRenderCameraInComponents(root.gameObject);
		int childCount = root.childCount;
		for(int i=0; i<childCount; ++i)
		{
			RecursiveSetRenderCamera(root.GetChild(i));
		}
	}
	
	private void SetRenderCameraInComponents(GameObject obj)
	{
		PackedSprite packedSprite = obj.GetComponent<PackedSprite>();
		if(packedSprite)
		{
			packedSprite.RenderCamera = UICam;
		}
		
		EZScreenPlacement screenPlacement = obj.GetComponent<EZScreenPlacement>();
		if(screenPlacement)
		{
			screenPlacement.RenderCamera = UICam;
		}
		
		UIButton button = obj.GetComponent<UIButton>();
		if(button)
		{
			button.RenderCamera = UICam;
		}
		
		UIManager uiManager = obj.GetComponent<UIManager>();
		if(uiManager)
		{
			// Only the first UI camera entry is replaced, so uiCameras must hold at least one
			// element.
			uiManager.uiCameras[0].camera = UICam;
			uiManager.rayCamera = UICam;
		}
		
		SpriteText spriteText = obj.GetComponent<SpriteText>();
		if(spriteText)
		{
			spriteText.RenderCamera = UICam;
		}
	}
}
