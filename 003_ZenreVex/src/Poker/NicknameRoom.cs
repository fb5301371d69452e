namespace ZenreVex.Poker
{
    /// <summary>
    /// A player: a nickname in a room. Equal when both are equal, so it serves as a key.
    /// </summary>
    public struct NicknameRoom
    {
        public string Nickname;

        public Rooms Room;
    }
}
