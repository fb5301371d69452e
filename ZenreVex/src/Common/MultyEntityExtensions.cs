using System;
using System.Collections.Generic;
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

        // Puts the entity into its repository and writes its file; returns the entity.
        public static T SaveEntity<T>(this T entity) where T : MultiEntity
        {
            var repository = Workflow.Get<Repository<T>>();
            repository.AddObject(entity);
            repository.SaveObject(entity);
            return entity;
        }

        public static bool IsValidEntityId<T>(int id) where T : MultiEntity
        {
            return id != 0 && id.GetEntity<T>() != null;
        }

        // The saved entities with these ids; ids of entities that are gone are left out.
        public static IEnumerable<T> GetEntities<T>(this IEnumerable<int> ids) where T : MultiEntity
        {
            return ids.Select(x => x.GetEntity<T>()).Where(x => x != null);
        }

        public static T GetEntityOrThrow<T>(int id) where T : MultiEntity
        {
            return id.GetEntity<T>() ?? throw new InvalidOperationException(typeof(T).Name + " " + id + " not found");
        }

        public static Filter GetFilter(this int id)
        {
            return id.GetEntity<Filter>();
        }
    }
}
