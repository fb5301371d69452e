/*
 * Attribute applicable only to fields, carrying a settable description key string.
 */
using System;

namespace ZenreVex.Model
{
    [AttributeUsage(AttributeTargets.Field)]
    public class ActionParAttribute : Attribute
    {
        public string DescriptionKey { get; set; }
    }
}
