using ZenreVex.Poker;

namespace ZenreVex.Hud;

/// <summary>
/// Represents the data for a player message.
/// </summary>
public class PlayerMessageData
{
    /// <summary>
    /// The nickname of the player.
    /// </summary>
    public string Nickname;
    /// <summary>
    /// The seat number of the player.
    /// </summary>
    public int SeatNmb;
    /// <summary>
    /// The position of the player.
    /// </summary>
    public Positions Position;
    /// <summary>
    /// The initial stack size of the player.
    /// </summary>
    public double InitialStacksize;
    /// <summary>
    /// Whether the player is sitting out.
    /// </summary>
    public bool IsSittingOut;

    /// <summary>
    /// Returns a string representation of the PlayerMessageData object.
    /// </summary>
    /// <returns>A string representation of the PlayerMessageData object.</returns>
    public override string ToString()
    {
        // The sitting-out suffix is added only when IsSittingOut is true. Otherwise the fifth
        // placeholder is null and formats as empty. The stack size uses the current culture's
        // number format.
        return string.Format("{0}, {1}, {2}, {3}{4}", this.Nickname, this.SeatNmb, this.InitialStacksize, this.Position, this.IsSittingOut ? ", seating out" : null);
    }
}
