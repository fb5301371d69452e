namespace Common
{
    /// <summary>
    /// Editable state over a model: SetModel copies the model into the view model, GetModel
    /// writes the edits back. Parent links a view model to the one that holds it.
    /// </summary>
    public abstract class ViewModelBase : ObservableObject, IHasParent
    {
        public object Parent { get; set; }

        public abstract object GetModelBase();
    }

    public class ViewModelBase<T> : ViewModelBase
    {
        protected ViewModelBase()
        {
        }

        /// <summary>
        /// Model and Parent are set before SetModel runs, so an override may already read them.
        /// </summary>
        public ViewModelBase(T model, bool setModel = true, object parent = null)
        {
            Model = model;
            Parent = parent;
            if (setModel)
                SetModel(model);
        }

        public T Model { get; set; }

        public virtual void SetModel(T model)
        {
            Model = model;
        }

        /// <summary>
        /// Writes the edited state into the given model and returns it; the base keeps no state
        /// apart from the model itself.
        /// </summary>
        public virtual T GetModel(T model)
        {
            return model;
        }

        public T GetModel()
        {
            return GetModel(Model);
        }

        public override object GetModelBase()
        {
            return GetModel();
        }
    }
}
