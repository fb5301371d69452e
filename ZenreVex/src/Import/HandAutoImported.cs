using Microsoft.Practices.Prism.Events;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
    /// <summary>
    /// Published for each hand the automatic import stores; the HUD redraws its table.
    /// </summary>
    public class HandAutoImported : CompositePresentationEvent<Hand>
    {
    }
}
