using Microsoft.Practices.Prism.Events;

namespace Common.CompositeEvents
{
    // Published with the settings object after it has been saved.
    public class SingletonChanged<T> : CompositePresentationEvent<T>
    {
    }
}
