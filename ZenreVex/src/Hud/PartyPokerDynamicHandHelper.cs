using System;
using System.Collections.Generic;
using Common;
using ZenreVex.OCR.TableTitleOCR;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    // The PartyPoker caption tool's messages (StartHand, Action and Deal in the caption layout, see
    // DynamicMessageParser) turned into processed hands, one builder per table.
    public class PartyPokerDynamicHandHelper : IDynamicHandHelper
    {
        private readonly Dictionary<IntPtr, HandFromMessageManager> _handFromMessageManagers = new Dictionary<IntPtr, HandFromMessageManager>();

        // An action that comes before its StartHand is held back (null) and built in with it.
        public Hand OnReceived(string caption)
        {
            IDynamicMessageData data = DynamicMessageParser.Parse(caption, SideSoftware.PartyCaption);
            if (!EarlyActionsManager.OnMessageReceived(data, out List<IDynamicMessageData> earlyActions))
                return null;

            var sequence = new DynamicMessagesSequence(data, earlyActions, SideSoftware.PartyCaption);

            if (!_handFromMessageManagers.TryGetValue(sequence.TableHwnd, out HandFromMessageManager manager))
            {
                manager = new HandFromMessageManager(Rooms.PartyPoker, SideSoftware.PartyCaption,
                    HeronameProviderFactory.GetHeronameProvider(Rooms.PartyPoker),
                    TableTitleDataHelperFactory.GeTableTitleDataHelper(Rooms.PartyPoker),
                    VerifyTableTitleFactory.GetVerifyTableTitle(Rooms.PartyPoker));
                _handFromMessageManagers.Add(sequence.TableHwnd, manager);
            }

            Hand hand = manager.GetHand(sequence);
            hand.Process(Workflow.Get<IRegHelper>() ?? new RegHelper_EveryoneFish());
            return hand;
        }
    }
}
