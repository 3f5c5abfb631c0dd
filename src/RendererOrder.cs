using UnityEngine;
using GF;

/// <summary>
/// Runs in edit mode too, so the sorting order shows in the editor.
/// </summary>
[ExecuteInEditMode]
public class RendererOrder : MonoBehaviour
{
    public int order;
    public MeshRenderer meshRenderer;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (meshRenderer == null)
            meshRenderer = GetComponent<MeshRenderer>();
        // Reapplied every frame, so any other code setting this renderer's order is overridden.
        meshRenderer.sortingOrder = order;
    }
}
