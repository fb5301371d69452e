using Common;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    // How filter descriptions look: the fonts of a step's title, details and footnote, and the
    // indent of the details.
    [ProtoContract]
    public class ConfigFilterDescription : SingleFileObject<ConfigFilterDescription>
    {
        static ConfigFilterDescription _i;

        public static ConfigFilterDescription I { get => _i ?? (_i = new ConfigFilterDescription().Load()); }

        [ProtoMember(1)]
        public FontOptions PlayersActionFont = new FontOptions { FontSize = 14, Foreground = "LightGreen", IsBold = true };

        [ProtoMember(2)]
        public FontOptions VillainsActionFont = new FontOptions { FontSize = 14, Foreground = "Salmon", IsBold = true };

        [ProtoMember(3)]
        public FontOptions DetailsFont = FontOptions.Default;

        [ProtoMember(4)]
        public FontOptions FootnoteFont = new FontOptions { FontSize = 12, Foreground = "Gray" };

        [ProtoMember(5)]
        public string Indent = "    ";
    }
}
