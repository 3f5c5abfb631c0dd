using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
[RequireComponent(typeof(SkeletonAnimation))]
public class UISpine : Graphic 
{
    private Mesh mesh;
    public bool enableMeshRenderer = false;
    public Texture _mainTexture;
	
	public override Texture mainTexture {
		get {
			return this._mainTexture;
		}
	}

    void Update()
    {
        canvasRenderer.SetMesh(mesh);
    }

    protected override void Start() 
    {
        // With the MeshRenderer left on, the skeleton would also draw outside the canvas.
        GetComponent<MeshRenderer>().enabled = enableMeshRenderer;
        // This needs at least one atlas asset with at least one material. Start also expects a
        // MeshRenderer and a MeshFilter on the same object.
        material = GetComponent<SkeletonAnimation>().skeletonDataAsset.atlasAssets[0].materials[0];
		_mainTexture =  material.mainTexture;
        mesh = GetComponent<MeshFilter>().sharedMesh;
    }
	
	// We don't need to use UI's OnPopulateMesh anymore because it's too slow (it copies and recreates the mesh over and over)
    protected override void OnPopulateMesh(VertexHelper vh) { }
}
