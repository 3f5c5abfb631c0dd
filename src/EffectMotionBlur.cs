using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class EffectMotionBlur : MonoBehaviour
{
    // Effect's secret sauce
    public Shader blurShader;
    public float blurIntensity = 10;

    // UI element to blur as well as material that is applied to the UI element
    Graphic graphic;
    
    // Position tracking/motion blur variables
    Vector3 lastFramePosition;

    // Starts blur effect and configures initial values
    void Start()
    {
        graphic = GetComponent<Graphic>();
        // The shader is looked up by name, so it has to be bundled into the build; a fresh
        // material is made per component.
        graphic.material = new Material(Shader.Find("UI/Font Motion Blur"));
        graphic.material.SetFloat("_blurIntensity", blurIntensity);
    }

    // Update is called once per frame
    void Update()
    {
        // Calculate the X and Y speed that element moved on the screen since last frame
        Vector2 blurSpeed = this.transform.localPosition - lastFramePosition;

        // Set the materials X and Y blur speed so fragment shader can perform motion blur
        graphic.material.SetFloat("_blurSizeX", blurSpeed.x * 0.10f);
        // Blur is scaled to one tenth of the movement; e.g. a 50-unit jump sets a blur size of 5.
        graphic.material.SetFloat("_blurSizeY", blurSpeed.y * 0.10f);

        // Set the material's color to the calculated UI element's color
        // This is important for proper anti-aliasing using the font's alpha texture
        graphic.material.SetColor("_Color", graphic.color);

        // Keep track of this frame's position so next frame
        // the X and Y blur speed this frame can be calculated
        lastFramePosition = this.transform.localPosition;
    }
}
