using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    [ProtoContract]
    public class ConfigLanguage : SingleFileObject<ConfigLanguage>
    {
        static ConfigLanguage _i;

        public static ConfigLanguage I { get => _i ?? (_i = new ConfigLanguage().Load()); }

        /// <summary>
        /// The language the user chose; null follows the system.
        /// </summary>
        [ProtoMember(1)]
        public Languages? CustomLanguage;

        public Languages Language => CustomLanguage ?? LanguageHelper.GetDefaultLanguage();
    }
}
