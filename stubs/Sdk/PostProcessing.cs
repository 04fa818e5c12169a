// Stand-in for the post-processing package's GraphicsUtils: Destroy destroys the object.
namespace UnityEngine.PostProcessing
{
    public static class GraphicsUtils
    {
        public static void Destroy(Object obj) => Object.Destroy(obj);
    }
}
