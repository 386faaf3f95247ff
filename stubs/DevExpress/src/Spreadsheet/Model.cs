// Replacement for the DevExpress spreadsheet cell model (not served): sheets of typed cell values
// with number formats.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace DevExpress.Spreadsheet
{
    public enum CellValueType { None, Numeric, Text, Boolean, DateTime, Error }

    public class CellValue
    {
        public static readonly CellValue Empty = new CellValue(CellValueType.None, null);

        private readonly object _value;

        private CellValue(CellValueType type, object value)
        {
            Type = type;
            _value = value;
        }

        public CellValueType Type { get; }
        public bool IsEmpty => Type == CellValueType.None;
        public bool IsText => Type == CellValueType.Text;
        public bool IsNumeric => Type == CellValueType.Numeric;
        public bool IsBoolean => Type == CellValueType.Boolean;
        public bool IsDateTime => Type == CellValueType.DateTime;
        public string TextValue => IsText ? (string)_value : null;
        public double NumericValue => IsNumeric ? (double)_value : IsDateTime ? ((DateTime)_value).ToOADate() : 0;
        public bool BooleanValue => IsBoolean && (bool)_value;
        public DateTime DateTimeValue => IsDateTime ? (DateTime)_value : IsNumeric ? DateTime.FromOADate((double)_value) : DateTime.MinValue;

        public static implicit operator CellValue(double value) => new CellValue(CellValueType.Numeric, value);
        public static implicit operator CellValue(string value) => value == null ? Empty : new CellValue(CellValueType.Text, value);
        public static implicit operator CellValue(bool value) => new CellValue(CellValueType.Boolean, value);
        public static implicit operator CellValue(DateTime value) => new CellValue(CellValueType.DateTime, value);

        public static CellValue FromObject(object value)
        {
            switch (value)
            {
                case null: case DBNull _: return Empty;
                case string s: return s;
                case bool b: return b;
                case DateTime d: return d;
                case double _: case float _: case decimal _: case int _: case long _: case short _: case byte _: case uint _: case ulong _:
                    return Convert.ToDouble(value, CultureInfo.InvariantCulture);
                default: return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        public override string ToString() => _value == null ? "" : Convert.ToString(_value, CultureInfo.InvariantCulture);
    }

    internal class CellData
    {
        public CellValue Value = CellValue.Empty;
        public string NumberFormat = "";
        public string Formula;

        public CellData Clone() => (CellData)MemberwiseClone();
    }

    public class Cell
    {
        private readonly Worksheet _sheet;

        internal Cell(Worksheet sheet, int row, int column)
        {
            _sheet = sheet;
            RowIndex = row;
            ColumnIndex = column;
        }

        public int RowIndex { get; }
        public int ColumnIndex { get; }
        private CellData Data => _sheet.GetData(RowIndex, ColumnIndex, false);

        public bool HasData => Data != null && !Data.Value.IsEmpty;

        public CellValue Value
        {
            get => Data?.Value ?? CellValue.Empty;
            set
            {
                var data = _sheet.GetData(RowIndex, ColumnIndex, true);
                data.Value = value ?? CellValue.Empty;
                data.Formula = null;
            }
        }

        public string NumberFormat
        {
            get => Data?.NumberFormat ?? "";
            set => _sheet.GetData(RowIndex, ColumnIndex, true).NumberFormat = value ?? "";
        }

        public string Formula
        {
            get => Data?.Formula;
            // Only the formula text is stored and the cell keeps its old value, unlike DevExpress,
            // which calculates the formula and gives the cell its result.
            set => _sheet.GetData(RowIndex, ColumnIndex, true).Formula = value;
        }

        /// <summary>The value as the sheet shows it, formatted with the number format.</summary>
        public string DisplayText => Workbook.FormatValue(Value, NumberFormat, _sheet.Culture);
    }

    public class CellCollection
    {
        private readonly Worksheet _sheet;

        internal CellCollection(Worksheet sheet)
        {
            _sheet = sheet;
        }

        public Cell this[int row, int column] => new Cell(_sheet, row, column);
    }

    public class CellRange
    {
        internal CellRange(int top, int left, int bottom, int right)
        {
            TopRowIndex = top;
            LeftColumnIndex = left;
            BottomRowIndex = bottom;
            RightColumnIndex = right;
        }

        public int TopRowIndex { get; }
        public int BottomRowIndex { get; }
        public int LeftColumnIndex { get; }
        public int RightColumnIndex { get; }
        public int RowCount => BottomRowIndex - TopRowIndex + 1;
        public int ColumnCount => RightColumnIndex - LeftColumnIndex + 1;
    }

    public class ColumnCollection
    {
        private readonly Worksheet _sheet;

        internal ColumnCollection(Worksheet sheet)
        {
            _sheet = sheet;
        }

        public int LastUsedIndex => _sheet.CellKeys().Select(k => k.Value).DefaultIfEmpty(0).Max();

        /// <summary>Sets each column's width, in characters, to fit its longest shown value.</summary>
        public void AutoFit(int first, int last)
        {
            for (int c = first; c <= last; c++)
            {
                var longest = _sheet.CellKeys().Where(k => k.Value == c).Select(k => _sheet.Cells[k.Key, c].DisplayText.Split('\n').Max(l => l.Length)).DefaultIfEmpty(0).Max();
                // Width here is the character count of the longest shown line plus two, kept
                // between 2 and 255, unlike DevExpress, which measures the text in the cell's
                // font.
                _sheet.ColumnWidths[c] = Math.Min(255, Math.Max(2, longest + 2));
            }
        }
    }

    public class RowCollection
    {
        private readonly Worksheet _sheet;

        internal RowCollection(Worksheet sheet)
        {
            _sheet = sheet;
        }

        public int LastUsedIndex => _sheet.CellKeys().Select(k => k.Key).DefaultIfEmpty(0).Max();

        /// <summary>Sets each row's height, in points, to fit its tallest (multi-line) value.</summary>
        public void AutoFit(int first, int last)
        {
            for (int r = first; r <= last; r++)
            {
                var lines = _sheet.CellKeys().Where(k => k.Key == r).Select(k => _sheet.Cells[r, k.Value].DisplayText.Split('\n').Length).DefaultIfEmpty(1).Max();
                // Each line of text counts as a fixed 15 points with no font measurement, unlike
                // DevExpress, which sizes rows from the rendered content.
                _sheet.RowHeights[r] = 15f * lines;
            }
        }
    }

    public class Worksheet
    {
        private readonly Dictionary<long, CellData> _cells = new Dictionary<long, CellData>();
        internal Workbook Workbook;

        internal Worksheet(Workbook workbook, string name)
        {
            Workbook = workbook;
            Name = name;
            Cells = new CellCollection(this);
            Columns = new ColumnCollection(this);
            Rows = new RowCollection(this);
        }

        public string Name { get; set; }
        public int Index => Workbook.Worksheets.IndexOf(this);
        public CellCollection Cells { get; }
        public ColumnCollection Columns { get; }
        public RowCollection Rows { get; }
        internal Dictionary<int, int> ColumnWidths { get; } = new Dictionary<int, int>();
        internal Dictionary<int, float> RowHeights { get; } = new Dictionary<int, float>();
        internal CultureInfo Culture => Workbook?.Options.Culture ?? CultureInfo.CurrentCulture;

        public Cell this[int row, int column] => Cells[row, column];

        private static long Key(int row, int column) => (long)row * 16384 + column;

        internal CellData GetData(int row, int column, bool create)
        {
            if (_cells.TryGetValue(Key(row, column), out var data)) return data;
            if (!create) return null;
            data = new CellData();
            _cells[Key(row, column)] = data;
            return data;
        }

        internal IEnumerable<KeyValuePair<int, int>> CellKeys()
        {
            return _cells.Where(c => !c.Value.Value.IsEmpty).Select(c => new KeyValuePair<int, int>((int)(c.Key / 16384), (int)(c.Key % 16384)));
        }

        internal IEnumerable<KeyValuePair<KeyValuePair<int, int>, CellData>> AllCells()
        {
            return _cells.Select(c => new KeyValuePair<KeyValuePair<int, int>, CellData>(new KeyValuePair<int, int>((int)(c.Key / 16384), (int)(c.Key % 16384)), c.Value));
        }

        /// <summary>The range from A1 to the last row and column that hold data.</summary>
        public CellRange GetDataRange()
        {
            var keys = CellKeys().ToList();
            if (keys.Count == 0) return new CellRange(0, 0, 0, 0);
            return new CellRange(0, 0, keys.Max(k => k.Key), keys.Max(k => k.Value));
        }

        /// <summary>The smallest range that holds every cell with data.</summary>
        public CellRange GetUsedRange()
        {
            var keys = CellKeys().ToList();
            if (keys.Count == 0) return new CellRange(0, 0, 0, 0);
            return new CellRange(keys.Min(k => k.Key), keys.Min(k => k.Value), keys.Max(k => k.Key), keys.Max(k => k.Value));
        }

        /// <summary>Values are held as calculated (formula results are read from the file); nothing is left to calculate.</summary>
        public void Calculate()
        {
        }

        internal Worksheet CopyTo(Workbook workbook)
        {
            var copy = new Worksheet(workbook, Name);
            foreach (var cell in _cells) copy._cells[cell.Key] = cell.Value.Clone();
            foreach (var w in ColumnWidths) copy.ColumnWidths[w.Key] = w.Value;
            foreach (var h in RowHeights) copy.RowHeights[h.Key] = h.Value;
            return copy;
        }
    }

    public class WorksheetCollection : IEnumerable<Worksheet>
    {
        private readonly List<Worksheet> _sheets = new List<Worksheet>();
        private Worksheet _active;

        public int Count => _sheets.Count;
        public Worksheet this[int index] => _sheets[index];

        public Worksheet this[string name]
        {
            get
            {
                return _sheets.FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase))
                       ?? throw new ArgumentException($"There is no worksheet named '{name}'", nameof(name));
            }
        }

        public Worksheet ActiveWorksheet
        {
            get => _active != null && _sheets.Contains(_active) ? _active : _sheets.FirstOrDefault();
            set => _active = value ?? throw new ArgumentNullException(nameof(value));
        }

        internal int IndexOf(Worksheet sheet) => _sheets.IndexOf(sheet);
        internal void Add(Worksheet sheet) => _sheets.Add(sheet);
        internal void Clear() => _sheets.Clear();

        public void RemoveAt(int index)
        {
            if (_sheets.Count <= 1) throw new InvalidOperationException("A workbook must contain at least one visible worksheet");
            _sheets.RemoveAt(index);
        }

        public IEnumerator<Worksheet> GetEnumerator() => _sheets.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
