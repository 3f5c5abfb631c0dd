/*
 * A camera image effect that also runs in the editor. Each frame it blits the rendered image
 * through a material built from curShader, after setting a clamped texture offset and the
 * luminance value on it. Start switches the component off where image effects or the shader are
 * unsupported. The material property creates the material the first time it is used, and OnDisable
 * destroys it again.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RenderTextureColorOffset : MonoBehaviour
{
    /// <summary>
    /// 主材质
    /// </summary>
    public Material mainMaterial;
    public float luminance;
    /// <summary>
    /// 偏移量
    /// </summary>
    public Vector2 offset;
    /// <summary>
    /// 着色器
    /// </summary>
    public Shader curShader;
    /// <summary>
    /// 当前材质
    /// </summary>
    private Material curMaterial;

    /// <summary>
    /// 当前材质
    /// </summary>
    public Material material
    {
        get
        {
            // Built only on first access and reused across frames, so a shader assigned after
            // Start still takes effect.
            if (curMaterial == null)
            {
                curMaterial = new Material(curShader);
                curMaterial.hideFlags = HideFlags.None;
            }
            return curMaterial;
        }
    }

    /// <summary>
    /// 初始化挂载处理
    /// </summary>
    void Start()
    {
        // Disabling the component here stops OnRenderImage from being called on hardware without
        // image-effect support.
        if (!SystemInfo.supportsImageEffects)
        {
            enabled = false;
            return;
        }
        // A null shader passes this check, and OnRenderImage then falls back to a plain copy.
        if (curShader != null && !curShader.isSupported)
        {
            enabled = false;
        }
    }
    /// <summary>
    /// 处理图片上色队列函数
    /// </summary>
    void OnRenderImage(RenderTexture sourceTexture, RenderTexture destTexture)
    {
        if (curShader != null)
        {
            // The clamped value is written back to the field, so an offset of (0.8, -0.2) becomes
            // (0.5, -0.2) and stays that way.
            offset = new Vector2( Mathf.Clamp( offset.x , -0.5f, 0.5f ) , Mathf.Clamp( offset.y , -0.5f , 0.5f ) );

            material.SetTextureOffset("_MainTex", offset);
            material.SetFloat("_Luminance", luminance);

            Graphics.Blit(sourceTexture, destTexture, material);
        }
        else
        {
            // With no shader the frame is copied unchanged, so the destination still receives the
            // image.
            Graphics.Blit(sourceTexture, destTexture);
        }
    }

    void OnDisable()
    {
        if (curMaterial != null)
        {
            // DestroyImmediate is needed because the component also runs in edit mode. Afterwards
            // curMaterial compares equal to null, so the material property rebuilds it when the
            // component is enabled again.
            DestroyImmediate(curMaterial);
        }
    }
}
