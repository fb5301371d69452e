/*
 * Holds actions that arrive before their game's StartHand and releases them when it comes. Once a
 * game has started, its later messages pass straight through. Both collections are static and
 * shared by every caller.
 */
using System.Collections.Generic;
using Common;

namespace ZenreVex.Hud
{
    public class EarlyActionsManager
    {
        private static Dictionary<long, List<IDynamicMessageData>> earlyActionsByGameNumber = new Dictionary<long, List<IDynamicMessageData>>();

        private static HashSet<long> gameNumbersIgnoredActions = new HashSet<long>();

        /// <summary>
        ///     если действие получено первым, запоминает его в <see cref="earlyActionsByGameNumber" /> и возвращает action==null
        /// </summary>
        public static bool OnMessageReceived(IDynamicMessageData data,
            out List<IDynamicMessageData> earlyActions)
        {
            // StartHand always returns true, and earlyActions is null when nothing was queued.
            if (data.Type == DynamicMessageTypes.StartHand)
            {
                gameNumbersIgnoredActions.Add(data.GameNumber);

                if (earlyActionsByGameNumber.TryGetValue(data.GameNumber, out earlyActions))
                {
                    earlyActionsByGameNumber.Remove(data.GameNumber);
                    return true;
                }
                else
                    return true;
            }

            earlyActions = null;

            if (gameNumbersIgnoredActions.Contains(data.GameNumber))
                return true;

			// Returning false means the message was held for this game's StartHand.
			earlyActionsByGameNumber.AddOrAddToList(data.GameNumber, data);

            return false;
        }
    }
}
