using System;

namespace ZenreVex.Common
{
    // Marks a member that is no part of its object's state (a service it holds) when two
    // objects are compared member by member.
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class CompareIgnoreAttribute : Attribute
    {
    }
}
