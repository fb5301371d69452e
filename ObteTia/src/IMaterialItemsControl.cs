namespace ObteTia
{
    /// <summary>
    /// An items control whose items can be reordered by dragging (see ItemsControlExtensions.MoveItem).
    /// </summary>
    public interface IMaterialItemsControl
    {
    }
}
