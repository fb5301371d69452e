/*
 * Tests HudMenuViewModel in two ways. One is whether its show-last-hands command is enabled for
 * the latest hand on the table, found through an IHandsOnTableProvider registered in Workflow. The
 * other is how choices in its switch dialog reach the ISwitchProfileDialogObserver. Hands are
 * written as short action strings and parsed into streets and actions. Each test sets up its own
 * shared registrations and config entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Hud;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace CalsaLia.Tests.Hud
{
    /// <summary>
    /// Runs in the DataDirectory collection, whose tests xUnit does not run in parallel with each
    /// other.
    /// </summary>
    [Collection("DataDirectory")]
    public class HudMenuTests
    {
        /// <summary>
        /// Records each callback as text, so both the order and the arguments of the calls can be
        /// compared.
        /// </summary>
        private class Observer : ISwitchProfileDialogObserver
        {
            public readonly List<string> Calls = new List<string>();

            public void OnProfileSwitched(GameTypeOption gameType, int profileId) => Calls.Add($"profile {gameType.Name} {profileId}");

            public void OnGameTypeSwitched(GameTypeOption gameType, int profileId) => Calls.Add($"gametype {gameType.Name} {profileId}");
        }

        // Players a, b and c at 0.5/1; actions written "player type amount" one after another, each
        // street's actions after its name.
        private static Hand NewHand(bool isTourney, string actions)
        {
            var hand = new Hand { IsTourney = isTourney, GameNumber = 1, SBAmount = 0.5, BBAmount = 1 };
            hand.Players = new[] { "a", "b", "c" }.Select(x => new PlayerInHand { Nickname = x, InitialStacksize = 100 }).ToList();
            // A word that names a street starts that street. Any other word is player:type with an
            // optional amount and goes to the last street, so the string must begin with a street.
            foreach (var word in actions.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = word.Split(':');
                if (Enum.TryParse(parts[0], out Streets street))
                    hand.StreetDatas.Add(new StreetData { Street = street });
                else
                    hand.StreetDatas.Last().Actions.Add(new ActionInHand { Nickname = parts[0], Type = (ActionTypes)Enum.Parse(typeof(ActionTypes), parts[1]), Amount = parts.Length > 2 ? double.Parse(parts[2]) : 0 });
            }
            return hand;
        }

        [Theory]
        [InlineData(true, "Preflop a:Fold b:Fold", true)]                           // tourney
        [InlineData(false, "Preflop a:Fold b:Check", true)]                         // showdown: b and c left
        [InlineData(false, "Preflop a:Raise:5 b:Fold c:Fold", true)]                // more than 4bb
        [InlineData(false, "Preflop a:Raise:4 b:Fold c:Fold", false)]
        [InlineData(false, "Preflop a:Raise:2 b:Call:2 c:Fold Flop a:Bet:2 b:Fold", true)] // two non-fold actions
        [InlineData(false, null, false)]                                            // no hand on the table
        public void ShowLastHandsIsOfferedForHandsWorthShowing(bool isTourney, string actions, bool expected)
        {
            var provider = new HandsOnTableProvider();
            // The menu looks the provider up through Workflow, so it is registered before the menu
            // is built.
            Workflow.RegisterInstance<IHandsOnTableProvider>(provider);
            var hwnd = new IntPtr(77);
            if (actions != null)
                provider.AddHand(hwnd, NewHand(isTourney, actions));

            // The menu is built for table handle 77. When no hand was added for that handle, the
            // command stays off.
            var menu = new HudMenuViewModel(new GameTypeOption(), 0, new Observer(), hwnd);

            Assert.Equal(expected, menu.ShowLastHandsCommand.CanExecute(null));
        }

        [Fact]
        public void ChoicesOfTheMenuReachTheObserver()
        {
            // Ids in the 9100s keep these entries apart from the shared config's other game types,
            // and both are removed at the end.
            var current = new GameTypeOption { Id = 9101, Name = "NL", HudProfileId = 3 };
            var other = new GameTypeOption { Id = 9102, Name = "PLO", HudProfileId = 5, PopupProfileId = 6 };
            ConfigGameTypes.I.GameTypes.AddRange(new[] { current, other });
            var repository = new Repository<HudProfile>();
            repository.ListObjects.Add(new HudProfile { Id = 9103, Name = "Tight" });
            Workflow.RegisterInstance(repository);
            var observer = new Observer();

            var dialog = new HudMenuViewModel(current, 3, observer, IntPtr.Zero).SwitchDialog;
            // Choosing a profile reports the current game type, NL, with the chosen profile's id
            // 9103.
            dialog.Profiles.Single(x => x.Name == "Tight").ChooseCommand.Execute(null);
            var gameTypes = dialog.GameTypes.Where(x => x.Name == "NL" || x.Name == "PLO").ToList();
            // Choosing the other game type reports PLO with its HUD profile 5, not its popup
            // profile 6. The current mark stays on NL.
            gameTypes.Single(x => !x.IsCurrent).ChooseCommand.Execute(null);

            Assert.Equal("NL", gameTypes.Single(x => x.IsCurrent).Name);
            Assert.Equal(new[] { "profile NL 9103", "gametype PLO 5" }, observer.Calls);
            ConfigGameTypes.I.GameTypes.RemoveAll(x => x == current || x == other);
        }
    }
}
