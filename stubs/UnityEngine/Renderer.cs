// Stand-in for UnityEngine.Renderer (Unity engine): holds materials and sorting order; drawing is no-op.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] rendererMaterials;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }

        // A renderer without a material gets a blank one, as a prefab's renderer would have had.
        Material[] Materials
        {
            get
            {
                if (rendererMaterials == null || rendererMaterials.Length == 0) rendererMaterials = new Material[] { new Material((Shader)null) };
                return rendererMaterials;
            }
        }

        public Material sharedMaterial { get { return Materials[0]; } set { Materials[0] = value; } }
        public Material material { get { return Materials[0]; } set { Materials[0] = value; } }
        public Material[] materials
        {
            get { return (Material[])Materials.Clone(); }
            set { rendererMaterials = value == null ? null : (Material[])value.Clone(); }
        }
    }
}
