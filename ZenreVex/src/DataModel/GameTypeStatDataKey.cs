/*
 * Protobuf-serializable key pairing a game type option id with an optional hero, for looking up
 * per-game-type statistics.
 */
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    [ProtoContract]
    public struct GameTypeStatDataKey
    {
        [ProtoMember(1)] public int GameTypeOptionId;

        [ProtoMember(2)] public NicknameRoom? Hero;

        public GameTypeStatDataKey(int gameTypeOptionId, NicknameRoom? hero)
        {
            GameTypeOptionId = gameTypeOptionId;
            Hero = hero;
        }
    }
}
