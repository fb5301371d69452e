/*
 * Implements IMultiEntityDialogService but declares no members of its own.
 */
namespace ZenreVex.Common
{
	public class MultiEntityDialogService: IMultiEntityDialogService
	{
	}
}
