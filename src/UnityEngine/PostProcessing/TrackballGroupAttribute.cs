/*
 * Parameterless marker attribute, meaningful only by its presence on a field.
 */
namespace UnityEngine.PostProcessing
{
    public sealed class TrackballGroupAttribute : PropertyAttribute
    {
        public TrackballGroupAttribute() { }
    }
}
