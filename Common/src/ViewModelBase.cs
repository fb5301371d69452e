namespace Common
{
    // Editable state over a model: SetModel copies the model into the view model, GetModel
    // writes the edits back. Parent links a view model to the one that holds it.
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

        // Model and Parent are set before SetModel runs, so an override may already read them.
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

        // Writes the edited state into the given model and returns it; the base keeps no state
        // apart from the model itself.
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
