/*
 * Gives the share of a tournament prize pool paid to a finishing place. A static table lists each
 * room's paid places per table size, and GetPrizePercentage handles heads-up and double-or-nothing
 * tables by formula before consulting it. A place without an entry pays 0.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Poker
{
    public class TournamentStructureProvider
    {
        /// <summary>
        /// For each table size the listed shares add up to 1, e.g. 9 seats: 0.5 + 0.3 + 0.2. Order
        /// within a list does not matter, since lookup matches size and place together.
        /// </summary>
        private static Dictionary<Rooms, List<(int TableSize, int Place, double prise)>> prises
            = new Dictionary<Rooms, List<(int TableSize, int Place, double prise)>>()
            {
                {
                    Rooms.PokerStars, new List<(int TableSize, int Place, double prise)>
                    {
                        (3, 1, 1),
                        (6, 2, 0.35),
                        (6, 1, 0.65),
                        (9, 1, 0.50),
                        (9, 2, 0.30),
                        (9, 3, 0.20),
                    }
                },
                {
                    Rooms.PartyPoker, new List<(int TableSize, int Place, double prise)>
                    {
                        (3, 1, 1),
                        (6, 2, 0.4),
                        (6, 1, 0.6),
                        (10, 1, 0.50),
                        (10, 2, 0.30),
                        (10, 3, 0.20),
                    }
                },
                {
                    Rooms.Pacific, new List<(int TableSize, int Place, double prise)>
                    {
                        (3, 1, 1),
                        (9, 1, 0.5),
                        (9, 2, 0.3),
                        (9, 3, 0.2),
                        (10, 1, 0.5),
                        (10, 2, 0.3),
                        (10, 3, 0.2),
                    }
                },
                {
                    Rooms.IPoker, new List<(int TableSize, int Place, double prise)>
                    {
                        (3, 1, 1),
                        (6, 2, 0.3),
                        (6, 1, 0.7),
                        (9, 1, 0.5),
                        (9, 2, 0.3),
                        (9, 3, 0.2),
                    }
                },
                {
                    Rooms.WinningPokerNetwork, new List<(int TableSize, int Place, double prise)>
                    {
                        (3, 1, 1),
                        (6, 2, 0.35),
                        (6, 1, 0.65),
                        (9, 1, 0.5),
                        (9, 2, 0.3),
                        (9, 3, 0.2),
                    }
                },
                {
                    Rooms.Winamax, new List<(int TableSize, int Place, double prise)>
                    {
                        (3, 1, 1),
                        (5, 2, 0.35),
                        (5, 1, 0.65),
                        (6, 2, 0.35),
                        (6, 1, 0.65),
                        (10, 1, 0.5),
                        (10, 2, 0.3),
                        (10, 3, 0.2),
                        (9, 1, 0.5),
                        (9, 2, 0.3),
                        (9, 3, 0.2),
                    }
                }                
                
            };

        public static double GetPrizePercentage(Rooms room, TournamentInfo info, int place)
        {
            if (info.TableSize == 2)
                return place == 1 ? 1 : 0;

            // Top half of the table each receive 2/TableSize: with 10 seats, places 1-5 get 0.2
            // each; with 5 seats, places 1 and 2 pass 2 <= 2.5 and get 0.4 each.
            if (info.IsDoubleOrNothing)
            {
                if (place <= (info.TableSize / 2.0))
                    return 2.0 / info.TableSize;
                return 0;
            }

            // item is null only when GetValue yields no list; with no matching entry,
            // FirstOrDefault gives the default tuple, whose prise of 0 is returned.
            var item = prises.GetValue(room)?.FirstOrDefault(x => x.TableSize == info.TableSize && x.Place == place);
            if (item == null)
                return 0;

            return item.Value.prise;
        }
    }
}
