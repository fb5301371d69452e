namespace ZenreVex.Poker
{
    // Member names are the action letters (ActionRowsHelper looks them up by name).
    public enum PreflopActionRows
    {
        None,
        F,
        C, CF, CC, CR, CCF, CCC, CCR, CRF, CRC, CRR,
        R, RF, RC, RR, RCF, RCC, RCR, RRF, RRC, RRR,
        X
    }
}
