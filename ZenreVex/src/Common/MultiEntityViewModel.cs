/*
 * Copies the entity's name into a bindable property on SetModel and back on GetModel, leaving
 * every other field to the base or a subclass.
 */
using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    // Editor of a saved entity; its subtypes edit the rest of the entity.
    public class MultiEntityViewModel<T> : ViewModelBase<T> where T : MultiEntity
    {
        private string _name;

        public MultiEntityViewModel(T model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
        }

        public override void SetModel(T model)
        {
            base.SetModel(model);
            Name = model.Name;
        }

        public override T GetModel(T model)
        {
            // Only the name is written, into the given object, and that same object is returned.
            model.Name = Name;
            return model;
        }

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged();
            }
        }
    }
}
