namespace ZenreVex.Model.Interfaces
{
    // Content the user aligns in its cell (its HorizontalAlignment and VerticalAlignment). The
    // members stay on the classes: an interface naming the WPF alignment types could not be
    // loaded where WPF is missing (the tests under Mono).
    public interface IAlignable
    {
    }
}
