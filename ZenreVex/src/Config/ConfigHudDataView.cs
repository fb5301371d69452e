/*
 * Defines the persisted HUD data-view settings and a view model that edits them. The settings
 * class is serialized with protobuf-net, each field identified by its ProtoMember tag. It is
 * reached through a static property that calls Load on a new instance on first use and then keeps
 * returning the cached result. The view model copies fields in with SetModel and exposes them as
 * notifying properties. GetModel writes them back into whatever instance the caller supplies.
 */
using System;
using Common;

namespace ZenreVex.Config
{
    [Serializable]
    [AutoView]
    [ViewModelAttribute(typeof(ConfigHudDataViewViewModel))]
    [ConfigAttribute]
    [ProtoBuf.ProtoContract]
    public class ConfigHudDataView : SingleFileObject<ConfigHudDataView>
    {
        #region i

        /// <summary>
        /// Null until the first read of I; after that it holds whatever Load returned, so later
        /// reads skip loading.
        /// </summary>
        private static ConfigHudDataView _i = null;

        public static ConfigHudDataView I
        {
            // The assignment inside ?? runs only while _i is null, so Load is called at most once
            // per non-null result.
            get { return _i ?? (_i = new ConfigHudDataView().Load()); }
        }

        #endregion

        #region Serializable properties

        /// <summary>
        /// Tags identify fields in the serialized data; only the number matters, not field order,
        /// so 1, 6, 4, 5, 7 is fine, but changing a number stops existing saved data from mapping
        /// onto this field.
        /// </summary>
        [ProtoBuf.ProtoMember(1)]
        public bool ShowOpportunities = false;
        
        [ProtoBuf.ProtoMember(6)]
        public bool ShowAutoVsHero = false;

        /// <summary>
        /// IsRequired makes protobuf-net write the value even when it is 0, the default, instead of
        /// omitting it.
        /// </summary>
        [ProtoBuf.ProtoMember(4, IsRequired = true)]
        public int MinOppsToShowAutoVsHero;
        [ProtoBuf.ProtoMember(5, IsRequired = true)]
        public int MinOppsToSubstituteByAutoVsHero;

        [ProtoBuf.ProtoMember(7)]
        public bool AddLeadingZeroToSingleDigitStats = false;
        #endregion

    }

    /// <summary>
    /// Exposes the model's serialized fields as notifying properties for binding.
    /// </summary>
    public class ConfigHudDataViewViewModel : ConfigViewModelBase<ConfigHudDataView>
    {
        private bool _showOpportunities;
        private int _verticalOffsetBetweenStats;
        private int _horizontalOffsetBetweenStats;
        private int _minOppsToShowAutoVsHero;
        private int _minOppsToSubstituteByAutoVsHero;
        private bool _showAutoVsHero;
        private bool _addLeadingZeroToSingleDigitStats;

        public ConfigHudDataViewViewModel(ConfigHudDataView model, bool setModel = true, object parent = null)
            : base(model, setModel, parent)
        {
        }

        /// <summary>
        /// Copies the five fields through the property setters, so each raises its own change
        /// notification.
        /// </summary>
        public override void SetModel(ConfigHudDataView model)
        {
            ShowOpportunities = model.ShowOpportunities;
            MinOppsToShowAutoVsHero = model.MinOppsToShowAutoVsHero;
            MinOppsToSubstituteByAutoVsHero = model.MinOppsToSubstituteByAutoVsHero;
            ShowAutoVsHero = model.ShowAutoVsHero;
            AddLeadingZeroToSingleDigitStats = model.AddLeadingZeroToSingleDigitStats;
        }

        /// <summary>
        /// Writes into the supplied instance, not into I, and returns it; the caller decides
        /// whether that is the shared instance and when it gets saved.
        /// </summary>
        public override ConfigHudDataView GetModel(ConfigHudDataView model)
        {
            model.ShowOpportunities = ShowOpportunities;
            model.MinOppsToShowAutoVsHero = MinOppsToShowAutoVsHero;
            model.MinOppsToSubstituteByAutoVsHero = MinOppsToSubstituteByAutoVsHero;
            model.ShowAutoVsHero = ShowAutoVsHero;
            model.AddLeadingZeroToSingleDigitStats = AddLeadingZeroToSingleDigitStats;

            return model;
        }

        public bool ShowOpportunities
        {
            get { return _showOpportunities; }
            // Notifies on every assignment, even an unchanged value; the string must match the
            // property name for bindings to pick it up.
            set
            {
                _showOpportunities = value;
                RaisePropertyChanged("ShowOpportunities");
            }
        }

        public int VerticalOffsetBetweenStats
        {
            get { return _verticalOffsetBetweenStats; }
            set
            {
                _verticalOffsetBetweenStats = value;
                RaisePropertyChanged("VerticalOffsetBetweenStats");
            }
        }

        public int HorizontalOffsetBetweenStats
        {
            get { return _horizontalOffsetBetweenStats; }
            set
            {
                _horizontalOffsetBetweenStats = value;
                RaisePropertyChanged("HorizontalOffsetBetweenStats");
            }
        }

        public int MinOppsToShowAutoVsHero
        {
            get { return _minOppsToShowAutoVsHero; }
            set
            {
                _minOppsToShowAutoVsHero = value;
                RaisePropertyChanged("MinOppsToShowAutoVsHero");
            }
        }

        public int MinOppsToSubstituteByAutoVsHero
        {
            get { return _minOppsToSubstituteByAutoVsHero; }
            set
            {
                _minOppsToSubstituteByAutoVsHero = value;
                RaisePropertyChanged("MinOppsToSubstituteByAutoVsHero");
            }
        }

        public bool ShowAutoVsHero
        {
            get { return _showAutoVsHero; }
            set
            {
                _showAutoVsHero = value;
                RaisePropertyChanged("ShowAutoVsHero");
            }
        }

        public bool AddLeadingZeroToSingleDigitStats
        {
            get { return _addLeadingZeroToSingleDigitStats; }
            set
            {
                _addLeadingZeroToSingleDigitStats = value;
                RaisePropertyChanged("AddLeadingZeroToSingleDigitStats");
            }
        }
    }
}
