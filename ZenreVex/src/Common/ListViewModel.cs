/*
 * Keeps an observable collection of item view models that mirrors a list of models. The collection
 * is rebuilt whole on SetModel and written back whole on GetModel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;

namespace ZenreVex.Common
{
    // Editor of a list: one item view model per model. Without a factory an item view model is
    // made by its constructor taking the model.
    public class ListViewModel<TModel, TViewModel> : ViewModelBase<List<TModel>> where TViewModel : ViewModelBase<TModel>
    {
        private readonly Func<TModel, TViewModel> _factory;

        public readonly UndoRedoManager UndoRedoManager;

        /// <summary>
        /// The base is told not to set the model, because _factory must be assigned before SetModel
        /// builds the items. SetModel is called at the end instead.
        /// </summary>
        public ListViewModel(List<TModel> models, UndoRedoManager undo = null, Func<TModel, TViewModel> factory = null)
            : base(models, false)
        {
            UndoRedoManager = undo;
            // OptionalParamBinding lets the reflected call match a public constructor whose extra
            // parameters have defaults; if no constructor fits, the call throws.
            _factory = factory ?? (x => (TViewModel)Activator.CreateInstance(typeof(TViewModel),
                BindingFlags.Public | BindingFlags.Instance | BindingFlags.OptionalParamBinding, null, new object[] { x }, null));
            SetModel(models);
        }

        public ObservableCollection<TViewModel> Items { get; } = new ObservableCollection<TViewModel>();

        public override void SetModel(List<TModel> model)
        {
            base.SetModel(model);
            Items.Clear();
            foreach (TModel item in model)
                Items.Add(_factory(item));
        }

        public override List<TModel> GetModel(List<TModel> model)
        {
            // The item models are collected before the list is cleared, so passing in the very
            // list the items came from still works.
            var items = Items.Select(x => x.GetModel()).ToList();
            model.Clear();
            model.AddRange(items);
            return model;
        }
    }
}
