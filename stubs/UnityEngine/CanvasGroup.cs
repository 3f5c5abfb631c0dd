// Stand-in for UnityEngine.CanvasGroup (Unity engine): alpha and input flags of a UI subtree, held as plain values.
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
}
