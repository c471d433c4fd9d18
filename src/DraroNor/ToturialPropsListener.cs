namespace DraroNor
{
    /// <summary>
    /// Told by the tutorial arena's props.
    /// </summary>
    public interface ToturialPropsListener
    {
        void OnMoveIntoCenter();
    }
}
