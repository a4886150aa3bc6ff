// Stand-in for Microsoft Office interop (Excel), which cannot run here; it keeps what the code puts in
// and writes it as plain text on SaveAs: each sheet as a line "[name]" followed by its rows of tab-separated cell values.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
namespace Microsoft.Office.Interop.Excel
{
    public class Application
    {
        public bool Visible { get; set; }
        public Workbooks Workbooks { get; } = new Workbooks();
        public Range Cells => Workbooks.active.ActiveSheet.Cells;
        public Range Columns => Workbooks.active.ActiveSheet.Columns;
        public void Quit()
        {
        }
    }
    public class Workbooks
    {
        internal Workbook active;
        public Workbook Add(object Template)
        {
            active = new Workbook();
            active.Worksheets.Add(Type.Missing, Type.Missing);
            return active;
        }
        public Workbook Open(string Filename)
        {
            active = new Workbook();
            Worksheet sheet = null;
            int row = 0;
            foreach (string line in File.ReadAllLines(Filename))
            {
                if (line.StartsWith("[") && line.EndsWith("]") && !line.Contains("\t"))
                {
                    sheet = active.Worksheets.Add(Type.Missing, sheet);
                    sheet.Name = line.Substring(1, line.Length - 2);
                    row = 0;
                    continue;
                }
                if (sheet == null)
                {
                    sheet = active.Worksheets.Add(Type.Missing, Type.Missing);
                }
                row++;
                string[] values = line.Split('\t');
                for (int col = 1; col <= values.Length; col++)
                {
                    if (values[col - 1] != "") sheet.Cells[row, col] = values[col - 1];
                }
            }
            return active;
        }
    }
    public class Workbook
    {
        public string Password { get; set; }
        public Sheets Worksheets { get; }
        public Worksheet ActiveSheet { get; internal set; }
        internal Workbook()
        {
            Worksheets = new Sheets(this);
        }
        public void SaveAs(string Filename)
        {
            var lines = new List<string>();
            foreach (Worksheet sheet in Worksheets.list)
            {
                lines.Add("[" + sheet.Name + "]");
                int lastRow = sheet.cells.Keys.Select(k => k.Item1).DefaultIfEmpty(0).Max();
                for (int row = 1; row <= lastRow; row++)
                {
                    int lastCol = sheet.cells.Keys.Where(k => k.Item1 == row).Select(k => k.Item2).DefaultIfEmpty(0).Max();
                    lines.Add(string.Join("\t", Enumerable.Range(1, lastCol).Select(col => Convert.ToString(sheet.Cells[row, col]))));
                }
            }
            File.WriteAllLines(Filename, lines);
        }
        public void Close()
        {
        }
    }
    public class Sheets
    {
        internal readonly List<Worksheet> list = new List<Worksheet>();
        private readonly Workbook workbook;
        internal Sheets(Workbook workbook)
        {
            this.workbook = workbook;
        }
        public int Count => list.Count;
        public Worksheet this[int Index] => list[Index - 1];
        public Worksheet Add(object Before, object After)
        {
            var sheet = new Worksheet { Name = "Sheet" + (list.Count + 1) };
            if (After is Worksheet after) list.Insert(list.IndexOf(after) + 1, sheet);
            else if (Before is Worksheet before) list.Insert(list.IndexOf(before), sheet);
            else list.Add(sheet);
            workbook.ActiveSheet = sheet;
            return sheet;
        }
    }
    public class Worksheet
    {
        internal readonly Dictionary<Tuple<int, int>, object> cells = new Dictionary<Tuple<int, int>, object>();
        public string Name { get; set; }
        public Range Cells => new Range(this);
        public Range Columns => new Range(this);
        public Range Range => new Range(this);
    }
    public class Range
    {
        private readonly Worksheet sheet;
        internal Range(Worksheet sheet)
        {
            this.sheet = sheet;
        }
        public object this[int RowIndex, int ColumnIndex]
        {
            // Gives the stored value or null, unlike Excel, where Cells[row, column] gives a Range
            // object for that cell.
            get { return sheet.cells.TryGetValue(Tuple.Create(RowIndex, ColumnIndex), out object value) ? value : null; }
            set { sheet.cells[Tuple.Create(RowIndex, ColumnIndex)] = value; }
        }
        /// <summary>
        /// Ignores both cell names and gives the whole sheet, unlike Excel, which gives the block
        /// between the two cells.
        /// </summary>
        public Range this[string Cell1, string Cell2] => new Range(sheet);
        /// <summary>
        /// Does nothing here, while Excel merges the cells of the range.
        /// </summary>
        public void Merge()
        {
        }
        /// <summary>
        /// Does nothing here, while Excel widens the columns to fit their contents.
        /// </summary>
        public void AutoFit()
        {
        }
    }
}
