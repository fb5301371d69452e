/*
 * A Prism composite event with an untyped object payload; its type alone identifies it.
 */
using Microsoft.Practices.Prism.Events;

namespace Common.CompositeEvents
{
    public class ManualImportStarted : CompositePresentationEvent<object>
    {
    }
}
