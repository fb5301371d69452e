/*
 * Code-behind for the notes settings control with no logic of its own. Its constructor only calls
 * InitializeComponent, which builds the element tree declared in the matching XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using ZenreVex.Poker;
using ZenreVex.Config;
using System.Windows.Media.Effects;
using System.Xml.Serialization;
using Common;
using ZenreVex.Database;
using ZenreVex.Common;

namespace ZenreVex.Config
{
    /// <summary>
    /// Interaction logic for ConfigNotesView.xaml
    /// </summary>
    public partial class ConfigNotesView : UserControl
    {
        #region Ctor

        public ConfigNotesView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
