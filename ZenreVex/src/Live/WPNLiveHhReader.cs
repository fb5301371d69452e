/*
 * Parses hand-history text line by line. Each line is tried against a fixed series of patterns,
 * and lines that match none are ignored. Seat and blind lines build the starting state, street and
 * action lines append live actions, and the pot line opens the summary that the player lines then
 * fill. Order matters: a name needs an earlier seat line, the button must precede the seats, and
 * returned bets must precede the summary lines.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Common;
using CalsaLiaLive;
using CalsaLiaLive.LiveActions;

namespace ZenreVex.Live
{
    /// <summary>
    /// Reads the hand-history text of WPNLiveHhConverter back into the live actions it was written
    /// from: raises get their totals again, every seat's summary line its shown cards and what it
    /// collected. What the text leaves out (a tournament, the table name without its prefix) stays
    /// unknown.
    /// </summary>
    public class WPNLiveHhReader
    {
        public LiveHandActions Read(string hh)
        {
            var start = new StartHandLive();
            var hand = new LiveHandActions { StartHandLive = start };
            // What each seat has put in on the current street, as LiveActionPostProcessor counts it.
            var streetBets = new Dictionary<int, double>();
            var returnedBets = new Dictionary<int, double>();
            SummaryLive summary = null;
            int dealerSeatNmb = 0;
            // Finds a seat by exact nickname. A name with no earlier seat line throws
            // InvalidOperationException.
            PlayerSeatInfoLive Seat(Group nickname) => start.Seats.First(x => x.Nickname == nickname.Value);

            // Listing CRLF before LF removes Windows line ends whole. A leftover carriage return
            // would keep every $-anchored pattern from matching.
            foreach (var line in hh.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                Match m;
                if ((m = Regex.Match(line, @"^Game started at: (.+)$")).Success)
                    start.Date = DateTime.ParseExact(m.Groups[1].Value, "yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
                else if ((m = Regex.Match(line, @"^Game ID: (\d+) (\S+)/(\S+) (.*) \((Omaha|Hold'em)\) (\d+)-max$")).Success)
                {
                    // Example: "Game ID: 123 0.5/1 Table 5 (Hold'em) 6-max" gives game 123, blinds
                    // 0.5 and 1, table "Table 5" and size 6.
                    start.GameNumber = long.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture);
                    start.SBAmount = Number(m.Groups[2]);
                    start.BBAmount = Number(m.Groups[3]);
                    start.TableName = m.Groups[4].Value;
                    start.IsOmaha = m.Groups[5].Value == "Omaha";
                    start.TableSize = int.Parse(m.Groups[6].Value, CultureInfo.InvariantCulture);
                }
                else if ((m = Regex.Match(line, @"^Seat (\d+) is the button$")).Success)
                    dealerSeatNmb = int.Parse(m.Groups[1].Value);
                else if ((m = Regex.Match(line, @"^Seat (\d+): (.+) \((\S+)\)\.$")).Success)
                {
                    // The nickname group backtracks to the last parenthesised stack, so "Seat 3:
                    // Bob (x) (100)." gives the nickname "Bob (x)" and a stack of 100.
                    var seatNmb = int.Parse(m.Groups[1].Value);
                    start.Seats.Add(new PlayerSeatInfoLive { SeatNmb = seatNmb, Nickname = m.Groups[2].Value, Stacksize = Number(m.Groups[3]), IsDealer = seatNmb == dealerSeatNmb });
                }
                else if ((m = Regex.Match(line, @"^Player (.+) ante \((\S+)\)$")).Success)
                    start.Ante = Number(m.Groups[2]);
                else if ((m = Regex.Match(line, @"^Player (.+) (has small blind|has big blind|straddle) \((\S+)\)$")).Success)
                {
                    // The flags are ORed, so a seat that posts more than one kind keeps each flag.
                    // The street bet is set to the posted amount, replacing any earlier value
                    // rather than adding to it.
                    var seat = Seat(m.Groups[1]);
                    seat.PostedSmallBlind |= m.Groups[2].Value == "has small blind";
                    seat.PostedBigBlind |= m.Groups[2].Value == "has big blind";
                    seat.PostedStraddle |= m.Groups[2].Value == "straddle";
                    if (seat.PostedStraddle)
                        start.Straddle = Number(m.Groups[3]);
                    streetBets[seat.SeatNmb] = Number(m.Groups[3]);
                }
                else if ((m = Regex.Match(line, @"^Player (.+) received card: \[(\S+)\]$")).Success)
                {
                    // Each card line appends one card and marks its owner as hero: lines with Ah
                    // and then Kd give "AhKd".
                    var seat = Seat(m.Groups[1]);
                    seat.IsHero = start.HasHero = true;
                    seat.PocketCards += m.Groups[2].Value;
                }
                else if ((m = Regex.Match(line, @"^\*\*\* (FLOP|TURN|RIVER) \*\*\*: (.+)$")).Success)
                {
                    // The street name maps, ignoring case, to the Street member of that name. The
                    // board drops brackets and spaces, so "[Ah Kd 2c]" becomes "AhKd2c".
                    hand.Actions.Add(new DealLive
                    {
                        Street = (Street)Enum.Parse(typeof(Street), m.Groups[1].Value, true),
                        Board = Regex.Replace(m.Groups[2].Value, @"[\[\] ]", "")
                    });
                    streetBets.Clear();
                }
                else if ((m = Regex.Match(line, @"^Player (.+) (fold|check|call|bet|raise)s(?: \((\S+)\))?$")).Success)
                {
                    // The verb is matched without its trailing s, so "raises" parses, ignoring
                    // case, to the ActionType member named raise.
                    var seatNmb = Seat(m.Groups[1]).SeatNmb;
                    var action = new ActionLive { SeatNmb = seatNmb, Type = (ActionType)Enum.Parse(typeof(ActionType), m.Groups[2].Value, true) };
                    if (m.Groups[3].Success)
                    {
                        // A raise is written as what it adds to the raiser's bet on the street.
                        action.Amount = Number(m.Groups[3]);
                        if (action.Type == ActionType.Raise)
                        {
                            action.RaiseAmountDifference = action.Amount;
                            // Example: after a big blind of 2, "raises (4)" gives
                            // RaiseAmountDifference 4 and Amount 6, and the seat's street bet
                            // becomes 6.
                            action.Amount += streetBets.GetValue(seatNmb);
                        }
                        // Calls add to the seat's street bet; bets and raises set it to their
                        // total.
                        streetBets[seatNmb] = action.Type == ActionType.Call ? streetBets.GetValue(seatNmb) + action.Amount.Value : action.Amount.Value;
                    }
                    hand.Actions.Add(action);
                }
                else if ((m = Regex.Match(line, @"^Uncalled bet \((\S+)\) returned to (.+)$")).Success)
                    returnedBets[Seat(m.Groups[2]).SeatNmb] = Number(m.Groups[1]);
                else if ((m = Regex.Match(line, @"^Pot: (\S+)\. Rake 0$")).Success)
                    hand.Actions.Add(summary = new SummaryLive { FinalPot = Number(m.Groups[1]) });
                else if ((m = Regex.Match(line, @"^(\*?)Player (.+) (?:shows: \[(.+)\]|doesn't show cards)\. Bets: 0\. Collects: (\S+)\. Wins: 0$")).Success)
                {
                    var seat = Seat(m.Groups[2]);
                    // A leading asterisk marks the hero even when no received-card lines named
                    // one.
                    seat.IsHero |= m.Groups[1].Length > 0;
                    start.HasHero |= seat.IsHero;
                    var shownCards = m.Groups[3].Success ? m.Groups[3].Value.Replace(" ", "") : null;
                    // Shown cards lose their spaces and replace any received cards. A seat that
                    // does not show keeps what it was dealt.
                    seat.PocketCards = shownCards ?? seat.PocketCards;
                    // The summary exists only after a Pot line, and that pattern matches only a
                    // rake of 0. Otherwise summary is null here and this throws
                    // NullReferenceException. ReturnedBet is null when no uncalled bet went back
                    // to the seat.
                    summary.SummaryPlayerInfos.Add(new SummaryPlayerInfoLive
                    {
                        SeatNmb = seat.SeatNmb,
                        ShownCards = shownCards,
                        PotWon = Number(m.Groups[4]),
                        ReturnedBet = returnedBets.TryGetValue(seat.SeatNmb, out var returned) ? returned : (double?)null
                    });
                }
            }

            return hand;
        }

        private static double Number(Group group)
        {
            // The invariant culture reads "0.5" with a decimal point. A thousands separator, as in
            // "1,000", makes Parse throw FormatException.
            return double.Parse(group.Value, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }
}
