/*
 * Sends the Reporting class's reports to a named printer through System.Drawing.Printing. Most
 * public entry methods reset shared progress fields, store the caller's list in a field, attach a
 * PrintPage handler chosen by whether a list was given, and call Print. A PrintPage handler
 * receives only sender and event args, so all paging state lives in fields. printedItens and p
 * track one-record-per-page reports. printedContents and newPage track tabular reports, which
 * rerun their query on every page and skip ids already drawn. The entry method must reset these
 * fields before Print, and each handler sets HasMorePages to request another page.
 */
using generalTools;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Text;
using System.Timers;
using System.Windows;

namespace LocalLibrary
{
    public partial class Reporting
    {
        /// <summary>
        /// Set only by Resumes when building or printing the job throws: fx receives the full
        /// exception text, sx just the message. Resumes does not clear them on success, so they
        /// keep the last failure.
        /// </summary>
        public String fx;
        public String sx;

        public string[] data;

        /// <summary>
        /// Lists for the page handlers, stored by the Print*Report methods before Print because the
        /// handlers cannot take arguments. tmpcustomerList is reused to carry cost ids and
        /// cash-flow property ids as well as customers.
        /// </summary>
        int[] tmpItensList;
        String[] tmpinvoicesList;
        String[] tmpcustomerList;

        /// <summary>
        /// Assigned from PrintBill's total item count and from BarCodes' quantity before their
        /// print jobs start.
        /// </summary>
        int tmpQuantit;

        /// <summary>
        /// Picks one summary handler from the saved report type and prints it. Returns true when
        /// Print returned without throwing, and false for an unknown report type or any exception.
        /// </summary>
        public bool Resumes(String printerName)
        {
            Tool.Library();
            LTool.Library();

            try
            {
                PrintDocument pd = new System.Drawing.Printing.PrintDocument();
                pd.PrinterSettings.PrinterName = printerName;

                // The tests use substring matching and run in this order, and the first match
                // wins. A report type that contains both "Sells" and "Stock" therefore prints the
                // sales summary.
                if (Prt2.Get_String(key.ReportType).Contains("Sells"))
                {
                    pd.PrintPage += new PrintPageEventHandler(SalesResume_PrintPage);
                }
                else if (Prt2.Get_String(key.ReportType).Contains("Stock"))
                {
                    pd.PrintPage += new PrintPageEventHandler(StockResume_PrintPage);
                }
                else if (Prt2.Get_String(key.ReportType).Contains(key.Invoice.ToString()))
                {
                    pd.PrintPage += new PrintPageEventHandler(InvoicesResume_PrintPage);
                }
                else if (Prt2.Get_String(key.ReportType).Contains("Customer"))
                {
                    pd.PrintPage += new PrintPageEventHandler(CustomerResume_PrintPage);
                }
                else if (Prt2.Get_String(key.ReportType).Contains("Proforma"))
                {
                    pd.PrintPage += new PrintPageEventHandler(ProformaResume_PrintPage);
                }
                else if (Prt2.Get_String(key.ReportType).Contains("Guia"))
                {
                    pd.PrintPage += new PrintPageEventHandler(GuiaResume_PrintPage);
                }
                else
                {
                    // An unmatched report type returns before Print, so no job is spooled and fx
                    // and sx keep whatever they held.
                    return false;
                }
                // Print raises PrintPage for each page before it returns, so rendering is finished
                // once true is returned.
                pd.Print();
                return true;
            }
            catch (Exception error)
            {
                // Both values are kept so that callers can show the short message and still log
                // the full trace.
                fx = error.ToString();
                sx = error.Message;
                return false;
            }
        }

        /// <summary>
        /// A null list selects the short stock report. A list is stored in tmpItensList for the
        /// single-item detail handler. Unlike the other report methods, this one does not touch
        /// resumePage.
        /// </summary>
        public void PrintStockReport(int[] ItensList, String printerName)
        {
            Tool.Library();
            LTool.Library();
            // printedContents holds the ids already drawn in the current job, joined with ';'.
            // Resetting it here stops ids from an earlier job suppressing rows in this one.
            printedContents = ";";
            if (ItensList == null)
            {
                using (PrintDocument pd = new System.Drawing.Printing.PrintDocument())
                {
                    pd.PrinterSettings.PrinterName = printerName;
                    pd.PrintPage += new PrintPageEventHandler(StockShortReport_PrintPage);
                    pd.Print();
                }
            }
            else
            {
                o = 0;
                tmpItensList = ItensList;
                using (PrintDocument pd = new System.Drawing.Printing.PrintDocument())
                {
                    pd.PrinterSettings.PrinterName = printerName;
                    pd.PrintPage += new PrintPageEventHandler(StockSingleItenFullDetails_PrintPage);
                    pd.Print();
                }
            }
        }

        /// <summary>
        /// The selection is the reverse of the stock report: a null list prints the full sales
        /// report, and a given list prints the short report for those items.
        /// </summary>
        public void PrintSalesReport(int[] ItensList, String printerName)
        {
            Tool.Library();
            LTool.Library();
            resumePage = true;
            printedContents = ";";
            if (ItensList == null)
            {
                using (PrintDocument pd = new System.Drawing.Printing.PrintDocument())
                {
                    pd.PrinterSettings.PrinterName = printerName;
                    pd.PrintPage += new PrintPageEventHandler(SalesFullReport_PrintPage);
                    pd.Print();
                }
            }
            else
            {
                tmpItensList = ItensList;
                using (PrintDocument pd = new System.Drawing.Printing.PrintDocument())
                {
                    pd.PrinterSettings.PrinterName = printerName;
                    pd.PrintPage += new PrintPageEventHandler(SalesShortReport_PrintPage);
                    pd.Print();
                }
            }
        }

        /// <summary>
        /// With a list, the invoices are printed one record per page. The first invoice in the list
        /// is then marked as invoiced.
        /// </summary>
        public void PrintInvoiceReport(String[] invoicesList, String printerName)
        {
            Tool.Library();
            LTool.Library();
            resumePage = true;
            printedContents = ";";
            if (invoicesList == null)
            {
                using (PrintDocument pd = new System.Drawing.Printing.PrintDocument())
                {
                    pd.PrinterSettings.PrinterName = printerName;
                    pd.PrintPage += new PrintPageEventHandler(InvoiceFullReport_PrintPage);
                    pd.Print();
                }
            }
            else
            {
                // printedItens ('.'-started) and p (the count of records drawn) are the per-record
                // progress used by single-record handlers such as CostsSingle_PrintPage, and they
                // must start empty and at zero for the first page.
                printedItens = ".";
                p = 0;
                tmpinvoicesList = invoicesList;
                using (PrintDocument pd = new System.Drawing.Printing.PrintDocument())
                {
                    pd.PrinterSettings.PrinterName = printerName;
                    pd.PrintPage += new PrintPageEventHandler(InvoiceShortReport_PrintPage);
                    pd.Print();
                }
                // Print has already run every page at this point, so the mark is applied after
                // rendering. Only the element at index 0 is marked, whatever the length of the
                // list.
                Sale.MarkProcessAsInvoice(invoicesList[0]);
            }
        }

        /// <summary>
        /// Same shape as PrintInvoiceReport, but it marks no sale after printing.
        /// </summary>
        public void PrintProformaReport(String[] invoicesList, String printerName)
        {
            Tool.Library();
            LTool.Library();
            resumePage = true;
            printedContents = ";";
            if (invoicesList == null)
            {
                using (PrintDocument pd = new System.Drawing.Printing.PrintDocument())
                {
                    pd.PrinterSettings.PrinterName = printerName;
                    pd.PrintPage += new PrintPageEventHandler(ProformasList_PrintPage);
                    pd.Print();
                }
            }
            else
            {
                printedItens = ".";
                p = 0;
                tmpinvoicesList = invoicesList;
                using (PrintDocument pd = new System.Drawing.Printing.PrintDocument())
                {
                    pd.PrinterSettings.PrinterName = printerName;
                    pd.PrintPage += new PrintPageEventHandler(Proforma_PrintPage);
                    pd.Print();
                }
            }
        }

        /// <summary>
        /// Same shape as PrintProformaReport, using the guia handlers for the list and
        /// single-record cases.
        /// </summary>
        public void PrintGuiaDeRemessaReport(String[] invoicesList, String printerName)
        {
            Tool.Library();
            LTool.Library();
            resumePage = true;
            printedContents = ";";
            if (invoicesList == null)
            {
                using (PrintDocument pd = new System.Drawing.Printing.PrintDocument())
                {
                    pd.PrinterSettings.PrinterName = printerName;
                    pd.PrintPage += new PrintPageEventHandler(GuiasList_PrintPage);
                    pd.Print();
                }
            }
            else
            {
                printedItens = ".";
                p = 0;
                tmpinvoicesList = invoicesList;
                using (PrintDocument pd = new System.Drawing.Printing.PrintDocument())
                {
                    pd.PrinterSettings.PrinterName = printerName;
                    pd.PrintPage += new PrintPageEventHandler(GuiaDeRemessa_PrintPage);
                    pd.Print();
                }
            }
        }

        /// <summary>
        /// Has no null branch, so a list is always expected. printedContents is not reset here,
        /// only the per-record fields.
        /// </summary>
        public void TmpPrintProformaReport(String[] invoicesList, String printerName)
        {
            Tool.Library();
            LTool.Library();
            resumePage = true;
            printedItens = ".";
            p = 0;
            tmpinvoicesList = invoicesList;
            using (PrintDocument pd = new System.Drawing.Printing.PrintDocument())
            {
                pd.PrinterSettings.PrinterName = printerName;
                pd.PrintPage += new PrintPageEventHandler(TmpProforma_PrintPage);
                pd.Print();
            }
        }

        /// <summary>
        /// The guia counterpart of TmpPrintProformaReport, with the same reset of printedItens and
        /// p and no null branch.
        /// </summary>
        public void TmpPrintGuiaDeRemessaReport(String[] invoicesList, String printerName)
        {
            Tool.Library();
            LTool.Library();
            resumePage = true;
            printedItens = ".";
            p = 0;
            tmpinvoicesList = invoicesList;
            using (PrintDocument pd = new System.Drawing.Printing.PrintDocument())
            {
                pd.PrinterSettings.PrinterName = printerName;
                pd.PrintPage += new PrintPageEventHandler(TmpGuiaDeRemessa_PrintPage);
                pd.Print();
            }
        }

        /// <summary>
        /// A null list prints the full customer report. Otherwise the ids go into tmpcustomerList
        /// for the short report, one record at a time.
        /// </summary>
        public void PrintCustomersReport(String[] customerList, String printerName)
        {
            Tool.Library();
            LTool.Library();
            resumePage = true;
            printedContents = ";";
            if (customerList == null)
            {
                using (PrintDocument pd = new System.Drawing.Printing.PrintDocument())
                {
                    pd.PrinterSettings.PrinterName = printerName;
                    pd.PrintPage += new PrintPageEventHandler(customerFullReport_PrintPage);
                    pd.Print();
                }
            }
            else
            {
                printedItens = ".";
                p = 0;
                tmpcustomerList = customerList;
                using (PrintDocument pd = new System.Drawing.Printing.PrintDocument())
                {
                    pd.PrinterSettings.PrinterName = printerName;
                    pd.PrintPage += new PrintPageEventHandler(customerShortReport_PrintPage);
                    pd.Print();
                }
            }
        }

        /// <summary>
        /// Takes no list and resets none of the shared progress fields before printing the IRPC
        /// page.
        /// </summary>
        public void PrintIRPCReport(String printerName)
        {
            Tool.Library();
            LTool.Library();
            using (PrintDocument pd = new System.Drawing.Printing.PrintDocument())
            {
                pd.PrinterSettings.PrinterName = printerName;
                pd.PrintPage += new PrintPageEventHandler(IRPC_PrintPage);
                pd.Print();
            }
        }

        /// <summary>
        /// A null list prints the cost table filtered by the saved TargetName and TargetDate. A
        /// list of cost ids goes through tmpcustomerList, which CostsSingle_PrintPage reads, one
        /// cost per page.
        /// </summary>
        public void PrintCostsReport(String[] costsList, String printerName)
        {
            Tool.Library();
            LTool.Library();
            resumePage = true;
            printedContents = ";";
            if (costsList == null)
            {
                using (PrintDocument pd = new System.Drawing.Printing.PrintDocument())
                {
                    pd.PrinterSettings.PrinterName = printerName;
                    pd.PrintPage += new PrintPageEventHandler(CostsMultiple_PrintPage);
                    pd.Print();
                }
            }
            else
            {
                printedItens = ".";
                p = 0;
                tmpcustomerList = costsList;
                using (PrintDocument pd = new System.Drawing.Printing.PrintDocument())
                {
                    pd.PrinterSettings.PrinterName = printerName;
                    pd.PrintPage += new PrintPageEventHandler(CostsSingle_PrintPage);
                    pd.Print();
                }
            }
        }

        /// <summary>
        /// Mirrors PrintCostsReport for KeshFlow records: null prints the table, and a list prints
        /// one record per page via tmpcustomerList.
        /// </summary>
        public void PrintKeshFlowReport(String[] PropertiesList, String printerName)
        {
            Tool.Library();
            LTool.Library();

            resumePage = true;
            printedContents = ";";

            if (PropertiesList == null)
            {
                using (PrintDocument pd = new System.Drawing.Printing.PrintDocument())
                {
                    pd.PrinterSettings.PrinterName = printerName;
                    pd.PrintPage += new PrintPageEventHandler(KeshFlowMultiple_PrintPage);
                    pd.Print();
                }
            }
            else
            {
                printedItens = ".";
                p = 0;
                tmpcustomerList = PropertiesList;
                using (PrintDocument pd = new System.Drawing.Printing.PrintDocument())
                {
                    pd.PrinterSettings.PrinterName = printerName;
                    pd.PrintPage += new PrintPageEventHandler(KeshFlow_PrintPage);
                    pd.Print();
                }
            }
        }

        /// <summary>
        /// Prints a receipt from pre-formatted item text whose lines are separated by '\n'. The
        /// page handler is an inline lambda, so it can use the totals and company details directly.
        /// companyInformation needs at least four entries, read as [0] phone, [1] taxpayer number,
        /// [2] document prefix and [3] a free line.
        /// </summary>
        public void PrintBill(String shoppingItens, int totalItemsQuantity, decimal totalPrice, String tax, String invoiceNumber, String[] companyInformation, String printerName, decimal exceptionPrice)
        {
            Tool.Library();
            LTool.Library();
            using (PrintDocument pd = new System.Drawing.Printing.PrintDocument())
            {
                // The sale is marked before the exceptionPrice check, so it is marked even when
                // the receipt is not printed.
                Sale.MarkProcessAsInvoice(invoiceNumber);
                // For example, exceptionPrice 500 and totalPrice 400 returns here. The document is
                // disposed and nothing is printed.
                if (exceptionPrice >= totalPrice)
                {
                    return;
                }
                // Invoice is a shared field. It is the working copy that the handler appends the
                // totals to and strips of '=' characters.
                Invoice = shoppingItens;
                pd.PrinterSettings.PrinterName = printerName;
                pd.DocumentName = "Recibo de Compra";
                // Captured by the lambda, so it survives between page events of this job. It
                // counts the Invoice lines already drawn, and each new page resumes after them.
                int printedLines = 0;
                pd.PrintPage += (object sender, PrintPageEventArgs e) =>
                {
                    try
                    {
                        // Cleared first so that an exception caught below ends the job after the
                        // current page.
                        e.HasMorePages = false;

                        LTool.Library();

                        Graphics g = e.Graphics;

                        var o = LTool.o;
                        var r = LTool.r;

                        Pen pen = new Pen(Color.Black, float.Parse("0.5".Replace(o, r)));

                        SolidBrush rdPincelBlack = new SolidBrush(Color.Black);

                        Font fontg = new Font("Courier New", 9, System.Drawing.FontStyle.Bold);
                        Font fonte = new Font("Courier New", 8, System.Drawing.FontStyle.Bold);
                        Font fonts = new Font("Courier New", 7, System.Drawing.FontStyle.Bold);

                        SolidBrush pincelBlack = new SolidBrush(Color.Black);   //Black

                        int pageLimit = 330;
                        int loop = 0;
                        int page = 0;

                        // The header, column titles and footer are drawn on every page, and only
                        // the item lines continue across pages.
                        String header = "FORMAS DE PAGO: CASH*CARD*SMS" + '\n' +
                        "DEVOLUCAO DENTRO DOS 7-DIAS COM FATURA" + '\n' +
                        "DEVOLUCAO PARA ARTIGOS COM DEFEITO: A PARTIR DA DATA DA COMPRA (7 dias)";

                        g.DrawString(header, fonte, rdPincelBlack, new PointF(40, 32));

                        g.DrawString("Taxpayer:" + companyInformation[1], fonte, rdPincelBlack, new PointF(40, 80));

                        g.DrawString("TEL:" + companyInformation[0], fonte, rdPincelBlack, new PointF(240, 80));

                        // This reassigns the captured parameter, so later pages see the
                        // already-trimmed number. For example, "DIG42" becomes "42" and is written
                        // after the "003" in the document number.
                        invoiceNumber = invoiceNumber.Replace("DIG", "");
                        g.DrawString("DOC#:FR " + Tool.Firstcharacters(companyInformation[2], 5) + "003" + invoiceNumber, fonte, rdPincelBlack, new PointF(500, 80));

                        g.DrawString(Tool.FullDate(), fonte, rdPincelBlack, new PointF(40, 115));

                        g.DrawString(companyInformation[3], fonte, rdPincelBlack, new PointF(40, 150));

                        g.DrawString("Moeda/Currency: MTS", fonte, rdPincelBlack, new PointF(500, 115));

                        g.DrawString("CAIXA A", fonte, rdPincelBlack, new PointF(500, 150));

                        g.DrawString("BASE", fonte, rdPincelBlack, new PointF(35, 190));
                        g.DrawString("CODIGO E DESIGNACAO DOS ARTIGOS", fonte, rdPincelBlack, new PointF(120, 190));
                        g.DrawString("QTD", fonte, rdPincelBlack, new PointF(370, 190));
                        g.DrawString("PRECO", fonte, rdPincelBlack, new PointF(440, 190));
                        g.DrawString("DESC", fonte, rdPincelBlack, new PointF(530, 190));
                        g.DrawString("IVA", fonte, rdPincelBlack, new PointF(590, 190));
                        g.DrawString("TOTAL", fonte, rdPincelBlack, new PointF(645, 190));

                        // Y position of the first item line, below the column titles at 190.
                        int refreshRecipient = 240;

                        // The totals block is appended only on the first page, when printedLines
                        // is 0. Later pages reuse the extended text, so the totals are never added
                        // twice.
                        if (printedLines == 0)
                        {
                            Invoice += "===========================".PadRight(49) + (((char)10))
                                        + "Total Qty of Items: " + totalItemsQuantity.ToString() + (((char)10))
                                        + "Total da Venda " + totalPrice.ToString("#,#0.00")
                                        + ((char)10) + ((char)10) + ((char)10);
                        }

                        tmpQuantit = totalItemsQuantity;

                        char limit;
                        // Removes every '=' by walking from the end, so a removal never shifts the
                        // characters still to be visited. The 27 '=' of the separator vanish and
                        // leave only its 22 padding spaces. Any '=' in the item text is removed
                        // too.
                        for (int a = Invoice.Length; a > 0; a--)
                        {
                            try
                            {
                                limit = Invoice[a - 1];
                                if (limit == '=')
                                {
                                    Invoice = Invoice.Remove(a - 1, 1);
                                }
                            }
                            catch (Exception)
                            { }
                        }

                        foreach (String a in Invoice.Split((char)10).Skip(printedLines))
                        {
                            // When the next row would cross the footer rule at 980, another page
                            // is requested and the remaining lines wait for it.
                            if (refreshRecipient + 17 > 980)
                            {
                                e.HasMorePages = true;
                                break;
                            }
                            g.DrawString(a, fonte, pincelBlack, new PointF(35, refreshRecipient));
                            printedLines++;
                            if (loop++ >= pageLimit)
                            {
                                refreshRecipient = 30;
                                loop = 0;
                                page++;
                            }
                            refreshRecipient += 17;
                        }

                        // The footer rule and the return rules sit at fixed positions from 980
                        // down and are repeated on each page.
                        g.DrawLine(pen, 1, 980, 1200, 980);
                        g.DrawString("Moeda/Currency:   MTS", fonts, rdPincelBlack, new PointF(35, 1010));
                        g.DrawString("Mercadorias/serviços foram postas à colocação em:", fonts, rdPincelBlack, new PointF(35, 1040));
                        g.DrawString("______________/______________/______________  (Flua-Nv-Ano)", fonts, rdPincelBlack, new PointF(35, 1090));
                        g.DrawString("______________/______________/______________  (Data/Hr/Mwas)", fonts, rdPincelBlack, new PointF(35, 1115));
                        g.DrawString("Regras de Devolução", fonts, rdPincelBlack, new PointF(35, 1150));
                        g.DrawString("-Com factura", fonts, rdPincelBlack, new PointF(35, 1175));
                        g.DrawString("-No estado original e com etiqueta", fonts, rdPincelBlack, new PointF(35, 1200));
                        g.DrawString("-Vale crédito apenas", fonts, rdPincelBlack, new PointF(35, 1225));
                        g.DrawString("-Para artigos com defeitos:", fonts, rdPincelBlack, new PointF(35, 1250));
                        g.DrawString("	- Tem de devolver dentro do prazo de 7 dias", fonts, rdPincelBlack, new PointF(35, 1275));
                        g.DrawString("	- Vale crédito apenas", fonts, rdPincelBlack, new PointF(35, 1300));

                        g.DrawLine(pen, 620, 1080, 1185, 1080);

                        g.DrawString("Recibo de compra", fonts, rdPincelBlack, new PointF(430, 1010));
                        g.DrawString("é um de:", fonts, rdPincelBlack, new PointF(430, 1035));
                        g.DrawString("  • Doc. de Designação: Factura, um Recibo, Nota de Entrega,", fonts, rdPincelBlack, new PointF(430, 1060));
                        g.DrawString("	 Proforma, Factura c/ Descontos", fonts, rdPincelBlack, new PointF(430, 1085));
                        g.DrawString("Recibo De Compra", fonts, rdPincelBlack, new PointF(430, 1110));
                    }
                    catch (Exception)
                    {
                    }
                };
                pd.Print();
            }
        }

        /// <summary>
        /// Builds a single line from the company settings. Each non-blank field gets a label,
        /// except the name, and is preceded by four spaces. For example, name "Shop", empty NUIT
        /// and Tel "123" give "    Shop    Tel: 123". Any exception yields "".
        /// </summary>
        private String WaterMarkProcessing()
        {
            try
            {
                String max = "";

                String[] dtr = { Prt.Get_String("CompanyName"), Prt.Get_String("Nuit"), Prt.Get_String("Tel"), Prt.Get_String("Address"), Prt.Get_String("Email") };

                if (!String.IsNullOrWhiteSpace(dtr[1]))
                {
                    dtr[1] = "NUIT: " + dtr[1];
                }

                if (!String.IsNullOrWhiteSpace(dtr[2]))
                {
                    dtr[2] = "Tel: " + dtr[2];
                }

                if (!String.IsNullOrWhiteSpace(dtr[3]))
                {
                    dtr[3] = "Address: " + dtr[3];
                }

                if (!String.IsNullOrWhiteSpace(dtr[4]))
                {
                    dtr[4] = "Email: " + dtr[4];
                }

                // Blank fields are dropped entirely, so missing settings leave no empty label.
                foreach (String a in dtr)
                {
                    if (!String.IsNullOrWhiteSpace(a))
                    {
                        max += "    " + a;
                    }
                }
                return max;
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Resets pageNumber to 1 and printedItens to '.', and stores the size and quantity in
        /// fields before Print. auto selects the BarcodesAuto handler, otherwise BarcodesManual.
        /// Errors are shown in a message box instead of being thrown.
        /// </summary>
        public void BarCodes(int barCodeSize, String printerName, bool auto, int quantit)
        {
            Tool.Library();
            LTool.Library();
            using (PrintDocument pd = new System.Drawing.Printing.PrintDocument())
            {
                try
                {
                    tmpQuantit = quantit;
                    printedItens = ".";
                    pageNumber = 1;
                    tmpbarCodeSize = barCodeSize;
                    pd.PrinterSettings.PrinterName = printerName;
                    pd.DocumentName = "Barcodes";
                    if (auto)
                    {
                        pd.PrintPage += new PrintPageEventHandler(BarcodesAuto);
                    }
                    else
                    {
                        pd.PrintPage += new PrintPageEventHandler(BarcodesManual);
                    }
                    pd.Print();
                }
                catch (Exception error)
                {
                    System.Windows.Forms.MessageBox.Show(error.ToString());
                }
            }
        }

        /// <summary>
        /// Prints one cost from tmpcustomerList per page. On each call it takes the first id not
        /// yet in printedItens, draws it, and asks for another page while p is below the list
        /// length. For example, with three ids, pages one and two set HasMorePages, and page three
        /// prints the last id and resets the progress.
        /// </summary>
        public void CostsSingle_PrintPage(System.Object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            try
            {
                e.HasMorePages = false;

                LTool.Library();

                Pen pen = new Pen(Color.Black, float.Parse("0.5".Replace(LTool.o, LTool.r)));
                SolidBrush brush = new SolidBrush(Color.Black);

                Font font = new Font("Courier New", 12, System.Drawing.FontStyle.Regular);

                int fieldY = 250;

                try
                {
                    // Loads logo.png from the current working directory. If it is missing or
                    // unreadable, the empty catch lets the page print without a logo.
                    e.Graphics.DrawImage(System.Drawing.Image.FromFile("logo.png"), 300, 30, 240, 100);
                }
                catch (Exception)
                {
                }

                e.Graphics.DrawString("COSTS ANALISYS", font, brush, new PointF(320, 130));

                foreach (String a in tmpcustomerList)
                {
                    // Ids already recorded in printedItens are skipped by substring test, so a
                    // duplicate id in the list is printed only once.
                    if (printedItens.Contains(a))
                    {
                        continue;
                    }
                    printedItens += ';' + a;
                    p++;

                    // Loads the cost by id and reads its first row. The column ordinals used are 8
                    // id, 1 department, 2 name, 3 value, 5 registration date and 4 description.
                    Cost.Load(a);
                    Cost.loader.Read();

                    e.Graphics.DrawString("==Single Cost detail==", font, brush, new PointF(70, fieldY));
                    fieldY += 80;
                    e.Graphics.DrawString("ID:  " + Cost.loader.GetString(8), font, brush, new PointF(70, fieldY));
                    fieldY += 30;
                    e.Graphics.DrawString("Department:  " + Cost.loader.GetString(1), font, brush, new PointF(70, fieldY));
                    fieldY += 30;
                    e.Graphics.DrawString("Name:  " + Cost.loader.GetString(2), font, brush, new PointF(70, fieldY));
                    fieldY += 30;
                    // Spaces are stripped and the Tool replacement is applied before
                    // decimal.Parse. A value that still fails to parse throws into the outer
                    // catch, which ends the job with a message box.
                    e.Graphics.DrawString("Value:  " + decimal.Parse(Cost.loader.GetString(3).Replace(" ", "").Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR), font, brush, new PointF(70, fieldY));
                    fieldY += 30;
                    e.Graphics.DrawString("Regist date:  " + Tool.StringMonthDate(Cost.loader.GetString(5)), font, brush, new PointF(70, fieldY));
                    fieldY += 95;
                    e.Graphics.DrawString("Descripion:  ", font, brush, new PointF(80, fieldY));
                    // Wraps the description by building it back to front from index Length down to
                    // 0. The first index is out of range, and its exception is swallowed by the
                    // empty catch. Every 61st step prefixes a '\n', so the breaks are counted from
                    // the end of the text, leaving the shortest line first.
                    int limiter = 0;
                    String products = "";
                    for (int i = Cost.loader.GetString(4).Length; i >= 0; i--)
                    {
                        if (limiter++ < 60)
                        {
                            try
                            {
                                products = Cost.loader.GetString(4)[i].ToString() + products;
                            }
                            catch (Exception)
                            {
                            }
                        }
                        else
                        {
                            limiter = 0;
                            try
                            {
                                products = Cost.loader.GetString(4)[i].ToString() + '\n' + products;
                            }
                            catch (Exception)
                            {
                            }
                        }

                    }
                    fieldY += 55;
                    e.Graphics.DrawString(products, font, brush, new PointF(85, fieldY));

                    // Both branches break, so exactly one cost is drawn per page. HasMorePages
                    // decides whether the handler runs again.
                    if (p < tmpcustomerList.Length)
                    {
                        e.HasMorePages = true;
                        break;
                    }
                    break;
                }
                Cost.loader.Dispose();
                Cost.loader.Close();
                // Once every id has been printed, the progress is cleared so that the next job
                // starts from the beginning of its list.
                if (p >= tmpcustomerList.Length)
                {
                    printedItens = ".";
                    p = 0;
                }

            }
            catch (Exception ccs)
            {
                System.Windows.Forms.MessageBox.Show(ccs.ToString());
            }
        }

        /// <summary>
        /// Prints costs as a table, rerunning the query filtered by the saved TargetName and
        /// TargetDate on every page. Ids already in printedContents are skipped, so each page
        /// continues where the last one stopped. PrintCostsReport must reset printedContents to ';'
        /// first.
        /// </summary>
        public void CostsMultiple_PrintPage(System.Object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            try
            {
                e.HasMorePages = false;
                // newPage counts the rows on this page only, so it restarts at 0 for each page.
                newPage = 0;

                LTool.Library();

                Pen pen = new Pen(Color.Black, float.Parse("0.5".Replace(LTool.o, LTool.r)));
                SolidBrush brush = new SolidBrush(Color.Black);

                Font font = new Font("Courier New", 9, System.Drawing.FontStyle.Regular);

                int fieldY = 170;

                try
                {
                    e.Graphics.DrawImage(System.Drawing.Image.FromFile("logo.png"), 300, 30, 240, 100);
                }
                catch (Exception)
                {
                }

                e.Graphics.DrawString("COSTS ANALISYS", font, brush, new PointF(320, 130));

                e.Graphics.DrawString("==Multiple Costs details==", font, brush, new PointF(70, fieldY));
                fieldY += 60;
                e.Graphics.DrawString("REGIST DATE", font, brush, new PointF(45, fieldY));
                e.Graphics.DrawString("ID", font, brush, new PointF(165, fieldY));
                e.Graphics.DrawString("DEPARTMENT", font, brush, new PointF(280, fieldY));
                e.Graphics.DrawString("NAME", font, brush, new PointF(455, fieldY));
                e.Graphics.DrawString("VALUE", font, brush, new PointF(695, fieldY));

                String id = null;

                // The query is rerun on every page event, because the previous page returned
                // without reading the reader to its end.
                Cost.Load(Prt2.Get_String("TargetName"), Prt2.Get_String("TargetDate"));
                while (Cost.loader.Read())
                {
                    id = Cost.loader.GetString(8);
                    // A substring match against the ';'-joined ids already printed in this job.
                    if (printedContents.Contains(id))
                    {
                        continue;
                    }

                    fieldY += 18;
                    e.Graphics.DrawString(Tool.ShortStringMonthDate(Cost.loader.GetString(5)), font, brush, new PointF(45, fieldY));
                    e.Graphics.DrawString(id, font, brush, new PointF(165, fieldY));
                    e.Graphics.DrawString(Cost.loader.GetString(1), font, brush, new PointF(280, fieldY));
                    e.Graphics.DrawString(Cost.loader.GetString(2), font, brush, new PointF(455, fieldY));
                    e.Graphics.DrawString(decimal.Parse(Cost.loader.GetString(3).Replace(" ", "").Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyL), font, brush, new PointF(695, fieldY));

                    printedContents += id + ";";

                    // newPage is compared before it is incremented, so the 36th row triggers the
                    // break. Rows start at y 248 and step by 18, so the 36th row lands at 878, and
                    // the next page begins with the 37th unprinted id.
                    if (newPage++ >= 35)
                    {
                        newPage = 0;
                        e.HasMorePages = true;
                        return;
                    }

                }

                // This is reached only when the reader runs out on a page with 36 rows or fewer.
                // The early return above leaves the reader open until the next Load.
                Cost.loader.Dispose();
                Cost.loader.Close();
            }

            catch (Exception cs)
            {
                System.Windows.Forms.MessageBox.Show(cs.ToString());
            }
        }

        /// <summary>
        /// The KeshFlow counterpart of CostsSingle_PrintPage, using the same one-record-per-page
        /// progress held in printedItens and p over tmpcustomerList.
        /// </summary>
        public void KeshFlow_PrintPage(System.Object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            try
            {
                e.HasMorePages = false;

                Tool.Library();
                LTool.Library();

                Pen pen = new Pen(Color.Black, float.Parse("0.5".Replace(LTool.o, LTool.r)));
                SolidBrush brush = new SolidBrush(Color.Black);

                Font font = new Font("Courier New", 12, System.Drawing.FontStyle.Regular);

                int fieldY = 250;

                try
                {
                    e.Graphics.DrawImage(System.Drawing.Image.FromFile("logo.png"), 300, 30, 240, 100);
                }
                catch (Exception)
                {
                }

                foreach (String a in tmpcustomerList)
                {
                    if (printedItens.Contains(a))
                    {
                        continue;
                    }
                    printedItens += ';' + a;
                    p++;

                    KFlow.Load(a);
                    KFlow.loader.Read();

                    // The value is parsed before any text is drawn. A parse failure therefore
                    // shows a message box on a page that holds only the logo, after the id has
                    // already been counted in p.
                    String value = decimal.Parse(KFlow.loader.GetString(5).Replace(" ", "").Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);

                    e.Graphics.DrawString("==KESH FLOW ANALISYS==", font, brush, new PointF(70, fieldY));
                    fieldY += 80;
                    e.Graphics.DrawString("Code:  " + KFlow.loader.GetString(1), font, brush, new PointF(70, fieldY));
                    fieldY += 30;
                    e.Graphics.DrawString("Type:  " + KFlow.loader.GetString(2), font, brush, new PointF(70, fieldY));
                    fieldY += 30;
                    e.Graphics.DrawString("Name:  " + KFlow.loader.GetString(3), font, brush, new PointF(70, fieldY));
                    fieldY += 30;
                    e.Graphics.DrawString("Value:  " + value, font, brush, new PointF(70, fieldY));
                    fieldY += 30;
                    e.Graphics.DrawString("Period of activit:  " + KFlow.loader.GetString(6), font, brush, new PointF(70, fieldY));
                    fieldY += 30;
                    // Column 7 is read as a boolean and printed as True or False.
                    e.Graphics.DrawString("Is Active:  " + KFlow.loader.GetBoolean(7).ToString(), font, brush, new PointF(70, fieldY));
                    fieldY += 30;
                    e.Graphics.DrawString("Registation date:  " + Tool.ShortStringMonthDate(KFlow.loader.GetString(8)), font, brush, new PointF(70, fieldY));
                    fieldY += 95;
                    e.Graphics.DrawString("Descripion:  ", font, brush, new PointF(80, fieldY));
                    int limiter = 0;
                    String products = "";
                    // Same back-to-front wrapping as CostsSingle_PrintPage, with a line break
                    // every 61 steps counted from the end of column 4.
                    for (int i = KFlow.loader.GetString(4).Length; i >= 0; i--)
                    {
                        if (limiter++ < 60)
                        {
                            try
                            {
                                products = KFlow.loader.GetString(4)[i].ToString() + products;
                            }
                            catch (Exception)
                            {
                            }
                        }
                        else
                        {
                            limiter = 0;
                            try
                            {
                                products = KFlow.loader.GetString(4)[i].ToString() + '\n' + products;
                            }
                            catch (Exception)
                            {
                            }
                        }

                    }
                    fieldY += 55;
                    e.Graphics.DrawString(products, font, brush, new PointF(85, fieldY));

                    // One record per page. Another page is requested while ids remain, tracked
                    // through p.
                    if (p < tmpcustomerList.Length)
                    {
                        e.HasMorePages = true;
                        break;
                    }
                    break;
                }
                KFlow.loader.Dispose();
                KFlow.loader.Close();
                if (p >= tmpcustomerList.Length)
                {
                    printedItens = ".";
                    p = 0;
                }
            }
            catch (Exception cs)
            {
                System.Windows.Forms.MessageBox.Show(cs.ToString());
            }
        }

        /// <summary>
        /// The table form of the KeshFlow report, with the same paging as CostsMultiple_PrintPage:
        /// the query is rerun per page, rows already in printedContents are skipped, and a new page
        /// follows 36 rows.
        /// </summary>
        public void KeshFlowMultiple_PrintPage(System.Object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            try
            {
                e.HasMorePages = false;
                newPage = 0;

                // This handler does not call LTool.Library() itself. It runs after
                // PrintKeshFlowReport has made that call.
                Pen pen = new Pen(Color.Black, float.Parse("0.5".Replace(LTool.o, LTool.r)));
                SolidBrush brush = new SolidBrush(Color.Black);

                Font font = new Font("Courier New", 8, System.Drawing.FontStyle.Regular);
                Font fontb = new Font("Courier New", 13, System.Drawing.FontStyle.Regular);

                int fieldY = 170;

                try
                {
                    e.Graphics.DrawImage(System.Drawing.Image.FromFile("logo.png"), 300, 30, 240, 100);
                }
                catch (Exception)
                {
                }

                e.Graphics.DrawString("==Keshflow list==", fontb, brush, new PointF(70, fieldY));
                fieldY += 60;
                e.Graphics.DrawString("CODE", font, brush, new PointF(35, fieldY));
                e.Graphics.DrawString("TYPE", font, brush, new PointF(135, fieldY));
                e.Graphics.DrawString("NAME", font, brush, new PointF(225, fieldY));
                e.Graphics.DrawString("VALUE", font, brush, new PointF(425, fieldY));
                e.Graphics.DrawString("PERIOD", font, brush, new PointF(535, fieldY));
                e.Graphics.DrawString("ACTIVE", font, brush, new PointF(635, fieldY));
                e.Graphics.DrawString("DATE", font, brush, new PointF(715, fieldY));

                String id = null;

                // Filtered by the same saved TargetName and TargetDate settings that the cost
                // table uses.
                KFlow.Load(Prt2.Get_String("TargetName"), Prt2.Get_String("TargetDate"));
                while (KFlow.loader.Read())
                {
                    // The code in column 1 serves as the row id for skipping rows already printed
                    // across pages.
                    id = KFlow.loader.GetString(1);
                    if (printedContents.Contains(id))
                    {
                        continue;
                    }

                    String value = decimal.Parse(KFlow.loader.GetString(5).Replace(" ", "").Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyL);

                    fieldY += 18;
                    e.Graphics.DrawString(KFlow.loader.GetString(1), font, brush, new PointF(35, fieldY));
                    e.Graphics.DrawString(KFlow.loader.GetString(2), font, brush, new PointF(135, fieldY));
                    e.Graphics.DrawString(KFlow.loader.GetString(3), font, brush, new PointF(225, fieldY));
                    e.Graphics.DrawString(value, font, brush, new PointF(425, fieldY));
                    e.Graphics.DrawString(KFlow.loader.GetString(6), font, brush, new PointF(535, fieldY));
                    e.Graphics.DrawString(KFlow.loader.GetBoolean(7).ToString(), font, brush, new PointF(635, fieldY));
                    e.Graphics.DrawString(Tool.ShortStringMonthDate(KFlow.loader.GetString(8)), font, brush, new PointF(715, fieldY));

                    printedContents += id + ";";

                    // The 36th row on a page ends it, and the next page event resumes with the
                    // first code not yet in printedContents.
                    if (newPage++ >= 35)
                    {
                        newPage = 0;
                        e.HasMorePages = true;
                        return;
                    }

                }

                KFlow.loader.Dispose();
                KFlow.loader.Close();
            }

            catch (Exception cs)
            {
                System.Windows.Forms.MessageBox.Show(cs.ToString());
            }
        }
    }
}
