using System.Collections.Generic;
using System.Linq;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
    // The game types page: the hands each configured game type takes, one editor per game type
    // (its Parent is the game type).
    public class ConfigGameTypesViewModel : ConfigViewModelBase<ConfigGameTypes>
    {
        public List<GameTypeViewModel> GameTypes { get; private set; }

        public override void SetModel(ConfigGameTypes model)
        {
            GameTypes = model.GameTypes.Select(x => new GameTypeViewModel(x.GameType, true, x)).ToList();
            RaisePropertyChanged(nameof(GameTypes));
        }

        public override ConfigGameTypes GetModel(ConfigGameTypes model)
        {
            foreach (var gameType in GameTypes)
            {
                var option = model.GameTypes.FirstOrDefault(x => x.Equals(gameType.Parent));
                if (option != null)
                    option.GameType = gameType.GetModel();
            }
            return model;
        }
    }
}
