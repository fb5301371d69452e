using ZenreVex.Poker;

namespace ZenreVex.Model
{
    // A group of the postflop diagram: the hands making one hand value (the bit Id of HandValues).
    public class FilterGroup
    {
        public FilterGroup(int id)
        {
            Id = id;
        }

        public int Id { get; }

        public string Name => ((HandValues)(1 << Id)).ToString();
    }
}
