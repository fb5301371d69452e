/*
 * Declares GetCharStrByName as an IGetCharacterticString and adds an implementation that returns
 * an object's ToString result.
 */
using ZenreVex.DataModel;
using ZenreVex.Poker;
using NCalc;

namespace ZenreVex.DataModel
{
    public partial class GetCharStrByName : IGetCharacterticString
    {
    }

    public class GetCharStrByToString : IGetCharacterticString
    {
        public string GetCharString(object obj)
        {
            return obj.ToString();
        }
    }
}
