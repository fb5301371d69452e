using System.Collections.Generic;
using Common;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
    [ProtoContract]
    public class ConfigCurrencies : SingleFileObject<ConfigCurrencies>
    {
        static ConfigCurrencies _i;

        public static ConfigCurrencies I { get => _i ?? (_i = new ConfigCurrencies().Load()); }

        // The currency that money totals over several currencies are kept in.
        [ProtoMember(1)]
        public Currencies MainCurrency = Currencies.USD;

        // What one unit of each currency is worth in dollars.
        [ProtoMember(2, OverwriteList = true)]
        public Dictionary<Currencies, double> RatesInUsd = new Dictionary<Currencies, double>
        {
            { Currencies.USD, 1 },
            { Currencies.EUR, 1.08 },
            { Currencies.GBP, 1.27 }
        };
    }
}
