/*
 * Reorders the items of an ItemsControl while an attached flag, read through GetIsMovingItem,
 * marks the remove and the insert as one move.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ObteTia
{
    public static class ItemsControlExtensions
    {
        public static readonly DependencyProperty IsMovingItemProperty =
            DependencyProperty.RegisterAttached("IsMovingItem", typeof(bool), typeof(ItemsControlExtensions), new PropertyMetadata(false));

        public static bool GetIsMovingItem(this IMaterialItemsControl control)
        {
            return (bool)((DependencyObject)control).GetValue(IsMovingItemProperty);
        }

        /// <summary>
        /// Moves an item to another index, keeping it selected if it was; a MaterialTabControl's
        /// marker goes to the slot the item was dropped on.
        /// </summary>
        public static void MoveItem(this ItemsControl itemsControl, int fromIndex, int toIndex, Rect finalSlotBounds)
        {
            // ItemsSource is edited when present, since Items cannot be changed while a source is
            // bound; toIndex counts positions after the removal.
            var items = itemsControl.ItemsSource as IList ?? itemsControl.Items;
            var item = items[fromIndex];
            var selector = itemsControl as Selector;
            var wasSelected = selector != null && Equals(selector.SelectedItem, item);

            itemsControl.SetValue(IsMovingItemProperty, true);
            try
            {
                items.RemoveAt(fromIndex);
                items.Insert(toIndex, item);
                // Removing the selected item clears the selection, so it is set again after the
                // insert.
                if (wasSelected)
                    selector.SelectedItem = item;
            }
            finally
            {
                // Reset in finally so the flag never stays on after a failed move.
                itemsControl.SetValue(IsMovingItemProperty, false);
            }

            // The marker animation runs after the flag is off, and only for a selected item.
            if (wasSelected && itemsControl is MaterialTabControl tabControl)
                tabControl.AnimateSelectionMarker(finalSlotBounds);
        }
    }
}
