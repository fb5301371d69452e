/*
 * Posts the hand's history text through HandPostService and opens the returned URL, showing a
 * progress ring while the post runs. The IsPosting setter swaps the button content. On true it
 * saves the padding and pins the current size. On false it rebuilds the icon and caption. Clicks
 * are ignored while posting or when the history is blank.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common;
using ZenreVex.Annotations;
using ZenreVex.Common;
using ZenreVex.Properties;
using ObteTia;

namespace ZenreVex.DataView
{
	public class HandPlotLinkButton : Button
	{
		private readonly HandPlotInfo hand;

		public HandPlotLinkButton([NotNull] HandPlotInfo hand)
		{
			this.hand = hand;
			// Going through the property builds the initial icon-and-caption content; no padding
			// is restored because none has been saved yet.
			IsPosting = false;
			Click += (s, e) =>
			{
				if(IsPosting || string.IsNullOrWhiteSpace(hand.HandHistory))
					return;

				GetLinkExecute();
			};
		}

		public async void GetLinkExecute()
		{
			// Set before the await, so repeat clicks during the post are dropped by the Click
			// guard; a blank URL opens nothing.
			IsPosting = true;
			var url = await HandPostService.Post(hand.HandHistory);
			if(!string.IsNullOrWhiteSpace(url))
			{
				global::Common.Helpers.UrlHelper.OpenUrl(url);
			}
			IsPosting = false;
		}

		private Thickness originalPadding;

		private bool isPosting;

		public bool IsPosting
		{
			get
			{
				return isPosting;
			}
			set
			{
				isPosting = value;

				if(!value)
				{
					// A default Thickness means no padding was saved yet, as on the constructor's
					// call, so the button keeps its own.
					if(!originalPadding.IsDefault())
					{
						Padding = originalPadding;
					}

					// NaN returns both sizes to automatic, undoing the fixed size pinned while
					// posting.
					Width = double.NaN;
					Height = double.NaN;
					Content = new StackPanel
					{
						Orientation = Orientation.Horizontal
					}.WithChildren(
						new Image
						{
							Source = new BitmapImage(new Uri("pack://application:,,,/ZenreVex;component/Resources/Icons/AltaNor/HandView/link-ico.png")),
							Width = 15,
							Height = 15
						}.AlignLeftCenter(),
						new TextBlock
						{
							Foreground = Brushes.Black,
							FontSize = HandPlotView.ButtonsFont.FontSize,
							Text = PropertiesHelper<Properties.Common>.GetValue("GetLink").ToUpper()
						}.WithMargin(8, 0, 0, 0).AlignLeftCenter());
				}
				else
				{
					originalPadding = Padding;
					// Pinning the rendered size keeps the button from shrinking to the 16x16 ring
					// during the post.
					Height = ActualHeight;
					Width = ActualWidth;
					Content = new ProgressRing
					{
						IsActive = true,
						Width = 16,
						Height = 16,
						Foreground = Brushes.Black,
						Padding = new Thickness(0)
					};
				}
			}
		}
	}
}
