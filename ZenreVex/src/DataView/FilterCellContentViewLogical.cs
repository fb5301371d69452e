/*
 * Builds the WPF text for one statistics-table cell that shows a filter's stat: the value, an
 * optional opportunity count, and a versus-hero value shown beside it or in its place. Update must
 * run first, because GetRootView, UpdateRootView, AssignPopup and ToString read the content, data,
 * context and fonts it stores. Update turns stat data and config into public display fields, fonts
 * and opacities, and UpdateRootView turns those fields into text runs. OnFilterDataChanged and
 * OnColorDependancyFilterDataChanged recompute that state and set RequiresUpdate so the view can
 * be rebuilt.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Model;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace ZenreVex.DataView
{
	public class FilterCellContentViewLogical : FrameworkElementLogical, IAssignPopupHelper
	{
		/// <summary>
		/// Starts as the cell's font options, or the defaults when the cell has none, and may be
		/// recolored by the cell's color ranges.
		/// </summary>
		public FontOptions Font;

		/// <summary>
		/// The same font as Font but underlined, used for every versus-hero value.
		/// </summary>
		public FontOptions VsHeroFont;

		/// <summary>
		/// Holds "--" when the stat is hidden or has no data.
		/// </summary>
		public string StatValueString;

		public bool ShowOpportunities;

		public int Opportunities;

		public FontOptions OpportunitiesFontOptions;

		public bool ShowVsHeroStatValue;

		public bool SubstituteByVsHero;

		public bool ShowVsHeroOpportunities;

		public string StatValueStringVsHero;

		public int OpportunitiesVsHero;

		/// <summary>
		/// The marker position and spans go unchanged to StatNoteMarkerVisibilityController on each
		/// view update.
		/// </summary>
		private readonly int _markerColumn;

		private readonly int _markerRow;

		private readonly int _markerColumnSpan;

		private readonly int _markerRowSpan;

		private StatCellContent _statCellContent;

		private readonly Filter _filter;

		private StatisticsViewData _data;

		private StatisticsViewContext _context;

		/// <summary>
		/// Set to the configured small-sample opacity when the main stat has too few opportunities,
		/// or when only the placeholder is shown.
		/// </summary>
		private double _opacity = 1;

		private double _vsHeroOpacity = 1;

		/// <summary>
		/// True when restrictions are on and the filter depends on the board or hole cards; such a
		/// cell shows the placeholder and gets no default popup.
		/// </summary>
		private bool _isDataRestricted;

		// The note marker goes into the table grid's cell (markerColumn, markerRow) with its spans.
		public FilterCellContentViewLogical(Filter filter, int markerColumn, int markerRow, int markerColumnSpan, int markerRowSpan)
		{
			_filter = filter;
			_markerColumn = markerColumn;
			_markerRow = markerRow;
			_markerColumnSpan = markerColumnSpan;
			_markerRowSpan = markerRowSpan;
		}

		/// <summary>
		/// Recomputes all display state from the cell content and the data; a null filter,
		/// restricted data, missing stat data or a locked filter whose pack is not bought all lead
		/// to the placeholder branch.
		/// </summary>
		public void Update(StatCellContent statCellContent, StatisticsViewData data, StatisticsViewContext context)
		{
			_statCellContent = statCellContent;
			_data = data;
			_context = context;
			Font = (_statCellContent.FontOptions ?? FontOptions.Default).Clone();
			VsHeroFont = Font.Clone();
			VsHeroFont.IsUnderlined = true;
			// A repeated update starts from full opacity, so a sample that has grown is no longer
			// dimmed.
			_opacity = 1;
			_vsHeroOpacity = 1;
			VerticalAlignment = _statCellContent.VerticalAlignment;
			HorizontalAlignment = _statCellContent.HorizontalAlignment;
			_isDataRestricted = _context.IsRestrictionsApplied && _filter != null && (_filter.DependsOnBoard() || _filter.DependsOnHoleCardsPs());
			StatData statData = _isDataRestricted ? null : data.GameTypeStatData?.GetStatData(statCellContent.EntityId);
			if (statData != null && _filter != null && (!_filter.IsLocked || context.IsPackPurchased(_filter.PackId)))
			{
				// For example, with a threshold of 20 and 12 opportunities, the main value is
				// drawn at the small-sample opacity.
				if (statData.Opportunities < ConfigDataViewGeneral.I.MaxOppsToEnableStatOpacity)
				{
					_opacity = ConfigDataViewGeneral.I.StatOpacityInCaseOfSmallSample;
				}

				StatValue statValue = StatValueHelper.GetStatValue(statData.Cases, statData.Opportunities);
				StatValueString = StatValueHelper.AddPrecedingZeroIfNeeded(statValue.ValueString, context);
				Opportunities = statValue.Opps;
				// Only small counts are shown next to the value, and in the HUD only when its
				// config allows counts at all.
				ShowOpportunities = statValue.Opps <= ConfigDataViewGeneral.I.MaxOppsToShowOpps && (!context.IsHud || ConfigHudDataView.I.ShowOpportunities);
				OpportunitiesFontOptions = new FontOptions
				{
					FontSize = ConfigDataViewGeneral.I.OppsFontSize,
					Foreground = ConfigDataViewGeneral.I.OppsForegroundBrush
				};
				StatValue vsHeroStatValue = StatValueHelper.GetStatValue(statData.VsHeroCases, statData.VsHeroOpps);
				// The versus-hero value is shown beside the main one only when it has a value, the
				// cell allows it, the HUD or popup config enables it, and its sample reaches that
				// config's minimum.
				ShowVsHeroStatValue = vsHeroStatValue.Value.HasValue && !_statCellContent.DoNotShowVsHeroStatInScopes && (context.IsHud ? ConfigHudDataView.I.ShowAutoVsHero : ConfigPopupDataView.I.ShowAutoVsHero) && vsHeroStatValue.Opps >= (context.IsHud ? ConfigHudDataView.I.MinOppsToShowAutoVsHero : ConfigPopupDataView.I.MinOppsToShowAutoVsHero);
				OpportunitiesVsHero = vsHeroStatValue.Opps;
				if (OpportunitiesVsHero < ConfigDataViewGeneral.I.MaxOppsToEnableStatOpacity)
				{
					_vsHeroOpacity = ConfigDataViewGeneral.I.StatOpacityInCaseOfSmallSample;
				}

				// Substitution replaces the main value with the versus-hero one, uses a separate
				// minimum sample, and never applies in hero's statistics mode.
				SubstituteByVsHero = !_context.IsHerosStatisticsMode && vsHeroStatValue.Value.HasValue && !_statCellContent.DoNotSubstituteByVsHeroStat && (context.IsHud ? ConfigHudDataView.I.ShowAutoVsHero : ConfigPopupDataView.I.ShowAutoVsHero) && vsHeroStatValue.Opps >= (context.IsHud ? ConfigHudDataView.I.MinOppsToSubstituteByAutoVsHero : ConfigPopupDataView.I.MinOppsToSubstituteByAutoVsHero);
				ShowVsHeroOpportunities = vsHeroStatValue.Opps <= ConfigDataViewGeneral.I.MaxOppsToShowOpps && (!context.IsHud || ConfigHudDataView.I.ShowOpportunities);
				StatValueStringVsHero = StatValueHelper.AddPrecedingZeroIfNeeded(vsHeroStatValue.ValueString, context);
			}
			else
			{
				StatValueString = "--";
				// Nothing but the placeholder is shown, also when an earlier update had values.
				ShowOpportunities = ShowVsHeroStatValue = SubstituteByVsHero = false;
				_opacity = ConfigDataViewGeneral.I.StatOpacityInCaseOfSmallSample;
			}

			// Without color ranges both fonts keep their base foreground.
			if (statCellContent.ColorRanges == null || statCellContent.ColorRanges.Count <= 0)
			{
				return;
			}

			// A dependency id of 0 colors each value by its own stat; with restrictions on, only
			// the first two ranges are used. When GetColor gives null, the current foreground
			// stays.
			if (statCellContent.ColorRangesDependancyId == 0)
			{
				Font.Foreground = ColorRangesHelper.GetColor(context.IsRestrictionsApplied ? statCellContent.ColorRanges.Take(2).ToList() : statCellContent.ColorRanges, statData?.StatValue?.Value) ?? Font.Foreground;
				VsHeroFont.Foreground = ColorRangesHelper.GetColor(context.IsRestrictionsApplied ? statCellContent.ColorRanges.Take(2).ToList() : statCellContent.ColorRanges, statData?.VsHeroStatValue?.Value) ?? VsHeroFont.Foreground;
			}
			else if (!context.IsRestrictionsApplied)
			{
				// This branch colors by another stat's value, so both fonts get the same color;
				// under restrictions no recoloring happens here.
				Font.Foreground = ColorRangesHelper.GetColor(context.IsRestrictionsApplied ? statCellContent.ColorRanges.Take(2).ToList() : statCellContent.ColorRanges, _data.GameTypeStatData?.GetStatData(statCellContent.ColorRangesDependancyId)?.StatValueDouble()) ?? Font.Foreground;
				VsHeroFont.Foreground = ColorRangesHelper.GetColor(context.IsRestrictionsApplied ? statCellContent.ColorRanges.Take(2).ToList() : statCellContent.ColorRanges, _data.GameTypeStatData?.GetStatData(statCellContent.ColorRangesDependancyId)?.StatValueDouble()) ?? VsHeroFont.Foreground;
			}
		}

		public override FrameworkElement UpdateRootView(FrameworkElement rootView)
		{
			TextBlock textBlock = (TextBlock)rootView;
			// Clearing first lets the view be updated repeatedly without runs piling up.
			textBlock.Inlines.Clear();
			if (!_context.IsRangeResearchReport)
			{
				StatNoteMarkerVisibilityController.SetStatNoteMarkerVisibilityController(textBlock, new StatNoteMarkerVisibilityController(textBlock, _data, _statCellContent.EntityId, _markerColumn, _markerRow, _markerColumnSpan, _markerRowSpan));
			}

			// In substitution the cell shows a leading space, the underlined versus-hero value,
			// and its count without parentheses.
			if (SubstituteByVsHero)
			{
				textBlock.Inlines.Add(new Run(" " + StatValueStringVsHero).WithFontOptions(VsHeroFont).WithForegroundOpacity(_vsHeroOpacity));
				if (ShowVsHeroOpportunities)
				{
					textBlock.Inlines.Add(new Run(OpportunitiesVsHero.ToString(CultureInfo.InvariantCulture)).WithFontOptions(OpportunitiesFontOptions).WithForegroundOpacity(_vsHeroOpacity));
				}

				return textBlock;
			}

			// For example, with parenthesized counts, value 45 over 12 opportunities and
			// versus-hero 38 over 10, the runs read "45", "(12)", "(", "38", "(10)", ")".
			if (ShowOpportunities || ShowVsHeroStatValue)
			{
				textBlock.Inlines.Add(new Run(StatValueString).WithFontOptions(Font).WithForegroundOpacity(_opacity));
				if (ShowOpportunities)
				{
					textBlock.Inlines.Add(new Run((ConfigDataViewGeneral.I.IsOpportunitiesInScopes ? "(" : "") + Opportunities.ToString(CultureInfo.InvariantCulture) + (ConfigDataViewGeneral.I.IsOpportunitiesInScopes ? ")" : "")).WithFontOptions(OpportunitiesFontOptions).WithForegroundOpacity(_opacity));
				}

				if (ShowVsHeroStatValue)
				{
					textBlock.Inlines.Add(new Run("(").WithFontOptions(Font).WithForegroundOpacity(_vsHeroOpacity));
					textBlock.Inlines.Add(new Run(StatValueStringVsHero).WithFontOptions(VsHeroFont).WithForegroundOpacity(_vsHeroOpacity));
					if (ShowVsHeroOpportunities)
					{
						textBlock.Inlines.Add(new Run((ConfigDataViewGeneral.I.IsOpportunitiesInScopes ? "(" : "") + OpportunitiesVsHero.ToString(CultureInfo.InvariantCulture) + (ConfigDataViewGeneral.I.IsOpportunitiesInScopes ? ")" : "")).WithFontOptions(OpportunitiesFontOptions).WithForegroundOpacity(_vsHeroOpacity));
					}

					textBlock.Inlines.Add(new Run(")").WithFontOptions(Font).WithForegroundOpacity(_vsHeroOpacity));
				}

				return textBlock;
			}

			// With no extra parts, the block holds plain text, and its current foreground is
			// turned back into a brush with the main opacity applied.
			textBlock.Text = StatValueString;
			textBlock.WithFontOptions(Font);
			textBlock.Foreground = (textBlock.Foreground?.ToString() ?? FontOptions.Default.Foreground).ToBrush(_opacity);
			return textBlock;
		}

		public override FrameworkElement GetRootView()
		{
			TextBlock textBlock = new TextBlock();
			UpdateRootView(textBlock);
			// BlockLineHeight makes every line exactly the font size tall, whatever the heights of
			// the inline runs.
			textBlock.LineHeight = Font.FontSize;
			textBlock.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;
			return SetProperties(textBlock);
		}

		/// <summary>
		/// Hover popups are built lazily, so the HUD popup setting is read at hover time, and a
		/// null factory result shows nothing.
		/// </summary>
		public void AssignPopup(FrameworkElement element)
		{
			// An assigned popup opens on hover unless config opens it on click; its context is
			// cloned and marked as non-HUD and assigned.
			if (_statCellContent.IsPopupAssigned && _statCellContent.AssignedPopupId != 0 && !ConfigStatsPopupGeneral.I.OpenAssignedPopupOnMouseClick)
			{
				new PopupTreeController(element, () => (!(_context.IsHud && ConfigHudGeneral.I.DisablePopups)) ? StatsTableCellPopupHelper.GetAssignedPopupWindow(_statCellContent.AssignedPopupId, _data, _context.Clone().Do(x =>
				{
					x.IsHud = false;
					x.IsAssignedPopup = true;
				})) : null, ConfigStatsPopupGeneral.HoverDelay(_context.IsHud));
			}
			else if (!_isDataRestricted)
			{
				// Otherwise the default popup appears, unless an assigned popup exists and config
				// hides the default one.
				if (_statCellContent.AssignedPopupId == 0 || !ConfigStatsPopupGeneral.I.HideDefaultPopupIfAssigned)
				{
					// With a non-zero count the popup shows the stat details; with a zero count it
					// shows the filter's description instead.
					if (Opportunities != 0)
					{
						new PopupTreeController(element, () => (!(_context.IsHud && ConfigHudGeneral.I.DisablePopups)) ? StatsTableCellPopupHelper.GetFilterStatPopupWindow(_statCellContent, _data.Clone().WithStatData(_data.GameTypeStatData.GetStatData(_statCellContent.EntityId)), _context.Clone(x => x.IsHud = false)) : null, ConfigStatsPopupGeneral.HoverDelay(_context.IsHud));
					}
					else if (_filter != null)
					{
						new PopupTreeController(element, () => (!(_context.IsHud && ConfigHudGeneral.I.DisablePopups)) ? PopupWindow.Create(_filter.GetDescriptionView(true)).ToMoveWindowByLeftMouse().ToMoveByRightMouse().ToCloseOnRightClick() : null, ConfigStatsPopupGeneral.HoverDelay(_context.IsHud));
					}
				}
			}

			// A click handler is added only for an assigned popup when config opens it on click.
			if (!_statCellContent.IsPopupAssigned || _statCellContent.AssignedPopupId == 0 || !ConfigStatsPopupGeneral.I.OpenAssignedPopupOnMouseClick)
			{
				return;
			}

			StatsTableCellPopupHelper.AssignPopupOnClick(element, _statCellContent.AssignedPopupId, _data, _context.Clone(x => x.IsAssignedPopup = true));
		}

		/// <summary>
		/// Recolors both fonts from the dependency stat and sets RequiresUpdate only when the color
		/// actually changes; a null color leaves both fonts as they are.
		/// </summary>
		public void OnColorDependancyFilterDataChanged()
		{
			string color = ColorRangesHelper.GetColor(_statCellContent.ColorRanges, _data.GameTypeStatData?.GetStatData(_statCellContent.ColorRangesDependancyId)?.StatValueDouble());
			if (color == null)
			{
				return;
			}

			if (color == Font.Foreground && color == VsHeroFont?.Foreground)
			{
				return;
			}

			Font.Foreground = color;
			if (VsHeroFont != null)
			{
				VsHeroFont.Foreground = color;
			}

			RequiresUpdate = true;
		}

		public void OnFilterDataChanged()
		{
			// When the data carries no stat data, a clone holding this cell's stat is passed, and
			// Update stores that clone as the new data.
			Update(_statCellContent, _data.StatData != null ? _data : _data.Clone().WithStatData(_data.GameTypeStatData.GetStatData(_statCellContent.EntityId)), _context);
			RequiresUpdate = true;
		}

		/// <summary>
		/// The text reads, for example, "45 38h[Name]", where "h" marks the versus-hero value; when
		/// that value is hidden, a trailing space stays before the brackets, and a missing filter
		/// appears as "null".
		/// </summary>
		public override string ToString()
		{
			string text;
			if (!SubstituteByVsHero)
			{
				text = StatValueString + " " + (ShowVsHeroStatValue ? (StatValueStringVsHero + "h") : null);
			}
			else
			{
				text = StatValueStringVsHero + "h";
			}

			return text + "[" + (_filter != null ? _filter.Name : "null") + "]";
		}
	}
}
