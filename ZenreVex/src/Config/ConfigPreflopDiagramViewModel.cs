/*
 * Holds the preflop diagram settings as bindable properties for the configuration screen. SetModel
 * copies a ConfigPreflopDiagram into the properties and wraps its colour range and action profit
 * range lists in list view models. GetModel writes them back into the model it is given and
 * returns that same instance. Every setter raises a change notification by property name, even
 * when the value is unchanged, and the preview view redraws on each one.
 */
using Common;
using ZenreVex.Config;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.Config
{
	public class ConfigPreflopDiagramViewModel : ConfigViewModelBase<ConfigPreflopDiagram>
	{
		private bool _DisplayAlternativeRangeInHUD;
		private bool _DisplayAlternativeRangeInPopups;
		private bool _DisplayAlternativeRangeInStatInfo;
		private bool _SeparateAlternativeRangeInStatInfo;
		/// <summary>
		/// SetModel replaces this as a whole; the preview listens for that property change to hook
		/// the new list.
		/// </summary>
		private ListViewModel<ColorRange, ColorRangeViewModel> _RaiseColorRanges;
		private ListViewModel<ColorRange, ColorRangeViewModel> _CallColorRanges;
		/// <summary>
		/// SetModel never reads this and GetModel never writes it, so it lives only in this view
		/// model and never reaches the model.
		/// </summary>
		private bool _IsPreviewInDoubleMode;
		private PreflopRangeGroupsListViewModel _ActionProfitRanges;
		private bool _ExcludeIfFacedRaiseOrBetInRangeResearch;
		private bool _ExcludeIfFacedRaiseOrBetInHudPopups;

		/// <summary>
		/// Each assignment goes through its property setter, so one call raises a notification per
		/// property, nine in all, and a preview bound to this model redraws once for each.
		/// </summary>
		public override void SetModel(ConfigPreflopDiagram model)
		{
			DisplayAlternativeRangeInHUD = model.DisplayAlternativeRangeInHUD;
			DisplayAlternativeRangeInPopups = model.DisplayAlternativeRangeInPopups;
			DisplayAlternativeRangeInStatInfo = model.DisplayAlternativeRangeInStatInfo;
			SeparateAlternativeRangeInStatInfo = model.SeparateAlternativeRangeInStatInfo;
			// Each list gets its own new UndoRedoManager, so neither list shares one with the
			// other or with an earlier SetModel.
			RaiseColorRanges = new ListViewModel<ColorRange, ColorRangeViewModel>(model.RaiseColorRanges, new UndoRedoManager(), null);
			CallColorRanges = new ListViewModel<ColorRange, ColorRangeViewModel>(model.CallColorRanges, new UndoRedoManager(), null);
			ActionProfitRanges = new PreflopRangeGroupsListViewModel(model.ActionProfitRanges);
			ExcludeIfFacedRaiseOrBetInRangeResearch = model.ExcludeIfFacedRaiseOrBetInRangeResearch;
			ExcludeIfFacedRaiseOrBetInHudPopups = model.ExcludeIfFacedRaiseOrBetInHudPopups;
		}

		/// <summary>
		/// Fills the caller's instance in place rather than creating one; the three list properties
		/// are replaced by the results of their GetModel calls.
		/// </summary>
		public override ConfigPreflopDiagram GetModel(ConfigPreflopDiagram model)
		{
			model.DisplayAlternativeRangeInHUD = DisplayAlternativeRangeInHUD;
			model.DisplayAlternativeRangeInPopups = DisplayAlternativeRangeInPopups;
			model.DisplayAlternativeRangeInStatInfo = DisplayAlternativeRangeInStatInfo;
			model.SeparateAlternativeRangeInStatInfo = SeparateAlternativeRangeInStatInfo;
			model.RaiseColorRanges = RaiseColorRanges.GetModel();
			model.CallColorRanges = CallColorRanges.GetModel();
			model.ActionProfitRanges = ActionProfitRanges.GetModel();
			model.ExcludeIfFacedRaiseOrBetInRangeResearch = ExcludeIfFacedRaiseOrBetInRangeResearch;
			model.ExcludeIfFacedRaiseOrBetInHudPopups = ExcludeIfFacedRaiseOrBetInHudPopups;
			return model;
		}

		public bool DisplayAlternativeRangeInHUD
		{
			get
			{
				return _DisplayAlternativeRangeInHUD;
			}
			set
			{
				_DisplayAlternativeRangeInHUD = value;
				// No equality check: assigning the same value still raises the notification.
				RaisePropertyChanged("DisplayAlternativeRangeInHUD");
			}
		}

		public bool DisplayAlternativeRangeInPopups
		{
			get
			{
				return _DisplayAlternativeRangeInPopups;
			}
			set
			{
				_DisplayAlternativeRangeInPopups = value;
				RaisePropertyChanged("DisplayAlternativeRangeInPopups");
			}
		}

		public bool DisplayAlternativeRangeInStatInfo
		{
			get
			{
				return _DisplayAlternativeRangeInStatInfo;
			}
			set
			{
				_DisplayAlternativeRangeInStatInfo = value;
				RaisePropertyChanged("DisplayAlternativeRangeInStatInfo");
			}
		}

		public bool SeparateAlternativeRangeInStatInfo
		{
			get
			{
				return _SeparateAlternativeRangeInStatInfo;
			}
			set
			{
				_SeparateAlternativeRangeInStatInfo = value;
				RaisePropertyChanged("SeparateAlternativeRangeInStatInfo");
			}
		}

		public ListViewModel<ColorRange, ColorRangeViewModel> RaiseColorRanges
		{
			get
			{
				return _RaiseColorRanges;
			}
			set
			{
				_RaiseColorRanges = value;
				// The preview compares this name with nameof(RaiseColorRanges) to hook the new
				// list, so the string must stay equal to the property name.
				RaisePropertyChanged("RaiseColorRanges");
			}
		}

		public ListViewModel<ColorRange, ColorRangeViewModel> CallColorRanges
		{
			get
			{
				return _CallColorRanges;
			}
			set
			{
				_CallColorRanges = value;
				RaisePropertyChanged("CallColorRanges");
			}
		}

		public bool IsPreviewInDoubleMode
		{
			get
			{
				return _IsPreviewInDoubleMode;
			}
			set
			{
				_IsPreviewInDoubleMode = value;
				// Raises a change like the rest, and the preview redraws on it, though this value
				// is not in the model the preview draws from.
				RaisePropertyChanged("IsPreviewInDoubleMode");
			}
		}

		public PreflopRangeGroupsListViewModel ActionProfitRanges
		{
			get
			{
				return _ActionProfitRanges;
			}
			set
			{
				_ActionProfitRanges = value;
				// SetModel announces a new wrapper here, as it does for the colour range lists,
				// but the preview re-hooks only the two colour lists.
				RaisePropertyChanged("ActionProfitRanges");
			}
		}

		/// <summary>
		/// This flag and the next are copied straight to and from the model with no conversion.
		/// </summary>
		public bool ExcludeIfFacedRaiseOrBetInRangeResearch
		{
			get
			{
				return _ExcludeIfFacedRaiseOrBetInRangeResearch;
			}
			set
			{
				_ExcludeIfFacedRaiseOrBetInRangeResearch = value;
				RaisePropertyChanged("ExcludeIfFacedRaiseOrBetInRangeResearch");
			}
		}

		public bool ExcludeIfFacedRaiseOrBetInHudPopups
		{
			get
			{
				return _ExcludeIfFacedRaiseOrBetInHudPopups;
			}
			set
			{
				_ExcludeIfFacedRaiseOrBetInHudPopups = value;
				RaisePropertyChanged("ExcludeIfFacedRaiseOrBetInHudPopups");
			}
		}

	}
}
