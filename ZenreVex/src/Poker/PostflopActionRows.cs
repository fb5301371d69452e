namespace ZenreVex.Poker
{
    // Member names are the action letters (ActionRowsHelper looks them up by name).
    public enum PostflopActionRows
    {
        None,
        F,
        C, CF, CC, CR, CCF, CCC, CCR, CRF, CRC, CRR,
        R, RF, RC, RR, RCF, RCC, RCR, RRF, RRC, RRR,
        X, XF, XC, XR, XCF, XCC, XCR, XRF, XRC, XRR,
        B, BF, BC, BR, BCF, BCC, BCR, BRF, BRC, BRR
    }
}
