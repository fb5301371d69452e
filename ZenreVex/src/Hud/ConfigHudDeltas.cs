using System.Collections.Generic;
using System.Windows;
using Common;
using ProtoBuf;

namespace ZenreVex.Hud
{
    // The offsets the user dragged HUD panels by, relative to the table's prescaled client area.
    [ProtoContract]
    public class ConfigHudDeltas : SingleFileObject<ConfigHudDeltas>
    {
        static ConfigHudDeltas _i;

        public static ConfigHudDeltas I { get => _i ?? (_i = new ConfigHudDeltas().Load()); }

        private readonly object _lock = new object();

        [ProtoMember(1)]
        public List<HudDelta> Deltas = new List<HudDelta>();

        public void ShiftDelta(HudDeltaParams p, Point delta)
        {
            lock (_lock)
            {
                // Entries are matched by Equals on their params. Drags add up, so moves of (10, 5)
                // and then (-3, 2) store (7, 7).
                var saved = Deltas.Find(x => p.Equals(x.Params));
                if (saved == null)
                    Deltas.Add(saved = new HudDelta { Params = p });
                saved.X += delta.X;
                saved.Y += delta.Y;
            }
        }

        public Point GetDelta(HudDeltaParams p)
        {
            lock (_lock)
            {
                var saved = Deltas.Find(x => p.Equals(x.Params));
                // Returns a copy, or (0, 0) when that panel was never dragged.
                return saved == null ? new Point() : new Point(saved.X, saved.Y);
            }
        }
    }

    /// <summary>
    /// One stored offset for one set of params.
    /// </summary>
    [ProtoContract]
    public class HudDelta
    {
        [ProtoMember(1)]
        public HudDeltaParams Params;

        [ProtoMember(2)]
        public double X;

        [ProtoMember(3)]
        public double Y;
    }
}
