/*
 * Holds a font setting (size, a foreground brush string, bold and underline flags) that can be
 * cloned, compared with a default and serialized with protobuf-net. It also provides an attached
 * Value property that applies a FontOptionsViewModel to a TextBlock or TextBox. When Value is set,
 * the target is styled at once, and a PropertyChanged handler is subscribed and stored on the
 * element, so that the same delegate can be detached when Value is replaced.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Common;
using ProtoBuf;

namespace ZenreVex.Common
{
	[Serializable]
	[ProtoContract]
	public class FontOptions : ICloneable<FontOptions>, IHasDefault<FontOptions>, IHasIsDefault, IEquatable<FontOptions>
	{
		[ProtoMember(1, IsRequired = true)]
		public double FontSize { get; set; }

		[ProtoMember(2)]
		public string Foreground { get; set; }

		[ProtoMember(3)]
		public bool IsBold { get; set; }

		[ProtoMember(4)]
		public bool IsUnderlined { get; set; }

		/// <summary>
		/// Clone, Equals and CopyFrom all leave out UnderlineOffset and UnderlineOpacity, so these
		/// two fields play no part in IsDefault either.
		/// </summary>
		[ProtoMember(5)]
		public double UnderlineOffset;

		[ProtoMember(6)]
		public double UnderlineOpacity;

		public static readonly DependencyProperty ValueProperty;

		/// <summary>
		/// Holds, for each element, the exact delegate that ValuePropertyChanged subscribed to the
		/// current view model, because an unsubscribe needs that same instance.
		/// </summary>
		private static readonly DependencyProperty ValueChangedHandlerProperty = DependencyProperty.RegisterAttached("ValueChangedHandler",
			typeof(System.ComponentModel.PropertyChangedEventHandler), typeof(FontOptions), new PropertyMetadata(null));

		public FontOptions()
		{
		}

		public FontOptions(string foreground, double fontSize, bool isBold, bool isUnderlined)
		{
			Foreground = foreground;
			FontSize = fontSize;
			IsBold = isBold;
			IsUnderlined = isUnderlined;
		}

		static FontOptions()
		{
			ValueProperty = DependencyProperty.RegisterAttached("Value", typeof(FontOptionsViewModel), typeof(FontOptions),
				new PropertyMetadata(null, ValuePropertyChanged));
		}

		public FontOptions Clone()
		{
			return new FontOptions
			{
				FontSize = FontSize,
				Foreground = Foreground,
				IsBold = IsBold,
				IsUnderlined = IsUnderlined
			};
		}

		/// <summary>
		/// A new instance is built on each access, so a caller may change the result without
		/// affecting later reads.
		/// </summary>
		public static FontOptions Default => new FontOptions
		{
			FontSize = 14,
			Foreground = "LightGray",
			IsBold = false,
			IsUnderlined = false
		};

		FontOptions IHasDefault<FontOptions>.Default()
		{
			return Default;
		}

		public bool IsDefault()
		{
			return Default.Equals(this);
		}

		public bool Equals(FontOptions other)
		{
			// FontSize is compared within 1e-06, so 14 and 14.0000001 count as equal. other is
			// dereferenced, so it must not be null.
			return FontSize.IsAlmostEqual(other.FontSize, 1e-06) && Foreground == other.Foreground && IsBold == other.IsBold && IsUnderlined == other.IsUnderlined;
		}

		/// <summary>
		/// Set current setting values to 'other'
		/// </summary>
		public void CopyTo(FontOptions other)
		{
			other.CopyFrom(this);
		}

		/// <summary>
		/// Set current setting values to other_setting_instance's parameters
		/// </summary>
		public void CopyFrom(FontOptions other)
		{
			FontSize = other.FontSize;
			Foreground = other.Foreground;
			IsBold = other.IsBold;
			IsUnderlined = other.IsUnderlined;
		}

		public override string ToString()
		{
			// For LightGray, 14, bold and not underlined, this gives "LightGray; 14; bold;". A
			// null part adds nothing.
			return $"{Foreground}; {FontSize};{(IsBold ? " bold;" : null)}{(IsUnderlined ? "underlined;" : null)}";
		}

		public static FontOptionsViewModel GetValue(DependencyObject obj)
		{
			return (FontOptionsViewModel)obj.GetValue(ValueProperty);
		}

		public static void SetValue(DependencyObject obj, FontOptionsViewModel value)
		{
			obj.SetValue(ValueProperty, value);
		}

		/// <summary>
		/// Each new value adds a PropertyChanged handler that keeps the target updated; the handler
		/// added for the earlier value is removed from it.
		/// </summary>
		private static void ValuePropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
		{
			if (e.OldValue is FontOptionsViewModel oldFontOptions)
				oldFontOptions.PropertyChanged -= (System.ComponentModel.PropertyChangedEventHandler)dependencyObject.GetValue(ValueChangedHandlerProperty);

			var fontOptions = e.NewValue as FontOptionsViewModel;
			if (fontOptions == null)
				return;

			System.ComponentModel.PropertyChangedEventHandler handler = null;
			var textBlock = dependencyObject as TextBlock;
			if (textBlock != null)
			{
				SetTextBlockProperties(fontOptions, textBlock);
				handler = (s, args) => SetTextBlockProperties(fontOptions, textBlock);
			}

			// In WPF, TextBox and TextBlock are separate types, so at most one of these two
			// branches sets the handler.
			var textBox = dependencyObject as TextBox;
			if (textBox != null)
			{
				TextBoxExtensions.SetFontOptions(textBox, fontOptions);
				handler = (s, args) => TextBoxExtensions.SetFontOptions(textBox, fontOptions);
			}

			dependencyObject.SetValue(ValueChangedHandlerProperty, handler);
			fontOptions.PropertyChanged += handler;
		}

		private static void SetTextBlockProperties(FontOptionsViewModel fontOptions, TextBlock textBlock)
		{
			if (textBlock == null)
				return;
			if (fontOptions == null)
				return;

			textBlock.FontSize = fontOptions.FontSize;
			// A null Foreground falls back to the default brush name. The string is parsed by
			// BrushConverter on every update.
			textBlock.Foreground = (Brush)new BrushConverter().ConvertFromString(fontOptions.Foreground ?? Default.Foreground);
			textBlock.FontWeight = fontOptions.IsBold ? FontWeights.Bold : FontWeights.Normal;
			// Clear removes every decoration on the TextBlock, not only the underline.
			if (fontOptions.IsUnderlined)
				textBlock.TextDecorations.Add(System.Windows.TextDecorations.Underline);
			else
				textBlock.TextDecorations.Clear();
		}
	}
}
