/*
 * Holds the view-model for program maintenance and exposes one settable child view-model for
 * player-filter upkeep. Assigning it stores the reference and raises a change notification named
 * "FiltersMaintainance", a string that has to match the property name exactly.
 */
using System.Net.Sockets;
using System.Windows;
using System.Security.Cryptography;
using ZenreVex.Database;

namespace ZenreVex.Config
{
    /// <summary>
    /// Вью-модель для обслуживания программы
    /// </summary>
    public class ConfigMaintainanceViewModel : global::Common.ObservableObject
    {
        #region Members

        private FiltersMaintainaceViewModel _filtersMaintainance;

        #endregion

        #region Public Properties

        /// <summary>
        /// Работа с фильтрами игроков
        /// </summary>
        public FiltersMaintainaceViewModel FiltersMaintainance
        {
            get { return _filtersMaintainance; }
            set
            {
                _filtersMaintainance = value;
                RaisePropertyChanged("FiltersMaintainance");
            }
        }

        #endregion
    }
}
