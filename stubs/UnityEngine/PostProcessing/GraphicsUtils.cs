/*
 * Stands in for the member of the engine's post-processing package that MaterialFactory calls.
 */
namespace UnityEngine.PostProcessing
{
    public static class GraphicsUtils
    {
        // destroys a non-null object at once; null is ignored
        public static void Destroy(Object obj)
        {
            if (obj != null)
                Object.DestroyImmediate(obj);
        }
    }
}
