/*
 * Decides whether a set of display options applies to a player, either from facts fixed at hand
 * start or from live per-player data during the hand. HitsInitialOptions checks table, stack,
 * position, room, straddle and opportunity constraints against the current hand. HitsOnHandStart
 * adds a players-left check on top of it, but only for options without filter dependencies.
 * HitsInitialOptionsBasedOnPreviousHand runs similar checks against estimated next-hand positions
 * and stacks, converting chip amounts to big blinds and M itself. HitsDynamicOptions evaluates
 * include and exclude filter lists, streets, preflop actions and effective-stack ranges from
 * PlayerDynamicDisplayData, and HitsOpportunities is shared by both initial-option paths.
 */
using System;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
	public static class DisplayOptionsHelper
	{
		/// <summary>
		/// Options that list FiltersToHit never pass here; those are matched against the player's
		/// hit filter ids in HitsDynamicOptions. The players-left range is tested last, against the
		/// count stored on the hand.
		/// </summary>
		public static bool HitsOnHandStart(Hand hand, PlayerInHand player, PlayerInHand hero, DisplayOptions displayOptions, int playerHandsCount, bool playerIsFish, GameTypeStatData gameTypeStatData, int contextFilterId)
		{
			if (displayOptions.FiltersToHit.Count == 0 && HitsInitialOptions(hand, player, hero, displayOptions, playerHandsCount, playerIsFish, gameTypeStatData, contextFilterId) && displayOptions.CanHitOnHandStart())
			{
				return displayOptions.PlayersLeftRange.Contains(hand.PlayersLeftCount);
			}
			return false;
		}

		/// <summary>
		/// Applies each static constraint in turn and returns false on the first one the hand or
		/// player misses. Where a range is tested for IsZeroToInf, such a range is skipped, so an
		/// unset hero or first-action range does not reject a hand that has no hero.
		/// </summary>
		public static bool HitsInitialOptions(Hand hand, PlayerInHand player, PlayerInHand hero, DisplayOptions displayOptions, int playerHandsCount, bool playerIsFish, GameTypeStatData gameTypeStatData, int contextFilterId)
		{
			// Positions are bit masks: the player passes only when its position bit is set in
			// displayOptions.Position. The hero-position test is skipped only when the hero is
			// null or sitting out and HerosPosition is AllPositions; a narrowed HerosPosition with
			// no hero rejects the hand.
			if (displayOptions.IsIgnored
				|| !displayOptions.InitialPlayersRange.Contains(hand.ActivePlayersCount)
				|| !displayOptions.BBRange.Contains(hand.BBAmount)
				|| (displayOptions.Position & player.Position) <= 0
				|| ((hero != null && !hero.IsSittingOut || displayOptions.HerosPosition != PositionExtensions.AllPositions) && (hero == null || (displayOptions.HerosPosition & hero.Position) <= 0))
				|| !displayOptions.InitialStacksizeInMRange.Contains(player.InitialStacksizeInM)
				|| !displayOptions.InitialStacksizeInBBRange.Contains(player.InitialStacksizeInBB)
				|| !displayOptions.EffInitialStacksizeInMRange.Contains(player.EffInitialStacksizeInM)
				|| !displayOptions.EffInitialStacksizeInBBRange.Contains(player.EffInitialStacksizeInBB)
				|| !displayOptions.EffInitialStackAmongNextPlayersInBB.Contains(player.EffStackAmongNextPlayersInBB)
				|| !displayOptions.EffInitialStackAmongNextPlayersInM.Contains(player.EffStackAmongNextPlayersInM)
				|| !displayOptions.HandsRange.Contains(playerHandsCount))
			{
				return false;
			}
			// IsInPosition receives the active player count and straddle flag along with both
			// positions; with no hero, neither this option nor the out-of-position one can pass.
			if (displayOptions.IsInPositionToHero)
			{
				if (hero == null || !PositionExtensions.IsInPosition(player.Position, hero.Position, hand.ActivePlayersCount, hand.HasStraddle))
				{
					return false;
				}
			}
			if (displayOptions.IsOutOfPositionToHero)
			{
				if (hero == null || PositionExtensions.IsInPosition(player.Position, hero.Position, hand.ActivePlayersCount, hand.HasStraddle))
				{
					return false;
				}
			}
			if ((displayOptions.IsReg && playerIsFish) || (displayOptions.IsFish && !playerIsFish))
			{
				return false;
			}
			// With a hero present, their stack must lie in the range; with no hero, the check
			// passes only if the range IsZeroToInf. Example: hero null and a 20–40 BB range gives
			// false.
			if ((hero == null || !displayOptions.HerosInitialStacksizeInBBRange.Contains(hero.InitialStacksizeInBB)) && (hero != null || !displayOptions.HerosInitialStacksizeInBBRange.IsZeroToInf))
			{
				return false;
			}
			if ((hero == null || !displayOptions.HerosInitialStacksizeInMRange.Contains(hero.InitialStacksizeInM)) && (hero != null || !displayOptions.HerosInitialStacksizeInMRange.IsZeroToInf))
			{
				return false;
			}
			if (displayOptions.IsInPositionToHeroPreflop)
			{
				if (hero == null || !player.Position.IsInPositionPreflop(hero.Position, hand.HasStraddle))
				{
					return false;
				}
			}
			// Out of position preflop is tested by asking whether the hero is in position to the
			// player, with the arguments reversed.
			if (displayOptions.IsOutOfPositionToHeroPreflop)
			{
				if (hero == null || !hero.Position.IsInPositionPreflop(player.Position, hand.HasStraddle))
				{
					return false;
				}
			}
			if ((displayOptions.IsZoom && !hand.IsZoom) || (displayOptions.IsPacific && hand.Room != Rooms.Pacific) || !displayOptions.Ante.Contains(hand.Ante) || !HitsOpportunities(displayOptions, gameTypeStatData, contextFilterId))
			{
				return false;
			}
			// The effective stack versus hero is the smaller of the two initial stacks. Example:
			// player 60 BB and hero 25 BB give 25, which must lie in the range.
			if (!displayOptions.EffInitialStackVsHeroInBB.IsZeroToInf)
			{
				if (hero == null || !displayOptions.EffInitialStackVsHeroInBB.Contains(Math.Min(player.InitialStacksizeInBB, hero.InitialStacksizeInBB)))
				{
					return false;
				}
			}
			if (!displayOptions.EffInitialStackVsHeroInM.IsZeroToInf && (hero == null || !displayOptions.EffInitialStackVsHeroInM.Contains(Math.Min(player.InitialStacksizeInM, hero.InitialStacksizeInM))))
			{
				return false;
			}
			if (!displayOptions.Chipsum.Contains(hand.Chipsum) || (displayOptions.IncludingRooms != null && !displayOptions.IncludingRooms.Contains(hand.Room)) || (displayOptions.ExcludingRooms != null && displayOptions.ExcludingRooms.Contains(hand.Room)) || (displayOptions.IsNotPacific && hand.Room == Rooms.Pacific))
			{
				return false;
			}
			// This range applies only to the player who acts first in the hand, and
			// IsEffStackOnFirstActionInBB chooses whether big blinds or M are compared.
			if (!displayOptions.EffStackOnFirstActionRange.IsZeroToInf)
			{
				if (!player.IsFirstToActInHand || !displayOptions.EffStackOnFirstActionRange.Contains(displayOptions.IsEffStackOnFirstActionInBB ? player.EffInitialStacksizeInBB : player.EffInitialStacksizeInM))
				{
					return false;
				}
			}
			// PlayerPostedStraddle needs this player's straddle, and HeroPostedStraddle needs a
			// recorded straddle poster who is the hero. The two hand-level flags need a straddle
			// to be present or absent.
			if ((displayOptions.PlayerPostedStraddle && !player.PostedStraddle) || (displayOptions.HeroPostedStraddle && (hand.PlayerOnStraddle == null || !hand.PlayerOnStraddle.IsHero)) || (displayOptions.HandHasStraddle && !hand.HasStraddle) || (displayOptions.HandHasNotStraddle && hand.HasStraddle))
			{
				return false;
			}
			if (displayOptions.PlayerNotPostedStraddle && player.PostedStraddle)
			{
				return false;
			}
			// With no straddle poster the hero did not post one either.
			if (displayOptions.HeroNotPostedStraddle && hand.PlayerOnStraddle != null)
			{
				// Returning here makes this the final check: the result is just whether the
				// straddle poster is someone other than the hero.
				return !hand.PlayerOnStraddle.IsHero;
			}
			return true;
		}

		/// <summary>
		/// Predicts whether the options will hit this player in the next hand, using the estimated
		/// next-hand position, stacks and active player count held on player, hero and hand.
		/// Ignored options and options with FiltersToHit never pass.
		/// </summary>
		public static bool HitsInitialOptionsBasedOnPreviousHand(Hand hand, PlayerInHand player, PlayerInHand hero, DisplayOptions displayOptions, int handsCount, bool playerIsFish, GameTypeStatData gameTypeStatData, int contextFilterId)
		{
			if (!displayOptions.CanHitOnHandStart() || displayOptions.IsIgnored || displayOptions.FiltersToHit.Count != 0)
			{
				return false;
			}
			// Unlike the positional and stack checks below, the player count and big blind are
			// taken from the current hand as they are.
			if (!displayOptions.InitialPlayersRange.Contains(hand.ActivePlayersCount) || !displayOptions.BBRange.Contains(hand.BBAmount))
			{
				return false;
			}
			// Estimated stacks are divided by hand.M or hand.BBAmount and passed through
			// RoundDeviation before the range test. Example: an estimated stack of 3000 with
			// BBAmount 100 gives 30 BB. The hero-position test is skipped only when hero is null
			// and HerosPosition is AllPositions.
			if ((displayOptions.Position & player.EstimatedPositionInNextHand) <= 0
				|| ((hero != null || displayOptions.HerosPosition != PositionExtensions.AllPositions) && (hero == null || (displayOptions.HerosPosition & hero.EstimatedPositionInNextHand) <= 0))
				|| !displayOptions.InitialStacksizeInMRange.Contains(DoubleExtensions.RoundDeviation(player.EstimatedInitialStackInNextHand / hand.M))
				|| !displayOptions.InitialStacksizeInBBRange.Contains(DoubleExtensions.RoundDeviation(player.EstimatedInitialStackInNextHand / hand.BBAmount))
				|| !displayOptions.EffInitialStacksizeInBBRange.Contains(DoubleExtensions.RoundDeviation(player.EstimatedEffInitialStackInNextHand / hand.BBAmount))
				|| !displayOptions.EffInitialStacksizeInMRange.Contains(DoubleExtensions.RoundDeviation(player.EstimatedEffInitialStackInNextHand / hand.M))
				|| (!displayOptions.EffInitialStackVsHeroInBB.IsZeroToInf && (hero == null || !displayOptions.EffInitialStackVsHeroInBB.Contains(DoubleExtensions.RoundDeviation(Math.Min(player.EstimatedInitialStackInNextHand, hero.EstimatedInitialStackInNextHand) / hand.BBAmount)))))
			{
				return false;
			}
			if (!displayOptions.EffInitialStackVsHeroInM.IsZeroToInf && (hero == null || !displayOptions.EffInitialStackVsHeroInM.Contains(DoubleExtensions.RoundDeviation(Math.Min(player.EstimatedInitialStackInNextHand, hero.EstimatedInitialStackInNextHand) / hand.M))))
			{
				return false;
			}
			// Hero stack ranges are enforced only when they are not IsZeroToInf; a narrowed range
			// with no hero rejects the options.
			if ((!displayOptions.HerosInitialStacksizeInBBRange.IsZeroToInf && (hero == null || !displayOptions.HerosInitialStacksizeInBBRange.Contains(DoubleExtensions.RoundDeviation(hero.EstimatedInitialStackInNextHand / hand.BBAmount))))
				|| (!displayOptions.HerosInitialStacksizeInMRange.IsZeroToInf && (hero == null || !displayOptions.HerosInitialStacksizeInMRange.Contains(DoubleExtensions.RoundDeviation(hero.EstimatedInitialStackInNextHand / hand.M))))
				|| !displayOptions.HandsRange.Contains(handsCount))
			{
				return false;
			}
			// Next-hand in-position checks pass the estimated active player count rather than the
			// current one.
			if (displayOptions.IsInPositionToHero && (hero == null || !PositionExtensions.IsInPosition(player.EstimatedPositionInNextHand, hero.EstimatedPositionInNextHand, hand.EstimatedActivePlayersCountInNextHand, hand.HasStraddle)))
			{
				return false;
			}
			if (displayOptions.IsOutOfPositionToHero && (hero == null || PositionExtensions.IsInPosition(player.EstimatedPositionInNextHand, hero.EstimatedPositionInNextHand, hand.EstimatedActivePlayersCountInNextHand, hand.HasStraddle)))
			{
				return false;
			}
			if (displayOptions.IsReg && playerIsFish)
			{
				return false;
			}
			// Preflop position here compares position values directly. In position needs the
			// player's estimated position to be numerically lower than the hero's, out of position
			// needs it higher, and equal values fail both.
			if ((displayOptions.IsFish && !playerIsFish) || (displayOptions.IsInPositionToHeroPreflop && (hero == null || player.EstimatedPositionInNextHand >= hero.EstimatedPositionInNextHand)))
			{
				return false;
			}
			if (displayOptions.IsOutOfPositionToHeroPreflop && (hero == null || player.EstimatedPositionInNextHand <= hero.EstimatedPositionInNextHand))
			{
				return false;
			}
			if (displayOptions.IsZoom && !hand.IsZoom)
			{
				return false;
			}
			if (displayOptions.IsPacific && hand.Room != Rooms.Pacific)
			{
				return false;
			}
			if (!displayOptions.Ante.Contains(hand.Ante) || !displayOptions.HitsOpportunities(gameTypeStatData, contextFilterId) || !displayOptions.Chipsum.Contains(hand.Chipsum) || (displayOptions.IncludingRooms != null && !displayOptions.IncludingRooms.Contains(hand.Room)) || (displayOptions.ExcludingRooms != null && displayOptions.ExcludingRooms.Contains(hand.Room)))
			{
				return false;
			}
			if (displayOptions.IsNotPacific && hand.Room == Rooms.Pacific)
			{
				return false;
			}
			return displayOptions.CanHitOnHandStart();
		}

		/// <summary>
		/// Judges options against live per-player data gathered as the hand progresses. Null
		/// options always show, while ignored options or missing data never do.
		/// </summary>
		public static bool HitsDynamicOptions(DisplayOptions options, PlayerDynamicDisplayData data)
		{
			if (options == null)
			{
				return true;
			}
			if (options.IsIgnored || data == null)
			{
				return false;
			}
			// With IsIncludingFiltersOR, at least one listed filter must be among the player's hit
			// filter ids; otherwise every listed filter must be hit.
			if (options.FiltersToHit.Count > 0)
			{
				if (options.IsIncludingFiltersOR)
				{
					if (!options.FiltersToHit.Any(x => data.HitedDisplayFiltersIds.Contains(x)))
					{
						return false;
					}
				}
				else if (!options.FiltersToHit.All(x => data.HitedDisplayFiltersIds.Contains(x)))
				{
					return false;
				}
			}
			// Exclusion mirrors inclusion: in OR mode any hit exclusion hides the options, and in
			// AND mode only a full set of hits does. Example: exclusions {3, 7} and hits {3} give
			// false in OR mode and pass in AND mode.
			if (options.ExcludingFilters.Count > 0)
			{
				if (options.IsExcludingFiltersOR)
				{
					if (options.ExcludingFilters.Any(x => data.HitedDisplayFiltersIds.Contains(x)))
					{
						return false;
					}
				}
				else if (options.ExcludingFilters.All(x => data.HitedDisplayFiltersIds.Contains(x)))
				{
					return false;
				}
			}
			// Folding hides the options when either this option or the global HUD setting asks for
			// it.
			if ((options.HideWhenPlayerFolded || ConfigHudGeneral.I.HideHudIfFolded) && data.IsFolded)
			{
				return false;
			}
			if (options.IsPlayerDid3bet && !data.Did3betPreflop)
			{
				return false;
			}
			if (options.IsPlayerDidCall3bet && !data.Called3betPreflop)
			{
				return false;
			}
			if (options.IsPlayerDidCallOpenRaise && !data.CalledOpenRaisePreflop)
			{
				return false;
			}
			if (options.IsPlayerDidOpenRaise && !data.OpenRaisedPreflop)
			{
				return false;
			}
			if (options.IsHuOnFlop && !data.IsHeadsUpOnFlop)
			{
				return false;
			}
			// Each street flag hides the options while the data's current street is that street.
			if (!options.ShowOnPreflop && data.CurrentStreet == Streets.Preflop)
			{
				return false;
			}
			if ((!options.ShowOnFlop && data.CurrentStreet == Streets.Flop) || (!options.ShowOnTurn && data.CurrentStreet == Streets.Turn) || (!options.ShowOnRiver && data.CurrentStreet == Streets.River))
			{
				return false;
			}
			// A players-left range that IsFrom2To10 is skipped, so PlayersLeftCount is not
			// consulted for it.
			if (!options.PlayersLeftRange.IsFrom2To10 && !options.PlayersLeftRange.Contains(data.PlayersLeftCount))
			{
				return false;
			}
			// Once this range is narrowed, a missing InBB value rejects the options. Otherwise the
			// unit flag selects the BB or M value to compare.
			if (!options.EffStackOnFirstActionRange.IsZeroToInf)
			{
				if (!data.EffStackOnFirstActionInBB.HasValue || !options.EffStackOnFirstActionRange.Contains(options.IsEffStackOnFirstActionInBB ? data.EffStackOnFirstActionInBB.Value : data.EffStackOnFirstActionInM.Value))
				{
					return false;
				}
			}
			// The among-VPIPed range is the last check, so when it IsZeroToInf the options hit
			// once all earlier checks have passed.
			if (options.EffStackOnFirstActionAmongVpipedRange.IsZeroToInf)
			{
				return true;
			}
			if (!data.EffStackOnFirstActionAmongVpipedInBB.HasValue)
			{
				return false;
			}
			return options.EffStackOnFirstActionAmongVpipedRange.Contains(options.IsEffStackOnFirstActionAmongVpipedInBB ? data.EffStackOnFirstActionAmongVpipedInBB.Value : data.EffStackOnFirstActionAmongVpipedInM.Value);
		}

		/// <summary>
		/// Extension method used by both initial-option paths. A nonzero option filter id takes
		/// precedence over the context id. Example: OpportuniesFilterId 0 and contextFilterId 5
		/// read the opportunities for filter 5.
		/// </summary>
		public static bool HitsOpportunities(this DisplayOptions displayOptions, GameTypeStatData gameTypeStatData, int contextFilterId)
		{
			if (displayOptions.OpportuniesFilterId == 0 && contextFilterId == 0)
			{
				return true;
			}
			if (displayOptions.Opportunities.IsZeroToInf)
			{
				return true;
			}
			// Without stat data the player is treated as having zero opportunities, so only ranges
			// that contain 0 pass.
			if (gameTypeStatData == null)
			{
				return displayOptions.Opportunities.Contains(0.0);
			}
			return displayOptions.Opportunities.Contains(gameTypeStatData.GetOpportunities(displayOptions.OpportuniesFilterId == 0 ? contextFilterId : displayOptions.OpportuniesFilterId));
		}
	}
}
