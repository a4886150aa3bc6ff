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
        readonly string desktop = Environment.GetEnvironmentVariable("XDG_DESKTOP_DIR");

        public OfficeExportTests()
        {
            // DocsPath writes on the Desktop: here, the test's own folder
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", Path.Combine(Folder, "Desktop"));
            Property settings = new Property();
            settings.StartUP();
            settings.Set_String(key.Currency, "MT");
        }

        public override void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", desktop);
            base.Dispose();
        }

        // pdt.db's Items and Sales tables as Items.StartUP creates them (StartUP names WPF), rows as Items.Add and Salles.Add write them
        static void Pdt(params string[] statements)
        {
            using (var conn = new SQLiteConnection("Data Source=2026/pdt.db"))
            {
                conn.Open();
                new SQLiteCommand("CREATE TABLE Items (Id INTEGER UNIQUE ON CONFLICT FAIL PRIMARY KEY NOT NULL, Code VARCHAR UNIQUE, Category VARCHAR, Name VARCHAR NOT NULL, " +
                    "Unit VARCHAR, Cost VARCHAR, SelPrice VARCHAR, Quantit INT, Supliyer VARCHAR, Date VARCHAR, AddDateTime VARCHAR, UpdateDateTime VARCHAR, image BLOB, " +
                    "BuyMethod VARCHAR, LotesQuantit VARCHAR, ItemsPerLote VARCHAR, WasLowStockAlertDone BOOLEAN, Barcode VARCHAR, UserName VARCHAR, WareHouse VARCHAR NOT NULL, " +
                    "MinimunLevelStock VARCHAR, E VARCHAR, F VARCHAR, G VARCHAR, H VARCHAR, I VARCHAR);" +
                    "CREATE TABLE Sales (Id INTEGER UNIQUE ON CONFLICT FAIL PRIMARY KEY NOT NULL, Code VARCHAR, Category VARCHAR, Name VARCHAR  NOT NULL, Unit VARCHAR, " +
                    "Price VARCHAR, Quantit INT, Customer VARCHAR, Supliyer VARCHAR, SaleDate VARCHAR, AddDateTime VARCHAR, UpdateDateTime VARCHAR, Invoice VARCHAR, State VARCHAR, " +
                    "PaymentMethod VARCHAR, PaymentAmount VARCHAR, PaymentObs VARCHAR, PaymentDate VARCHAR, TaxRegime VARCHAR, DescountMethod VARCHAR, UserName VARCHAR, " +
                    "InvoicePrintState VARCHAR, CustomerAddress VARCHAR, CustomerNuit VARCHAR, D VARCHAR, E VARCHAR, F VARCHAR, G VARCHAR, H VARCHAR, I VARCHAR);" +
                    string.Join("", statements), conn).ExecuteNonQuery();
            }
        }

        static string Item(string code, string category, string name, string cost, string selPrice, int quantit, string buyMethod, string lotes, string itemsPerLote)
        {
            return "INSERT INTO Items VALUES (null,'" + code + "','" + category + "','" + name + "','Pcs','" + cost + "','" + selPrice + "'," + quantit +
                ",'Lda','2/3/2026','2/3/2026','-',null,'" + buyMethod + "','" + lotes + "','" + itemsPerLote + "',False,'560" + code + "','admin','Main','5','-','-','-','-','-');";
        }

        static string Sale(string name, string price, int quantit, string date, string invoice)
        {
            return "INSERT INTO Sales VALUES (null,'C','Food','" + name + "','Pcs','" + price + "'," + quantit + ",'Ana','Lda','" + date + "','" + date +
                "','0','" + invoice + "','-','Cash','0','-','" + date + "','-','-','admin','Original','-','-','-','-','-','-','-','-');";
        }

        [Fact]
        public void Sales_and_stock_reach_SaveAs_with_the_rows_they_select_under_the_DocsPath_names()
        {
            Pdt(Sale("Water", "15", 2, "3/3/2026", "F1"), Sale("Bread", "4", 1, "3/3/2026", "F1"), Sale("Water", "15", 2, "3/3/2026", "F2"), Sale("Water", "15", 9, "4/3/2026", "F3"),
                Item("A1", "Drinks", "Water", "120", "15", 0, "Wholesale", "3", "12"), Item("B1", "Food", "Bread", "2.5", "4", 40, "Retail", "-", "-"),
                Item("B2", "Food", "Milk", "1", "2", 0, "Retail", "-", "-"), Item("P1", "Bakery", "Cake", "30", "8", 10, "Production", "-", "-"));
            new Properts().Set_String(key.ReportDate, "3/3/2026");
            tmpOffice office = new tmpOffice();

            // each returns false here after its save: Mono's Marshal.ReleaseComObject refuses the stand-in's plain objects
            office.ExportSalesToWord();
            office.ExportCurrentStockToWord();

            string sales = File.ReadAllText(office.DocsPath()[0]);
            Assert.EndsWith("PosWare Sales Report.docx", office.DocsPath()[0]);
            Assert.Contains("DAILY SALES REPORT FROM 3/Mar/2026", sales);
            Assert.Contains("KINDS OF SOLD ITEMS: 2\nSOLD ITEMS QUANTITY :      5\nTOTAL MARGIN :      64.00 MT\nINVOICE QUANTITY:  2\nEFFECTIVE DAYS: 1", sales.Replace("\n\n", "\n"));

            string stock = File.ReadAllText(office.DocsPath()[6]).Replace("\n\n", "\n");
            Assert.EndsWith("PosWare Stock Report.docx", office.DocsPath()[6]);
            Assert.Contains("WHOLESALE PRODUCTS REMAINING STOCK\nItems variety: 1\nCategories: 1\nLotes: 3\nItems : 0\nTotal cost: 360.00 MT\nTotal margin: 540.00 MT\nTotal profit: 180.00 MT", stock);
            Assert.Contains("RETAIL PRODUCTS REMAINING STOCK\nItems variety: 1\nCategories: 1\nQuantity: 40\nTotal cost: 100.00 MT", stock);
            Assert.Contains("PRODUCTION PRODUCTS REMAINING STOCK\nItems variety: 1\nCategories: 1\nQuantity: 10\nTotal cost: 30.00 MT\nTotal margin: 80.00 MT\nTotal profit: 50.00 MT", stock);
            Assert.Contains("TOTAL REMAINING STOCK\nItems variety: 3\nCategories: 3\nQuantity: 86\nTotal cost: 490.00 MT\nTotal margin: 780.00 MT\nTotal profit: 290.00 MT", stock);
        }

        [Fact]
        public void The_costs_export_is_refused_without_an_Enterprise_licence()
        {
            tmpOffice office = new tmpOffice();
            Assert.False(office.ExportCostsToExel());
            Assert.Equal("This tool is only allowed for the Enterprise license type", office.sx);
            Assert.False(File.Exists(office.DocsPath()[2]));
        }
    }
}
