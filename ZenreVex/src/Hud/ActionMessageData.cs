using ZenreVex.Poker;

namespace ZenreVex.Hud;

/// <summary>
/// Represents the data for an action message in dynamic message.
/// </summary>
public class ActionMessageData : IDynamicMessageData
{
    /// <summary>
    /// Backing fields hold the IDynamicMessageData members. The public fields below carry the
    /// action details.
    /// </summary>
    private DynamicMessageTypes _type;
    private long _gameNumber;
    private nint _tableHwnd;
    private string _originalMessage;

    /// <summary>
    /// Gets or sets the type of the action message.
    /// </summary>
    public DynamicMessageTypes Type
    {
        get
        {
            // Type is stored as given. Nothing here checks that it matches an action message.
            return _type;
        }
        set
        {
            _type = value;
        }
    }

    /// <summary>
    /// Gets or sets the game number associated with the action.
    /// </summary>
    public long GameNumber
    {
        get
        {
            return _gameNumber;
        }
        set
        {
            _gameNumber = value;
        }
    }

    /// <summary>
    /// Gets or sets the handle to the table that the action is associated with.
    /// </summary>
    public nint TableHwnd
    {
        get
        {
            // The window handle is used only as a key and in ToString output. This class never
            // dereferences it.
            return _tableHwnd;
        }
        set
        {
            _tableHwnd = value;
        }
    }

    /// <summary>
    /// The nickname of the acting player.
    /// </summary>
    public string Nickname;
    /// <summary>
    /// The type of the action.
    /// </summary>
    public ActionTypes ActionType;
    /// <summary>
    /// The bet amount of the action.
    /// </summary>
    public double BetAmount;

    /// <summary>
    /// The original message.
    /// </summary>
    public string OriginalMessage
    {
        get
        {
            return _originalMessage;
        }
        set
        {
            _originalMessage = value;
        }
    }

    /// <summary>
    /// Returns a string representation of the ActionMessageData object.
    /// </summary>
    /// <returns>A string representation of the ActionMessageData object.</returns>
    public override string ToString()
    {
        // The format is game number and handle separated by semicolons, then nickname, action and
        // amount separated by spaces. The bet amount uses the current culture's number format.
        return string.Format("{0};{1};{2} {3} {4}", this.GameNumber, this.TableHwnd, this.Nickname, this.ActionType, this.BetAmount);
    }
}
