/*
 * A player identified by room and nickname, carrying base stats; its hash is that of the matching
 * NicknameRoom value.
 */
using ZenreVex;
using ZenreVex.DataModel;
using ZenreVex.Poker;
using ZenreVex.Poker.PokerDatabase;

namespace ZenreVex.DataModel
{
    public class Player
    {
        public Rooms Room;
        public string Nickname;

        public BaseStats BaseStats;

        public NicknameRoom NicknameRoom
        {
            get { return Nickname.ToNicknameRoom(Room); }
        }

        public override int GetHashCode()
        {
            return new NicknameRoom { Room = Room, Nickname = Nickname }.GetHashCode();
        }
    }
}
