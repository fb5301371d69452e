using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Model
{
    // Published after an entity was cloned, so that what belongs to the source's id can follow
    // to the clone's.
    public class MultiEntityCloned<T> : CompositePresentationEvent<MultiEntityClonedEventArgs<T>>
    {
    }

    public class MultiEntityClonedEventArgs<T>
    {
        public MultiEntityClonedEventArgs(T source, T clone)
        {
            Source = source;
            Clone = clone;
        }

        public T Source { get; }

        public T Clone { get; }
    }
}
