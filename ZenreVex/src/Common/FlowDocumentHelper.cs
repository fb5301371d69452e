using System.Windows;
using System.Windows.Documents;

namespace ZenreVex.Common
{
	/// <summary>
	/// Fills a FlowDocument with the single bound paragraph.
	/// </summary>
	public class FlowDocumentHelper
	{
		public static readonly DependencyProperty ParagraphProperty =
					DependencyProperty.RegisterAttached(
							"Paragraph",
							typeof(Paragraph),
							typeof(FlowDocumentHelper),
							new PropertyMetadata(null, ChangedHandler));

		public static Paragraph GetParagraph(DependencyObject obj)
		{
			return (Paragraph)obj.GetValue(ParagraphProperty);
		}

		public static void SetParagraph(DependencyObject obj, Paragraph value)
		{
			obj.SetValue(ParagraphProperty, value);
		}

		private static void ChangedHandler(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
		{
			FlowDocument document = depObj as FlowDocument;

			// The document is cleared first, so it always holds only the current paragraph, or
			// nothing when the paragraph is null.
			document.Blocks.Clear();
			if (GetParagraph(depObj) != null)
				document.Blocks.Add(GetParagraph(depObj));
		}
	}
}
