/*
 * Code-behind of a WPF user control; the constructor only loads its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex;

namespace ZenreVex.Config
{
	public partial class ConfigPreflopDiagramView : UserControl
	{
		public ConfigPreflopDiagramView()
		{
			InitializeComponent();
		}
	}
}
