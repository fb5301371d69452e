using System;
using System.Globalization;
using System.Windows.Data;

namespace ZenreVex.DataView
{
    // The pages of the context's popup profile over the data, built as an assigned popup's are.
    public class StatisticsViewDataConveter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var data = (StatisticsViewData)values[0];
            var context = (StatisticsViewContext)values[1];
            // A popup without pages shows nothing, as the main popup opens no window for it.
            if (context.PopupProfile?.Popup == null || context.PopupProfile.Popup.StatPages.Count == 0)
                return null;

            var popupLogical = new PopupViewLogical(context.PopupProfile.Popup, data, context);
            var borderLogical = new BorderLogical(popupLogical);
            var view = borderLogical.GetRootView();
            view.SetLogicalView(borderLogical);
            borderLogical.RootView = view;
            view.InitializePopup(borderLogical, popupLogical);
            return view;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
