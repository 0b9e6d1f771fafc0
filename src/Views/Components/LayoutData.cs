/*
 * Holds the result of a layout pass: the visible child count, the size of each cell, and the row
 * and column counts. The setters are private, so values come only from the constructor.
 */
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.Views.Components
{
    // Internal state information.
    internal struct LayoutData
    {
        public int VisibleChildCount { private set; get; }

        public Size CellSize { private set; get; }

        public int Rows { private set; get; }

        public int Columns { private set; get; }

        public LayoutData(int visibleChildCount, Size cellSize, int rows, int columns)
            : this()
        {
            VisibleChildCount = visibleChildCount;
            CellSize = cellSize;
            Rows = rows;
            Columns = columns;
        }
    }
}
