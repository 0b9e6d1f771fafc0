/*
 * Arranges visible children in a grid of identical cells, each cell as large as the largest
 * child's natural size. GetLayoutData is shared by measuring and arranging, so both agree on cell
 * size, columns and rows for a given width. Hidden children take no cell.
 */
using System;
using System.Linq;
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.Views.Components
{
    /// <summary>
    /// Lays its visible children out in equal cells, left to right, starting a new row when
    /// the width is used up.
    /// </summary>
    public class WrapLayout : Layout<View>
    {
        /// <summary>
        /// Gap used both between columns and between rows.
        /// </summary>
        public double Spacing { get; set; } = 5;

        LayoutData GetLayoutData(double width)
        {
            var visible = Children.Where(c => c.IsVisible).ToList();
            if (visible.Count == 0)
            {
                return new LayoutData(0, Size.Zero, 0, 0);
            }
            var cell = Size.Zero;
            foreach (var child in visible)
            {
                // Measured unconstrained, so the cell size comes from each child's preferred size,
                // never from the available width.
                var size = child.Measure(double.PositiveInfinity, double.PositiveInfinity).Request;
                cell = new Size(Math.Max(cell.Width, size.Width), Math.Max(cell.Height, size.Height));
            }
            // Adding Spacing to the width allows for n cells needing only n−1 gaps: width 110,
            // cell 50 and spacing 5 give 115/55 = 2 columns. At least one column when a cell is
            // wider than the width; an infinite width puts every child in one row.
            var columns = double.IsInfinity(width) ? visible.Count : Math.Max(1, (int)((width + Spacing) / (cell.Width + Spacing)));
            // Never more columns than children, so three children in a wide layout measure as
            // three columns.
            columns = Math.Min(columns, visible.Count);
            // Ceiling division: 7 children in 3 columns give 3 rows.
            var rows = (visible.Count + columns - 1) / columns;
            return new LayoutData(visible.Count, cell, rows, columns);
        }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            var data = GetLayoutData(widthConstraint);
            if (data.VisibleChildCount == 0)
            {
                return new SizeRequest();
            }
            // Gaps only between cells: 2 columns of 50 with spacing 5 request a width of 105.
            var width = data.Columns * data.CellSize.Width + (data.Columns - 1) * Spacing;
            var height = data.Rows * data.CellSize.Height + (data.Rows - 1) * Spacing;
            return new SizeRequest(new Size(width, height));
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            var data = GetLayoutData(width);
            var index = 0;
            foreach (var child in Children.Where(c => c.IsVisible))
            {
                var column = index % data.Columns;
                var row = index / data.Columns;
                // Every cell keeps the computed size whatever height is given; children fill the
                // cells row by row in order.
                LayoutChildIntoBoundingRegion(child, new Rectangle(
                    x + column * (data.CellSize.Width + Spacing),
                    y + row * (data.CellSize.Height + Spacing),
                    data.CellSize.Width, data.CellSize.Height));
                index++;
            }
        }
    }
}
