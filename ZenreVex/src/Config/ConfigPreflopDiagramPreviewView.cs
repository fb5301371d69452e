/*
 * Draws a live preview of the preflop diagram from fixed sample hand counts, so that edits to the
 * colour ranges show at once. The constructor builds the 13 by 13 sample tables once. Update
 * rebuilds every cell's render data from those tables and from the settings now in the view model,
 * then replaces the panel's children. OnDataContextChanged hooks the model, both colour range
 * lists, each range, its Range and its colour picker, and each of those events leads back to
 * Update. IsDoubleDiagram redraws on change, and both mode properties are read at each Update.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Model;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Shapes;

namespace ZenreVex.Config
{
	public class ConfigPreflopDiagramPreviewView : SimpleGrid
	{
		private PreflopDiagramSize Size;
		/// <summary>
		/// Static, so it is shared by all instances: the static constructor creates it once, and it
		/// is handed to every chart this class draws.
		/// </summary>
		public static BrushCache PreflopDiagramBrushCache;
		/// <summary>
		/// Render data of the last Update; it is cleared and refilled each time, then passed to the
		/// chart drawn from it.
		/// </summary>
		private List<PreflopDiagramCellRenderData> Cells;
		public static readonly DependencyProperty IsDoubleDiagramProperty = DependencyProperty.Register("IsDoubleDiagram", typeof(bool), typeof(ConfigPreflopDiagramPreviewView), new PropertyMetadata(true, OnDiagramModeChanged));
		/// <summary>
		/// Has no change callback, unlike IsDoubleDiagram, so a new value is drawn only at the next
		/// Update that some other change causes.
		/// </summary>
		public static readonly DependencyProperty IsRaiseDiagramProperty = DependencyProperty.Register("IsRaiseDiagram", typeof(bool), typeof(ConfigPreflopDiagramPreviewView), new PropertyMetadata(true));
		/// <summary>
		/// Sample tables indexed [row][column], each 13 by 13, giving hands played and hands raised
		/// per cell; the constructor fills them once.
		/// </summary>
		private int[][] AllCount;
		private int[][] RaiseCount;

		private ConfigPreflopDiagramViewModel Model => DataContext.Cast<ConfigPreflopDiagramViewModel>();

		// Sample hands: the stronger the hand (the nearer the top left corner), the more it is
		// played and raised, so every colour range has cells to show.
		public ConfigPreflopDiagramPreviewView()
		{
			Size = new PreflopDiagramSize(0, 325);
			Cells = new List<PreflopDiagramCellRenderData>();
			AllCount = new int[13][];
			RaiseCount = new int[13][];
			for (int i = 0; i < 13; i++)
			{
				AllCount[i] = new int[13];
				RaiseCount[i] = new int[13];
				for (int j = 0; j < 13; j++)
				{
					int weight = PreflopDiagramHelper.GetCellWeight(PreflopDiagramHelper.GetCellNmb(i, j));
					// Integer arithmetic: with a weight of 6, cell (0,0) gets 15*6/6 = 15 hands
					// played and 9*6/4 = 13 raised (13.5 truncated); cells with i+j of 15 or more
					// get none played, and 9 or more none raised.
					AllCount[i][j] = Math.Max(0, 15 - i - j) * weight / 6;
					RaiseCount[i][j] = Math.Max(0, 9 - i - j) * weight / 4;
				}
			}
		}

		public bool IsDoubleDiagram
		{
			get
			{
				return (bool)GetValue(IsDoubleDiagramProperty);
			}
			set
			{
				SetValue(IsDoubleDiagramProperty, value);
			}
		}

		public bool IsRaiseDiagram
		{
			get
			{
				return (bool)GetValue(IsRaiseDiagramProperty);
			}
			set
			{
				SetValue(IsRaiseDiagramProperty, value);
			}
		}

		protected override void OnInitialized(EventArgs e)
		{
			base.OnInitialized(e);
			DataContextChanged += OnDataContextChanged;

            // The preview is square with Size.Edge on each side, and Size.Id picks its background
            // brush.
            Width = Size.Edge;
            Height = Size.Edge;
            Background = PreflopDiagramBrushProvider.GetBackgroundBrush(Size.Id);
        }

		/// <summary>
		/// Each DataContext change moves the handlers from the old model to the new one, so the old
		/// model neither keeps this view alive nor redraws it.
		/// </summary>
		private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// The pattern fails for null or any other type, as on the first assignment, and then
			// nothing is unhooked.
			if (e.OldValue is ConfigPreflopDiagramViewModel oldModel)
			{
				oldModel.PropertyChanged -= OnModelPropertyChanged;
				// Union drops duplicates, so a range found in both lists is unhooked once, the
				// same way it was hooked.
				oldModel.CallColorRanges.Items.Union(oldModel.RaiseColorRanges.Items).ForEach(UnsubscribeColorRange);
				oldModel.CallColorRanges.Items.CollectionChanged -= OnCallColorRangesChanged;
				oldModel.RaiseColorRanges.Items.CollectionChanged -= OnRaiseColorRangesChanged;
			}

			// The chart is drawn for the new model before its events are hooked.
			Update();
			Model.PropertyChanged += OnModelPropertyChanged;
			Model.CallColorRanges.Items.Union(Model.RaiseColorRanges.Items).ForEach(SubscribeColorRange);
			Model.CallColorRanges.Items.CollectionChanged += OnCallColorRangesChanged;
			Model.RaiseColorRanges.Items.CollectionChanged += OnRaiseColorRangesChanged;
		}

		private void SubscribeColorRange(ColorRangeViewModel colorRange)
		{
			colorRange.ColorPicker.SelectedColorChanged += OnSelectedColorChanged;
			colorRange.Range.PropertyChanged += OnRangePropertyChanged;
			colorRange.PropertyChanged += OnColorRangePropertyChanged;
		}

		private void UnsubscribeColorRange(ColorRangeViewModel colorRange)
		{
			colorRange.ColorPicker.SelectedColorChanged -= OnSelectedColorChanged;
			colorRange.Range.PropertyChanged -= OnRangePropertyChanged;
			colorRange.PropertyChanged -= OnColorRangePropertyChanged;
		}

		private void Update()
		{
			ConfigPreflopDiagram modelForPreview = Model.GetModel();
			// The panel's children and the cell list are rebuilt from scratch on every call;
			// nothing from an earlier draw is kept.
			Children.Clear();
			Cells.Clear();
			// For each list, this first pass averages count divided by cell weight over the cells
			// with a nonzero count; both averages then go into every cell's render data.
			int raiseCells = 0;
			int allCells = 0;
			double raiseSum = 0.0;
			double allSum = 0.0;
			for (int i = 0; i < 13; i++)
			{
				for (int j = 0; j < 13; j++)
				{
					int allCount = AllCount[i][j];
					int raiseCount = RaiseCount[i][j];
					if (allCount > 0)
					{
						// Cell index is row-major (13 * i + j), as the cell ids passed on below.
						allSum += (double)allCount / PreflopDiagramHelper.GetCellWeight(13 * i + j);
						allCells++;
					}
					if (raiseCount > 0)
					{
						raiseSum += (double)raiseCount / PreflopDiagramHelper.GetCellWeight(13 * i + j);
						raiseCells++;
					}
				}
			}
			// Double division: if no cell had a nonzero count, the divisor would be zero and the
			// average NaN rather than an exception.
			double raiseAverage = raiseSum / raiseCells;
			double callAverage = allSum / allCells;
			for (int i = 0; i < 13; i++)
			{
				for (int j = 0; j < 13; j++)
				{
					int allCount = AllCount[i][j];
					int raiseCount = RaiseCount[i][j];
					// Sample hands are just the indices 0 to count-1, one per hand in the cell.
					List<int> callHands = new List<int>();
					List<int> raiseHands = new List<int>();
					for (int hand = 0; hand < allCount; hand++)
					{
						callHands.Add(hand);
					}
					for (int hand = 0; hand < raiseCount; hand++)
					{
						raiseHands.Add(hand);
					}
					// Cells with no played and no raised hands get no render data at all.
					if (allCount > 0 || raiseCount > 0)
					{
						// The id i*13+j runs from 0 to 168, so it fits in a byte.
						Cells.Add(new PreflopDiagramCellRenderData((byte)(i * 13 + j), callHands, raiseHands, raiseAverage, callAverage, IsRaiseDiagram, null, IsDoubleDiagram, Size, modelForPreview));
					}
				}
			}
			Children.Add(new PreflopDiagramDataRendered(Cells, Size.Edge / 13.0, PreflopDiagramBrushCache, Size));
			// Added after the chart so it lies over it; hit testing is off, so it never takes
			// mouse input from the cells beneath.
			Children.Add(new Rectangle
			{
				Fill = PreflopDiagramBrushProvider.GetForegroundBrush(Size.Id),
				IsHitTestVisible = false
			});
		}

		static ConfigPreflopDiagramPreviewView()
		{
			PreflopDiagramBrushCache = new BrushCache();
		}

		// The mode may arrive after the model's change that set it, so the chart is drawn again.
		private static void OnDiagramModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var view = (ConfigPreflopDiagramPreviewView)d;
			// The callback can fire before a model is set; Update reads the model, so it is
			// skipped then, and OnDataContextChanged draws later.
			if (view.DataContext is ConfigPreflopDiagramViewModel)
			{
				view.Update();
			}
		}

		private void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Any model property, even one the preview does not use, triggers a full redraw.
			Update();
			// A list assigned anew, as when the model is loaded again, is subscribed so that its
			// edits are drawn.
			if (e.PropertyName == nameof(ConfigPreflopDiagramViewModel.CallColorRanges))
			{
				Model.CallColorRanges.Items.ForEach(SubscribeColorRange);
				Model.CallColorRanges.Items.CollectionChanged += OnCallColorRangesChanged;
			}
			else if (e.PropertyName == nameof(ConfigPreflopDiagramViewModel.RaiseColorRanges))
			{
				Model.RaiseColorRanges.Items.ForEach(SubscribeColorRange);
				Model.RaiseColorRanges.Items.CollectionChanged += OnRaiseColorRangesChanged;
			}
		}

		private void OnCallColorRangesChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			Update();
			// NewItems is null for a change that adds nothing, such as a removal or reset; only
			// added ranges are hooked, after the redraw.
			if (e.NewItems != null)
			{
				foreach (object newItem in e.NewItems)
				{
					SubscribeColorRange(newItem.Cast<ColorRangeViewModel>());
				}
			}
		}

		private void OnRaiseColorRangesChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			Update();
			// Same as for the call list: a change with no added items only redraws.
			if (e.NewItems == null)
			{
				return;
			}
			foreach (object newItem in e.NewItems)
			{
				SubscribeColorRange(newItem.Cast<ColorRangeViewModel>());
			}
		}

		/// <summary>
		/// An edit inside a single range, to its Range values or to its picked colour redraws the
		/// whole preview.
		/// </summary>
		private void OnColorRangePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			Update();
		}

		private void OnRangePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			Update();
		}

		/// <summary>
		/// The colour argument is not used; Update reads the model anew.
		/// </summary>
		private void OnSelectedColorChanged(string color)
		{
			Update();
		}
	}
}
