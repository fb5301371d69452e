/*
 * Holds the preflop chart settings as a protobuf-saved single-file object, loaded on first access
 * of I. A raise or call cell takes the colour of whichever of its three ranges holds its value;
 * for example, 120 lies in 50 to 150 and gets the middle shade.
 */
using System.Collections.Generic;
using Common;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.Config
{
    // The preflop charts of the HUD, the popups and range research. A cell is coloured by the
    // range holding its hands per combination, in percent of the chart's average.
    [ProtoContract]
    public class ConfigPreflopDiagram : SingleFileObject<ConfigPreflopDiagram>
    {
        static ConfigPreflopDiagram _i;

        /// <summary>
        /// The first read loads the saved settings, and later reads return that same instance.
        /// </summary>
        public static ConfigPreflopDiagram I { get => _i ?? (_i = new ConfigPreflopDiagram().Load()); }

        [ProtoMember(1)]
        public bool DisplayAlternativeRangeInHUD;

        [ProtoMember(2)]
        public bool DisplayAlternativeRangeInPopups;

        [ProtoMember(3)]
        public bool DisplayAlternativeRangeInStatInfo;

        [ProtoMember(4)]
        public bool SeparateAlternativeRangeInStatInfo;

        /// <summary>
        /// OverwriteList makes a loaded list replace these defaults instead of being appended to
        /// them.
        /// </summary>
        [ProtoMember(5, OverwriteList = true)]
        public List<ColorRange> RaiseColorRanges = new List<ColorRange>
        {
            new ColorRange { Range = new Range(0, 50), Color = "#FF6E2A2A" },
            new ColorRange { Range = new Range(50, 150), Color = "#FFA83232" },
            new ColorRange { Range = new Range(150, double.PositiveInfinity), Color = "#FFE04040" }
        };

        /// <summary>
        /// Same three bounds as the raise colours, in a second set of shades.
        /// </summary>
        [ProtoMember(6, OverwriteList = true)]
        public List<ColorRange> CallColorRanges = new List<ColorRange>
        {
            new ColorRange { Range = new Range(0, 50), Color = "#FF2A4A6E" },
            new ColorRange { Range = new Range(50, 150), Color = "#FF3264A8" },
            new ColorRange { Range = new Range(150, double.PositiveInfinity), Color = "#FF4088E0" }
        };

        /// <summary>
        /// Empty unless loaded from the saved file.
        /// </summary>
        [ProtoMember(7, OverwriteList = true)]
        public List<PreflopRangeGroup> ActionProfitRanges = new List<PreflopRangeGroup>();

        [ProtoMember(8)]
        public bool ExcludeIfFacedRaiseOrBetInRangeResearch;

        [ProtoMember(9)]
        public bool ExcludeIfFacedRaiseOrBetInHudPopups;
    }
}
