/*
 * Follows the same pattern for the popup data-view settings: a protobuf-net serialized class
 * reached through a lazily loaded static instance. Its view model copies the four fields in with
 * SetModel and out with GetModel. The popup keeps its own ShowAutoVsHero, threshold and
 * leading-zero values, apart from the HUD ones, so the two can be set independently.
 */
using System;
using Common;

namespace ZenreVex.Config
{
    [Serializable]
    [ProtoBuf.ProtoContract]
    [AutoView]
    [ViewModelAttribute(typeof(ConfigPopupDataViewViewModel))]
    [ConfigAttribute]
    public class ConfigPopupDataView : SingleFileObject<ConfigPopupDataView>
    {
        #region i

        private static ConfigPopupDataView _i = null;

        public static ConfigPopupDataView I
        {
            get { return _i ?? (_i = new ConfigPopupDataView().Load()); }
        }

        #endregion

        #region Serializable properties

        /// <summary>
        /// Tags 1 to 3 are marked IsRequired, so protobuf-net writes them even when they are false
        /// or 0. Tag 4 is written only when it differs from its default.
        /// </summary>
        [ProtoBuf.ProtoMember(1, IsRequired = true)]
        public bool ShowAutoVsHero = false;

        [ProtoBuf.ProtoMember(2, IsRequired = true)]
        public int MinOppsToShowAutoVsHero;
        [ProtoBuf.ProtoMember(3, IsRequired = true)]
        public int MinOppsToSubstituteByAutoVsHero;

        [ProtoBuf.ProtoMember(4)]
        public bool AddLeadingZeroToSingleDigitStats = false;
        #endregion

    }

    public class ConfigPopupDataViewViewModel : ConfigViewModelBase<ConfigPopupDataView>
    {
        private bool _showAutoVsHero;
        private int _minOppsToShowAutoVsHero;
        private int _minOppsToSubstituteByAutoVsHero;
        private bool _addLeadingZeroToSingleDigitStats;

        public ConfigPopupDataViewViewModel(ConfigPopupDataView model, bool setModel = true, object parent = null)
            : base(model, setModel, parent)
        {
        }

        /// <summary>
        /// Assigns through the setters, raising one change notification per field.
        /// </summary>
        public override void SetModel(ConfigPopupDataView model)
        {
            ShowAutoVsHero = model.ShowAutoVsHero;
            MinOppsToShowAutoVsHero = model.MinOppsToShowAutoVsHero;
            MinOppsToSubstituteByAutoVsHero = model.MinOppsToSubstituteByAutoVsHero;
            AddLeadingZeroToSingleDigitStats = model.AddLeadingZeroToSingleDigitStats;
        }

        /// <summary>
        /// Fills the given instance and returns it; nothing here persists it.
        /// </summary>
        public override ConfigPopupDataView GetModel(ConfigPopupDataView model)
        {
            model.ShowAutoVsHero = ShowAutoVsHero;

            model.MinOppsToShowAutoVsHero = MinOppsToShowAutoVsHero;
            model.MinOppsToSubstituteByAutoVsHero = MinOppsToSubstituteByAutoVsHero;
            model.AddLeadingZeroToSingleDigitStats = AddLeadingZeroToSingleDigitStats;

            return model;
        }
        
        public bool ShowAutoVsHero
        {
            get { return _showAutoVsHero; }
            // Notifies on every assignment, even an unchanged value; the name string must match
            // the property for bindings to refresh.
            set
            {
                _showAutoVsHero = value;
                RaisePropertyChanged("ShowAutoVsHero");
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
