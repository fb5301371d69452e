/*
 * Content control that adds a DialogContent dependency property holding a FrameworkElement;
 * OkCancelDialogView derives from it and adds nothing.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common {
    public class DialogView : ContentControl
    {
        #region Dependency properties

        /// <summary>
        /// Registered with DialogView as owner and a null default, so DialogContent can be set or
        /// bound like any dependency property.
        /// </summary>
        public static readonly DependencyProperty DialogContentProperty = DependencyProperty.Register(
            "DialogContent", typeof (FrameworkElement), typeof (DialogView), new PropertyMetadata(null));

        public FrameworkElement DialogContent
        {
            get { return (FrameworkElement) GetValue(DialogContentProperty); }
            set { SetValue(DialogContentProperty, value); }
        }

        #endregion Dependency properties
    }

    public class OkCancelDialogView : DialogView
    {
    }
}
