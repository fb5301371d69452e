/*
 * The four betting rounds of a hand, in the order they are played.
 */
namespace CalsaLiaLive
{
    public enum Street
    {
        Preflop,
        Flop,
        Turn,
        River
    }
}
