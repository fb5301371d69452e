using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using Common;

namespace ZenreVex.Common
{
    // A colour string to its brush; no colour gives black, the colour of an edge nobody coloured.
    public class StringOrNullToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as string).ToBrush() ?? Brushes.Black;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as SolidColorBrush)?.Color.ToString();
        }
    }
}
