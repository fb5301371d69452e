namespace ZenreVex.Common.SearchDialog
{
    public interface ISearchableItem
    {
        // The text the search dialog matches and shows.
        string SearchableText { get; }
    }
}
