using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    // The model side of a HUD or popup element: it knows how to build its WPF view, and
    // ManualTreeHelper builds and updates the view tree from the tree of these models.
    public abstract class FrameworkElementLogical
    {
        private readonly ChildCollection _children;

        protected FrameworkElementLogical()
        {
            _children = new ChildCollection(this);
        }

        public FrameworkElement RootView { get; set; }

        public FrameworkElementLogical Parent { get; private set; }

        public IList<FrameworkElementLogical> Children => _children;

        public FrameworkElementLogical FirstChild => _children.FirstOrDefault();

        // Set once the view of this element has been built.
        public bool IsInitialized { get; set; }

        // Set when the model changed and its view has to be rebuilt on the next update pass.
        public bool RequiresUpdate { get; set; }

        public HorizontalAlignment HorizontalAlignment { get; set; } = HorizontalAlignment.Stretch;

        public VerticalAlignment VerticalAlignment { get; set; } = VerticalAlignment.Stretch;

        public Thickness Margin { get; set; }

        public abstract FrameworkElement GetRootView();

        // A view that is replaced rather than changed in place is built again; a container that
        // keeps its view returns rootView.
        public virtual FrameworkElement UpdateRootView(FrameworkElement rootView)
        {
            return GetRootView();
        }

        // Runs once the new view is attached to its parent and before its children are built.
        public virtual void PopulateRootView(FrameworkElement rootView)
        {
        }

        public virtual void AddChild(FrameworkElement rootView, FrameworkElement child)
        {
            ((Panel)rootView).Children.Add(child);
        }

        public virtual void RemoveChild(FrameworkElement rootView, FrameworkElement child)
        {
            ((Panel)rootView).Children.Remove(child);
        }

        public virtual IEnumerable<FrameworkElement> GetChildrenViews(FrameworkElement rootView)
        {
            return (rootView as Panel)?.Children.OfType<FrameworkElement>() ?? Enumerable.Empty<FrameworkElement>();
        }

        public T SetProperties<T>(T view) where T : FrameworkElement
        {
            view.HorizontalAlignment = HorizontalAlignment;
            view.VerticalAlignment = VerticalAlignment;
            view.Margin = Margin;
            return view;
        }

        // Keeps Parent of every child pointing at the element that holds it.
        private class ChildCollection : Collection<FrameworkElementLogical>
        {
            private readonly FrameworkElementLogical _owner;

            public ChildCollection(FrameworkElementLogical owner)
            {
                _owner = owner;
            }

            protected override void InsertItem(int index, FrameworkElementLogical item)
            {
                item.Parent = _owner;
                base.InsertItem(index, item);
            }

            protected override void SetItem(int index, FrameworkElementLogical item)
            {
                item.Parent = _owner;
                base.SetItem(index, item);
            }
        }
    }
}
