/*
 * Edits a value that is either a template or the element's own custom value. SetModel remembers
 * the template and builds a fresh view model of model.Value through the factory. GetModel writes
 * the template back, and stores the custom value only when there is no template. SetValuesUndoable
 * is the undoable way to switch between the two.
 */
using System;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    // Editor of a value that is either the element's own (Value edits it) or a shared template.
    public class TemplatableViewModel<T, TViewModel> : ViewModelBase<Templatable<T>> where TViewModel : ViewModelBase<T>
    {
        /// <summary>
        /// Called on every SetModel, so Value is a new object after each change.
        /// </summary>
        private readonly Func<T, TViewModel> _factory;
        /// <summary>
        /// May be null, and then changes are not recorded.
        /// </summary>
        private readonly UndoRedoManager _undo;
        private TViewModel _value;
        private Template<T> _template;

        public TemplatableViewModel(Templatable<T> model, Func<T, TViewModel> factory, UndoRedoManager undo, object parent = null)
            : base(model, false, parent)
        {
            _factory = factory;
            _undo = undo;
            SetModel(model);
        }

        public event Action<TViewModel> ValueChanged;

        public TViewModel Value
        {
            get { return _value; }
            private set
            {
                _value = value;
                RaisePropertyChanged();
                // Listeners get each new view model, because Value is replaced rather than
                // updated.
                ValueChanged?.Invoke(value);
            }
        }

        public override void SetModel(Templatable<T> model)
        {
            base.SetModel(model);
            _template = model.Template;
            Value = _factory(model.Value);
        }

        public override Templatable<T> GetModel(Templatable<T> model)
        {
            model.Template = _template;
            // With a template, the custom value is reset to default, so a stored model never
            // carries both.
            model.CustomValue = _template == null ? Value.GetModel() : default(T);
            return model;
        }

        // Null when the element keeps the default value, which is then not stored.
        public Templatable<T> GetModelOrNull()
        {
            var model = GetModel();
            // Only a custom value that implements IHasIsDefault and reports itself as default is
            // dropped. A template, or any other kind of value, keeps the model.
            return model.Template == null && model.CustomValue is IHasIsDefault value && value.IsDefault() ? null : model;
        }

        // Either value may be null: a template, when given, wins.
        public void SetValuesUndoable(T custom, Template<T> template)
        {
            // The current state is saved before the change, with the custom value only when there
            // is no template. The undo entry calls this same method with it, so undoing also
            // records what it replaces.
            var customBuf = _template == null ? Value.GetModel() : default(T);
            var templateBuf = _template;
            _undo?.Push(new UndoRedoOperation<TemplatableViewModel<T, TViewModel>>(x => x.SetValuesUndoable(customBuf, templateBuf)), this, "Templatable.SetValues");
            SetModel(new Templatable<T> { CustomValue = custom, Template = template });
        }
    }
}
