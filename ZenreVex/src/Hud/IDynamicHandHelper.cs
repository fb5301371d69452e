using ZenreVex.ParseAndProcess;

namespace ZenreVex.Hud
{
    // Turns the messages of a side software that MainWindow receives whole into processed hands.
    public interface IDynamicHandHelper
    {
        // Null while the message gives no hand yet.
        Hand OnReceived(string caption);
    }
}
