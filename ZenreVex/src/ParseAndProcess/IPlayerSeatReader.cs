/*
 * Reads a player's seat from a StringReader into a seat number, a nickname and an optional stack.
 */
using ZenreVex.ParseAndProcess.Parsers;

namespace ZenreVex.ParseAndProcess
{
    public interface IPlayerSeatReader
    {
        PlayerParsedData ReadPlayerOnSeat(StringReader reader, bool readStacksize);
    }

    public class PlayerParsedData
    {
        public int SeatNmb;
        public string Nickname;
        /// <summary>
        /// Nullable, so it can stay null when readStacksize is false.
        /// </summary>
        public double? Stacksize;
    }
}
