// Stand-in for Microsoft Office interop (Word), which cannot run here; it keeps what the code puts in
// and writes it as plain text on SaveAs2: each paragraph as its text (pictures as their file names, a page break as "\f"),
// each table row as a line of tab-separated cell texts.
using System.Collections.Generic;
using System.IO;
using System.Linq;
namespace Microsoft.Office.Interop.Word
{
    public enum WdParagraphAlignment
    {
        wdAlignParagraphLeft,
        wdAlignParagraphCenter
    }
    public enum WdBreakType
    {
        wdPageBreak
    }
    public class Application
    {
        public bool Visible { get; set; }
        public Documents Documents { get; } = new Documents();
        public void Quit()
        {
        }
    }
    public class Documents
    {
        public Document Add()
        {
            return new Document();
        }
        /// <summary>
        /// Reads the file as plain text, one paragraph per line, while Word opens a Word document
        /// with its formatting and tables.
        /// </summary>
        public Document Open(string FileName)
        {
            var doc = new Document();
            foreach (string line in File.ReadAllLines(FileName))
            {
                doc.Paragraphs.Add().Range.Text = line;
            }
            return doc;
        }
    }
    public class Document
    {
        internal readonly List<object> blocks = new List<object>();
        public string Password { get; set; }
        public Paragraphs Paragraphs { get; }
        public Tables Tables { get; }
        public Range Content { get; }
        internal Document()
        {
            Paragraphs = new Paragraphs(this);
            Tables = new Tables(this);
            Content = new Range(this, null);
        }
        internal void InsertAfter(object block, object newBlock)
        {
            blocks.Insert(block == null ? blocks.Count : blocks.IndexOf(block) + 1, newBlock);
        }
        public void SaveAs2(string FileName)
        {
            var lines = new List<string>();
            foreach (object block in blocks)
            {
                if (block is Paragraph paragraph)
                {
                    lines.AddRange(paragraph.Range.InlineShapes.pictures);
                    lines.Add(paragraph.Range.Text ?? "");
                }
                else
                {
                    Table table = (Table)block;
                    for (int row = 0; row < table.cells.GetLength(0); row++)
                    {
                        lines.Add(string.Join("\t", Enumerable.Range(0, table.cells.GetLength(1)).Select(col => table.cells[row, col].Range.Text ?? "")));
                    }
                }
            }
            File.WriteAllLines(FileName, lines);
        }
        public void Close()
        {
        }
    }
    public class Paragraphs
    {
        private readonly Document doc;
        internal Paragraphs(Document doc)
        {
            this.doc = doc;
        }
        public Paragraph Add()
        {
            var paragraph = new Paragraph(doc);
            doc.InsertAfter(null, paragraph);
            return paragraph;
        }
    }
    public class Paragraph
    {
        public Range Range { get; }
        public WdParagraphAlignment Alignment { get; set; }
        internal Paragraph(Document doc)
        {
            Range = new Range(doc, this);
        }
    }
    public class Range
    {
        private readonly Document doc;
        internal readonly object block;
        internal Range(Document doc, object block)
        {
            this.doc = doc;
            this.block = block;
        }
        public string Text { get; set; }
        public Font Font { get; } = new Font();
        public InlineShapes InlineShapes { get; } = new InlineShapes();
        public Paragraphs Paragraphs => doc.Paragraphs;
        public void InsertParagraphAfter()
        {
            doc.InsertAfter(block, new Paragraph(doc));
        }
        /// <summary>
        /// Ignores Type and always adds a paragraph holding "\f" after this range's block, while
        /// Word inserts a break of the given type at the range.
        /// </summary>
        public void InsertBreak(ref object Type)
        {
            var pageBreak = new Paragraph(doc);
            pageBreak.Range.Text = "\f";
            doc.InsertAfter(block, pageBreak);
        }
    }
    public class Font
    {
        public float Size { get; set; }
        public int Bold { get; set; }
        public int Italic { get; set; }
    }
    public class InlineShapes
    {
        internal readonly List<string> pictures = new List<string>();
        public void AddPicture(string FileName)
        {
            pictures.Add(FileName);
        }
    }
    public class Tables
    {
        private readonly Document doc;
        internal Tables(Document doc)
        {
            this.doc = doc;
        }
        public Table Add(Range Range, int NumRows, int NumColumns)
        {
            var table = new Table(doc, NumRows, NumColumns);
            doc.InsertAfter(Range.block, table);
            return table;
        }
    }
    public class Table
    {
        internal readonly Cell[,] cells;
        public Range Range { get; }
        internal Table(Document doc, int rows, int columns)
        {
            Range = new Range(doc, this);
            cells = new Cell[rows, columns];
            for (int row = 0; row < rows; row++)
            {
                for (int col = 0; col < columns; col++)
                {
                    cells[row, col] = new Cell(new Range(doc, this));
                }
            }
        }
        public Cell Cell(int Row, int Column)
        {
            return cells[Row - 1, Column - 1];
        }
    }
    public class Cell
    {
        public Range Range { get; }
        internal Cell(Range range)
        {
            Range = range;
        }
    }
}
