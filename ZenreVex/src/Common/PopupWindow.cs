/*
 * A window subclass created through two factory methods, which both pass 5 and 5 to a constructor
 * and set the given element as content; the hand-list variant also turns off
 * EnableRootScrollViewer. When the template is applied, a template part named PART_CloseButton, if
 * present, is wired to close the window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Common;

namespace ZenreVex.Common
{
	/// <summary>
	/// Class for creation some UIElements in popup window
	/// </summary>
	public partial class PopupWindow : Window
	{
		public Brush TitleHoveredElementsBackgroundBrush
		{
			get => (Brush)GetValue(TitleHoveredElementsBackgroundBrushProperty);
			set => SetValue(TitleHoveredElementsBackgroundBrushProperty, value);
		}


		public bool EnableRootScrollViewer
		{
			get => (bool)GetValue(EnableRootScrollViewerProperty);
			set => SetValue(EnableRootScrollViewerProperty, value);
		}


		public static readonly DependencyProperty TitleHoveredElementsBackgroundBrushProperty =
			DependencyProperty.Register(nameof(TitleHoveredElementsBackgroundBrush), typeof(Brush),
				typeof(PopupWindow), new PropertyMetadata(null));

		/// <summary>
		/// Defaults to true; CreateHandsListPopup is the factory here that sets it to false.
		/// </summary>
		public static readonly DependencyProperty EnableRootScrollViewerProperty = DependencyProperty.Register(
			nameof(EnableRootScrollViewer), typeof(bool), typeof(PopupWindow), new PropertyMetadata(true));


		public static PopupWindow CreateHandsListPopup(UIElement handListView)
		{
			// Suited to content such as a hand list view, which is not wrapped in the root scroll
			// viewer.
			return new PopupWindow(5, 5) { Content = handListView, EnableRootScrollViewer = false };
		}


		public static PopupWindow Create(UIElement content)
		{
			return new PopupWindow(5, 5) { Content = content };
		}


		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			DependencyObject dependencyObject = GetTemplateChild("PART_CloseButton");

			if (dependencyObject != null)
			{
				dependencyObject.Cast<Button>().Click += (a, b) => Close();
			}
		}
	}
}
