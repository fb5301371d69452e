/*
 * Keeps the chosen entity in Entity and offers every saved T from the repository after a leading
 * null. GetModel returns the choice, and GetId returns its Id.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    // The choice of one saved entity of type T, or of none.
    public class SelectableMultiEntityViewModel<T> : ViewModelBase<T> where T : MultiEntity
    {
        private T _entity;

        public SelectableMultiEntityViewModel(T entity, bool setModel, object parent = null) : base(entity, setModel, parent)
        {
        }

        // The first entry, null, is "none".
        public List<T> Entities => new List<T> { null }.Concat(Workflow.Get<Repository<T>>().ListObjects).ToList();

        public T Entity
        {
            get { return _entity; }
            set
            {
                _entity = value;
                RaisePropertyChanged();
            }
        }

        public override void SetModel(T model)
        {
            base.SetModel(model);
            Entity = model;
        }

        public override T GetModel(T model)
        {
            // The given model is ignored; the current choice, possibly null, is returned.
            return Entity;
        }

        public int GetId()
        {
            // No entity gives 0.
            return Entity?.Id ?? 0;
        }
    }
}
