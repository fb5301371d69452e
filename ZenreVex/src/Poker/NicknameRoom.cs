using System.Collections.Generic;
using ProtoBuf;

namespace ZenreVex.Poker
{
    /// <summary>
    /// A player: a nickname in a room. Equal when both are equal, so it serves as a key.
    /// </summary>
    [ProtoContract]
    public struct NicknameRoom : IPlayersProvider
    {
        [ProtoMember(1)]
        public string Nickname;

        [ProtoMember(2)]
        public Rooms Room;

        public IEnumerable<NicknameRoom> GetPlayers()
        {
            return new[] { this };
        }

        public override string ToString()
        {
            return $"{Nickname} ({Room.FullName()})";
        }
    }

    // One player or several grouped as one (an alias).
    public interface IPlayersProvider
    {
        IEnumerable<NicknameRoom> GetPlayers();
    }
}
