/*
 * Checks that a seat line yields the seat number, a nickname that may itself contain parentheses,
 * and a stack stripped of its currency sign and thousands separators.
 */
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Parsers;
using Xunit;

namespace CalsaLia.Tests.ParseAndProcess
{
    public class PlayerSeatReaderTests
    {
        [Theory]
        [InlineData("Seat 3: John (Doe) ($1,250.50 in chips)", true, 3, "John (Doe)", 1250.5)]
        [InlineData("Seat 10: Ann (1500 in chips) is sitting out", true, 10, "Ann", 1500.0)]
        [InlineData("Seat 1: Bob (100 in chips)", false, 1, "Bob", null)]
        public void ReadPlayerOnSeat_ReadsSeatNicknameAndStack(string line, bool readStacksize, int seat, string nickname, double? stacksize)
        {
            var data = new PlayerSeatReader().ReadPlayerOnSeat(new StringReader(line), readStacksize);

            // The third case leaves Stacksize null because readStacksize is false, even though the
            // line carries a stack.
            Assert.Equal((seat, nickname, stacksize), (data.SeatNmb, data.Nickname, data.Stacksize));
        }
    }
}
