/*
 * Declares no members, so implementing it requires nothing.
 */
namespace ZenreVex.Common
{
    public interface IMultiEntityDialogService
    {
    }
}
