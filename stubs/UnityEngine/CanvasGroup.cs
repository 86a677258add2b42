// Stand-in for Unity's UnityEngine.CanvasGroup (UIModule): group alpha for a UI subtree.
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }
}
