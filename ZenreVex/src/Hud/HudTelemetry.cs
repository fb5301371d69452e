/*
 * Gives two HUD settings as text properties: the number of configured game types, and whether HUD
 * logging is on, written "True" or "False".
 */
using System.Collections.Generic;
using ZenreVex.Config;
using ZenreVex.Model;

namespace ZenreVex.Hud
{
    /// <summary>
    /// HUD set-up figures sent with the closing event.
    /// </summary>
    public static class HudTelemetry
    {
        public static IDictionary<string, string> GetProperties()
        {
            return new Dictionary<string, string>
            {
                { "Game types count", ConfigGameTypes.I.GameTypes.Count.ToString() },
                { "Hud logging", ConfigLogging.I.EnableHudLogging.ToString() }
            };
        }
    }
}
