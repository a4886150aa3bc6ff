/*
 * Fills the financial year's pdt.db through PdtTables, runs tmpOffice's Word exports and reads the
 * files saved at the paths DocsPath lists, checking the totals written in them. A second test
 * checks that the costs export is refused with no licence installed and leaves no file behind.
 */
using System;
using System.Data.SQLite;
using System.IO;
using generalTools;
using LocalLibrary;
using Xunit;

namespace Tests
{
    // Office exports (tmpOffice) through the plain-text Office stand-in of stubs/Office.
    // Only ExportSalesToWord and ExportCurrentStockToWord run under Mono: the other exports name WPF (MessageBox, SelectedDatesCollection)
    // or stop at a method that does (Customer.Names, Items.LoadLowStock), or at the Enterprise licence check.
    public class OfficeExportTests : InFinancialYear
    {
        /// <summary>
        /// Keeps the previous Desktop setting so Dispose can put it back after each test.
        /// </summary>
        readonly string desktop = Environment.GetEnvironmentVariable("XDG_DESKTOP_DIR");

        public OfficeExportTests()
        {
            // DocsPath writes on the Desktop: here, the test's own folder
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", Path.Combine(Folder, "Desktop"));
            Property settings = new Property();
            settings.StartUP();
            // The suffix of every amount in the reports, as in "64.00 MT".
            settings.Set_String(key.Currency, "MT");
        }

        public override void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", desktop);
            base.Dispose();
        }

        [Fact]
        public void Sales_and_stock_reach_SaveAs_with_the_rows_they_select_under_the_DocsPath_names()
        {
            // Creates only the Items and Sales tables these two exports read.
            PdtTables.Run(PdtTables.Items, PdtTables.Sales);
            PdtTables.AddSale("C", "Food", "Water", "Pcs", 15m, 2, "Ana", "Lda", "3/3/2026", "F1");
            PdtTables.AddSale("C", "Food", "Bread", "Pcs", 4m, 1, "Ana", "Lda", "3/3/2026", "F1");
            PdtTables.AddSale("C", "Food", "Water", "Pcs", 15m, 2, "Ana", "Lda", "3/3/2026", "F2");
            PdtTables.AddSale("C", "Food", "Water", "Pcs", 15m, 9, "Ana", "Lda", "4/3/2026", "F3");
            PdtTables.AddItem("A1", "Drinks", "Water", "Pcs", 120m, 15m, 12, "Lda", "560A1", "2/3/2026", "Wholesale", 3, "Main", 5);
            PdtTables.AddItem("B1", "Food", "Bread", "Pcs", 2.5m, 4m, 40, "Lda", "560B1", "2/3/2026", "Retail", 0, "Main", 5);
            PdtTables.AddItem("B2", "Food", "Milk", "Pcs", 1m, 2m, 0, "Lda", "560B2", "2/3/2026", "Retail", 0, "Main", 5);
            PdtTables.AddItem("P1", "Bakery", "Cake", "Pcs", 30m, 8m, 10, "Lda", "560P1", "2/3/2026", "Production", 0, "Main", 5);
            // ReportDate chooses the day of the sales report: the three sales of 3/3/2026 count,
            // the one of 4/3 does not.
            new Properts().Set_String(key.ReportDate, "3/3/2026");
            tmpOffice office = new tmpOffice();

            // each returns false here after its save: Mono's Marshal.ReleaseComObject refuses the stand-in's plain objects
            office.ExportSalesToWord();
            office.ExportCurrentStockToWord();

            // DocsPath()[0] is the sales report's path and [6] the stock report's, as the EndsWith
            // checks show.
            string sales = File.ReadAllText(office.DocsPath()[0]);
            Assert.EndsWith("PosWare Sales Report.docx", office.DocsPath()[0]);
            Assert.Contains("DAILY SALES REPORT FROM 3/Mar/2026", sales);
            // From the sales of 3/3: Water and Bread are 2 kinds, 2+1+2 make 5 items, 15×2 + 4×1 +
            // 15×2 give 64.00, and F1 and F2 make 2 invoices; blank lines are collapsed first.
            Assert.Contains("KINDS OF SOLD ITEMS: 2\nSOLD ITEMS QUANTITY :      5\nTOTAL MARGIN :      64.00 MT\nINVOICE QUANTITY:  2\nEFFECTIVE DAYS: 1", sales.Replace("\n\n", "\n"));

            string stock = File.ReadAllText(office.DocsPath()[6]).Replace("\n\n", "\n");
            Assert.EndsWith("PosWare Stock Report.docx", office.DocsPath()[6]);
            // Wholesale Water holds 3 lotes of 12 with no loose items: cost 120×3 = 360, margin
            // 15×36 = 540, profit 180; Bread at 2.5 each for 40 costs 100.
            Assert.Contains("WHOLESALE PRODUCTS REMAINING STOCK\nItems variety: 1\nCategories: 1\nLotes: 3\nItems : 0\nTotal cost: 360.00 MT\nTotal margin: 540.00 MT\nTotal profit: 180.00 MT", stock);
            Assert.Contains("RETAIL PRODUCTS REMAINING STOCK\nItems variety: 1\nCategories: 1\nQuantity: 40\nTotal cost: 100.00 MT", stock);
            Assert.Contains("PRODUCTION PRODUCTS REMAINING STOCK\nItems variety: 1\nCategories: 1\nQuantity: 10\nTotal cost: 30.00 MT\nTotal margin: 80.00 MT\nTotal profit: 50.00 MT", stock);
            // Milk with no stock is not counted, so 3 varieties remain: 36+40+10 = 86 items, costs
            // 360+100+30 = 490, margins 540+160+80 = 780, profit 290.
            Assert.Contains("TOTAL REMAINING STOCK\nItems variety: 3\nCategories: 3\nQuantity: 86\nTotal cost: 490.00 MT\nTotal margin: 780.00 MT\nTotal profit: 290.00 MT", stock);
        }

        [Fact]
        public void The_costs_export_is_refused_without_an_Enterprise_licence()
        {
            tmpOffice office = new tmpOffice();
            // No licence is installed under the test's data folder, so the Enterprise check fails,
            // sx holds the message and no file is written.
            Assert.False(office.ExportCostsToExel());
            Assert.Equal("This tool is only allowed for the Enterprise license type", office.sx);
            Assert.False(File.Exists(office.DocsPath()[2]));
        }
    }
}
