using System;

namespace ZenreVex.Annotations
{
    // Marks a parameter or return value that is never null.
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Method | AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class NotNullAttribute : Attribute
    {
    }
}
