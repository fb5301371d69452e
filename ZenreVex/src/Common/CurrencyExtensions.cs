/*
 * Currency symbols for display, and conversion of amounts between currencies through rates in USD.
 */
using ZenreVex.Config;
using ZenreVex.Poker;

namespace ZenreVex.Common
{
    public static class CurrencyExtensions
    {
        public static string ToAbbreviation(this Currencies currency)
        {
            switch (currency)
            {
                case Currencies.USD:
                    return "$";
                case Currencies.EUR:
                    return "€";
                case Currencies.GBP:
                    return "£";
                default:
                    // Every other currency is shown as points, with a leading space.
                    return " pts";
            }
        }

        // Through the rates the user keeps in ConfigCurrencies; a currency converts to itself
        // unchanged.
        public static double ConvertCurrencies(this double amount, Currencies from, Currencies to)
        {
            if (from == to)
                return amount;
            var rates = ConfigCurrencies.I.RatesInUsd;
            // Goes through USD: with a EUR rate of 1.1 and a GBP rate of 1.25, 10 EUR gives 10 *
            // 1.1 / 1.25 = 8.8 GBP.
            return amount * rates[from] / rates[to];
        }
    }
}
