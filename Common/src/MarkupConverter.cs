/*
 * A base for value converters: subclasses supply only Convert, and XAML can create one inline
 * without declaring a resource.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace Common
{
    // One-way value converter that XAML can use inline as a markup extension.
    public abstract class MarkupConverter : MarkupExtension, IValueConverter
    {
        public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any two-way binding that uses the converter throws when the target pushes a value
            // back.
            throw new NotSupportedException(GetType().Name + " converts one way only");
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Returns itself, and the XAML parser creates one instance for each markup usage.
            return this;
        }
    }
}
