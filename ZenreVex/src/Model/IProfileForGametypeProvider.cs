namespace ZenreVex.Model
{
    // The popup profile of a game type; nothing provides one: the game type names its profile
    // (GameTypeOption.PopupProfile).
    public interface IProfileForGametypeProvider
    {
    }
}
