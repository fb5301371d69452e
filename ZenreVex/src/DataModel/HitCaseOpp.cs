/*
 * Three flags (hit, case, opportunity) with value equality, so instances with the same flags
 * compare equal and hash alike.
 */
using System;

namespace ZenreVex.DataModel
{
    public class HitCaseOpp : IEquatable<HitCaseOpp>
    {
        public bool Hit;
        public bool Case;
        public bool Opp;

        public bool Equals(HitCaseOpp other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            return Hit == other.Hit && Case == other.Case && Opp == other.Opp;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // An exact type check keeps equality symmetric with subclasses.
            if (obj.GetType() != GetType())
                return false;
            return Equals((HitCaseOpp)obj);
        }

        public override int GetHashCode()
        {
            // Multiplying by 397 before each XOR makes flag position matter: Hit-only hashes to
            // 157609, Opp-only to 1.
            return (((Hit.GetHashCode() * 397) ^ Case.GetHashCode()) * 397) ^ Opp.GetHashCode();
        }
    }
}
