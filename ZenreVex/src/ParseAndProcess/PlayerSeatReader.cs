/*
 * Parses one seat line by advancing a single StringReader: seat number, then nickname, then
 * optionally stack size.
 */
using ZenreVex.ParseAndProcess.Parsers;

namespace ZenreVex.ParseAndProcess
{
  public class PlayerSeatReader : IPlayerSeatReader
  {
    public PlayerParsedData ReadPlayerOnSeat(StringReader reader, bool readStacksize)
    {
      int seatNmb = reader.Skip(5).ReadInt().Value;
      // The nickname stops at the line's last '(', so any earlier parentheses stay in the name,
      // and TrimEnd strips the spaces before it.
      PlayerParsedData playerParsedData = new PlayerParsedData()
      {
        SeatNmb = seatNmb,
        Nickname = reader.Skip(2).ReadUntil(reader.Line.LastIndexOf('(')).TrimEnd()
      };
      if (readStacksize)
        playerParsedData.Stacksize = reader.Skip(1).ReadDouble();
      return playerParsedData;
    }
  }
}
