namespace ZenreVex.Common
{
    // Something that can tell it still holds its default values.
    public interface IHasIsDefault
    {
        bool IsDefault();
    }
}
