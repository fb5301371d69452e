/*
 * Moves game-type filter settings between a GameType model and bindable properties. SetModel
 * copies the flags and wraps the three ranges in RangeViewModel editors; GetModel writes the flags
 * back and converts each editor through its own GetModel. Four betting-structure flags behave like
 * a radio group: setting one true clears the other three, while setting one false clears nothing,
 * so all four may end up false. IsCash and IsTourney exclude each other in the same way. The
 * remaining flags are independent.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataView;
using ZenreVex.Poker;
using ProtoBuf;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Windows;

namespace ZenreVex.Config
{
    /// <summary>
    /// Вьюмодель настроек типов игр
    /// </summary>
    public class GameTypeViewModel : ViewModelBase<GameType>
    {
        #region Members

        private bool _isNoLimit;
        private bool _isLimit;
        private bool _isPotLimit;
        private bool _isCash;
        private bool _isTourney;
        private bool _hasStraddle;
        private bool _isZoom;
        private bool _isCap;
        private RangeViewModel _playersInHandRange;
        private RangeViewModel _tableSizeRange;
        private RangeViewModel _bbAmountRange;
        private bool _isNoLimitOrPotLimit;

        #endregion

        #region Ctor

        /// <summary>
        /// With setModel true the base constructor runs SetModel below; otherwise SetModel must
        /// have run before GetModel, or the range properties are null.
        /// </summary>
        public GameTypeViewModel(GameType model, bool setModel = true, object parent = null)
            : base(model, setModel, parent)
        {
        }

        #endregion

        #region Public Override Methods

        /// <summary>
        /// Because the setters clear their siblings, copy order decides conflicts. For example, a
        /// model with IsNoLimit and IsNoLimitOrPotLimit both true ends with only
        /// IsNoLimitOrPotLimit true, since that flag is assigned last.
        /// </summary>
        public override void SetModel(GameType model)
        {
            IsCap = model.IsCap;
            // The model's HasStraddlePoster appears here under the name HasStraddle.
            HasStraddle = model.HasStraddlePoster;

            // IsRightInfinityPossible is switched off for the player-count and table-size ranges.
            // The big-blind range keeps the RangeViewModel default.
            PlayersInHandRange = new RangeViewModel(model.PlayersInHandRange)
            {
                IsRightInfinityPossible = false
            };

            IsNoLimit = model.IsNoLimit;
            IsLimit = model.IsLimit;
            IsPotLimit = model.IsPotLimit;
            IsNoLimitOrPotLimit = model.IsNoLimitOrPotLimit;

            IsCash = model.IsCash;
            IsTourney = model.IsTourney;
            IsZoom = model.IsZoom;

            TableSizeRange = new RangeViewModel(model.TableSizeRange)
            {
                IsRightInfinityPossible = false
            };


            BBAmountRange = new RangeViewModel(model.BBAmountRange);
        }

        /// <summary>
        /// Mutates and returns the given model. Flags are written in whatever state the
        /// mutual-exclusion setters left them.
        /// </summary>
        public override GameType GetModel(GameType model)
        {
            model.IsCap = IsCap;
            model.HasStraddlePoster = HasStraddle;
            model.PlayersInHandRange = PlayersInHandRange.GetModel();
            model.IsNoLimit = IsNoLimit;
            model.IsLimit = IsLimit;
            model.IsPotLimit = IsPotLimit;
            model.IsNoLimitOrPotLimit = IsNoLimitOrPotLimit;
            model.IsCash = IsCash;
            model.IsTourney = IsTourney;
            model.IsZoom = IsZoom;
            model.TableSizeRange = TableSizeRange.GetModel();
            model.BBAmountRange = BBAmountRange.GetModel();

            return model;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Assigning false to a sibling runs that sibling's setter with false, which cascades no
        /// further. The mutual clearing therefore stops after one level, and each cleared flag
        /// raises its own notification.
        /// </summary>
        public bool IsNoLimit
        {
            get { return _isNoLimit; }
            set 
            { 
                _isNoLimit = value;
                if (value)
                {
                    IsPotLimit = false;
                    IsLimit = false;
                    IsNoLimitOrPotLimit = false;
                }

                RaisePropertyChanged("IsNoLimit");
            }
        }

        public bool IsLimit
        {
            get { return _isLimit; }
            set 
            { 
                _isLimit = value;
                if (value)
                {
                    IsPotLimit = false;
                    IsNoLimit = false;
                    IsNoLimitOrPotLimit = false;
                }

                RaisePropertyChanged("IsLimit");
            }
        }

        public bool IsPotLimit
        {
            get { return _isPotLimit; }
            set 
            { 
                _isPotLimit = value;
                if (value)
                {
                    IsLimit = false;
                    IsNoLimit = false;
                    IsNoLimitOrPotLimit = false;
                }

                RaisePropertyChanged("IsPotLimit");
            }
        }

        /// <summary>
        /// Setting true clears IsTourney; IsTourney's setter then receives false and leaves IsCash
        /// alone, so the two setters never loop.
        /// </summary>
        public bool IsCash
        {
            get { return _isCash; }
            set
            {
                _isCash = value;
                if (value)
                {
                    IsTourney = false;
                }
                RaisePropertyChanged("IsCash");
            }
        }

        public bool IsTourney
        {
            get { return _isTourney; }
            set
            {
                _isTourney = value;
                if (value)
                {
                    IsCash = false;
                }
                RaisePropertyChanged("IsTourney");
            }
        }

        public bool HasStraddle
        {
            get { return _hasStraddle; }
            set 
            { 
                _hasStraddle = value;
                RaisePropertyChanged("HasStraddle");
            }
        }

        /// <summary>
        /// Independent of both the table-kind and the betting-structure groups.
        /// </summary>
        public bool IsZoom
        {
            get { return _isZoom; }
            set 
            { 
                _isZoom = value;
                RaisePropertyChanged("IsZoom");
            }
        }

        public bool IsCap
        {
            get { return _isCap; }
            set 
            { 
                _isCap = value;
                RaisePropertyChanged("IsCap");
            }
        }

        public RangeViewModel PlayersInHandRange
        {
            get { return _playersInHandRange; }
            set 
            { 
                _playersInHandRange = value;
                RaisePropertyChanged("PlayersInHandRange");
            }
        }

        public RangeViewModel TableSizeRange
        {
            get { return _tableSizeRange; }
            set
            {
                _tableSizeRange = value;
                RaisePropertyChanged("TableSizeRange");
            }
        }

        public RangeViewModel BBAmountRange
        {
            get { return _bbAmountRange; }
            set
            {
                _bbAmountRange = value;
                RaisePropertyChanged("BBAmountRange");
            }
        }


        /// <summary>
        /// A fourth choice in its own right, not derived from IsNoLimit or IsPotLimit. Setting it
        /// true clears both of those along with IsLimit.
        /// </summary>
        public bool IsNoLimitOrPotLimit
        {
            get { return _isNoLimitOrPotLimit; }
            set
            {
                _isNoLimitOrPotLimit = value;
                if (value)
                {
                    IsPotLimit = false;
                    IsLimit = false;
                    IsNoLimit = false;
                }

                RaisePropertyChanged("IsNoLimitOrPotLimit");
            }
        }

        #endregion
    }
}
