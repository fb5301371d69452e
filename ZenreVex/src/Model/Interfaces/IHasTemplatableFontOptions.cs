/*
 * Gives access to an object's font options wrapped in Templatable.
 */
using ZenreVex.Common;

namespace ZenreVex.Model.Interfaces
{
    public interface IHasTemplatableFontOptions
    {
        Templatable<FontOptions> TemplatableFontOptions { get; set; }
    }
}
