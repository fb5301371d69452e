using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor
{
	/// <summary>
	/// Interaction logic for StatPageView.xaml
	/// </summary>
	public partial class StatPageView : UserControl
	{
		public StatPageView()
		{
			InitializeComponent();
		}
	}
}
