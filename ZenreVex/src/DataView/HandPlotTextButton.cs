/*
 * Shows the hand's history through the IShowHandHistoryService taken from Workflow and copies it
 * to the clipboard, but only when the history is not blank. The caption is set only when
 * HasCaption holds.
 */
using System.Windows.Controls;
using Common;
using Common.Helpers;
using ZenreVex.Annotations;
using ZenreVex.Common;
using ZenreVex.Properties;
using ZenreVex.Replayer;

namespace ZenreVex.DataView
{
	public class HandPlotTextButton : Button
	{
		private readonly HandPlotInfo hand;

		public HandPlotTextButton([NotNull] HandPlotInfo hand)
		{
			this.hand = hand;
			var caption = Properties.Common.Text;
			if(caption.HasCaption())
			{
				Content = caption;
			}
			Click += (s, e) =>
			{
				if(string.IsNullOrWhiteSpace(hand.HandHistory))
					return;

				ShowAndCopyHandHistory();
			};
		}

		private void ShowAndCopyHandHistory()
		{
			Workflow.GetOrThrow<IShowHandHistoryService>().ShowHandHistory(hand.HandHistory, false);
			ClipboardHelper.Copy(hand.HandHistory);
		}
	}
}
