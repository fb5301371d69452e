using Microsoft.Practices.Prism.Events;

namespace ZenreVex.DataView
{
    // The events of one popup tree: the popups opened from one another share these hubs, so an
    // event in one of them reaches only its own tree.
    public class FiltersDataChangedEventAggregator : EventAggregator
    {
    }

    public class DisplayDataChangedEventAggregator : EventAggregator
    {
    }

    public class PlayerBadgeActivatedEventAggregator : EventAggregator
    {
    }

    public class PlayerBadgeDeactivatedEventAggregator : EventAggregator
    {
    }

    public class ExpressionStatChangedEventAggregator : EventAggregator
    {
    }
}
