/*
 * Gives read and write access to an object's font options.
 */
using ZenreVex.Common;

namespace ZenreVex.Model.Interfaces
{
    public interface IHasFontOptions
    {
        FontOptions FontOptions { get; set; }
    }
}
