// Stand-in for part of Unity's Post Processing Stack v1 (UnityEngine.PostProcessing), written for this project; not Unity's code.
// The project's own attribute classes of this namespace stay in src/UnityEngine/PostProcessing/.
namespace UnityEngine.PostProcessing
{
    public class PostProcessingBehaviour : MonoBehaviour
    {
        public PostProcessingProfile profile;
    }

    public class PostProcessingProfile : ScriptableObject
    {
        public AntialiasingModel antialiasing = new AntialiasingModel();
        public ColorGradingModel colorGrading = new ColorGradingModel();
    }

    public abstract class PostProcessingModel
    {
        public bool enabled { get; set; }
    }

    public class AntialiasingModel : PostProcessingModel
    {
    }

    public class ColorGradingModel : PostProcessingModel
    {
    }
}
