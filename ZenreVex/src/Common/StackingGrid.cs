/*
 * A Grid in which children that share a row are placed left to right at their desired widths, and
 * rows stack top to bottom, with no column sizing. MeasureOverride sorts children into
 * cellChildren by their Grid row and column, then sums row heights and takes the widest row.
 * ArrangeOverride walks the same buckets, so a measure pass must run before arrange.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;

namespace ZenreVex.Common
{
	/// <summary>
	/// Stacking column layout grid
	/// </summary>
	public class StackingGrid : Grid
	{
		/// <summary>
		/// Per-row, per-column lists of children filled by MeasureOverride; a cell with no child
		/// stays null.
		/// </summary>
		private List<UIElement>[][] cellChildren;


		protected override Size MeasureOverride( Size constraint )
		{
			// Like a Grid, no row or column definitions means one row or one column.
			int rowsCount = Math.Max( RowDefinitions.Count, 1 );
			int columnsCount = Math.Max( ColumnDefinitions.Count, 1 );
			cellChildren = new List<UIElement>[rowsCount][];

			for ( int i = 0; i < rowsCount; i++ )
			{
				cellChildren[i] = new List<UIElement>[columnsCount];
			}

			// Children are measured with unlimited space, so the constraint passed in does not
			// limit them and each child reports its natural size.
			Size desiredSize = new Size(double.PositiveInfinity, double.PositiveInfinity);

			foreach(UIElement item in Children)
			{
				item.Measure(desiredSize);

				int row = Grid.GetRow( item );
				int col = Grid.GetColumn( item );

				// An index past the last definition is clamped, e.g. Grid.Row 5 with 3 rows lands
				// in row 2.
				if ( row >= rowsCount )
				{
					row = rowsCount - 1;
				}

				if ( col >= columnsCount )
				{
					col = columnsCount - 1;
				}

				List<UIElement> sub = cellChildren[row][col];
				if ( sub == null )
				{
					cellChildren[row][col] = new List<UIElement> {item};
				}
				else
				{
					sub.Add( item );
				}
			}

			var reqSize = new Size();

			for ( int row = 0; row < rowsCount; row++ )
			{
				Size rowSize = new Size();

				for ( int col = 0; col < columnsCount; col++ )
				{
					List<UIElement> sub = cellChildren[row][col];

					if ( sub != null )
					{
						// Children in a row sit side by side, as ArrangeOverride places them: the
						// row is as wide as the sum of their widths, e.g. 40 and 60 give 100.
						rowSize.Width += sub.Sum( x => x.DesiredSize.Width );
						rowSize.Height = Math.Max( rowSize.Height, sub.MaxOrDefault( x => x.DesiredSize.Height ) );
					}
				}

				reqSize.Width = Math.Max( reqSize.Width, rowSize.Width );
				reqSize.Height += rowSize.Height;
			}

			return reqSize;
		}


		protected override Size ArrangeOverride( Size arrangeSize )
		{
			double accumH = 0;
			double maxW = 0;

			for ( int row = 0; row < cellChildren.Length; row++ )
			{
				IEnumerable<UIElement> children = cellChildren[row].NotNull().SelectMany( x => x ).NotNull();
				var rowSize = new Size( 0, children.MaxOrDefault( x => x.DesiredSize.Height ) );

				// Rows whose tallest child has zero desired height are skipped and take no
				// vertical space.
				if ( rowSize.Height <= 0 )
				{
					continue;
				}

				foreach ( UIElement child in children )
				{
					// Each child gets the full row height but only its own width, starting where
					// the previous one ended: widths 40 and 60 put the second child at x = 40.
					child.Arrange( new Rect( rowSize.Width, accumH, child.DesiredSize.Width, rowSize.Height ) );
					rowSize.Width += child.DesiredSize.Width;
				}

				accumH += rowSize.Height;
				maxW = Math.Max( maxW, rowSize.Width );
			}

			return new Size( maxW, accumH );
		}
	}
}
