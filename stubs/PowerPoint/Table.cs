// Stand-in for PowerPoint's object model (Microsoft.Office.Interop.PowerPoint): not the real library.
// Tables: rows and columns of cells, each cell with a text shape laid out on the grid.
using System.Collections;
using System.Collections.Generic;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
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
        public bool FirstRow { get; set; } = true;
        public bool FirstCol { get; set; }
        public bool LastRow { get; set; }
        public bool LastCol { get; set; }
        public bool HorizBanding { get; set; } = true;
        public bool VertBanding { get; set; }
        public int TableDirection { get; set; } = 1;
        public string Title { get; set; } = "";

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

    public class Borders : IEnumerable
    {
        private readonly List<LineFormat> _list = new List<LineFormat> { new LineFormat(), new LineFormat(), new LineFormat(), new LineFormat() };

        internal Borders() { }

        public int Count => _list.Count;
        public IEnumerator GetEnumerator() => _list.GetEnumerator();
    }

    public class Rows : IEnumerable
    {
        private readonly Table _table;

        internal Rows(Table table)
        {
            _table = table;
        }

        public int Count => _table.RowHeights.Count;
        public Row this[int Index] => new Row(_table, Index - 1);

        public IEnumerator GetEnumerator()
        {
            for (int i = 1; i <= Count; i++) yield return this[i];
        }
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
            set { _table.RowHeights[_index] = value; _table.Layout(); }
        }

        public CellRange Cells => new CellRange(_table.Grid[_index]);
    }

    public class Columns : IEnumerable
    {
        private readonly Table _table;

        internal Columns(Table table)
        {
            _table = table;
        }

        public int Count => _table.ColumnWidths.Count;
        public Column this[int Index] => new Column(_table, Index - 1);

        public IEnumerator GetEnumerator()
        {
            for (int i = 1; i <= Count; i++) yield return this[i];
        }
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

    public class CellRange : IEnumerable
    {
        private readonly List<Cell> _cells;

        internal CellRange(List<Cell> cells)
        {
            _cells = cells;
        }

        public int Count => _cells.Count;
        public Cell this[int Index] => _cells[Index - 1];
        public IEnumerator GetEnumerator() => _cells.GetEnumerator();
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
