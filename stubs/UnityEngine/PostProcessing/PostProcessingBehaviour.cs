/*
 * Stands in for the post-processing package's camera component. The effect is not rendered: only
 * whether it is enabled is kept.
 */
namespace UnityEngine.PostProcessing
{
    public class PostProcessingBehaviour : MonoBehaviour
    {
    }
}
