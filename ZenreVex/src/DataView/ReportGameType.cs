/*
 * Summarizes a hand's game type as a value struct and renders it as a short label.
 * FromReportHandData copies flags and amounts from a hand, and ToString builds the label from the
 * limit type, big blind, currency, straddle, table size, cap and fast-table flags.
 */
using ZenreVex.DataModel;
using ZenreVex.Poker;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    using System.Diagnostics.CodeAnalysis;

    public struct ReportGameType
    {
        public bool IsHoldem;
        public bool IsNoLimit;
        public bool IsPotLimit;
        public bool IsLimit;
        public bool IsCash;
        public bool IsTourney;
        public bool IsZoom;
        public bool IsCap;
        public int TableSize;
        public int BBAmount;
        public Currencies Currency;
        public bool HasStraddle;

        /// <summary>
        /// No limit is inferred when the hand is neither limit nor pot limit. A hand that started
        /// with two players counts as a two-seat table whatever the table's size, so it prints as
        /// HU.
        /// </summary>
        [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1123:DoNotPlaceRegionsWithinElements", Justification = "Reviewed. Suppression is OK here.")]
        #region Static Members

        public static ReportGameType FromReportHandData(ReportHandData data)
        {
            bool isTourney = data.IsTourney;
            return new ReportGameType()
            {
                IsHoldem = !data.IsOmaha,
                IsNoLimit = (!data.IsLimit && !data.IsPotLimit),
                IsLimit = data.IsLimit,
                IsPotLimit = data.IsPotLimit,
                IsCash = !isTourney,
                IsTourney = isTourney,
                IsZoom = data.IsZoom,
                IsCap = data.IsCap,
                TableSize = data.InitialPlayersCount == 2 ? 2 : data.TableSize,
                BBAmount = data.BBAmount,
                Currency = data.Currency,
                HasStraddle = data.HasStraddle
            };
        }

        #endregion
        #region Public Methods and Operators

        public override string ToString()
        {
            // Non-limit label: the limit type (PL when neither no limit nor limit), BBAmount as
            // stored, the currency abbreviation, an optional straddle, then HU or the seat count.
            // For example, no limit with BBAmount 200 at six seats gives NL 200, the abbreviation,
            // then ", 6max".
            string name = string.Format(
                "{0}{1}{2}{3}, {4}", 
                IsNoLimit ? "NL " : (IsLimit ? "LIM " : "PL "), 
                BBAmount, 
                Currency.ToAbbreviation(), 
                HasStraddle ? ", Straddle" : "", 
                TableSize == 2 ? "HU" : TableSize + "max");
            // Limit games replace the first label with small and big bet built from BBAmount
            // divided by 100, so 400 becomes 4/8 and 150 becomes 1.5/3.
            if (IsLimit)
            {
                name = string.Format(
                    "LIM {0}{1}/{2}{3}, {4}",
                    BBAmount / 100.0,
                    Currency.ToAbbreviation(),
                    2 * (BBAmount / 100.0),
                    Currency.ToAbbreviation(),
                    TableSize == 2 ? "HU" : TableSize + "max");
            }
            // Cap and fast suffixes are appended after either label form, cap first; the limit
            // form carries no straddle part.
            if (IsCap)
            {
                name += ", CAP";
            }

            if (IsZoom)
            {
                name += ", Fast";
            }

            return name;
        }

        #endregion
    }
}
