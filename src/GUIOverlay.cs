/*
 * Composites objects on the GUI layer over this camera's image. Before each render it draws that
 * layer through a hidden helper camera into a fresh temporary texture with a transparent
 * background. The image-effect pass then hands that texture to the material and blits the frame
 * through it.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GUIOverlay : ImageEffectBase
{
	private RenderTexture _guiTexture= null;
	private GameObject _guiTextureCamGameObject; 
		
	void CleanUpTextures()
	{
		if (_guiTexture)
		{
			RenderTexture.ReleaseTemporary(_guiTexture);
			_guiTexture = null;
		}		
	}
	
	void OnPreRender ()
	{
		if (!enabled || !gameObject.active) 
			return;
		
		// The previous frame's texture goes back to the pool before a new one is taken at the
		// current pixel size, so a resized view gets a matching texture.
		CleanUpTextures ();
		_guiTexture = RenderTexture.GetTemporary((int) camera.pixelWidth, (int) camera.pixelHeight,16, RenderTextureFormat.ARGB32);
		
		if (!_guiTextureCamGameObject) 
		{
			_guiTextureCamGameObject= new GameObject("GUICamera");
			_guiTextureCamGameObject.AddComponent<Camera>();						
			// The helper is kept disabled so that it renders only on the explicit Render call
			// below.
			_guiTextureCamGameObject.camera.enabled=false;
			_guiTextureCamGameObject.hideFlags = HideFlags.HideAndDontSave;			
		}
		_guiTextureCamGameObject.camera.CopyFrom(camera);
		// Settings are copied first and then overridden for clear, mask and target, which keeps
		// the GUI view aligned with this camera and the background fully transparent.
		_guiTextureCamGameObject.camera.backgroundColor=new Color(0,0,0,0);
		_guiTextureCamGameObject.camera.clearFlags = CameraClearFlags.SolidColor;
		_guiTextureCamGameObject.camera.cullingMask=(1<<LayerMask.NameToLayer("GUI"));
		_guiTextureCamGameObject.camera.targetTexture=_guiTexture;
		_guiTextureCamGameObject.camera.Render();
		
	}
	
	// Called by camera to apply image effect
	void OnRenderImage (RenderTexture source, RenderTexture destination) 
	{		
		material.SetTexture("_GUITexture",_guiTexture);
		Graphics.Blit (source, destination, material);
	}
	
	void OnDisable() 
	{
		// The hidden camera is not saved with the scene, so it is destroyed here, and the temporary
		// texture goes back to the pool.
		if (_guiTextureCamGameObject)
			DestroyImmediate(_guiTextureCamGameObject);
		CleanUpTextures();
		base.OnDisable ();
	}
	
}
