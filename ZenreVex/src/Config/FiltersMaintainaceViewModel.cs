namespace ZenreVex.Config
{
    // The maintenance page's part for players' filters. No line of the program gives it a task
    // yet, so it holds nothing.
    public class FiltersMaintainaceViewModel : global::Common.ObservableObject
    {
    }
}
