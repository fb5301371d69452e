/*
 * Adds attached properties that let a WPF DataGrid take its columns from a bindable collection,
 * sort through a per-column custom comparer, and show a descending sort on the column whose id
 * matches a bound value. Setting BindableColumns copies the collection into the grid's Columns and
 * keeps them in step through a CollectionChanged handler stored per grid. AllowCustomSort hooks
 * the grid's Sorting event, where a column's CustomSorter replaces the built-in sort on a
 * ListCollectionView. SortingColumnId, on its first change, subscribes to ItemsSource changes so
 * that the chosen column's sort is applied again for each new source.
 */
namespace ZenreVex.Common
{
	using System;
	using System.Collections.Generic;
	using System.Collections.Specialized;
	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Data;
	using System.Windows.Threading;

	public class DataGridHelper
	{
		public static readonly DependencyProperty BindableColumnsProperty =
					DependencyProperty.RegisterAttached(
							"BindableColumns",
							typeof(ObservableCollection<DataGridColumn>),
							typeof(DataGridHelper),
							new UIPropertyMetadata(new ObservableCollection<DataGridColumn>(), ColumnsPropertyChanged));

		/// <summary>
		/// Set on a column, not on the grid; GridSorting reads it from the column being sorted, and
		/// a column without one keeps the grid's usual sorting.
		/// </summary>
		public static readonly DependencyProperty CustomSorterProperty =
			DependencyProperty.RegisterAttached(
				"CustomSorter",
				typeof(ICustomSorter),
				typeof(DataGridHelper));

		/// <summary>
		/// Turning this on and off adds and removes the grid's Sorting handler in ChangeHandler.
		/// </summary>
		public static readonly DependencyProperty AllowCustomSortProperty =
					DependencyProperty.RegisterAttached(
							"AllowCustomSort",
							typeof(bool),
							typeof(DataGridHelper),
							new UIPropertyMetadata(false, ChangeHandler));

		/// <summary>
		/// Set on columns; UpdateGridSortingInfo compares it with the grid's SortingColumnId by
		/// string equality.
		/// </summary>
		public static readonly DependencyProperty ColumnIdProperty =
			DependencyProperty.RegisterAttached("ColumnId", typeof(string), typeof(DataGridHelper), new PropertyMetadata(null));

		public static readonly DependencyProperty SortingColumnIdProperty =
			DependencyProperty.RegisterAttached("SortingColumnId", typeof(string), typeof(DataGridHelper), new FrameworkPropertyMetadata(null, SortingColumnIdChanged));

		/// <summary>
		/// Per-grid flag that lets SortingColumnIdChanged attach its ItemsSource, Loaded and
		/// Unloaded listeners only once.
		/// </summary>
		public static readonly DependencyProperty SubscribedOnItemsChangedProperty =
			DependencyProperty.RegisterAttached("SubscribedOnItemsChanged", typeof(bool), typeof(DataGridHelper), new PropertyMetadata(false));

		/// <summary>
		/// Defaults to true; when false, the matching column only shows the descending arrow and no
		/// SortDescription is added to the grid's items.
		/// </summary>
		public static readonly DependencyProperty ToSortInUIThreadProperty =
			DependencyProperty.RegisterAttached("ToSortInUIThread", typeof(bool), typeof(DataGridHelper), new PropertyMetadata(true));

		/// <summary>
		/// Holds the handler attached to the current column collection, so it can be found and
		/// detached when the collection is replaced.
		/// </summary>
		private static readonly DependencyProperty ColumnsChangedHandlerProperty =
			DependencyProperty.RegisterAttached("ColumnsChangedHandler", typeof(NotifyCollectionChangedEventHandler), typeof(DataGridHelper), new PropertyMetadata(null));

		private static void ColumnsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var dataGrid = d as DataGrid;
			// The handler given to the old collection goes with it, so that collection no longer
			// changes this grid's columns or keeps the grid alive.
			if (e.OldValue is ObservableCollection<DataGridColumn> oldColumns)
				oldColumns.CollectionChanged -= (NotifyCollectionChangedEventHandler)dataGrid.GetValue(ColumnsChangedHandlerProperty);
			// Columns are cleared even when the new value is null, which leaves the grid with
			// none.
			dataGrid.Columns.Clear();

			if (e.NewValue is ObservableCollection<DataGridColumn> newColumns)
			{
				foreach (var newColumn in newColumns)
				{
					dataGrid.Columns.Add(newColumn);
				}

				// The handler captures this grid and stays on the collection until the grid gets
				// another one, so a collection shared by several grids feeds each of them.
				NotifyCollectionChangedEventHandler onColumnsChanged = (sender, e2) =>
				{
					// Reset adds back only what NewItems carries; if that is null, the grid is
					// left with no columns.
					if (e2.Action == NotifyCollectionChangedAction.Reset)
					{
						dataGrid.Columns.Clear();
						if (e2.NewItems != null)
						{
							foreach (DataGridColumn newItem in e2.NewItems)
							{
								dataGrid.Columns.Add(newItem);
							}
						}
					}
					else if (e2.Action == NotifyCollectionChangedAction.Add)
					{
						foreach (DataGridColumn newItem in e2.NewItems)
						{
							dataGrid.Columns.Add(newItem);
						}
					}
					else if (e2.Action == NotifyCollectionChangedAction.Move)
					{
						// Indexes are used as given, so the grid's columns must be in the same
						// order as the collection's.
						dataGrid.Columns.Move(e2.OldStartingIndex, e2.NewStartingIndex);
					}
					else if (e2.Action == NotifyCollectionChangedAction.Remove)
					{
						foreach (DataGridColumn oldItem in e2.OldItems)
						{
							dataGrid.Columns.Remove(oldItem);
						}
					}
					else if (e2.Action == NotifyCollectionChangedAction.Replace)
					{
						// Only the first new item is placed, at NewStartingIndex.
						dataGrid.Columns[e2.NewStartingIndex] = e2.NewItems[0] as DataGridColumn;
					}
				};
				dataGrid.SetValue(ColumnsChangedHandlerProperty, onColumnsChanged);
				newColumns.CollectionChanged += onColumnsChanged;
			}
		}

		public static void SetBindableColumns(DependencyObject element, ObservableCollection<DataGridColumn> value)
		{
			element.SetValue(BindableColumnsProperty, value);
		}

		public static ObservableCollection<DataGridColumn> GetBindableColumns(DependencyObject element)
		{
			return (ObservableCollection<DataGridColumn>)element.GetValue(BindableColumnsProperty);
		}

		public static ICustomSorter GetCustomSorter(DataGridColumn gridColumn)
		{
			return (ICustomSorter)gridColumn.GetValue(CustomSorterProperty);
		}

		public static void SetCustomSorter(DataGridColumn gridColumn, ICustomSorter value)
		{
			gridColumn.SetValue(CustomSorterProperty, value);
		}

		public static bool GetAllowCustomSort(DataGrid grid)
		{
			return (bool)grid.GetValue(AllowCustomSortProperty);
		}

		public static void SetAllowCustomSort(DataGrid grid, bool value)
		{
			grid.SetValue(AllowCustomSortProperty, value);
		}

		private static void ChangeHandler(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
		{
			if (depObj is DataGrid grid)
			{
				// The callback runs only when the value really changes, so the else branch is the
				// true-to-false case and removes the handler.
				if ((bool)e.OldValue == false && (bool)e.NewValue == true)
				{
					grid.Sorting += GridSorting;
				}
				else
				{
					grid.Sorting -= GridSorting;
				}
			}
		}

		private static void GridSorting(Object sender, DataGridSortingEventArgs e)
		{
			if (sender is DataGrid grid && GetAllowCustomSort(grid))
			{
				// Precondition: custom sorting needs ItemsSource to be a ListCollectionView, since
				// CustomSort is set on it; any other source throws.
				if (!(grid.ItemsSource is ListCollectionView view))
					throw new Exception("The DataGrid's ItemsSource property must be of type, ListCollectionView");

				var sorter = GetCustomSorter(e.Column);
				// Returning before Handled is set lets the DataGrid sort this column in its usual
				// way.
				if (sorter == null)
					return;

				// Marks the event handled so that the built-in sort does not also run.
				e.Handled = true;
				// Toggles from the current arrow: null or Descending becomes Ascending, and
				// Ascending becomes Descending, so a first click sorts ascending and the next one
				// descending.
				ListSortDirection direction = (e.Column.SortDirection != ListSortDirection.Ascending ? ListSortDirection.Ascending : ListSortDirection.Descending);
				sorter.SortDirection = direction;
				e.Column.SortDirection = direction;
				// Assigning CustomSort makes the view sort again with the sorter's comparer and
				// the direction just set on it.
				view.CustomSort = sorter;
			}
		}

		public static string GetColumnId(DependencyObject obj)
		{
			return (string)obj.GetValue(ColumnIdProperty);
		}

		public static void SetColumnId(DependencyObject obj, string value)
		{
			obj.SetValue(ColumnIdProperty, value);
		}

		public static string GetSortingColumnId(DependencyObject obj)
		{
			return (string)obj.GetValue(SortingColumnIdProperty);
		}

		public static void SetSortingColumnId(DependencyObject obj, string value)
		{
			obj.SetValue(SortingColumnIdProperty, value);
		}

		public static bool GetSubscribedOnItemsChanged(DependencyObject obj)
		{
			return (bool)obj.GetValue(SubscribedOnItemsChangedProperty);
		}

		public static void SetSubscribedOnItemsChanged(DependencyObject obj, bool value)
		{
			obj.SetValue(SubscribedOnItemsChangedProperty, value);
		}

		public static bool GetToSortInUIThread(DependencyObject obj)
		{
			return (bool)obj.GetValue(ToSortInUIThreadProperty);
		}

		public static void SetToSortInUIThread(DependencyObject obj, bool value)
		{
			obj.SetValue(ToSortInUIThreadProperty, value);
		}

		private static void SortingColumnIdChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
		{
			var dataGrid = (DataGrid)o;
			// Listeners are attached only on the first change per grid; the flag keeps later
			// changes from stacking them.
			if (!GetSubscribedOnItemsChanged(dataGrid))
			{
				var dependencyPropertyDescriptor = DependencyPropertyDescriptor.FromProperty(ItemsControl.ItemsSourceProperty, typeof(DataGrid));
				if (dependencyPropertyDescriptor != null)
				{
					dependencyPropertyDescriptor.AddValueChanged(dataGrid, ItemsSourcePropertyValueChanged);
					// The descriptor holds the grid strongly, so the listener is removed while the
					// grid is unloaded and added again when it is loaded.
					dataGrid.Unloaded += (s, a) => dependencyPropertyDescriptor.RemoveValueChanged(dataGrid, ItemsSourcePropertyValueChanged);
					dataGrid.Loaded += (s, a) =>
					{
						// Removing before adding keeps a single listener even if Loaded fires
						// while one is still attached.
						dependencyPropertyDescriptor.RemoveValueChanged(dataGrid, ItemsSourcePropertyValueChanged);
						dependencyPropertyDescriptor.AddValueChanged(dataGrid, ItemsSourcePropertyValueChanged);
					};
				}
				SetSubscribedOnItemsChanged(dataGrid, true);
			}
			// The new id is applied at once; later ItemsSource changes are covered by the listener
			// above.
			if (e.OldValue != e.NewValue)
			{
				UpdateGridSortingInfo(dataGrid, (string)e.NewValue);
			}
		}

		private static void ItemsSourcePropertyValueChanged(object sender, EventArgs e)
		{
			var dataGrid = (DataGrid)sender;
			// Nothing is sorted until a sorting column id has been set.
			if (GetSortingColumnId(dataGrid) != null)
			{
				UpdateGridSortingInfo(dataGrid, GetSortingColumnId(dataGrid));
			}
		}

		private static void UpdateGridSortingInfo(DataGrid dataGrid, string newSortingColumnId)
		{
			// Clearing first means only the matched column's description remains; a grid with no
			// match ends up unsorted and with no arrows.
			dataGrid.Items.SortDescriptions.Clear();
			foreach (var column in dataGrid.Columns)
			{
				// Plain string equality: if the id is null, every column without a ColumnId
				// matches and is marked.
				if (GetColumnId(column) == newSortingColumnId)
				{
					if (GetToSortInUIThread(dataGrid))
					{
						// The sort is always descending and uses SortMemberPath, so the column
						// needs that path set for the view to sort by it.
						dataGrid.Items.SortDescriptions.Add(new SortDescription(column.SortMemberPath, ListSortDirection.Descending));
					}
					column.SortDirection = ListSortDirection.Descending;
				}
				else
				{
					// Other columns lose their arrow, so only the matched column shows a
					// direction.
					column.SortDirection = null;
				}
			}
		}
	}
}
