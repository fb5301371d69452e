using Microsoft.Practices.Prism.Events;

namespace Common.CompositeEvents
{
    /// <summary>
    /// Published with the settings object after it has been saved.
    /// </summary>
    public class SingletonChanged<T> : CompositePresentationEvent<T>
    {
    }
}
