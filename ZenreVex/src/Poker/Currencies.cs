namespace ZenreVex.Poker
{
    public enum Currencies
    {
        USD,
        EUR,
        GBP,
        // Play money of the rooms' point tournaments.
        Points
    }

    public interface IHasCurrency
    {
        Currencies Currency { get; }
    }
}
