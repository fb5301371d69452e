using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    // The choice of another game type, or of another profile of type T for the current game type;
    // the observer applies what the user picks.
    public class SwitchGametypeProfileDialogViewModel<T> where T : MultiEntity
    {
        public SwitchGametypeProfileDialogViewModel(GameTypeOption gameType, int profileId, ISwitchProfileDialogObserver observer)
        {
            GameTypes = ConfigGameTypes.I.GameTypes
                .Select(x => new Choice(x.Name, x.Equals(gameType), () => observer.OnGameTypeSwitched(x, GetProfileId(x))))
                .ToList();
            Profiles = Workflow.Get<Repository<T>>().ListObjects
                .Select(x => new Choice(x.Name, x.Id == profileId, () => observer.OnProfileSwitched(gameType, x.Id)))
                .ToList();
        }

        public List<Choice> GameTypes { get; }

        public List<Choice> Profiles { get; }

        // A game type keeps one HUD profile and one popup profile; switching to it shows the one of type T.
        private static int GetProfileId(GameTypeOption gameType)
        {
            return typeof(T) == typeof(HudProfile) ? gameType.HudProfileId : gameType.PopupProfileId;
        }

        public class Choice
        {
            public Choice(string name, bool isCurrent, Action choose)
            {
                Name = name;
                IsCurrent = isCurrent;
                ChooseCommand = new RelayCommand(choose);
            }

            public string Name { get; }

            public bool IsCurrent { get; }

            public ICommand ChooseCommand { get; }
        }
    }
}
