/*
 * Prism events carrying the action view model that became selected or unselected in a filter.
 */
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.FilterEditor
{
    public class ActionInFilterSelected : CompositePresentationEvent<ActionInFilterViewModel>
    {
    }

    public class ActionInFilterUnselected : CompositePresentationEvent<ActionInFilterViewModel>
    {
    }
}
