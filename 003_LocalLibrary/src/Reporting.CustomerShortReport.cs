/*
 * Builds printed reports and PDF mailings from sale records read through the shared Sale loader,
 * using settings read through Prt and Prt2. The page handler renders one invoice per page. It
 * marks each entry of tmpcustomerList as printed in printedItens and asks for another page while
 * HasUnprinted reports entries left, so the print engine's repeated calls drive the loop. Guias,
 * Proformas, Invoices and CustomerInvoices each pick a query from the report type and date in Prt2
 * and return the distinct values of column 12 in first-seen order. SendByEmail renders a PDF in
 * memory, saves it to the Desktop and mails the saved file.
 */
using System;
using System.Data.SQLite;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Net.Mail;
using PdfSharp.Drawing.Layout;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace LocalLibrary
{
    public partial class Reporting
    {
        /// <summary>
        /// Runs once per printed page. Each call draws at most one entry from tmpcustomerList, the
        /// first one that is neither blank nor already in printedItens, and then leaves the loop.
        /// printedItens and p live on the instance, so they carry over between calls and decide
        /// which entry each page shows.
        /// </summary>
        public void customerShortReport_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            // Any exception is caught at the end and its text stored in fx, and End is skipped.
            // HasMorePages is only set true just before the loop exits, so a failure while drawing
            // ends the job.
            try 
            {
                // Defaults to the last page, so an early exit or an exception stops the job
                // instead of asking for another page.
                e.HasMorePages = false;
                // Both library objects are set up on every page before their members (o, r,
                // QuerencyL, Num, Business_TotalPrice) are used below.
                LTool.Library();
                Tool.Library();
                string family = "Times New Roman";
                string date_time = Convert.ToString(DateTime.Today.Day) + "/" + Convert.ToString(DateTime.Today.Month) + "/" + Convert.ToString(DateTime.Today.Year) + " at " + Convert.ToString(DateTime.Now.Hour) + ":" + Convert.ToString(DateTime.Now.Minute) + ":" + Convert.ToString(DateTime.Now.Second);
                SolidBrush drawColor = new SolidBrush(Color.Black);
                System.Drawing.Font drawFont = new System.Drawing.Font(family, 7);
                Pen drawLine1 = new Pen(Color.Black, 1);
                Pen drawLine = new Pen(Color.Black, float.Parse("0.5".Replace(LTool.o, LTool.r)));
                /////////Fonts
                System.Drawing.Font gerenal = new System.Drawing.Font(family, 9, FontStyle.Regular);
                System.Drawing.Font gerenalX = new System.Drawing.Font(family, 9, FontStyle.Regular);//Cabeçalho
                System.Drawing.Font gerenalFontContacts = new System.Drawing.Font(family, 12, FontStyle.Regular);
                System.Drawing.Font gerenalSmall = new System.Drawing.Font(family, 9, FontStyle.Regular);
                System.Drawing.Font gerenalSmallX = new System.Drawing.Font(family, 8, FontStyle.Regular);
                System.Drawing.Font gerenalFont = new System.Drawing.Font(family, 18, FontStyle.Regular);
                System.Drawing.Font gerenalFontSubContacts = new System.Drawing.Font(family, 11, FontStyle.Regular);
                System.Drawing.Font gerenalFontInvoice = new System.Drawing.Font(family, 28, FontStyle.Regular);
                ////
                int startIndex = 180;
                int counter = 1;
                foreach (string customer in tmpcustomerList)
                {
                    if (string.IsNullOrWhiteSpace(customer)) continue;  // Skip empty or whitespace customer
                    // IsPrinted checks the semicolon-joined printedItens string, so an entry
                    // printed on an earlier page call is passed over here.
                    if (IsPrinted(printedItens, customer)) continue;      // prevent duplicates

                    // Marking happens before drawing, so an entry that fails partway through is
                    // still skipped on any later page call.
                    printedItens += ";" + customer;  // mark as printed
                    // p counts the entries taken for printing across all page calls.
                    p++;

                    // The total and the tax settings start fresh for each entry. If the entry has
                    // no sale rows, TaxRegime and DescountMethod stay null and TaxProcess receives
                    // a zero total.
                    decimal total_sum = 0;
                    string TaxRegime = null;
                    string DescountMethod = null;
                    ////////Cabeçalho/////
                    try
                    {
                        // The logo is optional: if logo.png cannot be loaded, the exception is
                        // swallowed and the header text still prints.
                        e.Graphics.DrawImage(
                        Image.FromFile("logo.png"),
                        new Rectangle(50, 5, 150, 100));
                    }
                    catch (Exception)
                    {
                    }
                    // Company fields come from Prt and stack down the left margin in 20-unit steps
                    // from y 110 to 170. The invoice title and customer block form a right-hand
                    // column at x 550.
                    e.Graphics.DrawString(Prt.Get_String("CompanyName"), gerenalFont, drawColor, new PointF(50, 80));
                    e.Graphics.DrawString(Prt.Get_String("Nuit") + "", gerenalFontSubContacts, drawColor, new PointF(50, 110));
                    e.Graphics.DrawString(Prt.Get_String("Address") + "", gerenalFontSubContacts, drawColor, new PointF(50, 130));
                    e.Graphics.DrawString(Prt.Get_String("Tel") + "", gerenalFontSubContacts, drawColor, new PointF(50, 150));
                    e.Graphics.DrawString(Prt.Get_String("Email") + "", gerenalFontSubContacts, drawColor, new PointF(50, 170));
                    e.Graphics.DrawString("Invoice", gerenalFontInvoice, drawColor, new PointF(550, 20));
                    e.Graphics.DrawString("CUSTOMER DETAILS", gerenalFontContacts, drawColor, new PointF(550, 65));
                    ///////////////
                    //////Customer Detatils/////
                    string CustomerName = Sale.CustomerNameByInvoice(customer);
                    // The customer is looked up by the name that Sale.CustomerNameByInvoice
                    // returns for this entry. Only the first row is read, and its columns 2, 1, 6,
                    // 3 and 5 fill the right-hand block from y 90 to 170.
                    Customer customerInfo = new Customer();
                    customerInfo.Load("nome", CustomerName);
                    customerInfo.loader.Read();
                    e.Graphics.DrawString(customerInfo.loader.GetString(2), gerenalFontSubContacts, drawColor, new PointF(550, 90));
                    e.Graphics.DrawString("Nuit/Code: " + customerInfo.loader.GetString(1), gerenalFontSubContacts, drawColor, new PointF(550, 110));
                    e.Graphics.DrawString(customerInfo.loader.GetString(6), gerenalFontSubContacts, drawColor, new PointF(550, 130));
                    e.Graphics.DrawString(customerInfo.loader.GetString(3), gerenalFontSubContacts, drawColor, new PointF(550, 150));
                    e.Graphics.DrawString(customerInfo.loader.GetString(5), gerenalFontSubContacts, drawColor, new PointF(550, 170));
                    /////////////////
                    /////Header/////
                    startIndex += 50;
                    // Column titles sit 50 below the initial startIndex of 180, at y 230. The x
                    // positions 100, 150, 490 and 600 are reused for every item row so values line
                    // up under their titles.
                    e.Graphics.DrawString("NR", gerenal, drawColor, new PointF(100, startIndex));
                    e.Graphics.DrawString("NAME", gerenal, drawColor, new PointF(150, startIndex));
                    e.Graphics.DrawString("QUANTITY", gerenal, drawColor, new PointF(490, startIndex));
                    e.Graphics.DrawString("PRICE", gerenal, drawColor, new PointF(600, startIndex));
                    ////////////////
                    ////Items/////
                    startIndex += 15;
                    // Loads this entry's sale lines into the shared Sale.loader, which is then
                    // read forward-only until it is exhausted.
                    Sale.LoadByInvoices(customer);
                    while (Sale.loader.Read())
                    {
                        // Quantity comes from column 6 and the unit price text from column 5.
                        int Qtd = Sale.loader.GetInt32(6);
                        // The price text has Tool.o and the configured currency string stripped
                        // before decimal.Parse. Business_TotalPrice then combines it with the
                        // quantity, and that line amount is shown in the PRICE column and added to
                        // total_sum.
                        decimal price = Tool.Business_TotalPrice(decimal.Parse(Sale.loader.GetString(5).Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), null)), Sale.loader.GetInt32(6));
                        total_sum = total_sum + price;
                        // Every row overwrites these two values, so the ones from the last line
                        // read are passed to TaxProcess.
                        TaxRegime = Sale.loader["TaxRegime"].ToString();
                        DescountMethod = Sale.loader["DescountMethod"].ToString();
                        // Each row takes 20 units: a rule at startIndex, text 5 below it, then 15
                        // more. Starting from 245, two rows put rules at 245 and 265 and text at
                        // 250 and 270, and leave startIndex at 285.
                        e.Graphics.DrawLine(drawLine, 100, startIndex, 700, startIndex);
                        startIndex += 5;
                        // counter is a local of this call, so line numbers restart at 1 on each
                        // page.
                        e.Graphics.DrawString(Convert.ToString(counter++), gerenalX, drawColor, new PointF(100, startIndex));
                        e.Graphics.DrawString(Sale.loader.GetString(3), gerenalX, drawColor, new PointF(150, startIndex));
                        e.Graphics.DrawString(Tool.Num(Qtd), gerenalX, drawColor, new PointF(490, startIndex));
                        e.Graphics.DrawString(price.ToString(LTool.QuerencyL), gerenalX, drawColor, new PointF(600, startIndex));
                        startIndex += 15;
                    }
                    // Closes the table with a final rule and draws a box from x 460 to 700, 75
                    // tall, directly below the last row. In the two-row example the box spans y
                    // 285 to 360.
                    e.Graphics.DrawLine(drawLine, 100, startIndex, 700, startIndex);
                    e.Graphics.DrawLine(drawLine, 460, startIndex, 460, startIndex + 75);
                    e.Graphics.DrawLine(drawLine, 700, startIndex, 700, startIndex + 75);
                    e.Graphics.DrawLine(drawLine, 460, startIndex + 75, 700, startIndex + 75);
                    // Labels sit at offsets 12, 28, 42 and 57 inside the box. The values at x 560
                    // use the same offsets, so each value shares a line with a label.
                    e.Graphics.DrawString("TOTAL PRICE", gerenalSmall, drawColor, new PointF(462, startIndex + 12));
                    e.Graphics.DrawString("IVA", gerenalSmall, drawColor, new PointF(462, startIndex + 28));
                    e.Graphics.DrawString("DESCOUNT", gerenalSmall, drawColor, new PointF(462, startIndex + 42));
                    e.Graphics.DrawString("LIQUID PRICE", gerenalSmall, drawColor, new PointF(462, startIndex + 57));
                    // TaxProcess must return at least four strings, since index 3 is read. It is
                    // called once per element here with identical arguments, and the box shows
                    // total_sum formatted with LTool.QuerencyL followed by elements 0, 2 and 3.
                    string Nett = LTool.TaxProcess(total_sum, TaxRegime, DescountMethod)[0];
                    string IVA = LTool.TaxProcess(total_sum, TaxRegime, DescountMethod)[1];
                    string Descont = LTool.TaxProcess(total_sum, TaxRegime, DescountMethod)[2];
                    string Liquid = LTool.TaxProcess(total_sum, TaxRegime, DescountMethod)[3];
                    e.Graphics.DrawString(total_sum.ToString(LTool.QuerencyL), gerenalSmall, drawColor, new PointF(560, startIndex + 12));
                    e.Graphics.DrawString(Nett, gerenalSmall, drawColor, new PointF(560, startIndex + 28));
                    e.Graphics.DrawString(Descont, gerenalSmall, drawColor, new PointF(560, startIndex + 42));
                    e.Graphics.DrawString(Liquid, gerenalSmall, drawColor, new PointF(560, startIndex + 57));
                    //////////////
                    //////Footer//////
                    Sale.Reset("", "");
                    ////////////////
                    if (HasUnprinted(tmpcustomerList))
                    {
                        // More pages are requested only when HasUnprinted finds entries left. The
                        // engine then calls this handler again, and the next entry is found
                        // through printedItens.
                        e.HasMorePages = true;
                    }
                    // Leaving after one entry keeps each invoice on its own page, with startIndex
                    // advanced for that entry only.
                    break;
                }
                // End runs after the loop whether an entry was drawn or nothing was left to print.
                End(ref e);
            }
            catch (Exception F){this.fx = ""; this.fx = F.ToString(); }
        }

        //Production
        public string[] Guias() 
        {
            try 
            {
                generalTools.Tools Tool = new generalTools.Tools();
                // Two passes over the same query. The first pass counts distinct values in a
                // 99999-slot scratch array, and the second fills an array sized exactly to that
                // count. The reader is forward-only, so the query is issued again for the second
                // pass. More than 99999 distinct values would index past the array and send
                // control to the catch, which returns null.
                string[] tmp = new string[99999];
                int i = 0; 
                // Only the two report types below load rows. ReportDate is used as a date string
                // for daily reports and parsed as an int month for monthly ones, so a non-numeric
                // month throws and the method returns null.
                if (Prt2.Get_String(key.ReportType) == "DailyGuias")
                    Sale.LoadGuiasByDate(Prt2.Get_String(key.ReportDate));
                if (Prt2.Get_String(key.ReportType) == "MontlyGuias")
                    Sale.LoadGuiasByMonth(int.Parse(Prt2.Get_String(key.ReportDate)));

                while (Sale.loader.Read())
                {
                    //Here, we capture the Invoices by DaY min MontH To select the Distinct values
                    if (!tmp.Contains(Sale.loader.GetString(12)))
                    {
                        // Contains scans the whole array and compares against filled slots while
                        // the rest are null. Duplicates are therefore dropped, values keep
                        // first-seen order, and the cost grows with the square of the row count.
                        tmp[i] = Sale.loader.GetString(12);
                        i++;
                    }
                }
                // Reallocating to exactly i slots leaves no trailing nulls in the result, and i
                // restarts at 0 for the refill.
                tmp = new string[i]; i = 0;
                if (Prt2.Get_String(key.ReportType) == "DailyGuias")
                    Sale.LoadGuiasByDate(Prt2.Get_String(key.ReportDate));
                if (Prt2.Get_String(key.ReportType) == "MontlyGuias")
                    Sale.LoadGuiasByMonth(int.Parse(Prt2.Get_String(key.ReportDate)));
                while (Sale.loader.Read())
                {
                    if (!tmp.Contains(Sale.loader.GetString(12)))
                    {
                        tmp[i] = Sale.loader.GetString(12);
                        i++;
                    }
                }
                // On success Reset gets empty strings. The catch passes the message and full
                // exception text, then returns null, so callers must expect null.
                Sale.Reset("", "");
                return tmp;
            }
            catch (Exception e) { Sale.Reset(e.Message, e.ToString()); return null; }
        }
        /// <summary>
        /// Same two-pass collection of distinct column 12 values as Guias, but for the
        /// DailyProformas and MontlyProformas report types and the proforma queries.
        /// </summary>
        public string[] Proformas()
        {
            try
            {
                generalTools.Tools Tool = new generalTools.Tools();
                string[] tmp = new string[99999];
                int i = 0; 
                if (Prt2.Get_String(key.ReportType) == "DailyProformas")
                    Sale.LoadProformasByDate(Prt2.Get_String(key.ReportDate));
                if (Prt2.Get_String(key.ReportType) == "MontlyProformas")
                    Sale.LoadProformasByMonth(int.Parse(Prt2.Get_String(key.ReportDate)));

                while (Sale.loader.Read())
                {
                    //Here, we capture the Invoices by DaY min MontH To select the Distinct values
                    if (!tmp.Contains(Sale.loader.GetString(12)))
                    {
                        tmp[i] = Sale.loader.GetString(12);
                        i++;
                    }
                }
                tmp = new string[i]; i = 0;
                if (Prt2.Get_String(key.ReportType) == "DailyProformas")
                    Sale.LoadProformasByDate(Prt2.Get_String(key.ReportDate));
                if (Prt2.Get_String(key.ReportType) == "MontlyProformas")
                    Sale.LoadProformasByMonth(int.Parse(Prt2.Get_String(key.ReportDate)));
                while (Sale.loader.Read())
                {
                    if (!tmp.Contains(Sale.loader.GetString(12)))
                    {
                        tmp[i] = Sale.loader.GetString(12);
                        i++;
                    }
                }
                Sale.Reset("", "");
                return tmp;
            }
            catch (Exception e) { Sale.Reset(e.Message, e.ToString()); return null; }
        }
        /// <summary>
        /// Same two-pass pattern for DailyInvoices and MontlyInvoices, using the general by-date
        /// and by-month sale queries.
        /// </summary>
        public string[] Invoices() 
        {
            try 
            {
                generalTools.Tools Tool = new generalTools.Tools();
                string[] tmp = new string[99999];
                int i = 0; 
                if (Prt2.Get_String(key.ReportType) == "DailyInvoices")
                    Sale.LoadByDate(Prt2.Get_String(key.ReportDate));
                if (Prt2.Get_String(key.ReportType) == "MontlyInvoices")
                    Sale.LoadByMonth(int.Parse(Prt2.Get_String(key.ReportDate)));
                while (Sale.loader.Read())
                {
                    //Here, we capture the Invoices by DaY min MontH To select the Distinct values
                    if (!tmp.Contains(Sale.loader.GetString(12)))
                    {
                        tmp[i] = Sale.loader.GetString(12);
                        i++;
                    }
                }
                tmp = new string[i]; i = 0;
                if (Prt2.Get_String(key.ReportType) == "DailyInvoices")
                    Sale.LoadByDate(Prt2.Get_String(key.ReportDate));
                if (Prt2.Get_String(key.ReportType) == "MontlyInvoices")
                    Sale.LoadByMonth(int.Parse(Prt2.Get_String(key.ReportDate)));
                while (Sale.loader.Read())
                {
                    if (!tmp.Contains(Sale.loader.GetString(12)))
                    {
                        tmp[i] = Sale.loader.GetString(12);
                        i++;
                    }
                }
                Sale.Reset("", "");
                return tmp;
            }
            catch (Exception e) { Sale.Reset(e.Message, e.ToString()); return null; }
        }
        /// <summary>
        /// Same two-pass pattern, filtered by the Customer value in Prt2 as well as by the date or
        /// month.
        /// </summary>
        public string[] CustomerInvoices()
        {
            try 
            {
                generalTools.Tools Tool = new generalTools.Tools();
                string[] tmp = new string[99999];
                int i = 0;
                // Unlike the other list methods, this one calls Reset with nulls before its first
                // query.
                Sale.Reset(null, null);
                if (Prt2.Get_String(key.ReportType) == "DailyCustomers")
                    Sale.LoadCustomersByDate(Prt2.Get_String("Customer"), Prt2.Get_String(key.ReportDate));
                if (Prt2.Get_String(key.ReportType) == "MontlyCustomers")
                    Sale.LoadCustomersByMonth(Prt2.Get_String("Customer"), int.Parse(Prt2.Get_String(key.ReportDate)));
                while (Sale.loader.Read())
                {
                    //Here, we capture the Invoices by DaY min MontH To select the Distinct values
                    if (!tmp.Contains(Sale.loader.GetString(12)))
                    {
                        tmp[i] = Sale.loader.GetString(12);
                        i++;
                    }
                }
                tmp = new string[i]; i = 0;
                if (Prt2.Get_String(key.ReportType) == "DailyCustomers")
                    Sale.LoadCustomersByDate(Prt2.Get_String("Customer"), Prt2.Get_String(key.ReportDate));
                if (Prt2.Get_String(key.ReportType) == "MontlyCustomers")
                    Sale.LoadCustomersByMonth(Prt2.Get_String("Customer"), int.Parse(Prt2.Get_String(key.ReportDate)));
                while (Sale.loader.Read())
                {
                    if (!tmp.Contains(Sale.loader.GetString(12)))
                    {
                        tmp[i] = Sale.loader.GetString(12);
                        i++;
                    }
                }
                Sale.Reset("", "");
                return tmp;
            }
            catch (Exception e) { Sale.Reset(e.Message, e.ToString()); return null; }
        }
        /// <summary>
        /// Sends a one-page job to the printer named Microsoft Print to PDF. The page handler
        /// prepares fonts, pens and brushes, but the only thing it draws is a dark green 600 by 50
        /// rectangle at (30, 300). HasMorePages is false, so exactly one page is produced, and the
        /// using block disposes the document after Print returns.
        /// </summary>
        public void TmpTest()
        {
            // Define the printer and print page event
            using (PrintDocument printDoc = new PrintDocument())
            {
                // Set the printer as "Microsoft Print to PDF"
                printDoc.PrinterSettings.PrinterName = "Microsoft Print to PDF";

                // Define the PrintPage event to specify what to print
                printDoc.PrintPage += (sender, e) =>
                {
                    e.HasMorePages = false;
                    LTool.Library();
                    Tool.Library();
                    string family = "Times New Roman";
                    SolidBrush drawColor = new SolidBrush(Color.Black);
                    SolidBrush drawColorX = new SolidBrush(Color.Red);
                    System.Drawing.Font drawFont = new System.Drawing.Font(family, 7);
                    Pen drawLine1 = new Pen(Color.Black, 1);
                    Pen drawLine = new Pen(Color.Black, float.Parse("0.5".Replace(LTool.o, LTool.r)));
                    /////////Fonts
                    System.Drawing.Font gerenal = new System.Drawing.Font(family, 8, FontStyle.Regular);
                    System.Drawing.Font gerenalQrCode = new System.Drawing.Font(family, 5, FontStyle.Regular);
                    System.Drawing.Font gerenalSub = new System.Drawing.Font(family, 9, FontStyle.Regular);
                    System.Drawing.Font gerenalSubX = new System.Drawing.Font(family, 12, FontStyle.Regular);
                    System.Drawing.Font gerenalSmall = new System.Drawing.Font(family, 11, FontStyle.Regular);
                    System.Drawing.Font gerenalSmallX = new System.Drawing.Font(family, 8, FontStyle.Regular);
                    System.Drawing.Font gerenalSubContacts = new System.Drawing.Font(family, 8, FontStyle.Regular);
                    System.Drawing.Font gerenalSmallInvoie = new System.Drawing.Font(family, 17, FontStyle.Regular);
                    System.Drawing.Font gerenalSmallInvoieBold = new System.Drawing.Font(family, 18, FontStyle.Bold);
                    System.Drawing.Font gerenalFont = new System.Drawing.Font(family, 10, FontStyle.Regular);
                    System.Drawing.Font gerenalFontInvoice = new System.Drawing.Font(family, 28, FontStyle.Regular);
                    ////
                    //Cabeçalho
                    int startIndex = 210;
                    ////////
                    ////////Footer//////
                    e.Graphics.FillRectangle(Brushes.DarkGreen, 30, 300, 600, 50);
                };

                // Start the print job
                printDoc.Print();
            }
        }
        /// <summary>
        /// Writes a proforma PDF for the given invoice into a fixed folder on the user's Desktop,
        /// then mails that saved file. SendEmail takes the path, so the file must be saved before
        /// it is called. Any failure along the way is shown in a message box rather than thrown.
        /// </summary>
        public void SendByEmail(string invoice)
        {
            try
            {
                string HtmlReportPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop), "ElvoTor\\Proformas\\Sent By Email");
                // The folder is created before any file is written into it.
                Tool.CreatFolder(HtmlReportPath);
                // The yyyyMMdd_HHmmss stamp makes file names sort by time. Two sends within the
                // same second produce the same name.
                string PdfOutputPath = Path.Combine(HtmlReportPath, "Proforma " + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".pdf");
                // The PDF is rendered in memory first and then written to disk by
                // SaveMemoryStreamToFile.
                MemoryStream pdfStream = RenderPdfToMemoryStream(invoice);
                SaveMemoryStreamToFile(pdfStream, PdfOutputPath);
                SendEmail(PdfOutputPath);
            }
            catch (Exception F) { MessageBox.Show(F.ToString()); }
        }
    }
}
