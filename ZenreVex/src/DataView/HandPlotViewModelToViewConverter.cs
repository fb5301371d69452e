/*
 * Multi-binding converter that builds a new HandPlotView from the hand info (first value) and
 * options (second value). Converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace ZenreVex.DataView
{
    public class HandPlotViewModelToViewConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return
                new HandPlotView((HandPlotInfo) values[0],
                    (HandPlotOptions) values[1]);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
