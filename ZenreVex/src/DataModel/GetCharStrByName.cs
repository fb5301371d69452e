namespace ZenreVex.DataModel
{
    public interface IGetCharacterticString
    {
        string GetCharString(object obj);
    }

    public partial class GetCharStrByName
    {
        // The object's Name, e.g. a filter's or a game type's.
        public string GetCharString(object obj)
        {
            var type = obj.GetType();
            return (type.GetProperty("Name")?.GetValue(obj) ?? type.GetField("Name")?.GetValue(obj))?.ToString();
        }
    }
}
