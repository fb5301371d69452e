using System.Collections.Generic;
using Common;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
    [ProtoContract]
    public class ConfigHeronames : SingleFileObject<ConfigHeronames>
    {
        static ConfigHeronames _i;

        public static ConfigHeronames I { get => _i ?? (_i = new ConfigHeronames().Load()); }

        // Every nickname the user plays under, by room.
        [ProtoMember(1)]
        public Dictionary<Rooms, List<string>> Heronames = new Dictionary<Rooms, List<string>>();

        // The hero's nickname in a room where the user has exactly one; null when there is none or
        // the choice is not clear.
        public string GetSingleHeroname(Rooms room)
        {
            List<string> heronames = Heronames.GetValue(room);
            return heronames?.Count == 1 ? heronames[0] : null;
        }
    }
}
