/*
 * Models one action condition inside a filter, serialized with protobuf-net: an action type,
 * whether it is the player's or a villain's action, a parameter dictionary keyed by
 * ActionParameters, optional stat ranges, a player id and a set of positions. Positions live in
 * two serialized fields, and the Positions property merges them so that a missing or legacy value
 * reads as all positions. The SetPar methods edit Pars and return the same instance so calls can
 * be chained, while the description methods turn the condition into WPF text runs. Overlap
 * checking takes two steps: PrepareToOverlapCheking builds OverlapHelper from Pars, and Overlaps
 * then reads the helpers of both instances.
 */
using System;
using System.Collections.Generic;
using System.Windows.Documents;
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Poker;
using ZenreVex.Properties;
using ProtoBuf;

namespace ZenreVex.Model
{
	/// <summary>
	/// The numbers in the ProtoMember attributes fix the serialized layout, so changing or reusing
	/// one changes how stored data is read back.
	/// </summary>
	[ProtoContract]
	public class ActionInFilter
	{
		[ProtoMember(1)]
		public ActionTypes Type;
		/// <summary>
		/// Values are doubles even for flags; SetPar with a bool stores 1 or 0, so a flag set to
		/// false stays in the dictionary as a key.
		/// </summary>
		[ProtoMember(2)]
		public Dictionary<ActionParameters, double> Pars;

		[ProtoMember(3)]
		public bool IsPlayersAction;

		/// <summary>
		/// Legacy position set. IsRequired makes protobuf-net write it even when it is zero, and
		/// the Positions getter reads zero or AllPositionsExceptStraddle as all positions.
		/// </summary>
		[ProtoMember(4, IsRequired = true)]
		public Positions PositionsDeprecated;

		/// <summary>
		/// Any entry here makes Overlaps return false for this instance, whatever the other action
		/// holds.
		/// </summary>
		[ProtoMember(5)]
		public List<FilterStatRange> StatRanges;

		[ProtoMember(6)]
		public bool IsStatRangesAppliedToLeftVillains;

		/// <summary>
		/// Zero means no player restriction: Overlaps skips the id check, IsDefault accepts it and
		/// no Player Id line is described.
		/// </summary>
		[ProtoMember(7)]
		public int PlayerId;

		/// <summary>
		/// Null stands for all positions; any other set assigned through Positions is stored here
		/// and takes precedence over PositionsDeprecated.
		/// </summary>
		[ProtoMember(8)]
		public Positions? PositionsUpdated;

		/// <summary>
		/// Computed view over the two position fields, excluded from serialization so only the
		/// underlying fields are stored.
		/// </summary>
		[ProtoIgnore]
		public Positions Positions
		{
			get
			{
				// Example: with PositionsUpdated null and PositionsDeprecated equal to
				// AllPositionsExceptStraddle, the second check matches and the result is
				// AllPositions.
				if (PositionsUpdated.HasValue)
					return PositionsUpdated.Value;

				if (PositionsDeprecated == PositionExtensions.AllPositionsExceptStraddle
				   || PositionsDeprecated == 0)
				{
					return PositionExtensions.AllPositions;
				}

				return PositionsDeprecated;
			}
			set
			{
				// Zeroing the legacy field means that, whenever PositionsUpdated is null, the
				// getter falls back to AllPositions. Assigning AllPositions therefore leaves
				// PositionsUpdated null and PositionsDeprecated 0, which reads back as
				// AllPositions and keeps IsDefault true.
				PositionsDeprecated = 0;
				PositionsUpdated = value != PositionExtensions.AllPositions ? value : default(Positions?);
			}
		}

		/// <summary>
		/// Puts all positions into the legacy field, so Positions reads as AllPositions without
		/// setting PositionsUpdated. A non-null pars replaces the new dictionary by reference, so
		/// later SetPar and RemovePar calls also change the caller's dictionary.
		/// </summary>
		public ActionInFilter(ActionTypes type, bool isPlayersAction, Dictionary<ActionParameters, double> pars = null)
		{
			Pars = new Dictionary<ActionParameters, double>();
			PositionsDeprecated = PositionExtensions.AllPositions;
			StatRanges = new List<FilterStatRange>();
			Type = type;
			IsPlayersAction = isPlayersAction;
			if (pars != null)
			{
				Pars = pars;
			}
		}

		/// <summary>
		/// Parameterless path that sets up the same non-null Pars and StatRanges and the
		/// all-positions default as the public constructor, with Fold and a villain action as
		/// placeholder values.
		/// </summary>
		private ActionInFilter() : this(ActionTypes.Fold, false)
		{
		}

		public static ActionInFilterBuilder Build()
		{
			return new ActionInFilterBuilder();
		}

		/// <summary>
		/// Stored only as the inverse of IsPlayersAction, so both properties always agree; setting
		/// one flips the other.
		/// </summary>
		public bool IsVillainsAction
		{
			get { return !IsPlayersAction; }
			set { IsPlayersAction = !value; }
		}
		
		public bool IsRaise => Type == ActionTypes.Raise;

		/// <summary>
		/// Checks key presence only, so a flag stored as 0 by SetPar(par, false) still counts.
		/// </summary>
		public bool ContainsFishRegPars => Pars.ContainsKey(ActionParameters.IsFish) || Pars.ContainsKey(ActionParameters.IsReg) || Pars.ContainsKey(ActionParameters.IsFishOrAtLeast2RegsLeft);
		
		public string GetTitle()
		{
			// Produces "Player " or "Villain " followed by the type's abbreviated name;
			// GetDescriptionInlines and ToString use the same player-or-villain choice.
			return (IsPlayersAction ? "Player " : "Villain ") + Type.ToLongAbbrWithS();
		}

		/// <summary>
		/// True only when no parameter, stat range, explicit position set or player id has been
		/// added; Type and IsPlayersAction are not considered.
		/// </summary>
		public bool IsDefault()
		{
			return Pars.Count == 0 && StatRanges.Count == 0 && !PositionsUpdated.HasValue && PlayerId == 0;
		}

		/// <summary>
		/// Lazy sequence: the title run in the player or villain font comes first, then every
		/// detail run from GetDetailsInlines.
		/// </summary>
		public IEnumerable<Inline> GetDescriptionInlines()
		{
			ConfigFilterDescription i = ConfigFilterDescription.I;
			yield return new Run(GetTitle()).WithFontOptions(IsPlayersAction ? i.PlayersActionFont : i.VillainsActionFont);

			foreach (Run run in GetDetailsInlines())
			{
				// The run's own text is changed to carry the configured indent, so each run is
				// indented once per enumeration.
				run.Text = i.Indent + run.Text;
				yield return run;
			}
		}

		/// <summary>
		/// Yields one run per restriction, in a fixed order: positions, player id, parameters, stat
		/// ranges, then the footnote. A default instance yields nothing.
		/// </summary>
		public IEnumerable<Run> GetDetailsInlines()
		{
			ConfigFilterDescription i = ConfigFilterDescription.I;
			// A position line appears only when the merged Positions is narrower than all
			// positions.
			if (Positions != PositionExtensions.AllPositions)
			{
				yield return new Run(Properties.Poker.Position + ": " + Positions.ToStringRepresentation()).WithFontOptions(i.DetailsFont);
			}

			if (PlayerId != 0)
			{
				yield return new Run("Player Id = " + PlayerId).WithFontOptions(i.DetailsFont);
			}

			foreach (Run pair in AutoDescriptionHelper.GetDescription(Pars, x => AutoDescriptionHelper.GetDescription(x)))
			{
				yield return pair;
			}

			foreach (FilterStatRange r in StatRanges)
			{
				// Stat ranges whose FilterId is not a valid Filter id are left out of the
				// description.
				if(!MultyEntityExtensions.IsValidEntityId<Filter>(r.FilterId))
					continue;

				yield return new Run(r.GetDescription()).WithFontOptions(i.DetailsFont);
			}

			// The footnote depends on StatRanges.Count, which includes ranges skipped above, so it
			// can appear even when no range line was produced.
			if (StatRanges.Count > 0 && IsStatRangesAppliedToLeftVillains)
			{
				yield return new Run("*" + Properties.PopupHudEditor.StatRangesAppliedToLeftVillains).WithFontOptions(i.FootnoteFont);
			}
		}


		/// <summary>
		/// Stores the bet sizing bounds as the AmountInBBLeft and AmountInBBRight parameters, e.g.
		/// (2.5, 4) sets them to 2.5 and 4, and returns this.
		/// </summary>
		public ActionInFilter SetBetSizing(double left, double right)
		{
			return SetPar(ActionParameters.AmountInBBLeft, left).SetPar(ActionParameters.AmountInBBRight, right);
		}

		public ActionInFilter SetPar(ActionParameters par, double value)
		{
			// AddOrSet overwrites an existing value, so setting the same parameter twice keeps
			// only the last value.
			Pars.AddOrSet(par, value);
			return this;
		}

		/// <summary>
		/// A bool is stored as 1 or 0 rather than added or removed, so SetPar(par, false) leaves
		/// the key present.
		/// </summary>
		public ActionInFilter SetPar(ActionParameters par, bool value = true)
		{
			Pars.AddOrSet(par, value ? 1 : 0);
			return this;
		}

		public void RemovePar(ActionParameters par)
		{
			Pars.RemoveIfExists(par);
		}
		
		/// <summary>
		/// Must run on both instances before Overlaps compares parameter values, and again after
		/// Pars changes, because Overlaps reads parameter values only through OverlapHelper.
		/// Returns this so it can be chained.
		/// </summary>
		public ActionInFilter PrepareToOverlapCheking()
		{
			OverlapHelper = new ActionParametersHelper(Pars).Build();
			return this;
		}
		
		/// <summary>
		/// Null until PrepareToOverlapCheking has run.
		/// </summary>
		public ActionParametersHelper OverlapHelper { get; private set; }
		/// <summary>
		/// Checks whether every hand matching this action could also match other, reading the
		/// conditions in order and returning at the first mismatch. It is not symmetric: with A
		/// having empty Pars and B holding IsFish, A.Overlaps(B) is true, while B.Overlaps(A) is
		/// false because A has no parameters.
		/// </summary>
		public bool Overlaps(ActionInFilter other)
		{
			//проверка действия игрока и противника
			if (Type != other.Type)
				return false;
			
			// Type and side must match exactly; the positions only need to share at least one
			// position.
			if (IsPlayersAction != other.IsPlayersAction)
				return false;

			if (!Positions.Overlaps(other.Positions))
				return false;

			// A player id here must match the other id exactly, while zero here accepts any id on
			// the other side.
			if(PlayerId != 0 && PlayerId != other.PlayerId)
				return false;

			if (StatRanges.Count > 0)
				return false;

			// No parameters here means no further restriction, and this return comes before
			// OverlapHelper is read, so a parameterless instance needs no prepared helper.
			if (Pars.Count == 0)
				return true;

			// This side has parameters and the other has none, so the other matches more hands
			// than this one.
			if(other.Pars.Count == 0)
				return false;
			// Fish/reg parameters must be present on both sides or on neither.
			if (OverlapHelper.ContainsRegFishPars != other.OverlapHelper.ContainsRegFishPars)
				return false;

			// For every flag below, null on this side means no requirement; a set value must be
			// equal on the other side, and a null there counts as different.
			if (OverlapHelper.IsFirstNonFoldActionOnStreet != null && (OverlapHelper.IsFirstNonFoldActionOnStreet != other.OverlapHelper.IsFirstNonFoldActionOnStreet))
				return false;
			if (OverlapHelper.IsLastNonFoldActionOnStreet != null && (OverlapHelper.IsLastNonFoldActionOnStreet != other.OverlapHelper.IsLastNonFoldActionOnStreet))
				return false;
			if (OverlapHelper.IsInPositionToEveryone != null && (OverlapHelper.IsInPositionToEveryone != other.OverlapHelper.IsInPositionToEveryone))
				return false;
			if (OverlapHelper.IsFirstPlayersActionOnStreet != null && (OverlapHelper.IsFirstPlayersActionOnStreet != other.OverlapHelper.IsFirstPlayersActionOnStreet))
				return false;
			if (OverlapHelper.IsLastPlayersActionOnStreet != null && (OverlapHelper.IsLastPlayersActionOnStreet != other.OverlapHelper.IsLastPlayersActionOnStreet))
				return false;
			if (OverlapHelper.IsHeroByNickname != null && (OverlapHelper.IsHeroByNickname != other.OverlapHelper.IsHeroByNickname))
				return false;
			if (OverlapHelper.OnlyAllin != null && (OverlapHelper.OnlyAllin != other.OverlapHelper.OnlyAllin))
				return false;
			if (OverlapHelper.ExcludeAllin != null && (OverlapHelper.ExcludeAllin != other.OverlapHelper.ExcludeAllin))
				return false;
			if (OverlapHelper.IsReg != null && (OverlapHelper.IsReg != other.OverlapHelper.IsReg))
				return false;
			if (OverlapHelper.IsFish != null && (OverlapHelper.IsFish != other.OverlapHelper.IsFish))
				return false;
			if (OverlapHelper.IsFishOrAtLeast2RegsLeft != null && (OverlapHelper.IsFishOrAtLeast2RegsLeft != other.OverlapHelper.IsFishOrAtLeast2RegsLeft))
				return false;
			if (OverlapHelper.IsRaisePossible != null && (OverlapHelper.IsRaisePossible != other.OverlapHelper.IsRaisePossible))
				return false;
			if (OverlapHelper.IsHeroLeftInHand != null && (OverlapHelper.IsHeroLeftInHand != other.OverlapHelper.IsHeroLeftInHand))
				return false;
			if (OverlapHelper.IsNotHeroByNickname != null && (OverlapHelper.IsNotHeroByNickname != other.OverlapHelper.IsNotHeroByNickname))
				return false;
			if (OverlapHelper.IsCallAllinPossible != null && (OverlapHelper.IsCallAllinPossible != other.OverlapHelper.IsCallAllinPossible))
				return false;
			if (OverlapHelper.IsCallNotAllinPossible != null && (OverlapHelper.IsCallNotAllinPossible != other.OverlapHelper.IsCallNotAllinPossible))
				return false;
			if (OverlapHelper.IsRaiseNotAllinPossible != null && (OverlapHelper.IsRaiseNotAllinPossible != other.OverlapHelper.IsRaiseNotAllinPossible))
				return false;
			if (OverlapHelper.IsOutOfPositionToEveryone != null && (OverlapHelper.IsOutOfPositionToEveryone != other.OverlapHelper.IsOutOfPositionToEveryone))
				return false;
			if (OverlapHelper.IsFirstRaiseOnStreet != null && (OverlapHelper.IsFirstRaiseOnStreet != other.OverlapHelper.IsFirstRaiseOnStreet))
				return false;
			if (OverlapHelper.IsInPositionPostflopToAllVpiped != null && (OverlapHelper.IsInPositionPostflopToAllVpiped != other.OverlapHelper.IsInPositionPostflopToAllVpiped))
				return false;
			if (OverlapHelper.IsOutOfPositionPostflopToAllVpiped != null && (OverlapHelper.IsOutOfPositionPostflopToAllVpiped != other.OverlapHelper.IsOutOfPositionPostflopToAllVpiped))
				return false;
			if (OverlapHelper.IsFirstRaiseOnStreetPossible != null && (OverlapHelper.IsFirstRaiseOnStreetPossible != other.OverlapHelper.IsFirstRaiseOnStreetPossible))
				return false;
			if (OverlapHelper.PostedStraddle != null && OverlapHelper.PostedStraddle != other.OverlapHelper.PostedStraddle)
				return false;
			if (OverlapHelper.NotPostedStraddle != null && OverlapHelper.NotPostedStraddle != other.OverlapHelper.NotPostedStraddle)
				return false;

			//диапазоны
			if (OverlapHelper.IsLimp != null && OverlapHelper.IsLimp != other.OverlapHelper.IsLimp)
				return false;
			if (OverlapHelper.IsNotLimp != null && OverlapHelper.IsNotLimp != other.OverlapHelper.IsNotLimp)
				return false;
			if (OverlapHelper.HadLimpOpp != null && OverlapHelper.HadLimpOpp != other.OverlapHelper.HadLimpOpp)
				return false;

			// For every range below, a range on this side requires the other side to have a range
			// of the same kind that overlaps it; a missing range on the other side fails.
			if (OverlapHelper.AmountToPrevActionRange != null && (other.OverlapHelper.AmountToPrevActionRange == null ||
				!OverlapHelper.AmountToPrevActionRange.Overlaps(other.OverlapHelper.AmountToPrevActionRange)))
				return false;
			if (OverlapHelper.AmountToInitialPotRange != null && (other.OverlapHelper.AmountToInitialPotRange == null ||
				!OverlapHelper.AmountToInitialPotRange.Overlaps(other.OverlapHelper.AmountToInitialPotRange)))
				return false;
			if (OverlapHelper.AmountToPotRange != null && (other.OverlapHelper.AmountToPotRange == null ||
				!OverlapHelper.AmountToPotRange.Overlaps(other.OverlapHelper.AmountToPotRange)))
				return false;
			if (OverlapHelper.PotBeforeActionRange != null && (other.OverlapHelper.PotBeforeActionRange == null ||
				!OverlapHelper.PotBeforeActionRange.Overlaps(other.OverlapHelper.PotBeforeActionRange)))
				return false;

			if (OverlapHelper.AmountInBBRange != null && (other.OverlapHelper.AmountInBBRange == null ||
				!OverlapHelper.AmountInBBRange.Overlaps(other.OverlapHelper.AmountInBBRange)))
				return false;
			if (OverlapHelper.AmountInMRange != null && (other.OverlapHelper.AmountInMRange == null ||
				!OverlapHelper.AmountInMRange.Overlaps(other.OverlapHelper.AmountInMRange)))
				return false;

			if (OverlapHelper.StacksizeInBBRange != null && (other.OverlapHelper.StacksizeInBBRange == null ||
				!OverlapHelper.StacksizeInBBRange.Overlaps(other.OverlapHelper.StacksizeInBBRange)))
				return false;
			if (OverlapHelper.StacksizeInMRange != null && (other.OverlapHelper.StacksizeInMRange == null ||
				!OverlapHelper.StacksizeInMRange.Overlaps(other.OverlapHelper.StacksizeInMRange)))
				return false;
			if (OverlapHelper.StacksizeToInitPotRange != null && (other.OverlapHelper.StacksizeToInitPotRange == null ||
				!OverlapHelper.StacksizeToInitPotRange.Overlaps(other.OverlapHelper.StacksizeToInitPotRange)))
				return false;

			if (OverlapHelper.PossibleBetAmountToPrevActionRange != null && (other.OverlapHelper.PossibleBetAmountToPrevActionRange == null ||
				!OverlapHelper.PossibleBetAmountToPrevActionRange.Overlaps(other.OverlapHelper.PossibleBetAmountToPrevActionRange)))
				return false;
			if (OverlapHelper.PossibleRaiseRangeToPrevActionRange != null && (other.OverlapHelper.PossibleRaiseRangeToPrevActionRange == null ||
				!OverlapHelper.PossibleRaiseRangeToPrevActionRange.Overlaps(other.OverlapHelper.PossibleRaiseRangeToPrevActionRange)))
				return false;
			if (OverlapHelper.PossibleCallRangeToPrevActionRange != null && (other.OverlapHelper.PossibleCallRangeToPrevActionRange == null ||
				!OverlapHelper.PossibleCallRangeToPrevActionRange.Overlaps(other.OverlapHelper.PossibleCallRangeToPrevActionRange)))
				return false;

			if (OverlapHelper.PossibleBetAmountToInitialPotRange != null && (other.OverlapHelper.PossibleBetAmountToInitialPotRange == null ||
				!OverlapHelper.PossibleBetAmountToInitialPotRange.Overlaps(other.OverlapHelper.PossibleBetAmountToInitialPotRange)))
				return false;
			if (OverlapHelper.PossibleRaiseRangeToInitialPotRange != null && (other.OverlapHelper.PossibleRaiseRangeToInitialPotRange == null ||
				!OverlapHelper.PossibleRaiseRangeToInitialPotRange.Overlaps(other.OverlapHelper.PossibleRaiseRangeToInitialPotRange)))
				return false;
			if (OverlapHelper.PossibleCallRangeToInitialPotRange != null && (other.OverlapHelper.PossibleCallRangeToInitialPotRange == null ||
				!OverlapHelper.PossibleCallRangeToInitialPotRange.Overlaps(other.OverlapHelper.PossibleCallRangeToInitialPotRange)))
				return false;

			if (OverlapHelper.PossibleBetAmountToPotRange != null && (other.OverlapHelper.PossibleBetAmountToPotRange == null ||
				!OverlapHelper.PossibleBetAmountToPotRange.Overlaps(other.OverlapHelper.PossibleBetAmountToPotRange)))
				return false;
			if (OverlapHelper.PossibleRaiseRangeToPotRange != null && (other.OverlapHelper.PossibleRaiseRangeToPotRange == null ||
				!OverlapHelper.PossibleRaiseRangeToPotRange.Overlaps(other.OverlapHelper.PossibleRaiseRangeToPotRange)))
				return false;
			if (OverlapHelper.PossibleCallRangeToPotRange != null && (other.OverlapHelper.PossibleCallRangeToPotRange == null ||
				!OverlapHelper.PossibleCallRangeToPotRange.Overlaps(other.OverlapHelper.PossibleCallRangeToPotRange)))
				return false;

			if (OverlapHelper.PossibleBetAmountInBBRange != null && (other.OverlapHelper.PossibleBetAmountInBBRange == null ||
				!OverlapHelper.PossibleBetAmountInBBRange.Overlaps(other.OverlapHelper.PossibleBetAmountInBBRange)))
				return false;
			if (OverlapHelper.PossibleRaiseRangeInBBRange != null && (other.OverlapHelper.PossibleRaiseRangeInBBRange == null ||
				!OverlapHelper.PossibleRaiseRangeInBBRange.Overlaps(other.OverlapHelper.PossibleRaiseRangeInBBRange)))
				return false;
			if (OverlapHelper.PossibleCallRangeInBBRange != null && (other.OverlapHelper.PossibleCallRangeInBBRange == null ||
				!OverlapHelper.PossibleCallRangeInBBRange.Overlaps(other.OverlapHelper.PossibleCallRangeInBBRange)))
				return false;

			if (OverlapHelper.PossibleBetAmountInMRange != null && (other.OverlapHelper.PossibleBetAmountInMRange == null ||
				!OverlapHelper.PossibleBetAmountInMRange.Overlaps(other.OverlapHelper.PossibleBetAmountInMRange)))
				return false;
			if (OverlapHelper.PossibleRaiseRangeInMRange != null && (other.OverlapHelper.PossibleRaiseRangeInMRange == null ||
				!OverlapHelper.PossibleRaiseRangeInMRange.Overlaps(other.OverlapHelper.PossibleRaiseRangeInMRange)))
				return false;
			if (OverlapHelper.PossibleCallRangeInMRange != null && (other.OverlapHelper.PossibleCallRangeInMRange == null ||
				!OverlapHelper.PossibleCallRangeInMRange.Overlaps(other.OverlapHelper.PossibleCallRangeInMRange)))
				return false;

			if (OverlapHelper.EffStacksizeInBBRange != null && (other.OverlapHelper.EffStacksizeInBBRange == null ||
				!OverlapHelper.EffStacksizeInBBRange.Overlaps(other.OverlapHelper.EffStacksizeInBBRange)))
				return false;
			if (OverlapHelper.EffStacksizeInMRange != null && (other.OverlapHelper.EffStacksizeInMRange == null ||
				!OverlapHelper.EffStacksizeInMRange.Overlaps(other.OverlapHelper.EffStacksizeInMRange)))
				return false;
			if (OverlapHelper.EffStacksizeToInitPotRange != null && (other.OverlapHelper.EffStacksizeToInitPotRange == null ||
				!OverlapHelper.EffStacksizeToInitPotRange.Overlaps(other.OverlapHelper.EffStacksizeToInitPotRange)))
				return false;
			if (OverlapHelper.EffStacksizeToPrevActionRange != null && (other.OverlapHelper.EffStacksizeToPrevActionRange == null ||
				!OverlapHelper.EffStacksizeToPrevActionRange.Overlaps(other.OverlapHelper.EffStacksizeToPrevActionRange)))
				return false;
			if (OverlapHelper.EffStacksizeToPotRange != null && (other.OverlapHelper.EffStacksizeToPotRange == null ||
				!OverlapHelper.EffStacksizeToPotRange.Overlaps(other.OverlapHelper.EffStacksizeToPotRange)))
				return false;
			if (OverlapHelper.EffStacksizeAmongVpipedInBBRange != null && (other.OverlapHelper.EffStacksizeAmongVpipedInBBRange == null ||
				!OverlapHelper.EffStacksizeAmongVpipedInBBRange.Overlaps(other.OverlapHelper.EffStacksizeAmongVpipedInBBRange)))
				return false;
			if (OverlapHelper.EffStacksizeAmongVpipedInMRange != null && (other.OverlapHelper.EffStacksizeAmongVpipedInMRange == null ||
				!OverlapHelper.EffStacksizeAmongVpipedInMRange.Overlaps(other.OverlapHelper.EffStacksizeAmongVpipedInMRange)))
				return false;

			if (OverlapHelper.BetSizeToEffStackRange != null && (other.OverlapHelper.BetSizeToEffStackRange == null
				|| !OverlapHelper.BetSizeToEffStackRange.Overlaps(other.OverlapHelper.BetSizeToEffStackRange)))
				return false;
			if (OverlapHelper.PossibleCallRangeToEffStacksizeRange != null && (other.OverlapHelper.PossibleCallRangeToEffStacksizeRange == null
				|| !OverlapHelper.PossibleCallRangeToEffStacksizeRange.Overlaps(other.OverlapHelper.PossibleCallRangeToEffStacksizeRange)))
				return false;
			if (OverlapHelper.PossibleRaiseRangeToEffStacksizeRange != null && (other.OverlapHelper.PossibleRaiseRangeToEffStacksizeRange == null
				|| !OverlapHelper.PossibleRaiseRangeToEffStacksizeRange.Overlaps(other.OverlapHelper.PossibleRaiseRangeToEffStacksizeRange)))
				return false;

			// The last check: its overlap result becomes the method's result directly.
			if (OverlapHelper.PlayersLeftInHandRange != null)
			{
				if (other.OverlapHelper.PlayersLeftInHandRange == null)
					return false;

				return OverlapHelper.PlayersLeftInHandRange.Overlaps(other.OverlapHelper.PlayersLeftInHandRange);
			}

			// Every condition set on this side was matched by the other.
			return true;
		}
		
		/// <summary>
		/// Produces text such as "Player Raise (2)", where the number is the parameter count; with
		/// no parameters the text ends after the type and a trailing space.
		/// </summary>
		public override string ToString()
		{
			return $"{(IsPlayersAction ? "Player" : "Villain")} {Type} {(Pars.Count > 0 ? "(" + Pars.Count + ")" : null)}";
		}
	}
}
