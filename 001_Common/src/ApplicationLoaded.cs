using Microsoft.Practices.Prism.Events;

namespace Common
{
    /// <summary>
    /// Published once the main window has loaded.
    /// </summary>
    public class ApplicationLoaded : CompositePresentationEvent<object>
    {
    }
}
