/*
 * Builds Excel and Word reports through Office COM interop and can open finished files in visible
 * Excel or Word windows. The reports cover sales, costs, stock, customer activity, single
 * low-stock alerts and extended sales insights. Each export first asks DocsPath for the per-day
 * output folder and its fixed file names, which are also stored as settings, and clears any old
 * copy with CloseAndReplaceDocument. It then reads rows from the shared Sale, Cost or Item helpers
 * through their loader readers, writes cells or paragraphs, optionally sets an open password,
 * saves and quits. The helpers and the Tool/LTool formatters are fields shared by every method,
 * and the code calls Reset after each query before issuing the next one on the same helper.
 */
using generalTools;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Interop.Word;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using DataTable = System.Data.DataTable;
using MessageBox = System.Windows.MessageBox;
using Paragraph = Microsoft.Office.Interop.Word.Paragraph;
namespace LocalLibrary
{
    /// <summary>
    /// Besides sx, this class holds only the helper fields below. Those helpers are created once
    /// per instance, so two exports run on the same instance share the same Sale, Item and Cost
    /// objects and their readers.
    /// </summary>
    public class tmpOffice
    {
        /// <summary>
        /// Message slot for callers. Only ExportCostsToExel writes it, with the license text when
        /// it refuses to run. Nothing here clears it, so the text stays after a later successful
        /// export.
        /// </summary>
        public string sx = "";
        /// <summary>
        /// Sales query helper. Its loader reader and data array are read right after each Sale
        /// query call, so every sales section depends on calling the query first and reading it
        /// before another query on the same helper.
        /// </summary>
        private Salles Sale = new Salles();
        /// <summary>
        /// Checked only by ExportCostsToExel, which runs only when IsEnterprise() returns true.
        /// </summary>
        private generalTools.Licenses License = new generalTools.Licenses();
        private Items Item = new Items();
        /// <summary>
        /// Prt and Prt2 are two settings stores. Prt supplies the currency text, the workbook lock
        /// password and the company name. Prt2 supplies the report date, the report type and the
        /// financial year, and keeps the output file paths written by DocsPath.
        /// </summary>
        private Property Prt = new Property();
        private Costs Cost = new Costs();
        private Supliyers Suplier = new Supliyers();
        /// <summary>
        /// Tool supplies date texts, the business math helpers (total price, cost, margin, profit),
        /// the Tool.Q number format and the Tool.o text stripped from numbers before parsing.
        /// Exports call Tool.Library() before using it.
        /// </summary>
        private generalTools.Tools Tool = new generalTools.Tools();
        private generalTools.Properts Prt2 = new generalTools.Properts();
        /// <summary>
        /// LTool supplies the Quantit, QuerencyR and QuerencyL formats. Like Tool, each export
        /// calls LTool.Library() first.
        /// </summary>
        private LocalTools LTool = new LocalTools();
        private Customer Customer = new Customer();
        /// <summary>
        /// Computes the eight output paths under a desktop folder nested by financial year, current
        /// month and day, creates that folder and records each path as a Prt2 setting. Returns them
        /// in a fixed order: 0 Word sales, 1 Excel sales, 2 Excel costs, 3 Excel stock, 4 Excel
        /// customers, 5 Word low stock, 6 Word stock, 7 Word insights. Exports call it twice, once
        /// to clear the old file and once at save time, and each call rebuilds the folder and the
        /// settings.
        /// </summary>
        public string[] DocsPath()
        {
            // Keeps only the last four characters of the stored financial-year setting: Remove(0,
            // Length - 4) drops everything before them, so a 9-character value keeps characters 6
            // to 9. A value shorter than four characters gives a negative count and Remove throws
            // ArgumentOutOfRangeException. The first DocsPath call in each export sits outside its
            // try block, so that exception reaches the caller.
            string financialYear = "Ano financeiro " + Prt2.Get_String(key.FinancialYear).Remove(0, Prt2.Get_String(key.FinancialYear).Length - 4);
            // Path shape: Desktop, a fixed application folder, the financial-year label, an
            // automatic-reports folder, Tool.CurrentMonth(), then "Dia " plus Tool.Day(). Exports
            // that produce the same month and day text share one folder and replace each other's
            // files of the same kind.
            string createdReportPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "PosWare\\" + financialYear + "\\Auto Relatorios\\" +
                Tool.CurrentMonth() + "\\Dia " + Tool.Day());
            // The folder is created before any file is saved into it, because the Office SaveAs
            // calls need the target directory to exist.
            Tool.CreatFolder(createdReportPath);
            // Each path is written under a fixed key string and read straight back for the return
            // array. Other code can find the last output paths through Prt2 with the same keys.
            Prt2.Set_String("wordSalesDocFileName", createdReportPath + "\\PosWare Sales Report.docx");
            Prt2.Set_String("WordLowStockDocFileName", createdReportPath + "\\PosWare Low Stock Report.docx");
            Prt2.Set_String("exelSalesDocFileName", createdReportPath + "\\PosWare Sales Report.xlsx");
            Prt2.Set_String("exelCostsDocFileName", createdReportPath + "\\PosWare Costs Report.xlsx");
            Prt2.Set_String("exelStockDocFileName", createdReportPath + "\\PosWare Stock Report.xlsx");
            Prt2.Set_String("WordStockDocFileName", createdReportPath + "\\PosWare Stock Report.docx");
            Prt2.Set_String("exelCustomersDocFileName", createdReportPath + "\\PosWare Customers Activities Report.xlsx");
            Prt2.Set_String("wordExtensiveSalesInsightsDocFileName", createdReportPath + "\\PosWare Extensive Sales Insights.docx");
            // The array order differs from the order in which the settings are written above.
            // Every export uses indexes 0 to 7 from this order, so inserting or reordering entries
            // shifts every caller.
            string[] strings = { Prt2.Get_String("wordSalesDocFileName"), Prt2.Get_String("exelSalesDocFileName"), Prt2.Get_String("exelCostsDocFileName"), Prt2.Get_String("exelStockDocFileName"), Prt2.Get_String("exelCustomersDocFileName"), Prt2.Get_String("WordLowStockDocFileName"), Prt2.Get_String("WordStockDocFileName"), Prt2.Get_String("wordExtensiveSalesInsightsDocFileName") };
            return strings;
        }
        /// <summary>
        /// Writes one row per sales invoice for the report date into a new workbook and saves it as
        /// the Excel sales file (index 1). Returns true after saving and releasing Excel. On
        /// failure it shows the exception text in a message box and returns false.
        /// </summary>
        public bool ExportSalesToExel()
        {
            // Removes any earlier copy so SaveAs below writes a fresh file. This runs outside the
            // try block, so an exception from DocsPath here propagates instead of returning false.
            CloseAndReplaceDocument(DocsPath()[1]);
            try
            {
                // Starts a separate, hidden Excel process through COM. It is quit and its wrapper
                // released after the save at the end of the try block.
                var excelApp = new Microsoft.Office.Interop.Excel.Application();
                // Workbooks.Add with Missing creates a workbook from the default template. Its
                // active sheet receives every cell written through excelApp.Cells, which addresses
                // the active worksheet.
                Workbook excelWorkbook = excelApp.Workbooks.Add(System.Reflection.Missing.Value);
                //Add sheet
                Worksheet worksheet = excelWorkbook.ActiveSheet;
                //Add dat to cells
                Microsoft.Office.Interop.Excel.Range title_FullRow = worksheet.Range["B2", "G2"];
                // Merges B2:G2 so the title written to row 2, column 2 (cell B2) spans six
                // columns.
                title_FullRow.Merge();
                // Declared outside the invoice loop, so it keeps the last date read whenever an
                // invoice's query returns no rows.
                string date = "-";
                // Printed in the NR column and incremented after use, so rows are numbered 1, 2, 3
                // and so on.
                int serialNumber = 1;
                // Row 4 holds the column headers and the title row is last_tmp_row - 2 = 2. The
                // loop increments before writing, so the first invoice lands on row 5.
                int last_tmp_row = 4;
                // Both formatting helpers are initialised before any of their formats or date
                // texts are used.
                Tool.Library();
                LTool.Library();
                // A report date containing '/', '\' or '-' is treated as a single day and
                // formatted with Tool.ShortStringMonthDate. Any other value is printed as stored,
                // followed by Tool.Year(). The same three-character test decides the title wording
                // in every report below.
                if (Prt2.Get_String(key.ReportDate).Contains("/") || Prt2.Get_String(key.ReportDate).Contains(@"\") || Prt2.Get_String(key.ReportDate).Contains("-"))
                {
                    excelApp.Cells[last_tmp_row - 2, 2] = "DAILY SALES REPORT FROM " + Tool.ShortStringMonthDate(Prt2.Get_String(key.ReportDate));
                }
                else
                {
                    excelApp.Cells[last_tmp_row - 2, 2] = "MONTHLY SALES REPORT FROM " + Prt2.Get_String(key.ReportDate) + " " + Tool.Year();
                }
                // Header row 4 fills columns A to F. The amount header embeds the currency text
                // from Prt.
                excelApp.Cells[last_tmp_row, 1] = "NR";
                excelApp.Cells[last_tmp_row, 2] = "ITEM";
                excelApp.Cells[last_tmp_row, 3] = "Invoice";
                excelApp.Cells[last_tmp_row, 4] = "QUANTIT";
                excelApp.Cells[last_tmp_row, 5] = "AMOUNT (" + Prt.Get_String(key.Currency) + ")";
                excelApp.Cells[last_tmp_row, 6] = "DATE";
                // InvoicesByDate returns the invoice identifiers for the report date. Each one
                // produces exactly one output row, whether it has several sale lines or none.
                foreach (var invoice in Sale.InvoicesByDate(Prt2.Get_String(key.ReportDate)))
                {
                    string itemName = "-";
                    string QuantiteSolded = "-";
                    string amountBySale = "";
                    // Runs the per-invoice query; its rows are then read from Sale.loader.
                    Sale.LoadByInvoices(invoice);
                    // Each row overwrites the four locals, so the output row shows the item,
                    // quantity, amount and date of the last line read for that invoice. An invoice
                    // with no lines keeps "-" for item and quantity and an empty amount.
                    while (Sale.loader.Read())
                    {
                        itemName = Sale.loader.GetString(3);
                        // Column 6 is the quantity as an integer, formatted with LTool.Quantit.
                        QuantiteSolded = Sale.loader.GetInt32(6).ToString(LTool.Quantit);
                        date = Sale.loader.GetString(9);
                        // The unit price text (column 5) has Tool.o and the currency text removed
                        // so decimal.Parse accepts it; String.Replace with a null replacement
                        // deletes each match. Tool.Business_TotalPrice then combines that price
                        // with the quantity, and the default ToString of the result is written.
                        // Text that still does not parse makes decimal.Parse throw, which ends the
                        // export through the message box.
                        amountBySale = Tool.Business_TotalPrice(decimal.Parse(Sale.loader.GetString(5).Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), null)), Sale.loader.GetInt32(6)).ToString();
                        // For the MontlySells report type, the date is converted with
                        // Tool.StringMonthDate here and converted again when written below. Other
                        // report types convert it only once.
                        if (Prt2.Get_String(key.ReportType) == "MontlySells")
                        {
                            date = Tool.StringMonthDate(Sale.loader.GetString(9));
                        }
                    }
                    // The counter advances before writing, so the header row 4 is never
                    // overwritten.
                    last_tmp_row++;
                    excelApp.Cells[last_tmp_row, 1] = (serialNumber++).ToString();
                    excelApp.Cells[last_tmp_row, 2] = itemName;
                    excelApp.Cells[last_tmp_row, 3] = invoice;
                    excelApp.Cells[last_tmp_row, 4] = QuantiteSolded;
                    excelApp.Cells[last_tmp_row, 5] = amountBySale;
                    // Every written date passes through Tool.StringMonthDate, including the "-"
                    // placeholder.
                    excelApp.Cells[last_tmp_row, 6] = Tool.StringMonthDate(date);
                }
                //Add password and save
                string filepassWord = Prt.Get_String("ExelWorkBookLock");
                // The lock comes from the "ExelWorkBookLock" setting. A blank or whitespace-only
                // value means no open password is set. The same setting also locks the Word
                // reports below.
                if (!string.IsNullOrWhiteSpace(filepassWord))
                {
                    excelWorkbook.Password = filepassWord;
                }
                // AutoFit runs after all data is written, so column widths follow the longest
                // cell.
                excelApp.Columns.AutoFit();
                // Calls DocsPath again, which rebuilds the folder and settings and yields the same
                // index 1 path that CloseAndReplaceDocument cleared earlier.
                excelWorkbook.SaveAs(DocsPath()[1]);
                // Close and then Quit end the workbook and the Excel process. Without Quit, the
                // hidden Excel instance would keep running after the method returns.
                excelWorkbook.Close();
                excelApp.Quit();
                Marshal.ReleaseComObject(excelWorkbook);
                Marshal.ReleaseComObject(excelApp);
                return true;
            }
            catch (Exception er)
            {
                // Shows the full exception text, stack trace included, to the user.
                MessageBox.Show(er.ToString());
                return false;
            }
        }
        /// <summary>
        /// Best-effort removal of an old report file: delete, stop whatever holds it, delete again.
        /// Every step swallows its own exception, so a missing file, a locked file or a failed stop
        /// never reaches the caller. If the file still exists afterwards, the later save decides
        /// what happens.
        /// </summary>
        void CloseAndReplaceDocument(string fileToClose)
        {
            try
            {
                // Succeeds directly when the file exists and is not open; otherwise the exception
                // is ignored.
                File.Delete(fileToClose);
            }
            catch (Exception)
            {
            }
            try
            {
                Systems System = new Systems();
                // Systems.ProccessStop is called with the file path between the two delete
                // attempts. The local named System hides the System namespace inside this block.
                System.ProccessStop(fileToClose);
            }
            catch (Exception)
            {
            }
            try
            {
                // Second attempt, for the case where the first delete failed while the file was
                // held open.
                File.Delete(fileToClose);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Starts a visible Word instance and opens the given file, then releases the COM wrappers
        /// without closing anything, so Word stays open for the user. Every failure is swallowed
        /// and the method returns silently; this includes Word not starting and the file not
        /// opening.
        /// </summary>
        public void OpenWordFile(string wordFilePath)
        {
            try
            {
                var wordApp = new Microsoft.Office.Interop.Word.Application();
                // Visibility is set before opening, so the Word window appears even when the open
                // fails.
                wordApp.Visible = true;
                Document wordDoc = null;
                try
                {
                    // A failed Documents.Open is caught here, so the finally block still releases
                    // the application wrapper.
                    wordDoc = wordApp.Documents.Open(wordFilePath);
                }
                catch (Exception)
                {
                }
                finally
                {
                    // ReleaseComObject only drops this process's references; the document and the
                    // Word window stay open.
                    if (wordDoc != null) Marshal.ReleaseComObject(wordDoc);
                    if (wordApp != null) Marshal.ReleaseComObject(wordApp);
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Excel counterpart of OpenWordFile: a visible Excel instance opens the workbook and keeps
        /// running for the user after the wrappers are released, with every error ignored.
        /// </summary>
        public void OpenExelFile(string excelFilePath)
        {
            try
            {
                var excelApp = new Microsoft.Office.Interop.Excel.Application();
                excelApp.Visible = true;
                Workbook excelWorkbook = null;
                try
                {
                    // A failed Workbooks.Open is caught so the finally block still runs.
                    excelWorkbook = excelApp.Workbooks.Open(excelFilePath);
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Releasing the wrappers leaves the workbook and Excel window open.
                    if (excelWorkbook != null) Marshal.ReleaseComObject(excelWorkbook);
                    if (excelApp != null) Marshal.ReleaseComObject(excelApp);
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Enterprise-only export of the report date's costs into two sheets: individual cost
        /// entries on the first and one summed row per cost invoice on the second. Returns false
        /// with sx set when the license check fails, and false without a message on any exception.
        /// Returns true after saving index 2 and releasing the COM objects.
        /// </summary>
        public bool ExportCostsToExel()
        {
            // Checked before any file is touched, so a refused run leaves the previous costs file
            // in place.
            if (License.IsEnterprise() == false)
            {
                sx = "This tool is only allowed for the Enterprise license type";
                return false;
            }
            // Clears the previous costs file before the new one is built.
            CloseAndReplaceDocument(DocsPath()[2]);
            try
            {
                var excelApp = new Microsoft.Office.Interop.Excel.Application();
                Workbook excelWorkbook = excelApp.Workbooks.Add(System.Reflection.Missing.Value);
                //Add sheet
                Worksheet worksheet1 = excelWorkbook.Worksheets[1];
                // The two sheets get Portuguese names for the two cost groups. The first sheet
                // holds the entries read by Cost.Load.
                worksheet1.Name = "Custos Informais";
                //Add dat to cells
                Microsoft.Office.Interop.Excel.Range title_FullRow = worksheet1.Range["B2", "G2"];
                title_FullRow.Merge();
                Worksheet worksheet2;
                // A new workbook may start with one or several sheets, depending on Excel's own
                // setting. The second sheet is added after the first only when the workbook does
                // not already have one.
                if (excelWorkbook.Worksheets.Count < 2)
                {
                    worksheet2 = excelWorkbook.Worksheets.Add(Type.Missing, worksheet1);
                }
                else
                {
                    worksheet2 = excelWorkbook.Worksheets[2];
                }
                // The same B2:G2 merge is applied, so both sheets have a wide title cell.
                worksheet2.Name = "Custos Formais";
                title_FullRow = worksheet2.Range["B2", "G2"];
                title_FullRow.Merge();
                // serialNumber numbers only the first sheet; the invoice sheet has no NR column.
                int serialNumber = 1;
                int last_tmp_row = 4;
                Tool.Library();
                LTool.Library();
                // Titles are written through worksheet1.Cells rather than the application's active
                // sheet, because two sheets are filled.
                if (Prt2.Get_String(key.ReportDate).Contains("/") || Prt2.Get_String(key.ReportDate).Contains(@"\") || Prt2.Get_String(key.ReportDate).Contains("-"))
                {
                    worksheet1.Cells[last_tmp_row - 2, 2] = "DAILY COSTS REPORT FROM " + Tool.ShortStringMonthDate(Prt2.Get_String(key.ReportDate));
                }
                else
                {
                    worksheet1.Cells[last_tmp_row - 2, 2] = "MONTHLY COSTS REPORT FROM " + Prt2.Get_String(key.ReportDate) + " " + Tool.Year();
                }
                // First-sheet headers in row 4: NR, code, designation, amount with currency,
                // department, date.
                worksheet1.Cells[last_tmp_row, 1] = "NR";
                worksheet1.Cells[last_tmp_row, 2] = "CODE";
                worksheet1.Cells[last_tmp_row, 3] = "COST DESIGNATION";
                worksheet1.Cells[last_tmp_row, 4] = "AMOUNT (" + Prt.Get_String(key.Currency) + ")";
                worksheet1.Cells[last_tmp_row, 5] = "DEPARTMENT";
                worksheet1.Cells[last_tmp_row, 6] = "DATE";
                // Cost.Load receives an empty first argument and the report date. Every row it
                // returns becomes one line on the first sheet.
                Cost.Load("", Prt2.Get_String(key.ReportDate));
                while (Cost.loader.Read())
                {
                    last_tmp_row++;
                    worksheet1.Cells[last_tmp_row, 1] = (serialNumber++).ToString();
                    // Column mapping from the cost reader: 8 code, 2 designation, 3 amount text, 1
                    // department, 5 date.
                    worksheet1.Cells[last_tmp_row, 2] = Cost.loader.GetString(8);
                    worksheet1.Cells[last_tmp_row, 3] = Cost.loader.GetString(2);
                    // The amount is stored as a decimal value after stripping Tool.o and the
                    // currency, so the cell is numeric. Text that does not parse throws, and the
                    // export returns false.
                    worksheet1.Cells[last_tmp_row, 4] = decimal.Parse(Cost.loader.GetString(3).Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), ""));
                    worksheet1.Cells[last_tmp_row, 5] = Cost.loader.GetString(1);
                    worksheet1.Cells[last_tmp_row, 6] = Tool.StringMonthDate(Cost.loader.GetString(5));
                }
                // The row counter restarts at 4 for the second sheet, which uses the same title
                // and header layout.
                last_tmp_row = 4;
                if (Prt2.Get_String(key.ReportDate).Contains("/") || Prt2.Get_String(key.ReportDate).Contains(@"\") || Prt2.Get_String(key.ReportDate).Contains("-"))
                {
                    worksheet2.Cells[last_tmp_row - 2, 2] = "DAILY COSTS INVOICES REPORT FROM " + Tool.ShortStringMonthDate(Prt2.Get_String(key.ReportDate));
                }
                else
                {
                    worksheet2.Cells[last_tmp_row - 2, 2] = "MONTHLY COSTS INVOICES REPORT FROM " + Prt2.Get_String(key.ReportDate) + " " + Tool.Year();
                }
                // Invoice sheet headers: code, invoice, summed amount, designation, department,
                // date.
                worksheet2.Cells[last_tmp_row, 1] = "CODE";
                worksheet2.Cells[last_tmp_row, 2] = "INVOICE";
                worksheet2.Cells[last_tmp_row, 3] = "AMOUNT (" + Prt.Get_String(key.Currency) + ")";
                worksheet2.Cells[last_tmp_row, 4] = "COST DESIGNATION";
                worksheet2.Cells[last_tmp_row, 5] = "DEPARTMENT";
                worksheet2.Cells[last_tmp_row, 6] = "DATE";
                // One output row per cost invoice of the report date, built from that invoice's
                // item lines.
                foreach (var invoice in Cost.InvoicesByDate(Prt2.Get_String(key.ReportDate)))
                {
                    string costCode = "-";
                    string department = "-";
                    string costDescription = "";
                    // These are reset for each invoice, so amounts never carry over. The text
                    // fields start as placeholders and are overwritten by every line, so they end
                    // with the last line's values.
                    decimal amount = 0;
                    string date = "-";
                    // LoadInvoices is called with the invoice and an empty second argument. Its
                    // columns are read both by name (CostCode, ItemPrice, ItemQuantit) and by
                    // position.
                    Cost.LoadInvoices(invoice, "");
                    while (Cost.loader.Read())
                    {
                        costCode = Cost.loader["CostCode"].ToString();
                        department = Cost.loader.GetString(2);
                        costDescription = Cost.loader.GetString(3);
                        // Line total = parsed unit price × integer quantity, summed over the
                        // invoice. Example: lines priced 150 with quantity 2 and 30 with quantity
                        // 1 give 300 + 30 = 330. A quantity that is not an integer string makes
                        // int.Parse throw.
                        amount = amount + (decimal.Parse(Cost.loader["ItemPrice"].ToString().Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), "")) * int.Parse(Cost.loader["ItemQuantit"].ToString()));
                        // The date is formatted here, so the write below uses it as is.
                        date = Tool.StringMonthDate(Cost.loader.GetString(5));
                    }
                    last_tmp_row++;
                    worksheet2.Cells[last_tmp_row, 1] = costCode;
                    worksheet2.Cells[last_tmp_row, 2] = invoice;
                    // Written as a decimal, so the cell is numeric.
                    worksheet2.Cells[last_tmp_row, 3] = amount;
                    worksheet2.Cells[last_tmp_row, 4] = costDescription;
                    worksheet2.Cells[last_tmp_row, 5] = department;
                    worksheet2.Cells[last_tmp_row, 6] = date;
                }
                //Add password and save
                string filepassWord = Prt.Get_String("ExelWorkBookLock");
                if (!string.IsNullOrWhiteSpace(filepassWord))
                {
                    excelWorkbook.Password = filepassWord;
                }
                // Each sheet is auto-fitted on its own, because Columns here belongs to a single
                // sheet.
                worksheet1.Columns.AutoFit();
                worksheet2.Columns.AutoFit();
                excelWorkbook.SaveAs(DocsPath()[2]);
                excelWorkbook.Close();
                excelApp.Quit();
                // The sheets are released first, then the workbook, then the application.
                Marshal.ReleaseComObject(worksheet1);
                Marshal.ReleaseComObject(worksheet2);
                Marshal.ReleaseComObject(excelWorkbook);
                Marshal.ReleaseComObject(excelApp);
                return true;
            }
            catch (Exception)
            {
                // Any failure after the license check returns false without a message and without
                // setting sx.
                return false;
            }
        }
        /// <summary>
        /// Builds a five-sheet stock workbook (wholesale, retail, production, low stock, out of
        /// stock) and saves it as index 3. One pass over all items fills the first three sheets and
        /// the out-of-stock sheet; a second pass in ExportCurrentStockOperation fills the low-stock
        /// sheet. Returns true on success. Failures inside the try show the exception and return
        /// false.
        /// </summary>
        public bool ExportCurrentStockToExel()
        {
            CloseAndReplaceDocument(DocsPath()[3]);
            // Excel and the sheets are created before the try block, so a COM failure while
            // creating them propagates to the caller instead of returning false.
            var excelApp = new Microsoft.Office.Interop.Excel.Application();
            Workbook excelWorkbook = excelApp.Workbooks.Add(System.Reflection.Missing.Value);
            //Add sheet
            Worksheet worksheet = excelWorkbook.Worksheets[1];
            worksheet.Name = "Whole sale";
            //Add dat to cells
            Microsoft.Office.Interop.Excel.Range title_FullRow = worksheet.Range["B2", "G2"];
            title_FullRow.Merge();
            // Each new sheet is added after the previous one, giving the tab order wholesale,
            // retail, production, low stock, out of stock. Any extra default sheets of the new
            // workbook end up after these five.
            Worksheet worksheet2 = excelWorkbook.Worksheets.Add(System.Reflection.Missing.Value, worksheet);
            worksheet2.Name = "Retail";
            //Add dat to cells
            title_FullRow = worksheet2.Range["B2", "G2"];
            title_FullRow.Merge();
            Worksheet worksheet3 = excelWorkbook.Worksheets.Add(System.Reflection.Missing.Value, worksheet2);
            worksheet3.Name = "Production";
            //Add dat to cells
            title_FullRow = worksheet3.Range["B2", "G2"];
            title_FullRow.Merge();
            Worksheet worksheet4 = excelWorkbook.Worksheets.Add(System.Reflection.Missing.Value, worksheet3);
            worksheet4.Name = "Low Stock Items";
            //Add dat to cells
            title_FullRow = worksheet4.Range["B2", "G2"];
            title_FullRow.Merge();
            Worksheet worksheet5 = excelWorkbook.Worksheets.Add(System.Reflection.Missing.Value, worksheet4);
            worksheet5.Name = "Out Stock Items";
            //Add dat to cells
            title_FullRow = worksheet5.Range["B2", "G2"];
            title_FullRow.Merge();
            // One row counter per sheet. Each starts at header row 4 and is incremented before
            // each write, so data starts at row 5 on every sheet.
            int last_tmp_row_wholesale = 4;
            int last_tmp_row_retail = 4;
            int last_tmp_row_prod = 4;
            int lowStockItems = 4;
            int lastTmpRowOutOfStock = 4;
            Tool.Library();
            LTool.Library();
            try
            {
                // The three stock sheets share eight columns. The remaining-stock column holds
                // formatted text, not a number.
                worksheet.Cells[last_tmp_row_wholesale - 2, 2] = "WHOLESALE PRODUCTS REMAINING STOCK";
                worksheet.Cells[last_tmp_row_wholesale, 1] = "CODE";
                worksheet.Cells[last_tmp_row_wholesale, 2] = "CATEGORY";
                worksheet.Cells[last_tmp_row_wholesale, 3] = "NAME";
                worksheet.Cells[last_tmp_row_wholesale, 4] = "UNITY";
                worksheet.Cells[last_tmp_row_wholesale, 5] = "RAMANING STOCK";
                worksheet.Cells[last_tmp_row_wholesale, 6] = "SUPPLIER";
                worksheet.Cells[last_tmp_row_wholesale, 7] = "WhareHouse";
                worksheet.Cells[last_tmp_row_wholesale, 8] = "BARCODE";
                worksheet2.Cells[last_tmp_row_retail - 2, 2] = "RETAIL PRODUCTS REMAINING STOCK";
                worksheet2.Cells[last_tmp_row_retail, 1] = "CODE";
                worksheet2.Cells[last_tmp_row_retail, 2] = "CATEGORY";
                worksheet2.Cells[last_tmp_row_retail, 3] = "NAME";
                worksheet2.Cells[last_tmp_row_retail, 4] = "UNITY";
                worksheet2.Cells[last_tmp_row_retail, 5] = "RAMANING STOCK";
                worksheet2.Cells[last_tmp_row_retail, 6] = "SUPPLIER";
                worksheet2.Cells[last_tmp_row_retail, 7] = "WhareHouse";
                worksheet2.Cells[last_tmp_row_retail, 8] = "BARCODE";
                worksheet3.Cells[last_tmp_row_prod - 2, 2] = "PRODUCTION PRODUCTS REMAINING STOCK";
                worksheet3.Cells[last_tmp_row_prod, 1] = "CODE";
                worksheet3.Cells[last_tmp_row_prod, 2] = "CATEGORY";
                worksheet3.Cells[last_tmp_row_prod, 3] = "NAME";
                worksheet3.Cells[last_tmp_row_prod, 4] = "UNITY";
                worksheet3.Cells[last_tmp_row_prod, 5] = "RAMANING STOCK";
                worksheet3.Cells[last_tmp_row_prod, 6] = "SUPPLIER";
                worksheet3.Cells[last_tmp_row_prod, 7] = "WhareHouse";
                worksheet3.Cells[last_tmp_row_prod, 8] = "BARCODE";
                // The low-stock and out-of-stock sheets add buy-method and supplier contact
                // columns, twelve columns in all.
                worksheet4.Cells[lowStockItems - 2, 2] = "LOW STOCK ITEMS";
                worksheet4.Cells[lowStockItems, 1] = "CODE";
                worksheet4.Cells[lowStockItems, 2] = "CATEGORY";
                worksheet4.Cells[lowStockItems, 3] = "NAME";
                worksheet4.Cells[lowStockItems, 4] = "UNITY";
                worksheet4.Cells[lowStockItems, 5] = "BUY METHOD";
                worksheet4.Cells[lowStockItems, 6] = "RAMANING STOCK";
                worksheet4.Cells[lowStockItems, 7] = "WhareHouse";
                worksheet4.Cells[lowStockItems, 8] = "SUPPLIYER NAME";
                worksheet4.Cells[lowStockItems, 9] = "SUPPLIYER CELL";
                worksheet4.Cells[lowStockItems, 10] = "SUPPLIYER EMAIL";
                worksheet4.Cells[lowStockItems, 11] = "SUPPLIYER ADDRESS";
                worksheet4.Cells[lowStockItems, 12] = "BARCODE";
                worksheet5.Cells[lastTmpRowOutOfStock - 2, 2] = "ITEMS ALREADY OUT OF STOCK";
                worksheet5.Cells[lastTmpRowOutOfStock, 1] = "CODE";
                worksheet5.Cells[lastTmpRowOutOfStock, 2] = "CATEGORY";
                worksheet5.Cells[lastTmpRowOutOfStock, 3] = "NAME";
                worksheet5.Cells[lastTmpRowOutOfStock, 4] = "UNITY";
                worksheet5.Cells[lastTmpRowOutOfStock, 5] = "BUY METHOD";
                worksheet5.Cells[lastTmpRowOutOfStock, 6] = "SUPPLIER";
                worksheet5.Cells[lastTmpRowOutOfStock, 7] = "WhareHouse";
                worksheet5.Cells[lastTmpRowOutOfStock, 8] = "SUPPLIYER NAME";
                worksheet5.Cells[lastTmpRowOutOfStock, 9] = "SUPPLIYER CELL";
                worksheet5.Cells[lastTmpRowOutOfStock, 10] = "SUPPLIYER EMAIL";
                worksheet5.Cells[lastTmpRowOutOfStock, 11] = "SUPPLIYER ADDRESS";
                worksheet5.Cells[lastTmpRowOutOfStock, 12] = "BARCODE";
                // Running totals are kept as strings and re-parsed on every update. Wholesale
                // slots: 0 distinct names, 1 distinct categories, 2 lotes, 3 loose items, 4 cost,
                // 5 margin, 6 profit. Retail uses 0, 1 and 3 to 6 with the same meanings, and its
                // slot 2 stays "0". Production slots: 0 names, 1 categories, 2 quantity, 3
                // column-5 value sum, 4 margin, 5 profit.
                string[] totalWholeSale = { "0", "0", "0", "0", "0", "0", "0" };
                string[] totalRetail = { "0", "0", "0", "0", "0", "0", "0" };
                string[] totalProduction = { "0", "0", "0", "0", "0", "0" };
                // Fixed-size arrays serve as distinct-value sets through Contains, which scans all
                // 999,999 slots on every check. Each matching long counter is the next free index,
                // so more than 999,999 distinct values would throw IndexOutOfRangeException and
                // end the export through the catch.
                string[] categories = new string[999999];
                string[] SubCategories = new string[999999];
                string[] SubCategoriesRetail = new string[999999];
                string[] SubCategoriesProduction = new string[999999];
                string[] SubCategoriesCategories = new string[999999];
                string[] CategoriesRetail = new string[999999];
                string[] CategoriesProduction = new string[999999];
                // totalCategories sums item quantities, not categories. GlobalTotal counts
                // distinct categories across every item, in stock or not.
                long totalCategories = 0;
                long totalSubCategories = 0;
                long totalCategoriesRetail = 0;
                long totalSubCategoriesRetail = 0;
                long totalCategoriesProduction = 0;
                long totalSubCategoriesProduction = 0;
                long totalSubCategoriesCategories = 0;
                long GlobalTotal = 0;
                // First pass. Both Load arguments are empty, and each item row is routed by its
                // buy-method column (13).
                Item.Load("", "");
                while (Item.loader.Read())
                {
                    // The category (column 2) is recorded for every row before the buy-method
                    // branch. Out-of-stock items and items of any other buy method therefore still
                    // count in GlobalTotal.
                    if (!categories.Contains(Item.loader.GetString(2)))
                    {
                        categories[GlobalTotal] = Item.loader.GetString(2);
                        GlobalTotal++;
                    }
                    // Buy methods are compared as the enum member names in text. A row matching
                    // none of the three is skipped, apart from the category count above.
                    if (Item.loader.GetString(13) == BuyMethod.Wholesale.ToString())
                    {
                        long tmpLotesQuantit = long.Parse(Item.loader.GetString(14).Replace(Tool.o, ""));
                        long tmpItemsPerLoteQuantit = long.Parse(Item.loader.GetString(15).Replace(Tool.o, ""));
                        long tmpOutLoteQuantit = Item.loader.GetInt32(7);
                        // Wholesale stock = lotes (column 14) × items per lote (column 15) + loose
                        // items (column 7). Example: 3 lotes of 12 plus 5 loose gives 3 × 12 + 5 =
                        // 41 items. The two lote columns are text, with Tool.o removed before
                        // long.Parse.
                        long tmpItemsQuantinty = (tmpLotesQuantit * tmpItemsPerLoteQuantit) + tmpOutLoteQuantit;
                        decimal tmpItemBuyPrice = decimal.Parse(Item.loader.GetString(5).Replace(Tool.o, ""));
                        decimal tmpItemSellPrice = decimal.Parse(Item.loader.GetString(6).Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), null));
                        // Margin, cost and profit come from the Tool business helpers using the
                        // lote breakdown. The totals below take Cost from here, while margin and
                        // profit come from Margin2 and Profit2. The local named Cost hides the
                        // Cost field inside this block.
                        decimal Margin = Tool.Business_Margin(tmpItemSellPrice, tmpLotesQuantit, tmpItemsPerLoteQuantit, tmpOutLoteQuantit);
                        decimal Cost = Tool.Business_TotalCost(tmpItemBuyPrice, tmpLotesQuantit, tmpItemsPerLoteQuantit, tmpOutLoteQuantit);
                        decimal Profit = Tool.Business_Profit(Margin, Cost);
                        // An item is out of stock only when both the lotes and the loose items are
                        // zero or below. Zero lotes with 4 loose items still counts as in stock
                        // and goes to the wholesale sheet.
                        if (tmpLotesQuantit <= 0 && tmpOutLoteQuantit <= 0)
                        {
                            lastTmpRowOutOfStock++;
                            // Out-of-stock wholesale rows also fill the supplier contact columns.
                            // The supplier name from column 8 is looked up through Suplier.Cel,
                            // Email and Address.
                            worksheet5.Cells[lastTmpRowOutOfStock, 1] = Item.loader.GetString(1);
                            worksheet5.Cells[lastTmpRowOutOfStock, 2] = Item.loader.GetString(2);
                            worksheet5.Cells[lastTmpRowOutOfStock, 3] = Item.loader.GetString(3);
                            worksheet5.Cells[lastTmpRowOutOfStock, 4] = Item.loader.GetString(4);
                            worksheet5.Cells[lastTmpRowOutOfStock, 5] = Item.loader.GetString(13);
                            worksheet5.Cells[lastTmpRowOutOfStock, 6] = Item.loader.GetString(8);
                            worksheet5.Cells[lastTmpRowOutOfStock, 7] = Item.loader.GetString(19);
                            worksheet5.Cells[lastTmpRowOutOfStock, 8] = Item.loader.GetString(8);
                            worksheet5.Cells[lastTmpRowOutOfStock, 9] = Suplier.Cel(Item.loader.GetString(8));
                            worksheet5.Cells[lastTmpRowOutOfStock, 10] = Suplier.Email(Item.loader.GetString(8));
                            worksheet5.Cells[lastTmpRowOutOfStock, 11] = Suplier.Address(Item.loader.GetString(8));
                            worksheet5.Cells[lastTmpRowOutOfStock, 12] = Item.loader.GetString(17);
                        }
                        else
                        {
                            last_tmp_row_wholesale++;
                            worksheet.Cells[last_tmp_row_wholesale, 1] = Item.loader.GetString(1);
                            worksheet.Cells[last_tmp_row_wholesale, 2] = Item.loader.GetString(2);
                            worksheet.Cells[last_tmp_row_wholesale, 3] = Item.loader.GetString(3);
                            worksheet.Cells[last_tmp_row_wholesale, 4] = Item.loader.GetString(4);
                            // Stock is shown as text such as "3 Lotes and 5 Items", with both
                            // numbers in Tool.Q format.
                            worksheet.Cells[last_tmp_row_wholesale, 5] = tmpLotesQuantit.ToString(Tool.Q) + " Lotes" + " and " + tmpOutLoteQuantit.ToString(Tool.Q) + " Items";
                            worksheet.Cells[last_tmp_row_wholesale, 6] = Item.loader.GetString(8);
                            worksheet.Cells[last_tmp_row_wholesale, 7] = Item.loader.GetString(19);
                            worksheet.Cells[last_tmp_row_wholesale, 8] = Item.loader.GetString(17);
                            // Only in-stock wholesale items add to the quantity total. The retail
                            // and production branches add before their stock check.
                            totalCategories = totalCategories + tmpItemsQuantinty;
                            // Margin2 uses the flat item count (41 in the example above) rather
                            // than the lote breakdown. Profit2 pairs it with the lote-based Cost.
                            decimal Margin2 = Tool.Business_Margin(tmpItemSellPrice, tmpItemsQuantinty);
                            decimal Profit2 = Tool.Business_Profit(Margin2, Cost);
                            // Distinct item names (column 3) and categories among in-stock
                            // wholesale items feed slots 0 and 1.
                            if (!SubCategories.Contains(Item.loader.GetString(3)))
                            {
                                SubCategories[totalSubCategories] = Item.loader.GetString(3);
                                totalSubCategories++;
                            }
                            if (!SubCategoriesCategories.Contains(Item.loader.GetString(2)))
                            {
                                SubCategoriesCategories[totalSubCategoriesCategories] = Item.loader.GetString(2);
                                totalSubCategoriesCategories++;
                            }
                            // Slots 0 and 1 are overwritten with the current distinct counts;
                            // slots 2 to 6 accumulate.
                            totalWholeSale[0] = totalSubCategories.ToString();
                            totalWholeSale[1] = totalSubCategoriesCategories.ToString();
                            // Each accumulation parses the previous string with Tool.o removed,
                            // adds this item's value and stores the default ToString again.
                            totalWholeSale[2] = (long.Parse(totalWholeSale[2].Replace(Tool.o, "")) + tmpLotesQuantit).ToString();
                            totalWholeSale[3] = (long.Parse(totalWholeSale[3].Replace(Tool.o, "")) + tmpOutLoteQuantit).ToString();
                            totalWholeSale[4] = (decimal.Parse(totalWholeSale[4].Replace(Tool.o, "")) + Cost).ToString();
                            totalWholeSale[5] = (decimal.Parse(totalWholeSale[5].Replace(Tool.o, "")) + Margin2).ToString();
                            totalWholeSale[6] = (decimal.Parse(totalWholeSale[6].Replace(Tool.o, "")) + Profit2).ToString();
                        }
                    }
                    else
                    if (Item.loader.GetString(13) == BuyMethod.Retail.ToString())
                    {
                        // Retail stock is the plain quantity in column 7. Cost, margin and profit
                        // use the count-based helper overloads.
                        long tmpItemsQuantinty = Item.loader.GetInt32(7);
                        decimal tmpItemBuyPrice = decimal.Parse(Item.loader.GetString(5).Replace(Tool.o, ""));
                        decimal tmpItemSellPrice = decimal.Parse(Item.loader.GetString(6).Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), null));
                        decimal Margin = Tool.Business_Margin(tmpItemSellPrice, tmpItemsQuantinty);
                        decimal Cost = Tool.Business_TotalCost(tmpItemBuyPrice, tmpItemsQuantinty);
                        decimal Profit = Tool.Business_Profit(Margin, Cost);
                        // Added before the stock check, so zero or negative retail quantities also
                        // flow into the quantity total.
                        totalCategories = totalCategories + tmpItemsQuantinty;
                        // A zero or negative quantity sends the item to the out-of-stock sheet,
                        // filling only columns 1 to 8 there.
                        if (tmpItemsQuantinty <= 0)
                        {
                            lastTmpRowOutOfStock++;
                            worksheet5.Cells[lastTmpRowOutOfStock, 1] = Item.loader.GetString(1);
                            worksheet5.Cells[lastTmpRowOutOfStock, 2] = Item.loader.GetString(2);
                            worksheet5.Cells[lastTmpRowOutOfStock, 3] = Item.loader.GetString(3);
                            worksheet5.Cells[lastTmpRowOutOfStock, 4] = Item.loader.GetString(4);
                            worksheet5.Cells[lastTmpRowOutOfStock, 5] = Item.loader.GetString(13);
                            worksheet5.Cells[lastTmpRowOutOfStock, 6] = Item.loader.GetString(8);
                            worksheet5.Cells[lastTmpRowOutOfStock, 7] = Item.loader.GetString(19);
                            worksheet5.Cells[lastTmpRowOutOfStock, 8] = Item.loader.GetString(17);
                        }
                        else
                        {
                            last_tmp_row_retail++;
                            worksheet2.Cells[last_tmp_row_retail, 1] = Item.loader.GetString(1);
                            worksheet2.Cells[last_tmp_row_retail, 2] = Item.loader.GetString(2);
                            worksheet2.Cells[last_tmp_row_retail, 3] = Item.loader.GetString(3);
                            worksheet2.Cells[last_tmp_row_retail, 4] = Item.loader.GetString(4);
                            // Retail stock is shown as "N Items" in Tool.Q format.
                            worksheet2.Cells[last_tmp_row_retail, 5] = tmpItemsQuantinty.ToString(Tool.Q) + " Items";
                            worksheet2.Cells[last_tmp_row_retail, 6] = Item.loader.GetString(8);
                            worksheet2.Cells[last_tmp_row_retail, 7] = Item.loader.GetString(19);
                            worksheet2.Cells[last_tmp_row_retail, 8] = Item.loader.GetString(17);
                            if (!SubCategoriesRetail.Contains(Item.loader.GetString(3)))
                            {
                                SubCategoriesRetail[totalSubCategoriesRetail] = Item.loader.GetString(3);
                                totalSubCategoriesRetail++;
                            }
                            if (!CategoriesRetail.Contains(Item.loader.GetString(2)))
                            {
                                CategoriesRetail[totalCategoriesRetail] = Item.loader.GetString(2);
                                totalCategoriesRetail++;
                            }
                            // Retail never writes slot 2; its quantity lives in slot 3, which the
                            // Word stock report reads as well.
                            totalRetail[0] = totalSubCategoriesRetail.ToString();
                            totalRetail[1] = totalCategoriesRetail.ToString();
                            totalRetail[3] = (long.Parse(totalRetail[3].Replace(Tool.o, "")) + tmpItemsQuantinty).ToString();
                            totalRetail[4] = (decimal.Parse(totalRetail[4].Replace(Tool.o, "")) + Cost).ToString();
                            totalRetail[5] = (decimal.Parse(totalRetail[5].Replace(Tool.o, "")) + Margin).ToString();
                            totalRetail[6] = (decimal.Parse(totalRetail[6].Replace(Tool.o, "")) + Profit).ToString();
                        }
                    }
                    else
                    if (Item.loader.GetString(13) == BuyMethod.Production.ToString())
                    {
                        // Production items take their quantity from column 7 and are split between
                        // the production and out-of-stock sheets by the same rule as retail.
                        long tmpItemsQuantinty = Item.loader.GetInt32(7);
                        // Column 6 is read into tmpItemBuyPrice and column 5 into
                        // tmpItemSellPrice, both with the currency removed. Margin is
                        // Tool.Business_Margin of the column-6 value and the quantity. Profit is
                        // Tool.Business_Profit of that margin and the column-5 value.
                        decimal tmpItemBuyPrice = decimal.Parse(Item.loader.GetString(6).Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), null));
                        decimal tmpItemSellPrice = decimal.Parse(Item.loader.GetString(5).Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), null));
                        decimal Margin = Tool.Business_Margin(tmpItemBuyPrice, tmpItemsQuantinty);
                        decimal Profit = Tool.Business_Profit(Margin, tmpItemSellPrice);
                        totalCategories = totalCategories + tmpItemsQuantinty;
                        if (tmpItemsQuantinty <= 0)
                        {
                            lastTmpRowOutOfStock++;
                            worksheet5.Cells[lastTmpRowOutOfStock, 1] = Item.loader.GetString(1);
                            worksheet5.Cells[lastTmpRowOutOfStock, 2] = Item.loader.GetString(2);
                            worksheet5.Cells[lastTmpRowOutOfStock, 3] = Item.loader.GetString(3);
                            worksheet5.Cells[lastTmpRowOutOfStock, 4] = Item.loader.GetString(4);
                            worksheet5.Cells[lastTmpRowOutOfStock, 5] = Item.loader.GetString(13);
                            worksheet5.Cells[lastTmpRowOutOfStock, 6] = Item.loader.GetString(8);
                            worksheet5.Cells[lastTmpRowOutOfStock, 7] = Item.loader.GetString(19);
                            worksheet5.Cells[lastTmpRowOutOfStock, 8] = Item.loader.GetString(17);
                        }
                        else
                        {
                            last_tmp_row_prod++;
                            worksheet3.Cells[last_tmp_row_prod, 1] = Item.loader.GetString(1);
                            worksheet3.Cells[last_tmp_row_prod, 2] = Item.loader.GetString(2);
                            worksheet3.Cells[last_tmp_row_prod, 3] = Item.loader.GetString(3);
                            worksheet3.Cells[last_tmp_row_prod, 4] = Item.loader.GetString(4);
                            worksheet3.Cells[last_tmp_row_prod, 5] = tmpItemsQuantinty.ToString(Tool.Q) + " Items";
                            worksheet3.Cells[last_tmp_row_prod, 6] = Item.loader.GetString(8);
                            worksheet3.Cells[last_tmp_row_prod, 7] = Item.loader.GetString(19);
                            worksheet3.Cells[last_tmp_row_prod, 8] = Item.loader.GetString(17);
                            if (!SubCategoriesProduction.Contains(Item.loader.GetString(3)))
                            {
                                SubCategoriesProduction[totalSubCategoriesProduction] = Item.loader.GetString(3);
                                totalSubCategoriesProduction++;
                            }
                            if (!CategoriesProduction.Contains(Item.loader.GetString(2)))
                            {
                                CategoriesProduction[totalCategoriesProduction] = Item.loader.GetString(2);
                                totalCategoriesProduction++;
                            }
                            // Slot 3 adds each item's column-5 value once, not multiplied by
                            // quantity. The grand totals below treat this slot as the production
                            // cost.
                            totalProduction[0] = totalSubCategoriesProduction.ToString();
                            totalProduction[1] = totalCategoriesProduction.ToString();
                            totalProduction[2] = (long.Parse(totalProduction[2].Replace(Tool.o, "")) + tmpItemsQuantinty).ToString();
                            totalProduction[3] = (decimal.Parse(totalProduction[3].Replace(Tool.o, "")) + tmpItemSellPrice).ToString();
                            totalProduction[4] = (decimal.Parse(totalProduction[4].Replace(Tool.o, "")) + Margin).ToString();
                            totalProduction[5] = (decimal.Parse(totalProduction[5].Replace(Tool.o, "")) + Profit).ToString();
                        }
                    }
                }
                // Resets the item reader before ExportCurrentStockOperation runs a new Item.Load
                // on the same helper.
                Item.Reset();
                // Grand totals built from the raw string slots. Slot 0 sums the distinct-name
                // counts per group, so a name present in two groups counts twice. Slot 1 is
                // GlobalTotal and slot 2 the quantity total. Slot 3 is cost (retail 4 + wholesale
                // 4 + production 3), slot 4 margin and slot 5 profit. The array is built before
                // the slots below are reformatted, because it parses their raw values.
                string[] total = { (long.Parse(totalRetail[0].Replace(Tool.o, "")) + long.Parse(totalProduction[0].Replace(Tool.o, "")) + long.Parse(totalWholeSale[0].Replace(Tool.o, ""))).ToString(Tool.Q),
                                   GlobalTotal.ToString(Tool.Q),
                                   totalCategories.ToString(Tool.Q),
                                   (decimal.Parse(totalRetail[4].Replace(Tool.o, "")) + decimal.Parse(totalWholeSale[4].Replace(Tool.o, "")) + decimal.Parse(totalProduction[3].Replace(Tool.o, ""))).ToString(LTool.QuerencyR),
                                   (decimal.Parse(totalRetail[5].Replace(Tool.o, "")) + decimal.Parse(totalWholeSale[5].Replace(Tool.o, "")) + decimal.Parse(totalProduction[4].Replace(Tool.o, ""))).ToString(LTool.QuerencyR),
                                   (decimal.Parse(totalRetail[6].Replace(Tool.o, "")) + decimal.Parse(totalWholeSale[6].Replace(Tool.o, "")) + decimal.Parse(totalProduction[5].Replace(Tool.o, ""))).ToString(LTool.QuerencyR),
                                    };
                // The per-group slots are reformatted for display: counts with Tool.Q, money with
                // LTool.QuerencyR.
                totalRetail[0] = long.Parse(totalRetail[0].Replace(Tool.o, "")).ToString(Tool.Q);
                totalRetail[1] = long.Parse(totalRetail[1].Replace(Tool.o, "")).ToString(Tool.Q);
                totalRetail[3] = long.Parse(totalRetail[3].Replace(Tool.o, "")).ToString(Tool.Q);
                totalRetail[4] = decimal.Parse(totalRetail[4].Replace(Tool.o, "")).ToString(LTool.QuerencyR);
                totalRetail[5] = decimal.Parse(totalRetail[5].Replace(Tool.o, "")).ToString(LTool.QuerencyR);
                totalRetail[6] = decimal.Parse(totalRetail[6].Replace(Tool.o, "")).ToString(LTool.QuerencyR);
                totalWholeSale[0] = long.Parse(totalWholeSale[0].Replace(Tool.o, "")).ToString(Tool.Q);
                totalWholeSale[1] = long.Parse(totalWholeSale[1].Replace(Tool.o, "")).ToString(Tool.Q);
                totalWholeSale[2] = long.Parse(totalWholeSale[2].Replace(Tool.o, "")).ToString(Tool.Q);
                totalWholeSale[3] = long.Parse(totalWholeSale[3].Replace(Tool.o, "")).ToString(Tool.Q);
                totalWholeSale[4] = decimal.Parse(totalWholeSale[4].Replace(Tool.o, "")).ToString(LTool.QuerencyR);
                totalWholeSale[5] = decimal.Parse(totalWholeSale[5].Replace(Tool.o, "")).ToString(LTool.QuerencyR);
                totalWholeSale[6] = decimal.Parse(totalWholeSale[6].Replace(Tool.o, "")).ToString(LTool.QuerencyR);
                totalProduction[0] = long.Parse(totalProduction[0].Replace(Tool.o, "")).ToString(Tool.Q);
                totalProduction[1] = long.Parse(totalProduction[1].Replace(Tool.o, "")).ToString(Tool.Q);
                totalProduction[2] = long.Parse(totalProduction[2].Replace(Tool.o, "")).ToString(Tool.Q);
                totalProduction[3] = decimal.Parse(totalProduction[3].Replace(Tool.o, "")).ToString(LTool.QuerencyR);
                totalProduction[4] = decimal.Parse(totalProduction[4].Replace(Tool.o, "")).ToString(LTool.QuerencyR);
                totalProduction[5] = decimal.Parse(totalProduction[5].Replace(Tool.o, "")).ToString(LTool.QuerencyR);
                // The second pass fills the low-stock sheet. It has to run after Item.Reset above
                // and before the save.
                ExportCurrentStockOperation();
                //Add password and save
                string filepassWord = Prt.Get_String("ExelWorkBookLock");
                if (!string.IsNullOrWhiteSpace(filepassWord))
                {
                    excelWorkbook.Password = filepassWord;
                }
                worksheet.Columns.AutoFit();
                worksheet2.Columns.AutoFit();
                worksheet3.Columns.AutoFit();
                worksheet4.Columns.AutoFit();
                worksheet5.Columns.AutoFit();
                // Saved to index 3, the file cleared at the start.
                excelWorkbook.SaveAs(DocsPath()[3]);
                excelWorkbook.Close();
                excelApp.Quit();
                // The wrappers for the first three sheets, the workbook and the application are
                // released.
                Marshal.ReleaseComObject(worksheet);
                Marshal.ReleaseComObject(worksheet2);
                Marshal.ReleaseComObject(worksheet3);
                Marshal.ReleaseComObject(excelWorkbook);
                Marshal.ReleaseComObject(excelApp);
                return true;
            }
            catch (Exception Ex)
            {
                // Shows the full exception text to the user before returning false.
                MessageBox.Show(Ex.ToString());
                return false;
            }
            // Local function that closes over worksheet4 and the lowStockItems row counter. It
            // re-queries all items, writes those at or below their minimum level that still have
            // some stock, then resets the reader.
            void ExportCurrentStockOperation()
            {
                Item.Load("", "");
                while (Item.loader.Read())
                {
                    if (Item.loader.GetString(13) == BuyMethod.Wholesale.ToString())
                    {
                        // Wholesale items compare MinimunLevelStock with the lote count only. Both
                        // values are read by column name and parsed as int, so non-integer text
                        // throws and the whole export fails.
                        int minimunLotesStockLevel = int.Parse(Item.loader["MinimunLevelStock"].ToString());
                        long tmpLotesQuantit = int.Parse(Item.loader["LotesQuantit"].ToString());
                        int outLoteQuantit = Item.loader.GetInt32(7);
                        // An item is listed when its minimum is at least the lote count and some
                        // stock remains. Minimum 5 with 3 lotes and 0 loose is listed. Minimum 5
                        // with 0 lotes and 0 loose is excluded, since it is already out of stock.
                        // Minimum 2 with 3 lotes is not listed, however many loose items it has.
                        if ((minimunLotesStockLevel >= tmpLotesQuantit) && (tmpLotesQuantit > 0 || outLoteQuantit > 0))
                        {
                            lowStockItems = lowStockItems + 1;
                            worksheet4.Cells[lowStockItems, 1] = Item.loader.GetString(1);
                            worksheet4.Cells[lowStockItems, 2] = Item.loader.GetString(2);
                            worksheet4.Cells[lowStockItems, 3] = Item.loader.GetString(3);
                            worksheet4.Cells[lowStockItems, 4] = Item.loader.GetString(4);
                            worksheet4.Cells[lowStockItems, 5] = Item.loader.GetString(13);
                            worksheet4.Cells[lowStockItems, 6] = int.Parse(Item.loader["LotesQuantit"].ToString()).ToString(Tool.Q) + " Lotes and " + Item.loader.GetInt32(7).ToString(Tool.Q) + " Items";
                            worksheet4.Cells[lowStockItems, 7] = Item.loader.GetString(19);
                            worksheet4.Cells[lowStockItems, 8] = Item.loader.GetString(8);
                            worksheet4.Cells[lowStockItems, 9] = Suplier.Cel(Item.loader.GetString(8));
                            worksheet4.Cells[lowStockItems, 10] = Suplier.Email(Item.loader.GetString(8));
                            worksheet4.Cells[lowStockItems, 11] = Suplier.Address(Item.loader.GetString(8));
                            worksheet4.Cells[lowStockItems, 12] = Item.loader.GetString(17);
                        }
                    }
                    // Retail and production share one rule based on the plain quantity in column
                    // 7. This is a separate if rather than an else-if, but a row can only match
                    // one buy method.
                    if (Item.loader.GetString(13) == BuyMethod.Retail.ToString() || Item.loader.GetString(13) == BuyMethod.Production.ToString())
                    {
                        int minimunLotesStockLevel = int.Parse(Item.loader["MinimunLevelStock"].ToString());
                        long tmpItemsQuantinty = Item.loader.GetInt32(7);
                        // The rule is inclusive, and the quantity must be positive. Minimum 10
                        // with 10 items is listed, 11 items is not, and 0 is left to the
                        // out-of-stock sheet.
                        if (minimunLotesStockLevel >= tmpItemsQuantinty && tmpItemsQuantinty > 0)
                        {
                            lowStockItems = lowStockItems + 1;
                            worksheet4.Cells[lowStockItems, 1] = Item.loader.GetString(1);
                            worksheet4.Cells[lowStockItems, 2] = Item.loader.GetString(2);
                            worksheet4.Cells[lowStockItems, 3] = Item.loader.GetString(3);
                            worksheet4.Cells[lowStockItems, 4] = Item.loader.GetString(4);
                            worksheet4.Cells[lowStockItems, 5] = Item.loader.GetString(13);
                            worksheet4.Cells[lowStockItems, 6] = Item.loader.GetInt32(7).ToString(Tool.Q) + " Items";
                            worksheet4.Cells[lowStockItems, 7] = Item.loader.GetString(19);
                            worksheet4.Cells[lowStockItems, 8] = Item.loader.GetString(8);
                            worksheet4.Cells[lowStockItems, 9] = Suplier.Cel(Item.loader.GetString(8));
                            worksheet4.Cells[lowStockItems, 10] = Suplier.Email(Item.loader.GetString(8));
                            worksheet4.Cells[lowStockItems, 11] = Suplier.Address(Item.loader.GetString(8));
                            worksheet4.Cells[lowStockItems, 12] = Item.loader.GetString(17);
                        }
                    }
                }
                // Leaves the item reader reset for later queries.
                Item.Reset();
            }
        }
        /// <summary>
        /// Computes the same per-group and overall stock totals as the Excel stock export, without
        /// writing rows, and saves them as a plain Word summary at index 6. Returns true after
        /// saving, or false on any exception without a message.
        /// </summary>
        public bool ExportCurrentStockToWord()
        {
            CloseAndReplaceDocument(DocsPath()[6]);
            try
            {
                Tool.Library();
                LTool.Library();
                // Same slot layout as in ExportCurrentStockToExel; see the comment on
                // totalWholeSale there for each index.
                string[] totalWholeSale = { "0", "0", "0", "0", "0", "0", "0" };
                string[] totalRetail = { "0", "0", "0", "0", "0", "0", "0" };
                string[] totalProduction = { "0", "0", "0", "0", "0", "0" };
                string[] categories = new string[999999];
                string[] SubCategories = new string[999999];
                string[] SubCategoriesRetail = new string[999999];
                string[] SubCategoriesProduction = new string[999999];
                string[] SubCategoriesCategories = new string[999999];
                string[] CategoriesRetail = new string[999999];
                string[] CategoriesProduction = new string[999999];
                long totalCategories = 0;
                long totalSubCategories = 0;
                long totalCategoriesRetail = 0;
                long totalSubCategoriesRetail = 0;
                long totalCategoriesProduction = 0;
                long totalSubCategoriesProduction = 0;
                long totalSubCategoriesCategories = 0;
                long GlobalTotal = 0;
                // A single pass over all items, since this summary shows totals only and has no
                // low-stock list.
                Item.Load("", "");
                while (Item.loader.Read())
                {
                    if (!categories.Contains(Item.loader.GetString(2)))
                    {
                        categories[GlobalTotal] = Item.loader.GetString(2);
                        GlobalTotal++;
                    }
                    if (Item.loader.GetString(13) == BuyMethod.Wholesale.ToString())
                    {
                        long tmpLotesQuantit = long.Parse(Item.loader.GetString(14).Replace(Tool.o, ""));
                        long tmpItemsPerLoteQuantit = long.Parse(Item.loader.GetString(15).Replace(Tool.o, ""));
                        long tmpOutLoteQuantit = Item.loader.GetInt32(7);
                        long tmpItemsQuantinty = (tmpLotesQuantit * tmpItemsPerLoteQuantit) + tmpOutLoteQuantit;
                        decimal tmpItemBuyPrice = decimal.Parse(Item.loader.GetString(5).Replace(Tool.o, ""));
                        decimal tmpItemSellPrice = decimal.Parse(Item.loader.GetString(6).Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), null));
                        decimal Margin = Tool.Business_Margin(tmpItemSellPrice, tmpLotesQuantit, tmpItemsPerLoteQuantit, tmpOutLoteQuantit);
                        decimal Cost = Tool.Business_TotalCost(tmpItemBuyPrice, tmpLotesQuantit, tmpItemsPerLoteQuantit, tmpOutLoteQuantit);
                        decimal Profit = Tool.Business_Profit(Margin, Cost);
                        // The same out-of-stock rule as the Excel version, negated: only wholesale
                        // items with some lotes or loose items enter the totals.
                        if (!(tmpLotesQuantit <= 0 && tmpOutLoteQuantit <= 0))
                        {
                            totalCategories = totalCategories + tmpItemsQuantinty;
                            decimal Margin2 = Tool.Business_Margin(tmpItemSellPrice, tmpItemsQuantinty);
                            decimal Profit2 = Tool.Business_Profit(Margin2, Cost);
                            if (!SubCategories.Contains(Item.loader.GetString(3)))
                            {
                                SubCategories[totalSubCategories] = Item.loader.GetString(3);
                                totalSubCategories++;
                            }
                            if (!SubCategoriesCategories.Contains(Item.loader.GetString(2)))
                            {
                                SubCategoriesCategories[totalSubCategoriesCategories] = Item.loader.GetString(2);
                                totalSubCategoriesCategories++;
                            }
                            totalWholeSale[0] = totalSubCategories.ToString();
                            totalWholeSale[1] = totalSubCategoriesCategories.ToString();
                            totalWholeSale[2] = (long.Parse(totalWholeSale[2].Replace(Tool.o, "")) + tmpLotesQuantit).ToString();
                            totalWholeSale[3] = (long.Parse(totalWholeSale[3].Replace(Tool.o, "")) + tmpOutLoteQuantit).ToString();
                            totalWholeSale[4] = (decimal.Parse(totalWholeSale[4].Replace(Tool.o, "")) + Cost).ToString();
                            totalWholeSale[5] = (decimal.Parse(totalWholeSale[5].Replace(Tool.o, "")) + Margin2).ToString();
                            totalWholeSale[6] = (decimal.Parse(totalWholeSale[6].Replace(Tool.o, "")) + Profit2).ToString();
                        }
                    }
                    else
                    if (Item.loader.GetString(13) == BuyMethod.Retail.ToString())
                    {
                        long tmpItemsQuantinty = Item.loader.GetInt32(7);
                        decimal tmpItemBuyPrice = decimal.Parse(Item.loader.GetString(5).Replace(Tool.o, ""));
                        decimal tmpItemSellPrice = decimal.Parse(Item.loader.GetString(6).Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), null));
                        decimal Margin = Tool.Business_Margin(tmpItemSellPrice, tmpItemsQuantinty);
                        decimal Cost = Tool.Business_TotalCost(tmpItemBuyPrice, tmpItemsQuantinty);
                        decimal Profit = Tool.Business_Profit(Margin, Cost);
                        totalCategories = totalCategories + tmpItemsQuantinty;
                        // The retail quantity is added to the overall total before this check, but
                        // only positive quantities enter the retail slots.
                        if (tmpItemsQuantinty > 0)
                        {
                            if (!SubCategoriesRetail.Contains(Item.loader.GetString(3)))
                            {
                                SubCategoriesRetail[totalSubCategoriesRetail] = Item.loader.GetString(3);
                                totalSubCategoriesRetail++;
                            }
                            if (!CategoriesRetail.Contains(Item.loader.GetString(2)))
                            {
                                CategoriesRetail[totalCategoriesRetail] = Item.loader.GetString(2);
                                totalCategoriesRetail++;
                            }
                            totalRetail[0] = totalSubCategoriesRetail.ToString();
                            totalRetail[1] = totalCategoriesRetail.ToString();
                            totalRetail[3] = (long.Parse(totalRetail[3].Replace(Tool.o, "")) + tmpItemsQuantinty).ToString();
                            totalRetail[4] = (decimal.Parse(totalRetail[4].Replace(Tool.o, "")) + Cost).ToString();
                            totalRetail[5] = (decimal.Parse(totalRetail[5].Replace(Tool.o, "")) + Margin).ToString();
                            totalRetail[6] = (decimal.Parse(totalRetail[6].Replace(Tool.o, "")) + Profit).ToString();
                        }
                    }
                    else
                    if (Item.loader.GetString(13) == BuyMethod.Production.ToString())
                    {
                        long tmpItemsQuantinty = Item.loader.GetInt32(7);
                        decimal tmpItemBuyPrice = decimal.Parse(Item.loader.GetString(6).Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), null));
                        decimal tmpItemSellPrice = decimal.Parse(Item.loader.GetString(5).Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), null));
                        decimal Margin = Tool.Business_Margin(tmpItemBuyPrice, tmpItemsQuantinty);
                        decimal Profit = Tool.Business_Profit(Margin, tmpItemSellPrice);
                        totalCategories = totalCategories + tmpItemsQuantinty;
                        // Production follows the same pattern: the overall total is updated first,
                        // then only positive quantities enter the production slots.
                        if (tmpItemsQuantinty > 0)
                        {
                            if (!SubCategoriesProduction.Contains(Item.loader.GetString(3)))
                            {
                                SubCategoriesProduction[totalSubCategoriesProduction] = Item.loader.GetString(3);
                                totalSubCategoriesProduction++;
                            }
                            if (!CategoriesProduction.Contains(Item.loader.GetString(2)))
                            {
                                CategoriesProduction[totalCategoriesProduction] = Item.loader.GetString(2);
                                totalCategoriesProduction++;
                            }
                            totalProduction[0] = totalSubCategoriesProduction.ToString();
                            totalProduction[1] = totalCategoriesProduction.ToString();
                            totalProduction[2] = (long.Parse(totalProduction[2].Replace(Tool.o, "")) + tmpItemsQuantinty).ToString();
                            totalProduction[3] = (decimal.Parse(totalProduction[3].Replace(Tool.o, "")) + tmpItemSellPrice).ToString();
                            totalProduction[4] = (decimal.Parse(totalProduction[4].Replace(Tool.o, "")) + Margin).ToString();
                            totalProduction[5] = (decimal.Parse(totalProduction[5].Replace(Tool.o, "")) + Profit).ToString();
                        }
                    }
                }
                Item.Reset();
                // Grand totals are built from the raw slots before reformatting, as in the Excel
                // export.
                string[] total = { (long.Parse(totalRetail[0].Replace(Tool.o, "")) + long.Parse(totalProduction[0].Replace(Tool.o, "")) + long.Parse(totalWholeSale[0].Replace(Tool.o, ""))).ToString(Tool.Q),
                                   GlobalTotal.ToString(Tool.Q),
                                   totalCategories.ToString(Tool.Q),
                                   (decimal.Parse(totalRetail[4].Replace(Tool.o, "")) + decimal.Parse(totalWholeSale[4].Replace(Tool.o, "")) + decimal.Parse(totalProduction[3].Replace(Tool.o, ""))).ToString(LTool.QuerencyR),
                                   (decimal.Parse(totalRetail[5].Replace(Tool.o, "")) + decimal.Parse(totalWholeSale[5].Replace(Tool.o, "")) + decimal.Parse(totalProduction[4].Replace(Tool.o, ""))).ToString(LTool.QuerencyR),
                                   (decimal.Parse(totalRetail[6].Replace(Tool.o, "")) + decimal.Parse(totalWholeSale[6].Replace(Tool.o, "")) + decimal.Parse(totalProduction[5].Replace(Tool.o, ""))).ToString(LTool.QuerencyR),
                                    };
                totalRetail[0] = long.Parse(totalRetail[0].Replace(Tool.o, "")).ToString(Tool.Q);
                totalRetail[1] = long.Parse(totalRetail[1].Replace(Tool.o, "")).ToString(Tool.Q);
                totalRetail[3] = long.Parse(totalRetail[3].Replace(Tool.o, "")).ToString(Tool.Q);
                totalRetail[4] = decimal.Parse(totalRetail[4].Replace(Tool.o, "")).ToString(LTool.QuerencyR);
                totalRetail[5] = decimal.Parse(totalRetail[5].Replace(Tool.o, "")).ToString(LTool.QuerencyR);
                totalRetail[6] = decimal.Parse(totalRetail[6].Replace(Tool.o, "")).ToString(LTool.QuerencyR);
                totalWholeSale[0] = long.Parse(totalWholeSale[0].Replace(Tool.o, "")).ToString(Tool.Q);
                totalWholeSale[1] = long.Parse(totalWholeSale[1].Replace(Tool.o, "")).ToString(Tool.Q);
                totalWholeSale[2] = long.Parse(totalWholeSale[2].Replace(Tool.o, "")).ToString(Tool.Q);
                totalWholeSale[3] = long.Parse(totalWholeSale[3].Replace(Tool.o, "")).ToString(Tool.Q);
                totalWholeSale[4] = decimal.Parse(totalWholeSale[4].Replace(Tool.o, "")).ToString(LTool.QuerencyR);
                totalWholeSale[5] = decimal.Parse(totalWholeSale[5].Replace(Tool.o, "")).ToString(LTool.QuerencyR);
                totalWholeSale[6] = decimal.Parse(totalWholeSale[6].Replace(Tool.o, "")).ToString(LTool.QuerencyR);
                totalProduction[0] = long.Parse(totalProduction[0].Replace(Tool.o, "")).ToString(Tool.Q);
                totalProduction[1] = long.Parse(totalProduction[1].Replace(Tool.o, "")).ToString(Tool.Q);
                totalProduction[2] = long.Parse(totalProduction[2].Replace(Tool.o, "")).ToString(Tool.Q);
                totalProduction[3] = decimal.Parse(totalProduction[3].Replace(Tool.o, "")).ToString(LTool.QuerencyR);
                totalProduction[4] = decimal.Parse(totalProduction[4].Replace(Tool.o, "")).ToString(LTool.QuerencyR);
                totalProduction[5] = decimal.Parse(totalProduction[5].Replace(Tool.o, "")).ToString(LTool.QuerencyR);
                // Word is started only after all totals are computed, so a query or parse error
                // ends the method before any Word process exists.
                Microsoft.Office.Interop.Word.Application wordApp = new Microsoft.Office.Interop.Word.Application();
                Microsoft.Office.Interop.Word.Document doc = wordApp.Documents.Add();

                // Add paragraphs and text
                Microsoft.Office.Interop.Word.Paragraph para1 = doc.Paragraphs.Add();
                // All paragraphs are appended up front in reading order: title, spacer, wholesale
                // block, spacer, retail block, production block, overall block and trailing
                // paragraphs. Text is assigned to these objects afterwards.
                Microsoft.Office.Interop.Word.Paragraph para2 = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph wholeParagraph = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph wholeParagraph1 = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph wholeParagraph2 = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph wholeParagraph3 = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph wholeParagraph4 = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph wholeParagraph5 = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph wholeParagraph6 = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph wholeParagraph7 = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph para3 = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph retailParagraph = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph retailParagraph1 = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph retailParagraph2 = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph retailParagraph3 = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph retailParagraph4 = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph retailParagraph5 = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph retailParagraph6 = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph retailParagraph7 = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph productionParagraph = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph productionParagraph1 = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph productionParagraph2 = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph productionParagraph3 = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph productionParagraph4 = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph productionParagraph5 = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph productionParagraph6 = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph productionParagraph7 = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph GloabalParagraph = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph tmpProductionParagraph1 = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph tmpProductionParagraph2 = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph tmpProductionParagraph3 = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph tmpProductionParagraph4 = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph tmpProductionParagraph5 = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph tmpProductionParagraph6 = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph tmpProductionParagraph7 = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph trailingParagraph1 = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph trailingParagraph2 = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph trailingParagraph3 = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph trailingParagraph4 = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph trailingParagraph5 = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph trailingParagraph6 = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph trailingParagraph7 = doc.Paragraphs.Add();
                // A paragraph mark is inserted after each of these paragraphs before any text is
                // set.
                para2.Range.InsertParagraphAfter();
                wholeParagraph.Range.InsertParagraphAfter();
                wholeParagraph1.Range.InsertParagraphAfter();
                wholeParagraph2.Range.InsertParagraphAfter();
                wholeParagraph3.Range.InsertParagraphAfter();
                wholeParagraph4.Range.InsertParagraphAfter();
                wholeParagraph5.Range.InsertParagraphAfter();
                wholeParagraph6.Range.InsertParagraphAfter();
                wholeParagraph7.Range.InsertParagraphAfter();
                retailParagraph.Range.InsertParagraphAfter();
                retailParagraph1.Range.InsertParagraphAfter();
                retailParagraph2.Range.InsertParagraphAfter();
                retailParagraph3.Range.InsertParagraphAfter();
                retailParagraph4.Range.InsertParagraphAfter();
                retailParagraph5.Range.InsertParagraphAfter();
                retailParagraph6.Range.InsertParagraphAfter();
                productionParagraph.Range.InsertParagraphAfter();
                productionParagraph1.Range.InsertParagraphAfter();
                productionParagraph2.Range.InsertParagraphAfter();
                productionParagraph3.Range.InsertParagraphAfter();
                productionParagraph4.Range.InsertParagraphAfter();
                productionParagraph5.Range.InsertParagraphAfter();
                productionParagraph6.Range.InsertParagraphAfter();
                GloabalParagraph.Range.InsertParagraphAfter();
                tmpProductionParagraph1.Range.InsertParagraphAfter();
                tmpProductionParagraph2.Range.InsertParagraphAfter();
                tmpProductionParagraph3.Range.InsertParagraphAfter();
                tmpProductionParagraph4.Range.InsertParagraphAfter();
                tmpProductionParagraph5.Range.InsertParagraphAfter();
                tmpProductionParagraph6.Range.InsertParagraphAfter();
                // The title is set in 14 pt bold. Daily or monthly wording is chosen by the same
                // separator test used in every export.
                if (Prt2.Get_String(key.ReportDate).Contains("/") || Prt2.Get_String(key.ReportDate).Contains(@"\") || Prt2.Get_String(key.ReportDate).Contains("-"))
                {
                    para1.Range.Font.Size = 14;
                    para1.Range.Font.Bold = 1;
                    para1.Range.Text = "CURRENT STOCK RESUME REPORT FROM " + Tool.ShortStringMonthDate(Prt2.Get_String(key.ReportDate));
                }
                else
                {
                    para1.Range.Font.Size = 14;
                    para1.Range.Font.Bold = 1;
                    para1.Range.Text = "CURRENT STOCK RESUME REPORT FROM " + Prt2.Get_String(key.ReportDate) + " " + Tool.Year();
                }
                // Only each block's heading is set bold. The value lines take the slot strings,
                // already formatted with Tool.Q or LTool.QuerencyR.
                wholeParagraph.Range.Font.Bold = 1;
                wholeParagraph.Range.Text = "WHOLESALE PRODUCTS REMAINING STOCK";
                wholeParagraph1.Range.Text = "Items variety: " + totalWholeSale[0];
                wholeParagraph2.Range.Text = "Categories: " + totalWholeSale[1];
                wholeParagraph3.Range.Text = "Lotes: " + totalWholeSale[2];
                wholeParagraph4.Range.Text = "Items : " + totalWholeSale[3];
                wholeParagraph5.Range.Text = "Total cost: " + totalWholeSale[4];
                wholeParagraph6.Range.Text = "Total margin: " + totalWholeSale[5];
                wholeParagraph7.Range.Text = "Total profit: " + totalWholeSale[6];
                retailParagraph.Range.Font.Bold = 1;
                retailParagraph.Range.Text = "RETAIL PRODUCTS REMAINING STOCK";
                // Retail lines use slots 0, 1 and 3 to 6, matching where the retail branch stored
                // them.
                retailParagraph1.Range.Text = "Items variety: " + totalRetail[0];
                retailParagraph2.Range.Text = "Categories: " + totalRetail[1];
                retailParagraph3.Range.Text = "Quantity: " + totalRetail[3];
                retailParagraph4.Range.Text = "Total cost: " + totalRetail[4];
                retailParagraph5.Range.Text = "Total margin: " + totalRetail[5];
                retailParagraph6.Range.Text = "Total profit: " + totalRetail[6];
                productionParagraph.Range.Font.Bold = 1;
                productionParagraph.Range.Text = "PRODUCTION PRODUCTS REMAINING STOCK";
                // Production lines use slots 0 to 5; "Total cost" here is slot 3, the column-5
                // sum.
                productionParagraph1.Range.Text = "Items variety: " + totalProduction[0];
                productionParagraph2.Range.Text = "Categories: " + totalProduction[1];
                productionParagraph3.Range.Text = "Quantity: " + totalProduction[2];
                productionParagraph4.Range.Text = "Total cost: " + totalProduction[3];
                productionParagraph5.Range.Text = "Total margin: " + totalProduction[4];
                productionParagraph6.Range.Text = "Total profit: " + totalProduction[5];
                GloabalParagraph.Range.Font.Bold = 1;
                GloabalParagraph.Range.Text = "TOTAL REMAINING STOCK";
                // The overall block comes from the total array, whose cost, margin and profit add
                // up the three groups.
                tmpProductionParagraph1.Range.Text = "Items variety: " + total[0];
                tmpProductionParagraph2.Range.Text = "Categories: " + total[1];
                tmpProductionParagraph3.Range.Text = "Quantity: " + total[2];
                tmpProductionParagraph4.Range.Text = "Total cost: " + total[3];
                tmpProductionParagraph5.Range.Text = "Total margin: " + total[4];
                tmpProductionParagraph6.Range.Text = "Total profit: " + total[5];
                //Add password and save
                string filepassWord = Prt.Get_String("ExelWorkBookLock");
                // Document.Password sets an open password, reusing the workbook lock setting.
                if (!string.IsNullOrWhiteSpace(filepassWord))
                {
                    doc.Password = filepassWord;
                }
                // Saved to index 6, the file cleared at the start.
                doc.SaveAs2(DocsPath()[6]);
                doc.Close();
                wordApp.Quit();
                Marshal.ReleaseComObject(doc);
                Marshal.ReleaseComObject(wordApp);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Prepares the customer-activities workbook (index 4), with a title and header row on the
        /// active sheet. It then loops over Customer.Names(), querying sales by customer and report
        /// date, and saves the workbook inside that loop. Returns true when done, or false on any
        /// exception.
        /// </summary>
        public bool ExportCustomerActivitiesToExel()
        {
            CloseAndReplaceDocument(DocsPath()[4]);
            try
            {
                var excelApp = new Microsoft.Office.Interop.Excel.Application();
                Workbook excelWorkbook = excelApp.Workbooks.Add(System.Reflection.Missing.Value);
                //Add sheet
                Worksheet worksheet = excelWorkbook.ActiveSheet;
                //Add dat to cells
                Microsoft.Office.Interop.Excel.Range title_FullRow = worksheet.Range["B2", "G2"];
                title_FullRow.Merge();
                int last_tmp_row = 4;
                Tool.Library();
                LTool.Library();
                // Both daily and monthly titles use the same wording; only the date part differs.
                if (Prt2.Get_String(key.ReportDate).Contains("/") || Prt2.Get_String(key.ReportDate).Contains(@"\") || Prt2.Get_String(key.ReportDate).Contains("-"))
                {
                    excelApp.Cells[last_tmp_row - 2, 2] = "CUSTOMERS ACTIVITIES REPORT FROM " + Tool.ShortStringMonthDate(Prt2.Get_String(key.ReportDate));
                }
                else
                {
                    excelApp.Cells[last_tmp_row - 2, 2] = "CUSTOMERS ACTIVITIES REPORT FROM " + Prt2.Get_String(key.ReportDate) + " " + Tool.Year();
                }
                // Same header layout as the sales workbook.
                excelApp.Cells[last_tmp_row, 1] = "NR";
                excelApp.Cells[last_tmp_row, 2] = "ITEM";
                excelApp.Cells[last_tmp_row, 3] = "Invoice";
                excelApp.Cells[last_tmp_row, 4] = "QUANTIT";
                excelApp.Cells[last_tmp_row, 5] = "AMOUNT (" + Prt.Get_String(key.Currency) + ")";
                excelApp.Cells[last_tmp_row, 6] = "DATE";
                // Loads the current customer's sales for the report date through
                // Sale.LoadCustomersByDate. The save sequence follows inside the loop body.
                foreach (var customerName in Customer.Names())
                {
                    Sale.LoadCustomersByDate(customerName, Prt2.Get_String(key.ReportDate));
                    string filepassWord = Prt.Get_String("ExelWorkBookLock");
                    if (!string.IsNullOrWhiteSpace(filepassWord))
                    {
                        excelWorkbook.Password = filepassWord;
                    }
                    excelApp.Columns.AutoFit();
                    excelWorkbook.SaveAs(DocsPath()[4]);
                    excelWorkbook.Close();
                    excelApp.Quit();
                    Marshal.ReleaseComObject(excelWorkbook);
                    Marshal.ReleaseComObject(excelApp);
                    return true;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Writes a short Word summary of the report date's sales and saves it at index 0. It shows
        /// the counts of distinct items, invoices and days, the total quantity and the summed
        /// amount. Returns true on success, or false on any exception without a message.
        /// </summary>
        public bool ExportSalesToWord()
        {
            CloseAndReplaceDocument(DocsPath()[0]);
            try
            {
                Microsoft.Office.Interop.Word.Application wordApp = new Microsoft.Office.Interop.Word.Application();
                Microsoft.Office.Interop.Word.Document doc = wordApp.Documents.Add();
                // Add paragraphs and text
                Microsoft.Office.Interop.Word.Paragraph para1 = doc.Paragraphs.Add();
                // Eight paragraphs in order: para1 title, para2 date title, para3 left empty as a
                // spacer, para4 to para8 the five figures.
                Microsoft.Office.Interop.Word.Paragraph para2 = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph para3 = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph para4 = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph para5 = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph para6 = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph para7 = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph para8 = doc.Paragraphs.Add();
                // Paragraph marks are inserted after para2 to para8 before any text is written.
                para2.Range.InsertParagraphAfter();
                para3.Range.InsertParagraphAfter();
                para4.Range.InsertParagraphAfter();
                para5.Range.InsertParagraphAfter();
                para6.Range.InsertParagraphAfter();
                para7.Range.InsertParagraphAfter();
                para8.Range.InsertParagraphAfter();
                // para1 holds a fixed heading; para2 below holds the daily or monthly title.
                para1.Range.Text = "QUICK SALES REPORT";
                Tool.Library();
                LTool.Library();
                if (Prt2.Get_String(key.ReportDate).Contains("/") || Prt2.Get_String(key.ReportDate).Contains(@"\") || Prt2.Get_String(key.ReportDate).Contains("-"))
                {
                    para2.Range.Text = "DAILY SALES REPORT FROM " + Tool.ShortStringMonthDate(Prt2.Get_String(key.ReportDate));
                }
                else
                {
                    para2.Range.Text = "MONTHLY SALES REPORT FROM " + Prt2.Get_String(key.ReportDate) + " " + Tool.Year();
                }
                // SoldHundred sums the line totals. The three lists track distinct invoices, item
                // names and dates, and totalInvoices, totalItems and totalDays count the first
                // appearance of each.
                decimal SoldHundred = 0;
                List<string> Invoices = new List<string>();
                List<string> items = new List<string>();
                List<string> dates = new List<string>();
                int totalInvoices = 0;
                int totalItems = 0;
                int totalDays = 0;
                int ProdQnt = 0;
                // Five empty filters plus the report date select every sale line for that day or
                // month.
                Sale.Load("", "", "", "", "", Prt2.Get_String(key.ReportDate));
                while (Sale.loader.Read())
                {
                    // Line total from the unit price in column 5 (Tool.o and currency removed) and
                    // the quantity in column 6, through Tool.Business_TotalPrice.
                    decimal tmpItemsMargin = Tool.Business_TotalPrice(decimal.Parse(Sale.loader.GetString(5).Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), null)), Sale.loader.GetInt32(6));
                    SoldHundred += tmpItemsMargin;
                    ProdQnt += Sale.loader.GetInt32(6);
                    // List.Contains is a linear scan, so each check grows with the number of
                    // values already seen. The invoice is column 12, the item name column 3 and
                    // the date column 9.
                    if (!Invoices.Contains(Sale.loader.GetString(12)))
                    {
                        Invoices.Add(Sale.loader.GetString(12));
                        totalInvoices++;
                    }
                    if (!items.Contains(Sale.loader.GetString(3)))
                    {
                        items.Add(Sale.loader.GetString(3));
                        totalItems++;
                    }
                    // Distinct date strings give the effective days. Lines (item A, invoice 1, qty
                    // 2, day 1), (B, invoice 1, qty 1, day 1) and (A, invoice 2, qty 3, day 2)
                    // give 2 kinds, quantity 6, 2 invoices and 2 days.
                    if (!dates.Contains(Sale.loader.GetString(9)))
                    {
                        dates.Add(Sale.loader.GetString(9));
                        totalDays++;
                    }
                }
                // Counts are formatted with Tool.Q and the amount with LTool.QuerencyR.
                para4.Range.Text = "KINDS OF SOLD ITEMS: " + totalItems.ToString(Tool.Q);
                para5.Range.Text = "SOLD ITEMS QUANTITY :      " + ProdQnt.ToString(Tool.Q);
                para6.Range.Text = "TOTAL MARGIN :      " + SoldHundred.ToString(LTool.QuerencyR);
                para7.Range.Text = "INVOICE QUANTITY:  " + totalInvoices.ToString(Tool.Q);
                para8.Range.Text = "EFFECTIVE DAYS: " + totalDays.ToString(Tool.Q);
                //Add password and save
                string filepassWord = Prt.Get_String("ExelWorkBookLock");
                if (!string.IsNullOrWhiteSpace(filepassWord))
                {
                    doc.Password = filepassWord;
                }
                doc.SaveAs2(DocsPath()[0]);
                doc.Close();
                wordApp.Quit();
                Marshal.ReleaseComObject(doc);
                Marshal.ReleaseComObject(wordApp);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Writes a Portuguese low-stock alert for one item (itemId) with item details and supplier
        /// contacts, saved at index 5. On success it marks the item as reported and returns true.
        /// Any exception returns false and leaves the item unmarked, so it can be reported again.
        /// </summary>
        public bool ExportLowStockToWord(int itemId)
        {
            CloseAndReplaceDocument(DocsPath()[5]);
            try
            {
                Tool.Library();
                LTool.Library();
                Microsoft.Office.Interop.Word.Application wordApp = new Microsoft.Office.Interop.Word.Application();
                Microsoft.Office.Interop.Word.Document doc = wordApp.Documents.Add();
                // Add paragraphs and text
                Microsoft.Office.Interop.Word.Paragraph LowStockReportTitleParagraph = doc.Paragraphs.Add();
                // All eighteen paragraphs are created before any text, which fixes the layout. The
                // retail/production branch maps fields to these paragraphs differently from the
                // wholesale branch.
                Microsoft.Office.Interop.Word.Paragraph spaceParagraph1 = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph itemNameParagraph = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph nameParagraph = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph codeParagraph = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph categoryParagraph = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph barcodeParagraph = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph WarehouseParagraph = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph BuyMethodParagraph = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph LotesQuantit = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph ProductsQuantit = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph spaceParagraph2 = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph spaceParagraph3 = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph suplierParagraph = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph suplierNameParagraph = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph suplierCelParagraph = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph suplierEmailParagraph = doc.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Paragraph suplierPhisicalParagraph = doc.Paragraphs.Add();
                // Paragraph marks go after every paragraph except the title.
                spaceParagraph1.Range.InsertParagraphAfter();
                itemNameParagraph.Range.InsertParagraphAfter();
                nameParagraph.Range.InsertParagraphAfter();
                codeParagraph.Range.InsertParagraphAfter();
                categoryParagraph.Range.InsertParagraphAfter();
                barcodeParagraph.Range.InsertParagraphAfter();
                WarehouseParagraph.Range.InsertParagraphAfter();
                BuyMethodParagraph.Range.InsertParagraphAfter();
                LotesQuantit.Range.InsertParagraphAfter();
                ProductsQuantit.Range.InsertParagraphAfter();
                spaceParagraph2.Range.InsertParagraphAfter();
                spaceParagraph3.Range.InsertParagraphAfter();
                suplierParagraph.Range.InsertParagraphAfter();
                suplierNameParagraph.Range.InsertParagraphAfter();
                suplierCelParagraph.Range.InsertParagraphAfter();
                suplierEmailParagraph.Range.InsertParagraphAfter();
                suplierPhisicalParagraph.Range.InsertParagraphAfter();
                // Loads the single item. Its fields are then read from Item.loader, by position
                // and by the LotesQuantit column name.
                Item.LoadLowStock(itemId);
                // Wholesale layout: remaining lotes and remaining loose items on separate lines,
                // and the supplier block under its own heading in suplierParagraph.
                if (Item.loader.GetString(13) == BuyMethod.Wholesale.ToString())
                {
                    LowStockReportTitleParagraph.Range.Text = "ALERTA DE NIVEL BAIXO DE ESTOQUE";
                    itemNameParagraph.Range.Text = "DETALHES DO ITEN";
                    nameParagraph.Range.Text = "NOME: " + Item.loader.GetString(3);
                    codeParagraph.Range.Text = "CODIGO: " + Item.loader.GetString(1);
                    categoryParagraph.Range.Text = "CATEGORIA: " + Item.loader.GetString(2);
                    barcodeParagraph.Range.Text = "CODIGO DE BARAS: " + Item.loader.GetString(17);
                    WarehouseParagraph.Range.Text = "ARMAZEN: " + Item.loader.GetString(19);
                    BuyMethodParagraph.Range.Text = "METODO DE COMPRA: " + Item.loader.GetString(13);
                    // The embedded \n adds a line break inside this paragraph before the lote
                    // count.
                    LotesQuantit.Range.Text = "LOTES RESTANTES: \n " + int.Parse(Item.loader["LotesQuantit"].ToString()).ToString(Tool.Q);
                    ProductsQuantit.Range.Text = "ITENS FORA DO LOTE RESTANTES: " + Item.loader.GetInt32(7).ToString(Tool.Q);
                    suplierParagraph.Range.Text = "DETALHES DO FORNECEDOR";
                    suplierNameParagraph.Range.Text = "NOME: " + Item.loader.GetString(8);
                    suplierCelParagraph.Range.Text = "CEL: " + Suplier.Cel(Item.loader.GetString(8));
                    suplierEmailParagraph.Range.Text = "EMAIL: " + Suplier.Email(Item.loader.GetString(8));
                    suplierPhisicalParagraph.Range.Text = "ENDERECO: " + Suplier.Address(Item.loader.GetString(8));
                }
                // Retail and production items show one remaining-items line in LotesQuantit and
                // leave ProductsQuantit empty. The supplier heading moves up to spaceParagraph3,
                // with name, phone, email and address in the next four paragraphs, so
                // suplierPhisicalParagraph stays empty.
                if (Item.loader.GetString(13) == BuyMethod.Retail.ToString() || Item.loader.GetString(13) == BuyMethod.Production.ToString())
                {
                    LowStockReportTitleParagraph.Range.Text = "ALERTA DE NIVEL BAIXO DE ESTOQUE";
                    itemNameParagraph.Range.Text = "DETALHES DO ITEN";
                    nameParagraph.Range.Text = "NOME: " + Item.loader.GetString(3);
                    codeParagraph.Range.Text = "CODIGO: " + Item.loader.GetString(1);
                    categoryParagraph.Range.Text = "CATEGORIA: " + Item.loader.GetString(2);
                    barcodeParagraph.Range.Text = "CODIGO DE BARAS: " + Item.loader.GetString(17);
                    WarehouseParagraph.Range.Text = "ARMAZEN: " + Item.loader.GetString(19);
                    BuyMethodParagraph.Range.Text = "METODO DE COMPRA: " + Item.loader.GetString(13);
                    LotesQuantit.Range.Text = "ITENS RESTANTES: " + Item.loader.GetInt32(7).ToString(Tool.Q);
                    spaceParagraph3.Range.Text = "DETALHES DO FORNECEDOR";
                    suplierParagraph.Range.Text = "NOME: " + Item.loader.GetString(8);
                    suplierNameParagraph.Range.Text = "CEL: " + Suplier.Cel(Item.loader.GetString(8));
                    suplierCelParagraph.Range.Text = "EMAIL: " + Suplier.Email(Item.loader.GetString(8));
                    suplierEmailParagraph.Range.Text = "ENDERECO: " + Suplier.Address(Item.loader.GetString(8));
                }
                //Add password and save
                string filepassWord = Prt.Get_String("ExelWorkBookLock");
                if (!string.IsNullOrWhiteSpace(filepassWord))
                {
                    doc.Password = filepassWord;
                }
                doc.SaveAs2(DocsPath()[5]);
                doc.Close();
                wordApp.Quit();
                Marshal.ReleaseComObject(doc);
                Marshal.ReleaseComObject(wordApp);
                // Runs only after the document is saved and Word has quit; any earlier failure
                // skips it.
                Item.MarkAsReported(itemId);
                return true;
            }
            catch (Exception)
            {
                // No message is shown; the caller only gets false.
                return false;
            }
        }
        /// <summary>
        /// Builds the extended Word sales-insights report for the single report-date setting and
        /// saves it at index 7. Sections: title page with company name and logo, summary figures,
        /// top and bottom five products, sales by category and by payment method, and stock lists.
        /// Then come the top three customers, growth against the previous period, fixed
        /// recommendations, contact text and a disclaimer. Failures show the exception text;
        /// nothing is returned.
        /// </summary>
        public void ExportExtensivSalesInsightsToWord()
        {
            CloseAndReplaceDocument(DocsPath()[7]);
            try
            {
                LTool.Library();
                Tool.Library();
                // The report date text is passed unchanged to every Sale query below.
                string date = Prt2.Get_String(key.ReportDate);
                Microsoft.Office.Interop.Word.Application wordApp = new Microsoft.Office.Interop.Word.Application();
                Microsoft.Office.Interop.Word.Document doc = wordApp.Documents.Add();
                // Add professional title page
                Paragraph deviceTitleParagraph = doc.Content.Paragraphs.Add();
                // Each section is appended with doc.Content.Paragraphs.Add, given text and
                // formatting, then closed with InsertParagraphAfter so the next Add starts a new
                // paragraph.
                deviceTitleParagraph.Range.Text = Prt.Get_String("CompanyName");
                deviceTitleParagraph.Range.Font.Size = 21;
                deviceTitleParagraph.Range.Font.Bold = 1;
                deviceTitleParagraph.Alignment = WdParagraphAlignment.wdAlignParagraphCenter;
                deviceTitleParagraph.Range.InsertParagraphAfter();
                Paragraph deviceLogoParagraph = doc.Content.Paragraphs.Add();
                // A logo.png in the current working directory takes precedence; otherwise the
                // fallback path from LocalTools is used. If that file is missing too, AddPicture
                // throws and the report ends in the catch.
                FileInfo devicePosWareLogoPath = new FileInfo(Directory.GetCurrentDirectory() + @"\logo.png");
                if (devicePosWareLogoPath.Exists)
                {
                    deviceLogoParagraph.Range.InlineShapes.AddPicture(devicePosWareLogoPath.FullName);
                }
                else
                {
                    deviceLogoParagraph.Range.InlineShapes.AddPicture(LocalTools.PosWareLogoPath());
                }
                deviceLogoParagraph.Alignment = WdParagraphAlignment.wdAlignParagraphCenter;
                deviceLogoParagraph.Range.InsertParagraphAfter();
                Paragraph titlePageParagraph = doc.Content.Paragraphs.Add();
                titlePageParagraph.Range.Text = "Relatório Profissional de Vendas";
                titlePageParagraph.Range.InsertParagraphAfter();
                titlePageParagraph.Range.Text = "Visão Geral";
                titlePageParagraph.Range.Font.Size = 18;
                titlePageParagraph.Range.Font.Bold = 1;
                titlePageParagraph.Alignment = WdParagraphAlignment.wdAlignParagraphCenter;
                titlePageParagraph.Range.InsertParagraphAfter();
                Paragraph dateTimePosWareParagraph = doc.Content.Paragraphs.Add();
                // Time stamp from Tool.DateAndTime() plus a label constant from the system class.
                // The \n keeps both lines in one paragraph.
                dateTimePosWareParagraph.Range.Text = "Data/Tempo: " + Tool.DateAndTime() + "\nAuto Processado por: " + system.PosWare;
                dateTimePosWareParagraph.Alignment = WdParagraphAlignment.wdAlignParagraphLeft;
                dateTimePosWareParagraph.Range.InsertParagraphAfter();
                // Two InsertParagraphAfter calls leave a blank line before the summary heading.
                dateTimePosWareParagraph.Range.InsertParagraphAfter();
                // Executive Summary
                Paragraph resumeParagraph = doc.Content.Paragraphs.Add();
                resumeParagraph.Range.Text = "Resumo";
                resumeParagraph.Range.Font.Size = 16;
                resumeParagraph.Range.Font.Bold = 1;
                resumeParagraph.Range.InsertParagraphAfter();
                // Sale.Costs(date) fills Sale.data, which is read right below, so it has to run
                // first. Per the labels, slot 0 is items sold, 1 margin/revenue, 3 costs and 4
                // profit.
                Sale.Costs(date);
                Paragraph summaryContentParagraph = doc.Content.Paragraphs.Add();
                summaryContentParagraph.Range.Font.Bold = 0;
                // Transactions and the average value come from separate queries. The data slots
                // are inserted as the strings Sale.Costs stored.
                summaryContentParagraph.Range.Text = $"Transações: {Sale.Transactions(date).ToString(Tool.Q)}\nValor Médio de Transações: {Sale.TransactionsAvarageValue(date).ToString(LTool.QuerencyL)}\nItens Vendidos: {Sale.data[0]}\nMargem/Receita: {Sale.data[1]}\nCustos: {Sale.data[3]}\nLucro: {Sale.data[4]}";
                summaryContentParagraph.Range.InsertParagraphAfter();
                summaryContentParagraph.Range.InsertParagraphAfter();
                Paragraph bestSoleProductTitleParagraph = doc.Content.Paragraphs.Add();
                bestSoleProductTitleParagraph.Range.Text = "Itens Mais Vendidos:";
                bestSoleProductTitleParagraph.Range.Font.Bold = 1;
                bestSoleProductTitleParagraph.Range.InsertParagraphAfter();
                bestSoleProductTitleParagraph.Range.Font.Bold = 0;
                // Adding top selling products
                Table mostSoldProducts = doc.Tables.Add(bestSoleProductTitleParagraph.Range, 5, 2); // 5 rows, 2 columns
                // The 5 × 2 table is anchored at the heading paragraph's range. The query that
                // feeds it runs after the table exists.
                Sale.BestSoldProduct(date);
                // Fills at most five rows; fewer result rows leave the remaining cells empty.
                // Column 2 parses the MostSold field and formats it with LTool.QuerencyL.
                for (int i = 1; i <= 5; i++)
                {
                    if (Sale.loader.Read())
                    {
                        mostSoldProducts.Cell(i, 1).Range.Text = Sale.loader["Name"].ToString();
                        mostSoldProducts.Cell(i, 2).Range.Text = decimal.Parse(Sale.loader["MostSold"].ToString()).ToString(LTool.QuerencyL);
                    }
                }
                // Reset after each query, so the next Sale query starts on a fresh reader.
                Sale.Reset();
                // Adding lowest selling products
                bestSoleProductTitleParagraph.Range.InsertParagraphAfter();
                Paragraph lowestSoleProductTitleParagraph = doc.Content.Paragraphs.Add();
                lowestSoleProductTitleParagraph.Range.Text = "Itens Menos Vendidos:";
                lowestSoleProductTitleParagraph.Range.Font.Bold = 1;
                lowestSoleProductTitleParagraph.Range.InsertParagraphAfter();
                lowestSoleProductTitleParagraph.Range.Font.Bold = 0;
                Table lowestSoldProducts = doc.Tables.Add(lowestSoleProductTitleParagraph.Range, 5, 2); // 5 rows, 2 columns
                // Lowest sellers use the same 5 × 2 layout and the same field names (Name,
                // MostSold).
                Sale.LowestSoldProduct(date);
                for (int i = 1; i <= 5; i++)
                {
                    if (Sale.loader.Read())
                    {
                        lowestSoldProducts.Cell(i, 1).Range.Text = Sale.loader["Name"].ToString();
                        lowestSoldProducts.Cell(i, 2).Range.Text = decimal.Parse(Sale.loader["MostSold"].ToString()).ToString(LTool.QuerencyL);
                    }
                }
                Sale.Reset();
                // Detailed Sales
                lowestSoleProductTitleParagraph.Range.InsertParagraphAfter();
                Paragraph detailedParagraph = doc.Content.Paragraphs.Add();
                detailedParagraph.Range.Text = "Detalhamento de Vendas";
                detailedParagraph.Range.Font.Size = 16;
                detailedParagraph.Range.Font.Bold = 1;
                detailedParagraph.Range.InsertParagraphAfter();
                Paragraph categoryTitleParagraph = doc.Content.Paragraphs.Add();
                categoryTitleParagraph.Range.Text = "Vendas por Categorias de Itens:";
                categoryTitleParagraph.Range.Font.Bold = 1;
                categoryTitleParagraph.Range.InsertParagraphAfter();
                // count is reused for the category and payment-method sections.
                int count = 0;
                try
                {
                    // The table gets as many rows as CategoriesCount reports, and the read loop
                    // stops early if the query yields fewer. This section has its own try, so any
                    // failure here, including failed table creation, leaves just the heading and
                    // the report continues.
                    count = Sale.CategoriesCount(date);
                    categoryTitleParagraph.Range.Font.Bold = 0;
                    Table categoriesTable = doc.Tables.Add(categoryTitleParagraph.Range, count, 2);
                    Sale.Categories(date);
                    for (int i = 1; i <= count; i++)
                    {
                        if (!Sale.loader.Read())
                        {
                            break;
                        }
                        categoriesTable.Cell(i, 1).Range.Text = Sale.loader["Category"].ToString();
                        categoriesTable.Cell(i, 2).Range.Text = decimal.Parse(Sale.loader["TotalSales"].ToString()).ToString(LTool.QuerencyL);
                    }
                    Sale.Reset();
                    categoryTitleParagraph.Range.InsertParagraphAfter();
                }
                catch (Exception)
                {
                }
                Paragraph paymentMethodsTitleParagraph = doc.Content.Paragraphs.Add();
                paymentMethodsTitleParagraph.Range.Text = "Vendas por Methodo de Pagamento:";
                paymentMethodsTitleParagraph.Range.Font.Bold = 1;
                paymentMethodsTitleParagraph.Range.InsertParagraphAfter();
                // The payment-method section mirrors the category section, with its own try so a
                // failure does not stop the report.
                try
                {
                    count = Sale.PaymentMethodsCount(date);
                    paymentMethodsTitleParagraph.Range.Font.Bold = 0;
                    Table paymentMethodsTable = doc.Tables.Add(paymentMethodsTitleParagraph.Range, count, 2);
                    Sale.PaymentMethods(date);
                    for (int i = 1; i <= count; i++)
                    {
                        if (!Sale.loader.Read())
                        {
                            break;
                        }
                        paymentMethodsTable.Cell(i, 1).Range.Text = Sale.loader["PaymentMethod"].ToString();
                        paymentMethodsTable.Cell(i, 2).Range.Text = decimal.Parse(Sale.loader["TotalSales"].ToString()).ToString(LTool.QuerencyL);
                    }
                    Sale.Reset();
                    paymentMethodsTitleParagraph.Range.InsertParagraphAfter();
                }
                catch (Exception)
                {
                }
                // Inventory Analysis
                Paragraph inventoryParagraph = doc.Content.Paragraphs.Add();
                inventoryParagraph.Range.Text = "Análise de Inventário/Estoque";
                inventoryParagraph.Range.Font.Size = 16;
                inventoryParagraph.Range.Font.Bold = 1;
                inventoryParagraph.Range.InsertParagraphAfter();
                Paragraph lowStockParagraph = doc.Content.Paragraphs.Add();
                lowStockParagraph.Range.Text = "Itens com Baixo Estoque:";
                lowStockParagraph.Range.Font.Bold = 1;
                lowStockParagraph.Range.InsertParagraphAfter();
                lowStockParagraph.Range.Font.Bold = 0;
                Paragraph lowstockItemsParagraph = doc.Content.Paragraphs.Add();
                // LowStockList and OutOfStockList return ready-made text, placed as each
                // paragraph's whole content.
                lowstockItemsParagraph.Range.Text = Item.LowStockList();
                lowstockItemsParagraph.Range.InsertParagraphAfter();
                Paragraph outOfStockParagraph = doc.Content.Paragraphs.Add();
                outOfStockParagraph.Range.Text = "Itens com Estoque Esgotado:";
                outOfStockParagraph.Range.Font.Bold = 1;
                outOfStockParagraph.Range.InsertParagraphAfter();
                outOfStockParagraph.Range.Font.Bold = 0;
                Paragraph outofstockItemsParagraph = doc.Content.Paragraphs.Add();
                outofstockItemsParagraph.Range.Text = Item.OutOfStockList();
                outofstockItemsParagraph.Range.InsertParagraphAfter();
                Paragraph recommendationStockParagraph = doc.Content.Paragraphs.Add();
                recommendationStockParagraph.Range.Text = "Sugestões Referentes ao Estoque:";
                recommendationStockParagraph.Range.Font.Bold = 1;
                recommendationStockParagraph.Range.InsertParagraphAfter();
                recommendationStockParagraph.Range.Font.Size = 12;
                recommendationStockParagraph.Range.Font.Bold = 0;
                Paragraph recommendationTxtParagraph = doc.Content.Paragraphs.Add();
                // Fixed recommendation text, not computed from any data.
                recommendationTxtParagraph.Range.Text = "Com base nos níveis atuais de inventário e nas tendências de vendas, recomenda-se repor os produtos com baixo estoque e com estoque esgotado listados acima para manter níveis de estoque ideais e evitar possíveis rupturas de estoque. Considere ajustar as quantidades de pedidos com base na demanda sazonal.";
                recommendationTxtParagraph.Range.InsertParagraphAfter();
                recommendationTxtParagraph.Range.InsertParagraphAfter();
                // Customer Analysis
                Paragraph CustomerParagraph = doc.Content.Paragraphs.Add();
                CustomerParagraph.Range.Text = "Análise de Clientes";
                CustomerParagraph.Range.Font.Size = 16;
                CustomerParagraph.Range.Font.Bold = 1;
                CustomerParagraph.Range.InsertParagraphAfter();
                Paragraph topCustomersParagraph = doc.Content.Paragraphs.Add();
                topCustomersParagraph.Range.Text = "Principais Clientes:";
                topCustomersParagraph.Range.Font.Bold = 1;
                topCustomersParagraph.Range.InsertParagraphAfter();
                topCustomersParagraph.Range.Font.Bold = 0;
                // Top customers fill a 3 × 2 table with the Customer name and TotalPurchases
                // formatted with LTool.QuerencyL. The loop stops at the first missing row.
                Table mostRecurringCustomers = doc.Tables.Add(topCustomersParagraph.Range, 3, 2); // 3 rows, 2 columns
                Sale.TopCustomers(date);
                for (int i = 1; i <= 3; i++)
                {
                    if (!Sale.loader.Read())
                    {
                        break;
                    }
                    mostRecurringCustomers.Cell(i, 1).Range.Text = Sale.loader["Customer"].ToString();
                    mostRecurringCustomers.Cell(i, 2).Range.Text = decimal.Parse(Sale.loader["TotalPurchases"].ToString()).ToString(LTool.QuerencyL);
                }
                Sale.Reset();
                topCustomersParagraph.Range.InsertParagraphAfter();
                // Periodic Analysis and Sales Detailing
                Paragraph periodicTitleParagraph = doc.Content.Paragraphs.Add();
                periodicTitleParagraph.Range.Text = "Análise Periódica";
                periodicTitleParagraph.Range.Font.Size = 16;
                periodicTitleParagraph.Range.Font.Bold = 1;
                periodicTitleParagraph.Range.InsertParagraphAfter();
                Paragraph periodicParagraph = doc.Content.Paragraphs.Add();
                periodicTitleParagraph.Range.Font.Size = 15;
                periodicParagraph.Range.Text = "Comparação com o Período Anterior:\n";
                periodicTitleParagraph.Range.Font.Size = 16;
                periodicTitleParagraph.Range.Font.Bold = 0;
                // Growth values are formatted with "F1", one decimal place, so 12.36 becomes
                // "12.4", followed by a percent sign.
                periodicParagraph.Range.Text = "- Progresso de Vendas: " + Sale.SaleGrowth(date).ToString("F1") + "%" + "\n" + "- Progresso de Transações: " + Sale.TransactionsGrowth(date).ToString("F1") + "%";
                periodicParagraph.Range.InsertParagraphAfter();
                periodicParagraph.Range.InsertParagraphAfter();
                //POSWARE COMMENTS
                Paragraph PosWareCommentsParagraph = doc.Content.Paragraphs.Add();
                PosWareCommentsParagraph.Range.Text = "Notas e Recomendações do PosWare";
                PosWareCommentsParagraph.Range.Font.Size = 16;
                PosWareCommentsParagraph.Range.Font.Bold = 1;
                PosWareCommentsParagraph.Range.InsertParagraphAfter();
                Paragraph observationsParagraph = doc.Content.Paragraphs.Add();
                observationsParagraph.Range.Text = "Observações:";
                observationsParagraph.Range.Font.Bold = 0;
                observationsParagraph.Range.Text = "- Fique de olho nos itens de baixo estoque" + "\n" + "- Aumente o estoque dos itens mais vendidos";
                //break page
                Object pageBreak = WdBreakType.wdPageBreak;
                // A page break is inserted at the notes heading's range; the contact section is
                // added after it.
                PosWareCommentsParagraph.Range.InsertBreak(ref pageBreak);
                // Contact information
                Paragraph ContacttParagraph = doc.Content.Paragraphs.Add();
                // Contact section: a centred heading, a fixed contact text block and a fixed
                // attribution line.
                ContacttParagraph.Range.Text = "Contact Information";
                ContacttParagraph.Range.Font.Size = 12;
                ContacttParagraph.Range.Font.Bold = 1;
                ContacttParagraph.Alignment = WdParagraphAlignment.wdAlignParagraphCenter;
                ContacttParagraph.Range.InsertParagraphAfter();
                Paragraph details1ContacttParagraph = doc.Content.Paragraphs.Add();
                details1ContacttParagraph.Range.Font.Bold = 0;
                details1ContacttParagraph.Range.Text = "Cel: +000 00 000 0000\nWhatsApp: +000 00 000 0001\nEmail: posware@vendor.example\nWebsite: posware.vendor.example\nAddress: Rua Exemplo, Cidade, País";
                details1ContacttParagraph.Range.InsertParagraphAfter();
                details1ContacttParagraph.Range.InsertParagraphAfter();
                details1ContacttParagraph.Range.Font.Bold = 0;
                details1ContacttParagraph.Range.Text = "O PosWare é uma divisão da Solmero\nEmail: support@vendor.example";
                details1ContacttParagraph.Alignment = WdParagraphAlignment.wdAlignParagraphCenter;
                details1ContacttParagraph.Range.InsertParagraphAfter();
                details1ContacttParagraph.Range.InsertParagraphAfter();
                //Document Integrity
                Paragraph disclaimerParagraph = doc.Content.Paragraphs.Add();
                disclaimerParagraph.Range.Font.Bold = 1;
                disclaimerParagraph.Range.Text = "Legal Disclaimer:\n";
                // The disclaimer embeds the CompanyName setting and is set in 10 pt italic,
                // centred.
                disclaimerParagraph.Range.Text = "This report is confidential and intended for the sole use of the individual or entity to whom it is addressed (" + Prt.Get_String("CompanyName") + "). Any unauthorized review, use, disclosure, or distribution is prohibited.";
                disclaimerParagraph.Range.Font.Size = 10;
                disclaimerParagraph.Range.Font.Italic = 1;
                disclaimerParagraph.Alignment = WdParagraphAlignment.wdAlignParagraphCenter;
                disclaimerParagraph.Range.InsertParagraphAfter();
                // Saved at index 7, then the document is closed and Word quit.
                doc.SaveAs2(DocsPath()[7]);
                doc.Close();
                wordApp.Quit();
            }
            catch (Exception er)
            {
                // Shows the exception text; the caller gets no other signal.
                MessageBox.Show(er.ToString());
            }
        }
        /// <summary>
        /// Overload for a set of dates picked in a WPF calendar. Summary figures, category and
        /// payment counts and growth come from the Sale overloads that take the whole collection.
        /// Top and bottom products, the category and payment tables and top customers are queried
        /// one date at a time. This overload adds a finance-allocation section based on the period
        /// profit.
        /// </summary>
        public void ExportExtensivSalesInsightsToWord(SelectedDatesCollection dates)
        {
            CloseAndReplaceDocument(DocsPath()[7]);
            try
            {
                LTool.Library();
                Tool.Library();
                Microsoft.Office.Interop.Word.Application wordApp = new Microsoft.Office.Interop.Word.Application();
                Microsoft.Office.Interop.Word.Document doc = wordApp.Documents.Add();
                // Add professional title page
                Paragraph deviceTitleParagraph = doc.Content.Paragraphs.Add();
                deviceTitleParagraph.Range.Text = Prt.Get_String("CompanyName");
                deviceTitleParagraph.Range.Font.Size = 21;
                deviceTitleParagraph.Range.Font.Bold = 1;
                deviceTitleParagraph.Alignment = WdParagraphAlignment.wdAlignParagraphCenter;
                deviceTitleParagraph.Range.InsertParagraphAfter();
                Paragraph deviceLogoParagraph = doc.Content.Paragraphs.Add();
                FileInfo devicePosWareLogoPath = new FileInfo(Directory.GetCurrentDirectory() + @"\logo.png");
                if (devicePosWareLogoPath.Exists)
                {
                    deviceLogoParagraph.Range.InlineShapes.AddPicture(devicePosWareLogoPath.FullName);
                }
                else
                {
                    deviceLogoParagraph.Range.InlineShapes.AddPicture(LocalTools.PosWareLogoPath());
                }
                deviceLogoParagraph.Alignment = WdParagraphAlignment.wdAlignParagraphCenter;
                deviceLogoParagraph.Range.InsertParagraphAfter();
                Paragraph titlePageParagraph = doc.Content.Paragraphs.Add();
                titlePageParagraph.Range.Text = "Relatório Profissional de Vendas";
                titlePageParagraph.Range.InsertParagraphAfter();
                titlePageParagraph.Range.Text = "Visão Geral";
                titlePageParagraph.Range.Font.Size = 18;
                titlePageParagraph.Range.Font.Bold = 1;
                titlePageParagraph.Alignment = WdParagraphAlignment.wdAlignParagraphCenter;
                titlePageParagraph.Range.InsertParagraphAfter();
                Paragraph dateTimePosWareParagraph = doc.Content.Paragraphs.Add();
                dateTimePosWareParagraph.Range.Text = "Data/Tempo: " + Tool.DateAndTime() + "\nAuto Processado por: " + system.PosWare;
                dateTimePosWareParagraph.Alignment = WdParagraphAlignment.wdAlignParagraphLeft;
                dateTimePosWareParagraph.Range.InsertParagraphAfter();
                dateTimePosWareParagraph.Range.InsertParagraphAfter();
                // Executive Summary
                Paragraph resumeParagraph = doc.Content.Paragraphs.Add();
                resumeParagraph.Range.Text = "Resumo";
                resumeParagraph.Range.Font.Size = 16;
                resumeParagraph.Range.Font.Bold = 1;
                resumeParagraph.Range.InsertParagraphAfter();
                // Sale.Costs(dates) fills Sale.data for the whole selection. Slot 4 is parsed into
                // a decimal here because the allocation tables later multiply it.
                Sale.Costs(dates);
                // decimal.Parse needs slot 4 to hold plain numeric text; anything else throws and
                // ends the report through the catch.
                decimal profit = decimal.Parse(Sale.data[4]);
                Paragraph summaryContentParagraph = doc.Content.Paragraphs.Add();
                summaryContentParagraph.Range.Font.Bold = 0;
                // Profit is reformatted with LTool.QuerencyL; the other data slots are printed as
                // stored.
                summaryContentParagraph.Range.Text = "Transações: " + Sale.Transactions(dates).ToString(Tool.Q) + "\nValor Médio de Transações: " + Sale.TransactionsAvarageValue(dates).ToString(LTool.QuerencyL) + "\nItens Vendidos: " + Sale.data[0] + "\nMargem/Receita: " + Sale.data[1] + "\nCustos: " + Sale.data[3] + "\nLucro: " + profit.ToString(LTool.QuerencyL);
                summaryContentParagraph.Range.InsertParagraphAfter();
                summaryContentParagraph.Range.InsertParagraphAfter();
                Paragraph bestSoleProductTitleParagraph = doc.Content.Paragraphs.Add();
                bestSoleProductTitleParagraph.Range.Text = "Itens Mais Vendidos:";
                bestSoleProductTitleParagraph.Range.Font.Bold = 1;
                bestSoleProductTitleParagraph.Range.InsertParagraphAfter();
                bestSoleProductTitleParagraph.Range.Font.Bold = 0;
                // Adding top selling products
                Table mostSoldProducts = doc.Tables.Add(bestSoleProductTitleParagraph.Range, 5, 2); // 5 rows, 2 columns
                string tmpDate;
                // Each selected date is queried separately and written into the same table.
                foreach (DateTime date in dates)
                {
                    // The date text is built as day/month/year without zero padding: day 5 of
                    // month 3 gives "5/3/" followed by the year. The Sale date-string queries
                    // receive this form.
                    tmpDate = date.Day.ToString() + "/" + date.Month.ToString() + "/" + date.Year.ToString();
                    Sale.BestSoldProduct(tmpDate);
                    // Every date writes from row 1, so each date that returns rows overwrites the
                    // cells written for earlier dates. Rows that a later date does not reach keep
                    // their earlier values.
                    for (int i = 1; i <= 5; i++)
                    {
                        if (Sale.loader.Read())
                        {
                            mostSoldProducts.Cell(i, 1).Range.Text = Sale.loader["Name"].ToString();
                            mostSoldProducts.Cell(i, 2).Range.Text = decimal.Parse(Sale.loader["MostSold"].ToString()).ToString(LTool.QuerencyL);
                        }
                    }
                    Sale.Reset();
                }
                // Adding lowest selling products
                bestSoleProductTitleParagraph.Range.InsertParagraphAfter();
                Paragraph lowestSoleProductTitleParagraph = doc.Content.Paragraphs.Add();
                lowestSoleProductTitleParagraph.Range.Text = "Itens Menos Vendidos:";
                lowestSoleProductTitleParagraph.Range.Font.Bold = 1;
                lowestSoleProductTitleParagraph.Range.InsertParagraphAfter();
                lowestSoleProductTitleParagraph.Range.Font.Bold = 0;
                Table lowestSoldProducts = doc.Tables.Add(lowestSoleProductTitleParagraph.Range, 5, 2); // 5 rows, 2 columns
                foreach (DateTime date in dates)
                {
                    tmpDate = date.Day.ToString() + "/" + date.Month.ToString() + "/" + date.Year.ToString();
                    Sale.LowestSoldProduct(tmpDate);
                    for (int i = 1; i <= 5; i++)
                    {
                        if (Sale.loader.Read())
                        {
                            lowestSoldProducts.Cell(i, 1).Range.Text = Sale.loader["Name"].ToString();
                            lowestSoldProducts.Cell(i, 2).Range.Text = decimal.Parse(Sale.loader["MostSold"].ToString()).ToString(LTool.QuerencyL);
                        }
                    }
                    Sale.Reset();
                }
                // Detailed Sales
                lowestSoleProductTitleParagraph.Range.InsertParagraphAfter();
                Paragraph detailedParagraph = doc.Content.Paragraphs.Add();
                detailedParagraph.Range.Text = "Detalhamento de Vendas";
                detailedParagraph.Range.Font.Size = 16;
                detailedParagraph.Range.Font.Bold = 1;
                detailedParagraph.Range.InsertParagraphAfter();
                Paragraph categoryTitleParagraph = doc.Content.Paragraphs.Add();
                categoryTitleParagraph.Range.Text = "Vendas por Categorias de Itens:";
                categoryTitleParagraph.Range.Font.Bold = 1;
                categoryTitleParagraph.Range.InsertParagraphAfter();
                categoryTitleParagraph.Range.Font.Bold = 0;
                // The row count for the categories table comes from the whole selection; each
                // per-date query fills at most that many rows.
                int totalContagem = Sale.CategoriesCount(dates);
                // With no categories the table is skipped, leaving only the heading.
                if (totalContagem > 0)
                {
                    Table categoriesTable = doc.Tables.Add(categoryTitleParagraph.Range, totalContagem, 2);
                    foreach (DateTime date in dates)
                    {
                        tmpDate = date.Day.ToString() + "/" + date.Month.ToString() + "/" + date.Year.ToString();
                        Sale.Categories(tmpDate);
                        // The loop stops at the first missing row of the current date's result.
                        for (int i = 1; i <= totalContagem; i++)
                        {
                            if (!Sale.loader.Read())
                            {
                                break;
                            }
                            categoriesTable.Cell(i, 1).Range.Text = Sale.loader["Category"].ToString();
                            categoriesTable.Cell(i, 2).Range.Text = decimal.Parse(Sale.loader["TotalSales"].ToString()).ToString(LTool.QuerencyL);
                        }
                        Sale.Reset();
                    }
                    categoryTitleParagraph.Range.InsertParagraphAfter();
                }
                Paragraph paymentMethodsTitleParagraph = doc.Content.Paragraphs.Add();
                paymentMethodsTitleParagraph.Range.Text = "Vendas por Methodo de Pagamento:";
                paymentMethodsTitleParagraph.Range.Font.Bold = 1;
                paymentMethodsTitleParagraph.Range.InsertParagraphAfter();
                paymentMethodsTitleParagraph.Range.Font.Bold = 0;
                // The same guard and per-date fill apply to payment methods.
                totalContagem = Sale.PaymentMethodsCount(dates);
                if (totalContagem > 0)
                {
                    Table paymentMethodsTable = doc.Tables.Add(paymentMethodsTitleParagraph.Range, totalContagem, 2);
                    foreach (DateTime date in dates)
                    {
                        tmpDate = date.Day.ToString() + "/" + date.Month.ToString() + "/" + date.Year.ToString();
                        Sale.PaymentMethods(tmpDate);
                        for (int i = 1; i <= totalContagem; i++)
                        {
                            if (!Sale.loader.Read())
                            {
                                break;
                            }
                            paymentMethodsTable.Cell(i, 1).Range.Text = Sale.loader["PaymentMethod"].ToString();
                            paymentMethodsTable.Cell(i, 2).Range.Text = decimal.Parse(Sale.loader["TotalSales"].ToString()).ToString(LTool.QuerencyL);
                        }
                        Sale.Reset();
                    }
                    paymentMethodsTitleParagraph.Range.InsertParagraphAfter();
                }
                // Inventory Analysis
                Paragraph inventoryParagraph = doc.Content.Paragraphs.Add();
                inventoryParagraph.Range.Text = "Análise de Inventário/Estoque";
                inventoryParagraph.Range.Font.Size = 16;
                inventoryParagraph.Range.Font.Bold = 1;
                inventoryParagraph.Range.InsertParagraphAfter();
                Paragraph lowStockParagraph = doc.Content.Paragraphs.Add();
                lowStockParagraph.Range.Text = "Itens com Baixo Estoque:";
                lowStockParagraph.Range.Font.Bold = 1;
                lowStockParagraph.Range.InsertParagraphAfter();
                lowStockParagraph.Range.Font.Bold = 0;
                Paragraph lowstockItemsParagraph = doc.Content.Paragraphs.Add();
                lowstockItemsParagraph.Range.Text = Item.LowStockList();
                lowstockItemsParagraph.Range.InsertParagraphAfter();
                Paragraph outOfStockParagraph = doc.Content.Paragraphs.Add();
                outOfStockParagraph.Range.Text = "Itens com Estoque Esgotado:";
                outOfStockParagraph.Range.Font.Bold = 1;
                outOfStockParagraph.Range.InsertParagraphAfter();
                outOfStockParagraph.Range.Font.Bold = 0;
                Paragraph outofstockItemsParagraph = doc.Content.Paragraphs.Add();
                outofstockItemsParagraph.Range.Text = Item.OutOfStockList();
                outofstockItemsParagraph.Range.InsertParagraphAfter();
                Paragraph recommendationStockParagraph = doc.Content.Paragraphs.Add();
                recommendationStockParagraph.Range.Text = "Sugestões Referentes ao Estoque:";
                recommendationStockParagraph.Range.Font.Bold = 1;
                recommendationStockParagraph.Range.InsertParagraphAfter();
                // Customer Analysis
                Paragraph CustomerParagraph = doc.Content.Paragraphs.Add();
                CustomerParagraph.Range.Text = "Análise de Clientes";
                CustomerParagraph.Range.Font.Size = 16;
                CustomerParagraph.Range.Font.Bold = 1;
                CustomerParagraph.Range.InsertParagraphAfter();
                Paragraph topCustomersParagraph = doc.Content.Paragraphs.Add();
                topCustomersParagraph.Range.Text = "Principais Clientes:";
                topCustomersParagraph.Range.Font.Bold = 1;
                topCustomersParagraph.Range.InsertParagraphAfter();
                topCustomersParagraph.Range.Font.Bold = 0;
                // The top-customer table uses the same per-date overwrite pattern, with three rows
                // at most.
                Table mostRecurringCustomers = doc.Tables.Add(topCustomersParagraph.Range, 3, 2); // 3 rows, 2 columns
                string tmpDate2;
                foreach (DateTime date in dates)
                {
                    tmpDate2 = date.Day.ToString() + "/" + date.Month.ToString() + "/" + date.Year.ToString();
                    Sale.TopCustomers(tmpDate2);
                    for (int i = 1; i <= 3; i++)
                    {
                        if (!Sale.loader.Read())
                        {
                            break;
                        }
                        mostRecurringCustomers.Cell(i, 1).Range.Text = Sale.loader["Customer"].ToString();
                        mostRecurringCustomers.Cell(i, 2).Range.Text = decimal.Parse(Sale.loader["TotalPurchases"].ToString()).ToString(LTool.QuerencyL);
                    }
                    Sale.Reset();
                }
                topCustomersParagraph.Range.InsertParagraphAfter();
                // Periodic Analysis and Sales Detailing
                Paragraph periodicTitleParagraph = doc.Content.Paragraphs.Add();
                periodicTitleParagraph.Range.Text = "Análise Periódica";
                periodicTitleParagraph.Range.Font.Size = 16;
                periodicTitleParagraph.Range.Font.Bold = 1;
                periodicTitleParagraph.Range.InsertParagraphAfter();
                Paragraph periodicParagraph = doc.Content.Paragraphs.Add();
                periodicTitleParagraph.Range.Font.Size = 15;
                periodicParagraph.Range.Text = "Comparação com o Período Anterior:\n";
                periodicTitleParagraph.Range.Font.Size = 16;
                periodicTitleParagraph.Range.Font.Bold = 0;
                // Growth uses the collection overloads, each shown with one decimal place.
                periodicParagraph.Range.Text = "- Progresso de Vendas: " + Sale.SaleGrowth(dates).ToString("F1") + "%" + "\n" + "- Progresso de Transações: " + Sale.TransactionsGrowth(dates).ToString("F1") + "%";
                periodicParagraph.Range.InsertParagraphAfter();
                periodicParagraph.Range.InsertParagraphAfter();
                //break page
                Object pageBreak = WdBreakType.wdPageBreak;
                // Page break after the periodic section, before the notes and finance pages.
                periodicParagraph.Range.InsertBreak(ref pageBreak);
                //POSWARE COMMENTS
                Paragraph PosWareCommentsParagraph = doc.Content.Paragraphs.Add();
                PosWareCommentsParagraph.Range.Text = "Notas e Recomendações do PosWare";
                PosWareCommentsParagraph.Range.Font.Size = 16;
                PosWareCommentsParagraph.Range.Font.Bold = 1;
                PosWareCommentsParagraph.Range.InsertParagraphAfter();
                // These font changes act on the stock recommendation heading's range, even though
                // later paragraphs have already been added.
                recommendationStockParagraph.Range.Font.Size = 12;
                recommendationStockParagraph.Range.Font.Bold = 0;
                Paragraph observationsParagraph = doc.Content.Paragraphs.Add();
                // In this overload, the fixed recommendation text sits under the notes heading.
                observationsParagraph.Range.Text = "Com base nos níveis atuais de inventário e nas tendências de vendas, recomenda-se repor os produtos com baixo estoque e com estoque esgotado listados acima para manter níveis de estoque ideais e evitar possíveis rupturas de estoque. Considere ajustar as quantidades de pedidos com base na demanda sazonal.";
                observationsParagraph.Range.InsertParagraphAfter();
                observationsParagraph.Range.InsertParagraphAfter();
                Paragraph fundManagementParagraph = doc.Content.Paragraphs.Add();
                fundManagementParagraph.Range.Font.Bold = 1;
                fundManagementParagraph.Range.Font.Size = 12;
                fundManagementParagraph.Range.Text = "Gestão Financeira inteligente:";
                fundManagementParagraph.Range.InsertParagraphAfter();
                fundManagementParagraph.Range.Font.Bold = 0;
                fundManagementParagraph.Range.Font.Size = 12;
                // Fixed introductory text for the two allocation tables that follow.
                fundManagementParagraph.Range.Text = "De forma a garantir uma gestão financeira saudável e eficiente na sua vida profissional, sugerimos-lhe um dos dois (2) métodos de gestão financeira abaixo. Estes são métodos não tão comuns e são geralmente praticados pela menoria (entidades com boa educação financeira).\nALGUMAS VANTAGENS\n1.Disciplina financeira\n2-Controle de gastos supérfluos\n3-Equilíbrio financeiro.";
                fundManagementParagraph.Range.InsertParagraphAfter();
                fundManagementParagraph.Range.InsertParagraphAfter();
                Paragraph method7515TitleParagraph = doc.Content.Paragraphs.Add();
                method7515TitleParagraph.Range.Font.Bold = 1;
                method7515TitleParagraph.Range.Font.Size = 15;
                method7515TitleParagraph.Range.Text = "MÉTODO 75-15-10";
                method7515TitleParagraph.Range.InsertParagraphAfter();
                // 4 × 3 table: a header row, then investment, savings and obligations with their
                // percentages and amounts. Bold is switched on the whole table range around each
                // header cell write.
                Table method7515Table = doc.Tables.Add(method7515TitleParagraph.Range, 4, 3); // 4 rows, 3 columns
                method7515Table.Range.Font.Bold = 1;
                method7515Table.Cell(1, 1).Range.Text = "ALVO";
                method7515Table.Range.Font.Bold = 0;
                method7515Table.Cell(2, 1).Range.Text = "Investimento";
                method7515Table.Cell(3, 1).Range.Text = "Poupança";
                method7515Table.Cell(4, 1).Range.Text = "Obrigações/Necessidades";
                method7515Table.Range.Font.Bold = 1;
                method7515Table.Cell(1, 2).Range.Text = "PERCENTAGEM";
                method7515Table.Range.Font.Bold = 0;
                method7515Table.Cell(2, 2).Range.Text = "15%";
                method7515Table.Cell(3, 2).Range.Text = "10%";
                method7515Table.Cell(4, 2).Range.Text = "75%";
                method7515Table.Range.Font.Bold = 1;
                method7515Table.Cell(1, 3).Range.Text = "VALOR MONETÁRIO";
                method7515Table.Range.Font.Bold = 0;
                // The amounts are shares of the parsed profit: with a profit of 2,000, 15% is 300,
                // 10% is 200 and 75% is 1,500. A negative profit gives negative shares.
                method7515Table.Cell(2, 3).Range.Text = (profit * 15 / 100).ToString(LTool.QuerencyL);
                method7515Table.Cell(3, 3).Range.Text = (profit * 10 / 100).ToString(LTool.QuerencyL);
                method7515Table.Cell(4, 3).Range.Text = (profit * 75 / 100).ToString(LTool.QuerencyL);
                method7515TitleParagraph.Range.InsertParagraphAfter();
                method7515TitleParagraph.Range.InsertParagraphAfter();
                Paragraph method5020TitleParagraph = doc.Content.Paragraphs.Add();
                method5020TitleParagraph.Range.Font.Bold = 1;
                method5020TitleParagraph.Range.Font.Size = 15;
                method5020TitleParagraph.Range.Text = "MÉTODO 50-30-20";
                method5020TitleParagraph.Range.InsertParagraphAfter();
                // The second allocation table uses the same layout.
                Table method5020Table = doc.Tables.Add(method5020TitleParagraph.Range, 4, 3); // 4 rows, 3 columns
                method5020Table.Range.Font.Bold = 1;
                method5020Table.Cell(1, 1).Range.Text = "ALVO";
                method5020Table.Range.Font.Bold = 0;
                method5020Table.Cell(2, 1).Range.Text = "Investimento";
                method5020Table.Cell(3, 1).Range.Text = "Poupança";
                method5020Table.Cell(4, 1).Range.Text = "Obrigações/Necessidades";
                method5020Table.Range.Font.Bold = 1;
                method5020Table.Cell(1, 2).Range.Text = "PERCENTAGEM";
                method5020Table.Range.Font.Bold = 0;
                method5020Table.Cell(2, 2).Range.Text = "30%";
                method5020Table.Cell(3, 2).Range.Text = "20%";
                method5020Table.Cell(4, 2).Range.Text = "50%";
                method5020Table.Range.Font.Bold = 1;
                method5020Table.Cell(1, 3).Range.Text = "VALOR MONETÁRIO";
                method5020Table.Range.Font.Bold = 0;
                // With a profit of 2,000, 30% is 600, 20% is 400 and 50% is 1,000.
                method5020Table.Cell(2, 3).Range.Text = (profit * 30 / 100).ToString(LTool.QuerencyL);
                method5020Table.Cell(3, 3).Range.Text = (profit * 20 / 100).ToString(LTool.QuerencyL);
                method5020Table.Cell(4, 3).Range.Text = (profit * 50 / 100).ToString(LTool.QuerencyL);
                method5020TitleParagraph.Range.InsertParagraphAfter();
                // Page break before the contact section.
                method5020TitleParagraph.Range.InsertBreak(ref pageBreak);
                // Contact information
                Paragraph ContacttParagraph = doc.Content.Paragraphs.Add();
                ContacttParagraph.Range.Text = "Contact Information";
                ContacttParagraph.Range.Font.Size = 12;
                ContacttParagraph.Range.Font.Bold = 1;
                ContacttParagraph.Alignment = WdParagraphAlignment.wdAlignParagraphCenter;
                ContacttParagraph.Range.InsertParagraphAfter();
                Paragraph details1ContacttParagraph = doc.Content.Paragraphs.Add();
                details1ContacttParagraph.Range.Font.Bold = 0;
                details1ContacttParagraph.Range.Text = "Cel: +000 00 000 0000\nWhatsApp: +000 00 000 0001\nEmail: posware@vendor.example\nWebsite: posware.vendor.example\nAddress: Rua Exemplo, Cidade, País";
                details1ContacttParagraph.Range.InsertParagraphAfter();
                details1ContacttParagraph.Range.InsertParagraphAfter();
                details1ContacttParagraph.Range.Font.Bold = 0;
                details1ContacttParagraph.Range.Text = "O PosWare é uma divisão da Solmero\nEmail: support@vendor.example";
                details1ContacttParagraph.Alignment = WdParagraphAlignment.wdAlignParagraphCenter;
                details1ContacttParagraph.Range.InsertParagraphAfter();
                details1ContacttParagraph.Range.InsertParagraphAfter();
                //Document Integrity
                Paragraph disclaimerParagraph = doc.Content.Paragraphs.Add();
                disclaimerParagraph.Range.Font.Bold = 1;
                disclaimerParagraph.Range.Text = "Legal Disclaimer:\n";
                disclaimerParagraph.Range.Text = "This report is confidential and intended for the sole use of the individual or entity to whom it is addressed (" + Prt.Get_String("CompanyName") + "). Any unauthorized review, use, disclosure, or distribution is prohibited.";
                disclaimerParagraph.Range.Font.Size = 10;
                disclaimerParagraph.Range.Font.Italic = 1;
                disclaimerParagraph.Alignment = WdParagraphAlignment.wdAlignParagraphCenter;
                disclaimerParagraph.Range.InsertParagraphAfter();
                // Saved at index 7, the same file as the single-date overload, so the two
                // overloads replace each other's output.
                doc.SaveAs2(DocsPath()[7]);
                doc.Close();
                wordApp.Quit();
            }
            catch (Exception er)
            {
                MessageBox.Show(er.ToString());
            }
        }
    }
}
