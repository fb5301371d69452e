using System.Collections.Generic;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    // Several nicknames of one person, whose hands the reports take together.
    [ProtoContract]
    public class PlayerAlias : MultiEntity, IPlayersProvider
    {
        [ProtoMember(1)]
        public List<NicknameRoom> Players = new List<NicknameRoom>();

        public IEnumerable<NicknameRoom> GetPlayers()
        {
            return Players;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
