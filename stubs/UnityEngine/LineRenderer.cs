// Stand-in for UnityEngine.LineRenderer (Unity engine): holds its points, width and colours; drawing is no-op.
namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        float widthStart = 1f, widthEnd = 1f;
        Color colorStart = Color.white, colorEnd = Color.white;

        public void SetVertexCount(int count) { System.Array.Resize(ref positions, count); }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public void SetWidth(float start, float end) { widthStart = start; widthEnd = end; }
        public void SetColors(Color start, Color end) { colorStart = start; colorEnd = end; }
    }
}
