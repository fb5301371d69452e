/*
 * Groups one dynamic message with the early actions queued for the same game, so they travel as
 * one unit. The game number and table handle are taken from that first message, and the room is
 * derived from the side software. Type, StartHandMessage and the other read-only properties all
 * look at the first entry of Messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Poker;

//------------------------------------------------------------------------------------------
namespace ZenreVex.Hud
{
    /// <summary>
    /// контейнер, содержит стартхэйнд-сообщение, его индекс на столе, общий индекс, список последующих сообщений с действиями, которые не успели поступить вврем получения стартхэндного сообщения
    /// </summary>
    public class DynamicMessagesSequence
    {
        /// <summary>
        /// The constructor puts the triggering message first, so Messages holds at least one entry
        /// after construction.
        /// </summary>
        public List<IDynamicMessageData> Messages;

        public int IndexOnTable;

        public int IndexOverall;

        public long GameNumber;

        public IntPtr TableHwnd;

        public SideSoftware SideSoftware;

        public Rooms Room;
        
        public DynamicMessageTypes Type => Messages.First().Type;
        
        public bool IsStarupMessage => Type == DynamicMessageTypes.StartHand;
        
        public IDynamicMessageData FirstMessage => Messages.First();

        /// <summary>
        /// Null when the first message is not a StartHand.
        /// </summary>
        public StartHandMessageData StartHandMessage => Messages.First() as StartHandMessageData;

        public string IndexString => $"#{IndexOverall} (#{IndexOnTable})";

        /// <summary>
        /// True when at least one early action was appended after the first message.
        /// </summary>
        public bool ContainsEarlyActions => Messages.Count > 1;


        //------------------------------------------------------------------------------------------
        public DynamicMessagesSequence( IDynamicMessageData msg, List<IDynamicMessageData> earlyActions, SideSoftware sideSoftware, int indexOverall = 0, int indexOnTable = 0 )
        {
            Messages = new List<IDynamicMessageData>();
            Messages.Add( msg );

            // A null or empty early-action list leaves only the first message.
            if( earlyActions?.Count > 0 )
                Messages.AddRange( earlyActions );

            GameNumber = msg.GameNumber;
            TableHwnd = msg.TableHwnd;
            SideSoftware = sideSoftware;
            Room = sideSoftware.ToRoom();

            IndexOnTable = indexOnTable;
            IndexOverall = indexOverall;
        }

        public override string ToString()
        {
            // With two early actions, overall index 5 and table index 2, this prints the first
            // message followed by " + 3; #5 (#2)".
            return Messages.FirstOrDefault() + (Messages.Count > 1 ? " + " + Messages.Count : null) + "; #" + IndexOverall + " (#" + IndexOnTable + ")";
        }
    }
}
