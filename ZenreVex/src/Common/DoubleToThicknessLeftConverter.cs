/*
 * Turns a bound double into a Thickness that uses the value as the left side and zero for the
 * others.
 */
using System;
using System.Globalization;
using System.Windows;
using Common;
using ZenreVex.Common;

namespace ZenreVex.Common
{
	public class DoubleToThicknessLeftConverter : MarkupConverter
	{
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return new Thickness((double)value, 0.0, 0.0, 0.0);
		}
	}
}
