using System.Collections.Generic;
using Common;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
    [ProtoContract]
    public class ConfigRooms : SingleFileObject<ConfigRooms>
    {
        static ConfigRooms _i;

        public static ConfigRooms I { get => _i ?? (_i = new ConfigRooms().Load()); }

        // The hero's nickname the user set for a room.
        [ProtoMember(1)]
        public Dictionary<Rooms, string> Heronames = new Dictionary<Rooms, string>();

        // Null when no nickname is set for the room.
        public string GetHeroname(Rooms room)
        {
            string heroname = Heronames.GetValue(room);
            return string.IsNullOrWhiteSpace(heroname) ? null : heroname;
        }
    }
}
