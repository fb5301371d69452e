/*
 * A button labelled with the localized copy text whose click passes the stored hand info's
 * HandHistory to ClipboardHelper.Copy.
 */
using Common.Helpers;

namespace ZenreVex.DataView
{
	using System.Windows.Controls;

	/// <summary>
	/// Copies the hand history text to the clipboard.
	/// </summary>
	public class HandPlotCopyButton : Button
	{
		private readonly HandPlotInfo _handPlotInfo;

		public HandPlotCopyButton(HandPlotInfo handPlotInfo)
		{
			_handPlotInfo = handPlotInfo;
			Content = Properties.Common.Copy;
			// HandHistory is read when the button is clicked, not when it is built.
			Click += (s, e) => OnClick();
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
		}

		private void OnClick()
		{
			ClipboardHelper.Copy(_handPlotInfo.HandHistory);
		}
	}
}
