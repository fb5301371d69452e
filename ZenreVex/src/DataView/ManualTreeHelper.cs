/*
 * Links each WPF element to its logical model through an attached property and builds or refreshes
 * views from that model. BuildVisualTree creates an element's view and, recursively, its
 * children's views, then marks it initialized. AddRootViewToParent only creates and attaches a
 * root view, and BuildNotInitializedChildren later fills in the unbuilt children. UpdateVisualTree
 * walks the initialized tree: it replaces changed root views, removes views whose model is gone
 * and builds views for new models.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
	/// <summary>
	/// Доп. информация хранится на основе зависимосней, рекомендация https://docs.microsoft.com/en-us/dotnet/desktop/wpf/advanced/attached-properties-overview#recommendations-for-implementing-attached-properties
	/// 	Define your attached property with a static getter and setter of the same underlying type. Devs can write:
	/// 		x.Foo = y;
	/// 		var y = x.Foo;
	/// </summary>
	public static class ManualTreeHelper
	{
		public static readonly DependencyProperty LogicalViewProperty = DependencyProperty.RegisterAttached("LogicalView", typeof(FrameworkElementLogical), typeof(ManualTreeHelper), new PropertyMetadata(null));
		public static FrameworkElementLogical GetLogicalView(DependencyObject obj)
		{
			return (FrameworkElementLogical)obj.GetValue(LogicalViewProperty);
		}
		public static void SetLogicalView(this DependencyObject obj, FrameworkElementLogical value)
		{
			obj.SetValue(LogicalViewProperty, value);
		}

		/// <summary>
		/// Построение UI-отображения для логической модели.
		/// </summary>
		public static FrameworkElement BuildVisualTree(this FrameworkElement parentView, FrameworkElementLogical logicalElement, Func<bool> cancellactionCondition = null)
		{
			// An already initialized element returns null and is left unchanged, so repeat calls
			// are harmless.
			if (!logicalElement.IsInitialized)//мы всегда добавляем элемент, когда он создался, так что при добавлении IsInitialized может быть false, не только при первом построении
			{
				var rootView = logicalElement.SetProperties(logicalElement.GetRootView());
				logicalElement.RootView = rootView;
				// The view is tagged before the parent's AddChild and PopulateRootView run, so
				// code reached from them can find its logical element.
				SetLogicalView(rootView, logicalElement);

				if (logicalElement.Parent != null && parentView != null)
					logicalElement.Parent.AddChild(parentView, rootView);
				// A root element without a parent is attached only when parentView is a Grid;
				// otherwise the view is returned but not placed.
				if (logicalElement.Parent == null)
					(parentView as System.Windows.Controls.Grid)?.Children.Add(rootView);
				
				logicalElement.PopulateRootView(rootView);
				if (logicalElement is PopupViewLogical)
				{//дочерние построим в фоне
					// Only the first child is built at once. Each later child is queued at
					// background priority and checks the cancel condition just before it runs, so
					// cancellation stops only the queued children.
					for (int i = 0; i < logicalElement.Children.Count; i++)
					{
						var child = logicalElement.Children[i];
						if (i == 0)
						{
							rootView.BuildVisualTree(child, cancellactionCondition);
						}
						else
						{
							DispatcherHelper.Invoke(() =>
							{
								if (cancellactionCondition != null && cancellactionCondition.Invoke())
									return;
								rootView.BuildVisualTree(child, cancellactionCondition);
							}, System.Windows.Threading.DispatcherPriority.Background);
						}
					}
				}
				else
				{
					try
					{
						// An InvalidOperationException is logged and stops the remaining children,
						// but the element is still marked initialized.
						foreach (var child in logicalElement.Children)
							rootView.BuildVisualTree(child, cancellactionCondition);
					}
					catch (InvalidOperationException ex)
					{
						LogSessions.Main.LogException("In BuildVisualTree on logicalElement.Children enumeration", ex);
					}
				}
				logicalElement.IsInitialized = true;
				return rootView;
			}
			return null;
		}

		/// <summary>
		/// Возвращает rootView добавленнного корневого элемента
		/// </summary>
		public static FrameworkElement AddRootViewToParent(this FrameworkElementLogical logicalElement, FrameworkElement parentView, FrameworkElementLogical parentViewLogical)
		{
			// Unlike BuildVisualTree, this does not call SetProperties, does not build children
			// and does not set IsInitialized.
			FrameworkElement rootView = logicalElement.GetRootView();
			SetLogicalView(rootView, logicalElement);
			logicalElement.RootView = rootView;

			parentViewLogical.AddChild(parentView, rootView);
			return rootView;
		}

		public static void BuildNotInitializedChildren(this FrameworkElement parentView, FrameworkElementLogical parentViewLogical, Func<bool> cancellactionCondition = null)
		{
			// The filter runs lazily, so a child that was built before the loop reaches it is
			// skipped.
			foreach (var child in parentViewLogical.Children.Where(x => !x.IsInitialized))
			{
				parentView.BuildVisualTree(child, cancellactionCondition);
				child.IsInitialized = true;
			}
		}

		/// <summary>
		/// Обновляет существующее UI-отображение для логической модели
		/// </summary>
		public static bool UpdateVisualTree(FrameworkElementLogical logicalElement, Func<bool> cancellactionCondition = null)
		{
			bool isUpdated = false;
			try
			{
				// An uninitialized element is skipped with its whole subtree, and the call returns
				// false.
				if (logicalElement.IsInitialized)
				{
					if (logicalElement.RequiresUpdate)
					{
						isUpdated = true;

						var rootView = logicalElement.UpdateRootView(logicalElement.RootView);
						// When UpdateRootView returns a different view, it replaces the old one in
						// the parent's root view. This requires a parent and no children; with
						// children, the NotImplementedException is not caught here and reaches the
						// caller.
						if (rootView != logicalElement.RootView)
						{
							logicalElement.Parent.RemoveChild(logicalElement.Parent.RootView, logicalElement.RootView);
							logicalElement.Parent.AddChild(logicalElement.Parent.RootView, rootView);
							#region UI pattern
							logicalElement.RootView = rootView;
							SetLogicalView(rootView, logicalElement);

							if (logicalElement.Children.Count > 0)
								throw new NotImplementedException("Не реализовано построение дочерних обьектов, если rootView был заменен при апдейте логического элеемнта");
							#endregion
						}

						//Удаление старых UI-элементов
						logicalElement.GetChildrenViews(logicalElement.RootView).ToList().Where(x => GetLogicalView(x) != null && !logicalElement.Children.Contains(GetLogicalView(x)))
							.ForEach(x => logicalElement.RemoveChild(logicalElement.RootView, x));

						//Add new rootViews for new logicalElements
						logicalElement.RootView.BuildNotInitializedChildren(logicalElement, cancellactionCondition);
					}

					// Children are visited even when this element needed no update. If only one
					// grandchild updates, its true passes up through the OR and the root returns
					// true.
					foreach (var child in logicalElement.Children)
						isUpdated |= UpdateVisualTree(child, cancellactionCondition);
				}
				return isUpdated;
			}
			catch (NullReferenceException ex)
			{
				// A null reference anywhere in the walk is logged and returns whatever was already
				// reported, leaving the rest of the tree unvisited.
				LogSessions.Hud.LogExceptionUnique("in ManualTreeHelper.UpdateVisualTree", ex);
				return isUpdated;
			}
		}
	}
}
