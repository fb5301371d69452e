/*
 * Lets the user search players by nickname text, pick one player or a saved alias, and save the
 * players picked together as a new alias. Every pick is passed on to the observer, which decides
 * what to show. The alias list is read from the PlayerAlias repository in the workflow once at
 * construction, and read again after each alias is created. A second, small view model maps the
 * sessions window's cash or tournament mode to and from the index of a two-item menu.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public interface IPlayerDialogObserver
    {
        void OnPlayerAliasSelected(PlayerAlias alias);

        void OnPlayerSelected(NicknameRoom player);
    }

    // Picks the player, or the alias, whose sessions are shown; players are found by a part of
    // the nickname, and the players picked together can be kept as an alias.
    public class PlayerDialogViewModel : ObservableObject
    {
        private readonly IPlayerDialogObserver _observer;
        private readonly PlayersRepository _playersRepository;
        private string _searchText;
        private List<NicknameRoom> _players = new List<NicknameRoom>();
        private List<PlayerAlias> _aliases;

        public PlayerDialogViewModel(IPlayerDialogObserver observer, PlayersRepository playersRepository)
        {
            _observer = observer;
            _playersRepository = playersRepository;
            _aliases = Workflow.Get<Repository<PlayerAlias>>().ListObjects.ToList();
            // Both select commands forward straight to the observer, so the observer must not be
            // null when this is built.
            SelectPlayerCommand = new RelayCommand<NicknameRoom>(_observer.OnPlayerSelected);
            SelectAliasCommand = new RelayCommand<PlayerAlias>(_observer.OnPlayerAliasSelected);
            // The parameter is the list of selected items, cast one by one to NicknameRoom. The
            // command runs only with two or more players selected and a non-blank alias name, so a
            // one-player alias can't be made here.
            CreateAliasCommand = new RelayCommand<IList>(x => CreateAlias(x.Cast<NicknameRoom>()), x => x?.Count > 1 && !string.IsNullOrWhiteSpace(AliasName));
        }

        public string SearchText
        {
            get => _searchText;
            set
            {
                _searchText = value;
                RaisePropertyChanged();
                // Every change of the text runs a new repository search and replaces the whole
                // list. The Players change is raised after the SearchText change.
                Players = _playersRepository.FindPlayers(value);
            }
        }

        public List<NicknameRoom> Players
        {
            get => _players;
            private set
            {
                _players = value;
                RaisePropertyChanged();
            }
        }

        public List<PlayerAlias> Aliases
        {
            get => _aliases;
            private set
            {
                _aliases = value;
                RaisePropertyChanged();
            }
        }

        public string AliasName { get; set; }

        public ICommand SelectPlayerCommand { get; }

        public ICommand SelectAliasCommand { get; }

        public ICommand CreateAliasCommand { get; }

        public void CreateAlias(IEnumerable<NicknameRoom> players)
        {
            // Each alias gets a fresh id, so saving the same name twice gives two aliases.
            var alias = new PlayerAlias { Id = IdHelper.GenerateUniqueId(), Name = AliasName, Players = players.ToList() };
            var repository = Workflow.Get<Repository<PlayerAlias>>();
            repository.AddObject(alias);
            repository.SaveObject(alias);
            // The full list is read back from the repository rather than appended to, so the bound
            // list shows what the repository holds after the save.
            Aliases = repository.ListObjects.ToList();
        }
    }

    // Switches the sessions window between the cash and the tournament sessions.
    public class NavigationMenuViewModel : ObservableObject
    {
        private readonly SessionsWindowViewModel _owner;

        public NavigationMenuViewModel(SessionsWindowViewModel owner)
        {
            _owner = owner;
            // The owner's event now references this object for as long as the owner lives.
            // Relaying IsTourneysMode as SelectedIndex keeps the menu in step when the mode is
            // changed elsewhere.
            _owner.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(SessionsWindowViewModel.IsTourneysMode))
                    RaisePropertyChanged(nameof(SelectedIndex));
            };
        }

        public List<string> Items { get; } = new List<string> { "Cash", "Tournaments" };

        public int SelectedIndex
        {
            get => _owner.IsTourneysMode ? 1 : 0;
            // Index 1 is tournaments; any other value sets cash mode.
            set => _owner.IsTourneysMode = value == 1;
        }
    }
}
