/*
 * A MenuItem that adds one dependency property, HeaderContent. It can hold any object, has no
 * explicit default and no change callback. It adds no behaviour of its own beyond storing the
 * value for templates or bindings to read.
 */
using System.Windows;
using System.Windows.Controls;

namespace ObteTia.Controls
{
    public class HeaderedTopLevelMenuItem : MenuItem
    {
        public static readonly DependencyProperty HeaderContentProperty = DependencyProperty.Register("HeaderContent", 
                                                                                             typeof(object), 
                                                                                             typeof(HeaderedTopLevelMenuItem),
                                                                                             new PropertyMetadata());


        public object HeaderContent
        {
            get { return GetValue(HeaderContentProperty); }
            set { SetValue(HeaderContentProperty, value); }
        }
    }
}
