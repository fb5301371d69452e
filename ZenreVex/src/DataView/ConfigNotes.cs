using Common;
using ProtoBuf;

namespace ZenreVex.DataView
{
    // How players' notes and the marks of stats with notes look.
    [ProtoContract]
    public class ConfigNotes : SingleFileObject<ConfigNotes>
    {
        static ConfigNotes _i;

        public static ConfigNotes I { get => _i ?? (_i = new ConfigNotes().Load()); }

        /// <summary>
        /// IsRequired makes protobuf-net write the value even when it is 0. Without it, a saved 0
        /// would be replaced by the initializer on load.
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public double NotesFontSize = 12;

        [ProtoMember(2)]
        public string NotesForeground = "LightGray";

        [ProtoMember(3, IsRequired = true)]
        public double DateFontSize = 10;

        [ProtoMember(4)]
        public string DateForeground = "Gray";

        [ProtoMember(5)]
        public string Background = "#FF2D2D30";

        [ProtoMember(6)]
        public string SeparatorBrush = "Gray";

        [ProtoMember(7)]
        public string StatNoteMarkerBrush = "Orange";
    }
}
