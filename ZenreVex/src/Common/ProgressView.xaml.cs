using System.Windows.Controls;

namespace ZenreVex.Common
{
	/// <summary>
	/// Interaction logic for ProgressView.xaml
	/// </summary>
	public partial class ProgressView : UserControl
	{
		public ProgressView()
		{
			InitializeComponent();
		}
	}
}
