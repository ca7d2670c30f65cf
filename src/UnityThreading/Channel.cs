namespace UnityThreading
{
    /// <summary>
    /// <inheritdoc />
    /// </summary>
    public class Channel : Channel<object>
    {
    }
}
