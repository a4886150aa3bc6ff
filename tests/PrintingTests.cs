/*
 * Checks that each printing method of Reporting sends the expected jobs to a CUPS PDF queue
 * created for this test object, by reading the text of the resulting PDFs back. The constructor
 * registers the queue and stores currency, company name and taxpayer number, which the pages later
 * show. Each test fills pdt.db tables and then calls Reporting inside Printed. Printed waits for
 * the jobs to complete, maps their numbers to PDF files, and returns the folded text and image
 * count of each. jobsRead is the state shared between calls, so several Printed calls in one test
 * each see only their own new jobs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using generalTools;
using LocalLibrary;
using Xunit;

namespace Tests
{
    // Reporting prints through System.Drawing.Printing to the printer named by the caller. Each test adds a CUPS printer
    // of its own (printer-driver-cups-pdf, with the cupsd that .ci/run starts), so that runs on one machine keep their
    // jobs apart, and makes it the default one: cups-pdf writes each job as a PDF file in ~/PDF, whose text pdftotext
    // reads back. Mono lays a page out in points, so what is drawn past 595 x 842 (right columns, footers) falls off the
    // A4 sheet; the tests read what is on it.
    public class PrintingTests : InFinancialYear
    {
        /// <summary>
        /// The queue name is "PDF-" plus the first 8 hex digits of a fresh Guid, e.g.
        /// "PDF-3f2a9c1b". Printed strips exactly this prefix plus one hyphen from lpstat's job
        /// ids.
        /// </summary>
        readonly string Printer = "PDF-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>
        /// Job numbers already returned by Printed. lpstat -W completed keeps listing old jobs, so
        /// without this a later Printed(0, ...) in the same test would count earlier jobs again.
        /// </summary>
        readonly List<string> jobsRead = new List<string>();
        readonly Reporting report;
        readonly Properts settings = new Properts();

        public PrintingTests()
        {
            // -E enables the queue and makes it accept jobs; -v and -m tie it to the cups-pdf
            // backend and its PPD.
            Run("lpadmin", "-p " + Printer + " -E -v cups-pdf:/ -m lsb/usr/cups-pdf/CUPS-PDF_opt.ppd");
            Environment.SetEnvironmentVariable("PRINTER", Printer);
            foreach (string name in PrinterSettings.InstalledPrinters) { }  // Mono reads the printers anew
            Property year = new Property();
            year.StartUP();
            // "MT" is the currency the pages print after every amount, e.g. "180.00 MT";
            // CompanyName and Nuit appear as "Loja Boa 400123".
            year.Set_String(key.Currency, "MT");
            year.Set_String("CompanyName", "Loja Boa");
            year.Set_String("Nuit", "400123");
            report = new Reporting();
        }

        public override void Dispose()
        {
            // Removes the queue before the base class tears down the financial year, so queues
            // from finished tests do not pile up in cupsd.
            Run("lpadmin", "-x " + Printer);
            Environment.SetEnvironmentVariable("PRINTER", null);
            base.Dispose();
        }

        // pdt.db's tables (PdtTables), in WAL mode as Items.StartUP leaves them, with rows in the columns Items.Add,
        // Salles.Add, Proforma_Add and Guia_Add write (others left empty)
        static void SalesData()
        {
            // Worked totals used by the assertions: Ana bought 2 Water at 15 and 1 Rice at 150 (3
            // items, 30 + 150 = 180). Beto's proforma is 3 x 15 = 45, Carla's guia is 2 x 150 =
            // 300, and stock is 40 + 3 = 43 items.
            PdtTables.Run(PdtTables.Items, PdtTables.Sales, PdtTables.Guias, PdtTables.Proformas,
                "INSERT INTO Items (Code,Category,Name,Unit,Cost,SelPrice,Quantit,Supliyer,Date,BuyMethod,LotesQuantit,ItemsPerLote,WareHouse) VALUES" +
                " ('C1','Drinks','Water','bottle','10','15',40,'Acme','5/3/2026','Retail','-','-','Main'), ('C2','Food','Rice','bag','100','150',3,'Acme','5/3/2026','Wholesale','4','10','Main');" +
                "INSERT INTO Sales (Code,Category,Name,Unit,Price,Quantit,Customer,Supliyer,SaleDate,Invoice,State,PaymentMethod,PaymentAmount,TaxRegime,DescountMethod,InvoicePrintState) VALUES" +
                " ('C1','Drinks','Water','bottle','15',2,'Ana','Acme','5/3/2026','0000001','-','Cash','200','16%','-','Original'), ('C2','Food','Rice','bag','150',1,'Ana','Acme','5/3/2026','0000001','-','Cash','200','16%','-','Original');" +
                "INSERT INTO Proformas (Code,Category,Name,Unit,Price,Quantit,Customer,Supliyer,SaleDate,ProformaNumber,State,TaxRegime,DescountMethod,ProformaPrintState,ProformaExpireDate) VALUES" +
                " ('C1','Drinks','Water','bottle','15',3,'Beto','Acme','6/3/2026','0000001','-','16%','-','Original','20/3/2026');" +
                "INSERT INTO Guias (Code,Category,Name,Unit,Price,Quantit,Customer,Supliyer,SaleDate,GuiaNumber,State,TaxRegime,DescountMethod,GuiaPrintState) VALUES" +
                " ('C2','Food','Rice','bag','150',2,'Carla','Acme','7/3/2026','0000001','-','16%','-','Original');" +
                "PRAGMA journal_mode=WAL;");
        }

        // Runs print, waits until CUPS has done the jobs, and returns the text of each (spaces folded) and the number of
        // images in it, in job order
        string[] Printed(int jobs, Action print)
        {
            // print runs to completion first; only then is CUPS polled, so every job is already
            // queued before the loop begins.
            print();
            string[] done = new string[0];
            // At most 300 polls of 200 ms, i.e. about 60 s. After a timeout, done keeps whatever
            // was found, and the count check at the end fails the test.
            for (int i = 0; i < 300; i++)
            {
                // Each line starts with an id such as "PDF-3f2a9c1b-17". The first field minus the
                // queue name and hyphen gives "17", and jobs read before are removed.
                done = Run("lpstat", "-W completed -o " + Printer).Split('\n').Where(line => line != "")
                    .Select(line => line.Split(' ')[0].Substring(Printer.Length + 1)).Except(jobsRead).ToArray();
                // Waiting also for an empty pending list means that, with jobs = 0, the loop still
                // ends only once nothing is left queued.
                if (done.Length >= jobs && Run("lpstat", "-o " + Printer) == "")
                    break;
                Thread.Sleep(200);
            }
            jobsRead.AddRange(done);
            string folder = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF");
            // Numeric order, so job 10 comes after job 9 (string order would put "10" first).
            // cups-pdf names each file with a "-job_<number>.pdf" ending, which the pattern
            // matches.
            string[] files = done.OrderBy(int.Parse).SelectMany(job => Directory.GetFiles(folder, "*-job_" + job + ".pdf")).ToArray();
            // Whitespace runs fold to one space so assertions ignore layout. pdfimages -list
            // prints two header lines, so a trimmed listing of 6 lines means 4 images, and one of
            // 2 lines means 0.
            string[] texts = files.Select(f => Regex.Replace(Run("pdftotext", "-layout \"" + f + "\" -"), @"\s+", " ") + " images: " + (Run("pdfimages", "-list \"" + f + "\"").Split('\n').Length - 2)).ToArray();
            foreach (string f in files)
                File.Delete(f);
            // Fails when fewer or more PDFs were found than jobs expected, including the timeout
            // case.
            Assert.Equal(jobs, texts.Length);
            return texts;
        }

        static string Run(string program, string arguments)
        {
            using (Process p = Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true }))
            {
                // Standard output is read to the end before WaitForExit and trimmed, so an empty
                // lpstat listing compares equal to "".
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output.Trim();
            }
        }

        // SuppliyersExtract(string, string) is found by reflection: its overload takes WPF's SelectedDatesCollection, which
        // this project does not reference (and whose signature Mono cannot load)
        static bool TakesText(System.Reflection.MethodInfo method)
        {
            // A method with no parameters throws IndexOutOfRangeException, and an unresolvable
            // parameter type throws while loading. Both count as not taking text.
            try { return method.GetParameters()[0].ParameterType == typeof(string); }
            catch (Exception) { return false; }
        }

        [Fact]
        public void Resumes_prints_the_quick_resume_of_the_report_type()
        {
            SalesData();
            // Month 3 of the financial year; the titles show it as March 2026.
            settings.Set_String(key.ReportDate, "3");
            settings.Set_String("Customer", "Ana");
            string[] types = { "MontlySells", "Stock", "MontlyInvoices", "MontlyCustomers", "MontlyProformas", "MontlyGuias" };
            // Six report types, one Resumes call and one job each, so pages[i] belongs to
            // types[i].
            string[] pages = Printed(types.Length, () =>
            {
                foreach (string type in types)
                {
                    settings.Set_String(key.ReportType, type);
                    Assert.True(report.Resumes(Printer));
                }
            });
            // Sells counts nothing (Salles.SalesReport stops at Items.Codes), Stock and Invoices stop after their titles
            // (Items.Product, Salles.LoadInvoices): these name WPF
            Assert.Contains("SALES QUICK RESUME March 2026 ==SALES RESUME== Sold Items quantit:", pages[0]);
            Assert.Contains("RAMEINING STOCK", pages[1]);
            Assert.Contains("INVOICES QUICK RESUME March 2026", pages[2]);
            // Ana: 2 Water + 1 Rice = 3 items, 2 x 15 + 150 = 180.00 paid, on the one invoice
            // 0000001.
            Assert.Contains("CUSTOMERS ACTIVITIES March/2026 Ana ==CUSTOMER RESUME== Sold items: 3 Paid: 180.00 MT Invoices: 1", pages[3]);
            Assert.Contains("==PROFORMAS RESUME== Sold items: 3 Proformas: 1", pages[4]);
            // Carla's guia: 2 bags of Rice at 150 = 300.00.
            Assert.Contains("==GUIAS RESUME== Sold items: 2 Margin: 300.00 MT Guias: 1", pages[5]);

            settings.Set_String(key.ReportType, "Yearly");
            // An unknown report type returns false and queues nothing; Printed(0, ...) then
            // confirms no PDF appeared.
            Printed(0, () => Assert.False(report.Resumes(Printer)));
            settings.Set_String(key.ReportType, "MontlyGuias");
            // A printer name CUPS does not know also returns false, and nothing reaches this
            // test's queue.
            Printed(0, () => Assert.False(report.Resumes("No-such-printer")));
        }

        [Fact]
        public void Reports_print_the_stock_sales_and_documents_listed_or_all()
        {
            SalesData();
            settings.Set_String(key.ReportDate, "3");
            // Nine calls, one job each, in call order; null prints every row and an array narrows
            // the list.
            string[] pages = Printed(9, () =>
            {
                report.PrintStockReport(null, Printer);
                // The selection { 2 } yields a page about Rice, the second item inserted.
                report.PrintStockReport(new[] { 2 }, Printer);
                settings.Set_String(key.ReportType, "MontlySells");
                report.PrintSalesReport(null, Printer);
                report.PrintSalesReport(new[] { 1 }, Printer);
                settings.Set_String(key.ReportType, "MontlyInvoices");
                report.PrintInvoiceReport(null, Printer);
                settings.Set_String(key.ReportType, "MontlyProformas");
                report.PrintProformaReport(null, Printer);
                settings.Set_String(key.ReportType, "MontlyGuias");
                report.PrintGuiaDeRemessaReport(null, Printer);
                settings.Set_String(key.ReportType, "MontlyCustomers");
                settings.Set_String("Customer", "Ana");
                report.PrintCustomersReport(null, Printer);
                report.PrintCustomersReport(new[] { "0000001" }, Printer);
            });
            Assert.Contains("MULTIPLE PRODUCTS STOCK ANALYSIS", pages[0]);
            // Rice's 3 items with 4 lotes; it is listed before Water.
            Assert.Contains("1 Rice 4 Lotes e 3 Items", pages[0]);
            Assert.Contains("2 Water 40 Items", pages[0]);
            Assert.Contains("Rice WHOLE SALE CODE: C2 CATEGORY: Food UNITY: bag LOTES: 4 Lotes ITEMS PER LOTE: 10 Items", pages[1]);
            // 43 = 40 Water + 3 Rice, even though the page details only Rice.
            Assert.Contains("TOTAL ITEMS QUANT: 43 Items", pages[1]);
            Assert.Contains("FULL RESUME TOTAL SOLD ITEMS: 2 TOTAL EARN : 180.00 MT TOTAL INVOICES : 1", pages[2]);
            Assert.Contains("1 Water 0000001 2 bottle", pages[2]);
            // Listing only sale 1 gives Water's 2 x 15 = 30.00.
            Assert.Contains("QUICK RESUME TOTAL SOLD ITEMS: 1 TOTAL EARN : 30.00 MT", pages[3]);
            Assert.Contains("1 Water 0000001 2 bottle", pages[3]);
            Assert.Contains("INVOICES EXTENSIVE REPORT March/2026 NR Invoice ITEMS COST CUSTOMER 1 0000001 3 MT 180.00 Ana", pages[4]);
            // 3 x 15 = 45.00 for Beto's proforma.
            Assert.Contains("PROFORMAS EXTENSIVE REPORT March/2026 NR PROFORMA ITEMS COST CUSTOMER 1 0000001 3 MT 45.00 Beto", pages[5]);
            Assert.Contains("GUIAS EXTENSIVE REPORT March/2026 NR GUIA ITEMS COST CUSTOMER 1 0000001 2 MT 300.00 Carla", pages[6]);
            Assert.Contains("CUSTOMERS ACTIVITIES Ana March/2026 NR Invoice ITEMS COST DATE 1 0000001 3 MT 180.00 5/March/2026", pages[7]);
            // the listed customers' page stops after the company's data, at Salles.CustomerNameByInvoice (it names WPF)
            Assert.Contains("Loja Boa 400123", pages[8]);
        }

        [Fact]
        public void A_stock_list_longer_than_a_page_prints_each_item_once_and_ends()
        {
            // Only the Items table, so the 55 rows below are the whole stock.
            PdtTables.Run(PdtTables.Items);
            string[] names = Enumerable.Range(1, 55).Select(i => "Item" + i).ToArray();
            foreach (string name in names)
                PdtTables.AddItem("C" + name, "Food", name, "bag", 10m, 15m, 2, "Acme", "-", "5/3/2026", "Retail", 0, "Main", 0);
            // Runs on a task with a 60 s limit so that a printing loop that never ends fails the
            // test instead of hanging it.
            string text = Printed(1, () => Assert.True(System.Threading.Tasks.Task.Run(() => report.PrintStockReport(null, Printer)).Wait(60000)))[0];
            // listed by name (Item1, Item10, ..., Item19, Item2, ...), not by Id: 40 rows on the first page (the first 31 on the
            // A4 sheet), the other 15 on the second, numbered anew
            string[] listed = names.OrderBy(name => name, StringComparer.Ordinal).ToArray();
            // Ordinal order puts Item1, Item10–19, Item2, Item20–29, Item3, Item30–39, Item4 and
            // Item40–45 in the first 40 rows. Item46 is the 41st, so it opens the second page as
            // row 1.
            Assert.Contains("1 Item46 2 Items", text);
            // Rows 32–40 are drawn below the sheet and are not checked. The \b bounds keep Item1
            // from matching Item10.
            foreach (string name in listed.Take(31).Concat(listed.Skip(40)))
                Assert.Single(Regex.Matches(text, @"\b" + name + @"\b"));
        }

        [Fact]
        public void The_receipt_and_the_barcode_sheets_print()
        {
            // Four blank 200 x 80 JPEGs, 0.jpg to 3.jpg, in a barcodes folder under the working
            // directory.
            Directory.CreateDirectory("barcodes");
            for (int i = 0; i < 4; i++)
                using (System.Drawing.Bitmap code = new System.Drawing.Bitmap(200, 80))
                    code.Save("barcodes/" + i + ".jpg", System.Drawing.Imaging.ImageFormat.Jpeg);
            // Four calls produce three jobs: the pages are the first bill and the two barcode
            // sheets, so the second bill, with 20 as its last argument, prints nothing.
            string[] pages = Printed(3, () =>
            {
                report.PrintBill("Water x2 30.00\nRice x1 150.00\n", 3, 180m, "16%", "0000001", new[] { "840000000", "400123", "Loja Boa", "Av. 1" }, Printer, 0m);
                report.PrintBill("Water x1 15.00\n", 1, 15m, "16%", "0000002", new[] { "840000000", "400123", "Loja Boa", "Av. 1" }, Printer, 20m);
                report.BarCodes(3, Printer, true, 0);
                report.BarCodes(7, Printer, false, 5);
            });
            Assert.Contains("Taxpayer:400123 TEL:840000000 DOC#:FR Loja 003", pages[0]);
            // The bill's lines end the page with no image; the newlines of the item text show up
            // as single spaces.
            Assert.EndsWith("Water x2 30.00 Rice x1 150.00 Total Qty of Items: 3 Total da Venda 180.00 images: 0", pages[0]);
            Assert.Contains("Loja Boa POSWARE Barcodes - ", pages[1]);
            Assert.Contains("Size 3 Page 1", pages[1]);
            Assert.Contains("Size 7 Page 1", pages[2]);
            Assert.EndsWith("images: 4", pages[1]);
            Assert.EndsWith("images: 5", pages[2]);
        }

        [Fact]
        public void Comparisons_and_extracts_print()
        {
            settings.Set_String(key.ReportType, "TimeIntervalSells");
            settings.Set_String("TargetName", "Acme");
            // The comparison page takes its name and amount from this array: "Ana" and "180.00
            // MT".
            report.data = new[] { "", "Ana", "D", "180.00 MT", "Customers" };
            // TimeInterval reads unpaid sales from a Sales table with the columns of its query (no StartUP here makes it):
            // 25 rows, more than one page holds
            PdtTables.Run("CREATE TABLE Sales (Invoice VARCHAR, Client VARCHAR, Paid VARCHAR, Balance VARCHAR, Date VARCHAR, Dn VARCHAR, Product VARCHAR);" +
                string.Concat(Enumerable.Range(1, 25).Select(i => "INSERT INTO Sales VALUES ('F" + i + "','Ana','0','" + i + "0.00','2026-03-" + i.ToString("00") + " 10:00:00','','');")));
            string[] pages = Printed(5, () =>
            {
                // Former 100.00, actual 180.00; the page prints the variance 80.00 = 180.00 -
                // 100.00.
                Assert.True(report.Comparizon(new[] { "1" }, new[] { "2" }, new[] { "100.00", "180.00", "80.00", "20.00", "+", "+", "MT ", "MT " }, Printer));
                var interval = System.Threading.Tasks.Task.Run(() => report.TimeInterval(new[] { "180.00 MT", "2026", "3" }, Printer));
                Assert.True(interval.Wait(60000) && interval.Result);
                // Picks the overload whose first parameter is a string; its period "32026" comes
                // back as the page's period text.
                Assert.True((bool)typeof(Reporting).GetMethods().Single(m => m.Name == "SuppliyersExtract" && TakesText(m)).Invoke(report, new object[] { "32026", Printer }));
                // Neither call takes a printer name; their jobs still land on this test's queue,
                // which PRINTER makes the default.
                report.PrintMixExtracts(new[] { "Sales: 180.00 MT", "", "==INDICATORS==", "Invoices: 1" });
                report.PrintSuppliyerExtractFromMonth("March");
            });
            Assert.Contains("Comparison Ana 180.00 MT", pages[0]);
            Assert.Contains("Former total balance 100.00 Actual total balance 180.00", pages[0]);
            Assert.Contains("Variance (actual - former) 80.00", pages[0]);
            // newest first, 19 rows on the first page (the first 15 on the A4 sheet), the last 6 on the second, the total once
            Assert.Contains("Balance = March 2026 F25 Ana 0 250.00", pages[1]);
            // Newest first: F25 to F11 are on the sheet, F10 to F7 are drawn below it, and F6 to
            // F1 are on the second page. Only the visible rows are checked.
            foreach (int i in Enumerable.Range(1, 6).Concat(Enumerable.Range(11, 15)))
                Assert.Single(Regex.Matches(pages[1], @"\bF" + i + @"\b"));
            // The total is printed once, after the last row, and it is the 180.00 MT passed in,
            // not the sum of the rows' balances.
            Assert.Single(Regex.Matches(pages[1], "Total balance = 180.00 MT"));
            Assert.Contains("Suppliyers extract Period: 32026", pages[2]);
            Assert.Contains("TIMEINTERVALSELLS ==TIME INTERVAL SALES== Sales: 180.00 MT ==INDICATORS== Invoices: 1", pages[3]);
            Assert.Contains("==Extract== Acme On March 2026 InvoiceDate Invoice Itens Price PayMethod", pages[4]);
        }
    }
}
