using ZenreVex.Poker;

namespace ZenreVex.Import.Entities;

/// <summary>
/// Represents a hand history loaded from the database.
/// </summary>
public class HandHistoryFromDb
{
    /// <summary>
    /// The hand history text.
    /// </summary>
    public string Hh;
    /// <summary>
    /// The database id of the hand history.
    /// </summary>
    public int HhDatabaseId;
    /// <summary>
    /// The room of the hand history.
    /// </summary>
    public Rooms Room;
}
