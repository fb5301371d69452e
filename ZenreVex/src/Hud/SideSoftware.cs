/*
 * Names the sources of dynamic messages. Extension methods tell whether a source is a caption
 * tool, whether it belongs to Pacific, which room it maps to and what its short label is. Several
 * sources share a room, so ToRoom cannot be reversed.
 */
using System;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    // The program that sent a dynamic message: a poker client's helper or a caption tool.
    public enum SideSoftware
    {
        /// <summary>
        /// Members take implicit values from 0 in declaration order, so inserting a member shifts
        /// every later value.
        /// </summary>
        Pokerstars,
        IPoker,
        Mbbav,
        PacificPokerOh,
        BoDog,
        GGPoker,
        X,
        Replay,
        Natural8,
        Hm3,
        PartyPoker,
        PartyCaption,
        PacificCaption,
        FullTiltCaption,
        WPNTools,
        IPokerTools
    }

    public static class SideSoftwareExtensions
    {
        // Caption tools send amounts in cents, the table handle in hex and the hero name before
        // the seats.
        public static bool IsCaption(this SideSoftware sideSoftware)
        {
            return sideSoftware == SideSoftware.PartyCaption
                   || sideSoftware == SideSoftware.PacificCaption
                   || sideSoftware == SideSoftware.FullTiltCaption;
        }

        public static bool IsPacific(this SideSoftware sideSoftware)
        {
            // True for both Pacific sources, the client helper and its caption tool.
            return sideSoftware == SideSoftware.PacificPokerOh || sideSoftware == SideSoftware.PacificCaption;
        }

        public static Rooms ToRoom(this SideSoftware sideSoftware)
        {
            // Sources from the same room fall through to one case. Sources with no room here, such
            // as GGPoker or FullTiltCaption, throw instead of getting a default.
            switch (sideSoftware)
            {
                case SideSoftware.Pokerstars: return Rooms.PokerStars;
                case SideSoftware.IPoker:
                case SideSoftware.IPokerTools: return Rooms.IPoker;
                case SideSoftware.PacificPokerOh:
                case SideSoftware.PacificCaption: return Rooms.Pacific;
                case SideSoftware.PartyPoker:
                case SideSoftware.PartyCaption: return Rooms.PartyPoker;
                case SideSoftware.WPNTools: return Rooms.WinningPokerNetwork;
                default: throw new ArgumentOutOfRangeException(nameof(sideSoftware), sideSoftware, "No room is known for this side software");
            }
        }

        public static string ToAbbr(this SideSoftware sideSoftware)
        {
            // Every named case has a fixed label, and any other value falls back to ToString, so
            // an undefined cast such as (SideSoftware)99 gives "99".
            switch (sideSoftware)
            {
                case SideSoftware.Pokerstars: return "PS";
                case SideSoftware.IPoker: return "IP";
                case SideSoftware.Mbbav: return "MB";
                case SideSoftware.PacificPokerOh: return "888";
                case SideSoftware.BoDog: return "BD";
                case SideSoftware.GGPoker: return "GG";
                case SideSoftware.Replay: return "RP";
                case SideSoftware.Natural8: return "N8";
                case SideSoftware.Hm3: return "HM3";
                case SideSoftware.PartyPoker: return "PP";
                case SideSoftware.PartyCaption: return "PPC";
                case SideSoftware.PacificCaption: return "888C";
                case SideSoftware.FullTiltCaption: return "FTC";
                case SideSoftware.WPNTools: return "WPN";
                case SideSoftware.IPokerTools: return "IPT";
                default: return sideSoftware.ToString();
            }
        }
    }
}
