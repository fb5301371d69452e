namespace ZenreVex.Model
{
    // Content that shows the stat of one filter.
    public interface IFilterContainer
    {
        int FilterId { get; set; }
    }
}
