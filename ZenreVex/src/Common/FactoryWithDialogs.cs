using Common;
using Common.ObjectCopier;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    // Makes new entities of type T from existing ones and puts them in the repository.
    public abstract class FactoryWithDialogs<T> where T : MultiEntity
    {
        private readonly IObjectCopier _objectCopier;

        protected FactoryWithDialogs(IObjectCopier objectCopier, bool toCreateBaseObject)
        {
            _objectCopier = objectCopier;
            ToCreateBaseObject = toCreateBaseObject;
        }

        public bool ToCreateBaseObject { get; }

        public Repository<T> Repository => Workflow.Get<Repository<T>>();

        // A deep copy under a new id and name; it stays in the source's pack.
        public virtual T CloneObject(string newName, T obj2clone, bool toSave)
        {
            T obj = _objectCopier.Copy(obj2clone);
            obj.Id = IdHelper.GenerateUniqueId();
            obj.Name = newName;
            obj.IsBase = ToCreateBaseObject;

            Repository.AddObject(obj);
            if (toSave)
                Repository.SaveObject(obj);

            Workflow.EventAggregator.GetEvent<MultiEntityCloned<T>>().Publish(new MultiEntityClonedEventArgs<T>(obj2clone, obj));
            return obj;
        }
    }
}
