/*
 * Applies a full-screen night effect, also in edit mode, by blitting each frame through a material
 * built from the Custom/NightView shader and tinted with blendColor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class NightRenderControler : MonoBehaviour {
	public Shader curShader;
	public Color blendColor = Color.white;
	private Material curMaterial;
	public Material material {
		get {
			// Built on first use and destroyed in OnDisable, so re-enabling builds a fresh one;
			// the getter also replaces curShader with the shader it finds.
			if (curMaterial == null) {
				curShader = Shader.Find("Custom/NightView");
				curMaterial = new Material (curShader);
				curMaterial.hideFlags = HideFlags.HideAndDontSave;
			}
			return curMaterial;
		}
	}	
	
	void Start () 
	{
		if (!SystemInfo.supportsImageEffects) 
		{
			enabled = false;
			return;
		}
		
		if (curShader != null) {
			if (!curShader.isSupported) {
				enabled = false;
			}
		}
	}
	
	void OnRenderImage (RenderTexture sourceTexture, RenderTexture destTexture) 
	{
		if(curShader != null)
		{
			material.SetColor("_BlendColor",blendColor);
			Graphics.Blit (sourceTexture, destTexture,material);
		}
		else
		{
			Graphics.Blit(sourceTexture, destTexture);
		}
	}
	void Update () 
	{
		
	}
	void OnDisable() 
	{
		if(curMaterial)
		{
			DestroyImmediate( curMaterial );
		}
	}
}
