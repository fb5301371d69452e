using System;
using System.Collections.Generic;
using Common;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.RangeResearch
{
    // A colour the user marks players with.
    [ProtoContract]
    public class ColorMarker
    {
        [ProtoMember(1)]
        public Guid Id = Guid.NewGuid();

        // As "#RRGGBB"; null for "no marker".
        [ProtoMember(2)]
        public string Color { get; set; }

        [ProtoMember(3)]
        public List<NicknameRoom> Players = new List<NicknameRoom>();

        public override string ToString()
        {
            return Color;
        }
    }

    [ProtoContract]
    public class ConfigColorMarkers : SingleFileObject<ConfigColorMarkers>
    {
        static ConfigColorMarkers _i;

        public static ConfigColorMarkers I { get => _i ?? (_i = new ConfigColorMarkers().Load()); }

        // Until the user saves his own, four markers with fixed ids, so reports keep them.
        [ProtoMember(1, OverwriteList = true)]
        public List<ColorMarker> ColorMarkers = new List<ColorMarker>
        {
            new ColorMarker { Id = new Guid("5c1e4a6e-0001-4c6b-9a51-3f1d2e7b8a01"), Color = "#E53935" },
            new ColorMarker { Id = new Guid("5c1e4a6e-0002-4c6b-9a51-3f1d2e7b8a01"), Color = "#43A047" },
            new ColorMarker { Id = new Guid("5c1e4a6e-0003-4c6b-9a51-3f1d2e7b8a01"), Color = "#1E88E5" },
            new ColorMarker { Id = new Guid("5c1e4a6e-0004-4c6b-9a51-3f1d2e7b8a01"), Color = "#FDD835" }
        };
    }
}
