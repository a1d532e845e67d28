// Stand-in for the two pieces of the post-processing stack that src/ calls: the camera's effect
// (a renderer's work, not rebuilt) and GraphicsUtils.Destroy.
namespace UnityEngine.PostProcessing
{
    public class PostProcessingBehaviour : MonoBehaviour { }

    public static class GraphicsUtils
    {
        public static void Destroy(Object obj) => Object.Destroy(obj);
    }
}
