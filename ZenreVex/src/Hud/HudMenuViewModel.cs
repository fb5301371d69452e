/*
 * Backs the HUD menu view. It exposes popup-disable and HUD-lock toggles tied to the global
 * ConfigHudGeneral settings, a profile-switch dialog model, and a command listing recent hands for
 * the menu's table. The constructor reads both toggles from the config so the menu opens in the
 * current state, and the setters write the values back and save them. The command asks
 * IHandsOnTableProvider for TableHwnd's hands twice: once to decide whether it can run and again
 * when it runs. Both times the hands are filtered with IsHandWorthShowing.
 */
using System;
using System.Linq;
using Common;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Hud
{
    public class HudMenuViewModel : ObservableObject
    {
        private IntPtr _tableHwnd;

        public HudMenuViewModel(Model.GameTypeOption gameType, int hudProfileId, Common.ISwitchProfileDialogObserver observer, IntPtr tableHwnd)
        {
            TableHwnd = tableHwnd;
            _isPopupsDisabled = Config.ConfigHudGeneral.I.DisablePopups;
            _isHudLocked = Config.ConfigHudGeneral.I.IsHudLocked;
            SwitchDialog = new Common.SwitchGametypeProfileDialogViewModel<Model.HudProfile>(gameType, hudProfileId, observer);
        }

        public IntPtr TableHwnd
        {
            get => this._tableHwnd;
            set => this._tableHwnd = value;
        }

        /// <summary>
        ///     Отключить всплывающие окна для всех открытых/закрепленных таблиц
        /// </summary>
        public bool IsPopupsDisabled
        {
            get => this._isPopupsDisabled;
            set
            {
                this._isPopupsDisabled = value;
                // The config is saved only when the stored value differs, whereas IsHudLocked
                // saves on every set. The change notification is raised either way.
                if (!Equals(Config.ConfigHudGeneral.I.DisablePopups, value))
                {
                    Config.ConfigHudGeneral.I.DisablePopups = value;
                    Config.ConfigHudGeneral.I.Save();
                }

                this.RaisePropertyChanged(nameof(this.IsPopupsDisabled));
            }
        }

        public bool IsHudLocked
        {
            get => this._isHudLocked;
            set
            {
                this._isHudLocked = value;
                Config.ConfigHudGeneral.I.IsHudLocked = value;
                Config.ConfigHudGeneral.I.Save();

                this.RaisePropertyChanged(nameof(this.IsHudLocked));
            }
        }

        private bool _isPopupsDisabled;
        private bool _isHudLocked;
        private Common.SwitchGametypeProfileDialogViewModel<Model.HudProfile> _switchDialog;

        public Common.SwitchGametypeProfileDialogViewModel<Model.HudProfile> SwitchDialog
        {
            get => this._switchDialog;
            set
            {
                this._switchDialog = value;
                this.RaisePropertyChanged(nameof(this.SwitchDialog));
            }
        }

        /// <summary>
        /// The expression body builds a new RelayCommand on every read of this property.
        /// </summary>
        public System.Windows.Input.ICommand ShowLastHandsCommand => new global::Common.RelayCommand(
            () =>
            {
                // Shows at most 50 qualifying hands, each from the hero's point of view, in a
                // window up to 500 high that opens centred on the mouse.
                new DataView.HandListWindow(global::Common.Workflow
                                                .Get<Import.IHandsOnTableProvider>()
                                                .GetLastHandsOnTable(this.TableHwnd)
                                                .Where(this.IsHandWorthShowing).Take(50)
                                                .Select(x => DataView.HandViewProps.Create(x).Player(x.Heroname).Build())
                                                .ToList())
                            {
                                MaxHeight = 500
                            }.SetOpenInCenterMouse().Show();
            }, () =>
               {
                   var hands = global::Common.Workflow
                                   .Get<Import.IHandsOnTableProvider>()
                                   .GetLastHandsOnTable(this.TableHwnd);
                   // The command is enabled only when the provider returns hands and at least one
                   // passes IsHandWorthShowing.
                   return hands != null && hands.Any(this.IsHandWorthShowing);
               }
        );

        /// <summary>
        /// Tournament and showdown hands always qualify. Otherwise a hand needs an action above 4
        /// big blinds, or at least two non-fold actions.
        /// </summary>
        private bool IsHandWorthShowing(ParseAndProcess.Hand hand)
        {
            if (hand.IsTourney)
                return true;

            if (hand.HasShowDown)
                return true;

            var hasAction = false;
            foreach (var action in hand.GetAllActions())
            {
                // With a big blind of 2, a bet of 10 gives 5 and qualifies, while a bet of 8 gives
                // exactly 4 and does not.
                if (action.Amount / hand.BBAmount > 4)
                    return true;

                if (action.Type == Poker.ActionTypes.Fold)
                    continue;

                // Folds are skipped before this check, so only a second non-fold action reaches
                // it. A single call among folds ends with false.
                if (hasAction)
                    return true;

                hasAction = true;
            }

            return false;
        }
    }
}
