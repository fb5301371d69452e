using Microsoft.Practices.Prism.Events;

namespace Common
{
    // Published once the main window has loaded.
    public class ApplicationLoaded : CompositePresentationEvent<object>
    {
    }
}
