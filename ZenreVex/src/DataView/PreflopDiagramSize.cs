namespace ZenreVex.DataView
{
    // A size of the 13x13 preflop chart: Edge is the side of the whole chart.
    public class PreflopDiagramSize
    {
        public PreflopDiagramSize(int id, double edge)
        {
            Id = id;
            Edge = edge;
        }

        public int Id { get; }

        public double Edge { get; }
    }
}
