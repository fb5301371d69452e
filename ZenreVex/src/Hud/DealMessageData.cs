using Common;
using ZenreVex.Poker;
using System.Collections.Generic;

namespace ZenreVex.Hud;

/// <summary>
/// Represents the data for a deal message.
/// </summary>
public class DealMessageData : IDynamicMessageData
{
    /// <summary>
    /// These fields implement IDynamicMessageData. Street and NewBoardCards are public fields set
    /// directly by callers.
    /// </summary>
    private DynamicMessageTypes _type;
    private long _gameNumber;
    private nint _tableHwnd;
    private string _originalMessage;

    /// <summary>
    /// Gets or sets the type of the dynamic message.
    /// </summary>
    public DynamicMessageTypes Type
    {
        get
        {
            // Type is returned as stored. Nothing here ties it to a deal message.
            return _type;
        }
        set
        {
            _type = value;
        }
    }

    /// <summary>
    /// Gets or sets the game number.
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
    /// Gets or sets the handle to the table that the deal is associated with.
    /// </summary>
    public nint TableHwnd
    {
        get
        {
            return _tableHwnd;
        }
        set
        {
            _tableHwnd = value;
        }
    }

    /// <summary>
    /// The street that was dealt.
    /// </summary>
    public Streets Street;
    /// <summary>
    /// The board cards dealt on this street.
    /// </summary>
    public List<Card> NewBoardCards = new List<Card>();

    /// <summary>
    /// Gets or sets the original message.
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
    /// Returns a string representation of the DealMessageData object.
    /// </summary>
    /// <returns>A string representation of the DealMessageData object.</returns>
    public override string ToString()
    {
        // When NewBoardCards is null the text after the colon is empty, so ToString stays safe to
        // call on a partly filled message.
        return string.Format(
            "Deal, {0}, {1}, {2}:{3}", this.GameNumber, this.TableHwnd, this.Street, this.NewBoardCards?.AggregateToStr(x => x.ToString(), null));
    }
}
