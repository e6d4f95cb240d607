// Stand-in for PowerPoint's object model (Microsoft.Office.Interop.PowerPoint): not the real library.
// Tables: rows and columns of cells, each cell with a text shape laid out on the grid.
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    /// <summary>
    /// The FirstRow, FirstCol, LastRow, LastCol, HorizBanding, VertBanding and Title properties
    /// below are fixed and read-only in this stub, unlike PowerPoint, where they can be set.
    /// </summary>
    public class Table
    {
        internal readonly Shape Shape;
        internal readonly List<float> RowHeights = new List<float>();
        internal readonly List<float> ColumnWidths = new List<float>();
        internal readonly List<List<Cell>> Grid = new List<List<Cell>>();

        internal Table(Shape shape, int rows, int columns)
        {
            Shape = shape;
            for (int r = 0; r < rows; r++) RowHeights.Add(shape.Height / rows);
            for (int c = 0; c < columns; c++) ColumnWidths.Add(shape.Width / columns);
            for (int r = 0; r < rows; r++)
            {
                List<Cell> row = new List<Cell>();
                for (int c = 0; c < columns; c++) row.Add(new Cell(new Shape(shape.Owner, MsoShapeType.msoAutoShape, 0, 0, 0, 0) { Name = "Cell" }));
                Grid.Add(row);
            }
            Layout();
        }

        public Rows Rows => new Rows(this);
        public Columns Columns => new Columns(this);
        public TableBackground Background { get; } = new TableBackground();
        public TableStyle Style { get; private set; } = new TableStyle("", "");
        public bool FirstRow { get; } = true;
        public bool FirstCol { get; }
        public bool LastRow { get; }
        public bool LastCol { get; }
        public bool HorizBanding { get; } = true;
        public bool VertBanding { get; }
        public int TableDirection { get; } = 1;
        public string Title { get; } = "";

        public Cell Cell(int Row, int Column) => Grid[Row - 1][Column - 1];

        /// <summary>Records the style's id; no formatting is drawn.</summary>
        public void ApplyStyle(string StyleID = "", bool SaveFormatting = false)
        {
            Style = new TableStyle(StyleID, StyleID);
        }

        /// <summary>Places every cell's shape on the grid and sizes the table shape to it.</summary>
        internal void Layout()
        {
            float top = Shape.Top;
            for (int r = 0; r < Grid.Count; r++)
            {
                float left = Shape.Left;
                for (int c = 0; c < ColumnWidths.Count; c++)
                {
                    Shape s = Grid[r][c].Shape;
                    s.Left = left;
                    s.Top = top;
                    s.SetWidthQuiet(ColumnWidths[c]);
                    s.SetHeightQuiet(RowHeights[r]);
                    left += ColumnWidths[c];
                }
                top += RowHeights[r];
            }
            float w = 0, h = 0;
            foreach (float x in ColumnWidths) w += x;
            foreach (float y in RowHeights) h += y;
            Shape.SetWidthQuiet(w);
            Shape.SetHeightQuiet(h);
        }

        internal Table CloneFor(Shape shape)
        {
            Table t = new Table(shape, RowHeights.Count, ColumnWidths.Count);
            t.RowHeights.Clear();
            t.RowHeights.AddRange(RowHeights);
            t.ColumnWidths.Clear();
            t.ColumnWidths.AddRange(ColumnWidths);
            for (int r = 0; r < Grid.Count; r++)
            {
                for (int c = 0; c < ColumnWidths.Count; c++)
                {
                    t.Grid[r][c] = new Cell(Grid[r][c].Shape.CloneTo(shape.Owner));
                }
            }
            t.Style = Style;
            t.Layout();
            return t;
        }
    }

    public class Cell
    {
        internal Cell(Shape shape)
        {
            Shape = shape;
        }

        public Shape Shape { get; }

        public Borders Borders { get; } = new Borders();
    }

    public class Borders : ModelCollection<LineFormat>
    {
        internal Borders() : base(new List<LineFormat> { new LineFormat(), new LineFormat(), new LineFormat(), new LineFormat() }) { }
    }

    public class Rows : ModelCollection<Row>
    {
        internal Rows(Table table) : base(table.RowHeights.Select((h, i) => new Row(table, i)).ToList()) { }
    }

    public class Row
    {
        private readonly Table _table;
        private readonly int _index;

        internal Row(Table table, int index)
        {
            _table = table;
            _index = index;
        }

        public float Height
        {
            get => _table.RowHeights[_index];
            // Any height is taken as given and lays the grid out again, unlike PowerPoint, which
            // keeps a row at least as tall as the text in its cells.
            set { _table.RowHeights[_index] = value; _table.Layout(); }
        }

        public CellRange Cells => new CellRange(_table.Grid[_index]);
    }

    public class Columns : ModelCollection<Column>
    {
        internal Columns(Table table) : base(table.ColumnWidths.Select((w, i) => new Column(table, i)).ToList()) { }
    }

    public class Column
    {
        private readonly Table _table;
        private readonly int _index;

        internal Column(Table table, int index)
        {
            _table = table;
            _index = index;
        }

        public float Width
        {
            get => _table.ColumnWidths[_index];
            set { _table.ColumnWidths[_index] = value; _table.Layout(); }
        }
    }

    public class CellRange : ModelCollection<Cell>
    {
        internal CellRange(List<Cell> cells) : base(cells) { }
    }

    public class TableBackground
    {
        internal TableBackground() { }

        public FillFormat Fill { get; } = new FillFormat();
        public ReflectionFormat Reflection { get; } = new ReflectionFormat();
        public ShadowFormat Shadow { get; } = new ShadowFormat();
    }

    public class TableStyle
    {
        internal TableStyle(string id, string name)
        {
            Id = id;
            Name = name;
        }

        public string Id { get; }
        public string Name { get; }
    }
}
