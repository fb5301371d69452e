/*
 * A templated control that keeps its IsOpened property, a popup template part and a toggle button
 * template part in step. OnApplyTemplate finds the parts and wires them up. Popup Opened and
 * Closed events write IsOpened, and IsOpened changes write the popup's IsOpen through
 * OnIsOpenedChanged. Toggle Checked and Unchecked events open and close the popup, which then
 * flows on into IsOpened. Two public flags stop each direction from echoing back into the other.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ObteTia.Controls
{
    public class DropdownButton : Control
    {
        public static readonly DependencyProperty SelectedContentProperty =
                    DependencyProperty.Register("SelectedContent",
                        typeof(UIElement),
                        typeof(DropdownButton),
                        new PropertyMetadata(null));

        public static readonly DependencyProperty DropdownContentProperty =
                    DependencyProperty.Register("DropdownContent",
                        typeof(UIElement),
                        typeof(DropdownButton),
                        new PropertyMetadata(null));

        /// <summary>
        /// Defaults to false and is the only property here with a change callback. A value set
        /// before the template exists never reaches a popup through that callback, so
        /// OnApplyTemplate applies it later.
        /// </summary>
        public static readonly DependencyProperty IsOpenedProperty =
                    DependencyProperty.Register("IsOpened",
                        typeof(bool),
                        typeof(DropdownButton),
                        new PropertyMetadata(false, OnIsOpenedChanged));

        public static readonly DependencyProperty PopupStyleProperty =
                    DependencyProperty.Register("PopupStyle",
                        typeof(Style),
                        typeof(DropdownButton),
                        new PropertyMetadata(null));

        /// <summary>
        /// Defaults to true, as IsDropDownButtonEnabled does; the Style and UIElement properties
        /// default to null.
        /// </summary>
        public static readonly DependencyProperty IsSelectedContentUnderlinedProperty =
                    DependencyProperty.Register("IsSelectedContentUnderlined",
                        typeof(bool),
                        typeof(DropdownButton),
                        new PropertyMetadata(true));

        public static readonly DependencyProperty ToggleButtonStyleProperty =
                    DependencyProperty.Register("ToggleButtonStyle",
                        typeof(Style),
                        typeof(DropdownButton),
                        new PropertyMetadata(null));

        public static readonly DependencyProperty IsDropDownButtonEnabledProperty =
                    DependencyProperty.Register("IsDropDownButtonEnabled",
                        typeof(bool),
                        typeof(DropdownButton),
                        new PropertyMetadata(true));

        /// <summary>
        /// GetTemplateChild yields null before the template is applied or when the part is absent.
        /// The direct cast throws if the part is some other type.
        /// </summary>
        private Popup GetPopup() { return (Popup)GetTemplateChild("PART_Popup"); }
        /// <summary>
        /// Looked up again on every access rather than cached.
        /// </summary>
        ToggleButton ToggleButton { get { return (ToggleButton)GetTemplateChild("PART_ToggleButton"); } }


        public UIElement SelectedContent
        {
            get { return (UIElement)GetValue(SelectedContentProperty); }
            set { SetValue(SelectedContentProperty, value); }
        }

        public UIElement DropdownContent
        {
            get { return (UIElement)GetValue(DropdownContentProperty); }
            set { SetValue(DropdownContentProperty, value); }
        }

        public bool IsOpened
        {
            get { return (bool)GetValue(IsOpenedProperty); }
            set { SetValue(IsOpenedProperty, value); }
        }

        public Style PopupStyle
        {
            get { return (Style)GetValue(PopupStyleProperty); }
            set { SetValue(PopupStyleProperty, value); }
        }

         public bool IsSelectedContentUnderlined
        {
            get { return (bool)GetValue(IsSelectedContentUnderlinedProperty); }
            set { SetValue(IsSelectedContentUnderlinedProperty, value); }
        }

        public Style ToggleButtonStyle
        {
            get { return (Style)GetValue(ToggleButtonStyleProperty); }
            set { SetValue(ToggleButtonStyleProperty, value); }
        }

        public bool IsDropDownButtonEnabled
        {
            get { return (bool)GetValue(IsDropDownButtonEnabledProperty); }
            set { SetValue(IsDropDownButtonEnabledProperty, value); }
        }

        /// <summary>
        /// Raised while a popup event handler writes IsOpened, so OnIsOpenedChanged returns without
        /// pushing the value back into the popup.
        /// </summary>
        public bool IsHandlingPopupOpenedEvent = false;
        /// <summary>
        /// Raised while OnIsOpenedChanged writes the popup's IsOpen, so the Opened and Closed
        /// handlers leave IsOpened alone if they fire during that write.
        /// </summary>
        public bool IsHandlingIsOpendChangedEven = false;

        /// <summary>
        /// Brings IsOpened to true when the popup opens from outside the property, for example
        /// through the toggle's Checked handler.
        /// </summary>
        private void PopUp_Opened(object sender, System.EventArgs e)
        {
            if (this.IsHandlingIsOpendChangedEven == false)
            {
                this.IsHandlingPopupOpenedEvent = true;
                this.IsOpened = true;
                this.IsHandlingPopupOpenedEvent = false;
            }
        }

        /// <summary>
        /// Mirror of PopUp_Opened: it brings IsOpened to false when the popup closes.
        /// </summary>
        private void PopUp_Closed(object sender, System.EventArgs e)
        {
            if (this.IsHandlingIsOpendChangedEven == false)
            {
                this.IsHandlingPopupOpenedEvent = true;
                this.IsOpened = false;
                this.IsHandlingPopupOpenedEvent = false;
            }
        }

        public static void OnIsOpenedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var dropdownButton = (DropdownButton)d;

            // Returns before the template is applied, because no popup exists yet, and when the
            // change came from the popup's own events.
            if (dropdownButton == null || dropdownButton.GetPopup() == null || dropdownButton.IsHandlingPopupOpenedEvent == true)
            {
                return;
            }

            // The flag brackets the IsOpen write so a re-entrant Opened or Closed event does not
            // set IsOpened again.
            dropdownButton.IsHandlingIsOpendChangedEven = true;

            /* Update popup.*/
            dropdownButton.GetPopup().IsOpen = (bool)e.NewValue;

            dropdownButton.IsHandlingIsOpendChangedEven = false;
        }
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Captured once so the toggle handlers below work on this same popup instance.
            var popup = GetPopup();


            popup.Opened += PopUp_Opened;
            popup.Closed += PopUp_Closed;
            // IsOpened set before the template was applied opens the popup now.
            if (IsOpened)
                popup.IsOpen = true;

            // The IsOpen checks skip redundant writes. Opening or closing here raises Opened or
            // Closed, which then updates IsOpened.
            ToggleButton.Checked += (s, e) => { if (popup != null && popup.IsOpen == false) popup.IsOpen = true; };
            ToggleButton.Unchecked += (s, e) => { if (popup != null && popup.IsOpen == true) popup.IsOpen = false; };
        }
    }
}
