using System.Linq;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    public static class MultyEntityExtensions
    {
        // The saved entity with this id, or null when there is none.
        public static T GetEntity<T>(this int id) where T : MultiEntity
        {
            return Workflow.Get<Repository<T>>().ListObjects.FirstOrDefault(x => x.Id == id);
        }

        public static bool IsValidEntityId<T>(int id) where T : MultiEntity
        {
            return id != 0 && id.GetEntity<T>() != null;
        }
    }
}
