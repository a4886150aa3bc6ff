/*
 * Draws three kinds of printed page through PrintPage handlers: a "GUIA DE REMESSA" form for one
 * invoice at a time, an invoice analysis list for a day or month, and a list of one customer's
 * invoices. WaterMark2 builds a one-line company string from settings. The print system calls each
 * handler once per page, so progress lives in fields shared across calls: printedItens for the
 * guia, printedContents and PrintHeader for the two lists. Setting e.HasMorePages asks for another
 * call. Sale rows come from Sale.LoadBy* calls read through Sale.loader, and Sale.Reset runs after
 * they are read.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using System.Data.SQLite;
using System.Drawing.Printing;
using System.Drawing;
using System.Net.Http;
using System.IO.Ports;

namespace LocalLibrary
{
    public partial class Reporting
    {
        /// <summary>
        /// Prints at most one guia per call. It walks tmpinvoicesList, skips blank or already
        /// printed entries, draws the first remaining invoice and breaks. After the loop it draws
        /// the customer block and footers, then runs the Sale.Guia_Add step. That step runs on
        /// every page call, including one where no invoice was drawn.
        /// </summary>
        public void TmpGuiaDeRemessa_PrintPage(Object sender, PrintPageEventArgs e)
        {
            try
            {
                // Starts false so the job ends after this page unless HasUnprinted (below) finds
                // an invoice still waiting.
                e.HasMorePages = false;
                string font = "Times New Roman";
                SolidBrush blackBrush = new SolidBrush(Color.Black);
                SolidBrush redBrush = new SolidBrush(Color.Red);
                SolidBrush whiteBrush = new SolidBrush(Color.White);
                SolidBrush blueBrush = new SolidBrush(Color.MidnightBlue);
                Font font_0 = new Font(font, 7);
                Pen pen_0 = new Pen(Color.Black, 1);
                Pen pen_5 = new Pen(Color.Black, float.Parse("0.5".Replace(Tool.o, Tool.r)));
                Pen pen_15 = new Pen(Color.Black, float.Parse("1.5".Replace(Tool.o, Tool.r)));
                Font font1b = new Font(font, 8, FontStyle.Bold);
                Font font1r = new Font(font, 8, FontStyle.Regular);
                Font font1r7 = new Font(font, 7, FontStyle.Regular);
                Font font1r5 = new Font(font, 5, FontStyle.Regular);
                Font font1r9 = new Font(font, 9, FontStyle.Regular);
                Font font1r12 = new Font(font, 12, FontStyle.Regular);
                Font font8 = new Font(font, 11, FontStyle.Regular);
                Font font18 = new Font(font, 8, FontStyle.Regular);
                Font font8_2 = new Font(font, 8, FontStyle.Regular);
                Font font17 = new Font(font, 17, FontStyle.Regular);
                Font font15b = new Font(font, 15, FontStyle.Bold);
                Font font10 = new Font(font, 10, FontStyle.Regular);
                Font font28 = new Font(font, 28, FontStyle.Regular);
                // 200 is the top of the seller information lines; the value is reset to 344 for
                // the item table.
                float yPosition = 200;
                // Declared outside the loop because the CLIENTE block after the loop prints them;
                // if every entry is skipped they stay empty.
                string tmpClientName = "";
                string tmpClientAddress = "";
                string tmpClientNuit = "";
                string tmpinvoice = "";
                foreach (string readInvoice in tmpinvoicesList) 
                {
                    tmpinvoice = readInvoice;
                    if (string.IsNullOrWhiteSpace(readInvoice)) { continue; }
                    // printedItens holds every invoice already drawn, each prefixed by ";", so a
                    // later page call passes over it.
                    if (IsPrinted(this.printedItens, readInvoice)) { continue; }
                    this.printedItens += ";" + readInvoice;
                    p++;
                    string TaxRegime_ = null;
                    string DescountMethod_ = null;
                    // The red number in the boxed header comes from Sale.GuiaNext, not from
                    // readInvoice; readInvoice is only used to load dates, customer data and rows.
                    string invoice = Sale.GuiaNext();
                    decimal total2 = 0;
                    string invoiceDate = Tool.StringMonthDate(Sale.DateByInvoice(readInvoice));
                    tmpClientName = Sale.CustomerNameByInvoice(readInvoice);
                    tmpClientAddress = Sale.CustomerAddressByInvoice(readInvoice);
                    tmpClientNuit = Sale.CustomerNuitByInvoice(readInvoice);
                    // Without a customer name on the invoice, the name, address and NUIT come from
                    // the temporary Prt2 keys, and RandomCustomerDataReset runs after they are
                    // read.
                    if (string.IsNullOrWhiteSpace(tmpClientName))
                    {
                        tmpClientName = Prt2.Get_String("TmpCustomerName");
                        tmpClientAddress = Prt2.Get_String("TmpCustomerAddress");
                        tmpClientNuit = Prt2.Get_String("TmpCustomerNuit");
                        RandomCustomerDataReset();
                    }
                    try
                    {
                        // A missing or unreadable logo.png is ignored and the page prints without
                        // it.
                        e.Graphics.DrawImage(Image.FromFile("logo.png"), 86, 85, 150, 109);//Company logo
                    }
                    catch (Exception)
                    {
                    }

                    // Each seller line sits 15 units below the one before, starting at y = 200.
                    foreach (string data in SallerInformation())
                    {
                        e.Graphics.DrawString(data, font18, blackBrush, new PointF(89, yPosition));
                        yPosition += 15;
                    }

                    // 344 puts the header text inside the blue band filled from y = 342 with
                    // height 17.
                    yPosition = 344;
                    e.Graphics.DrawString("GUIA DE REMESSA", font15b, blueBrush, new PointF(588, 120));

                    e.Graphics.DrawRectangle(pen_5, 599, 171, 176, 60);
                    e.Graphics.DrawString("Original", font1r9, blackBrush, new PointF(660, 198));
                    e.Graphics.DrawString(invoice, font15b, redBrush, new PointF(639, 176));
                    e.Graphics.DrawString(invoiceDate, font1r9, blackBrush, new PointF(640, 212));


                    e.Graphics.FillRectangle(Brushes.MidnightBlue, 85, 342, 690, 17);
                    e.Graphics.DrawString("QT", font1b, whiteBrush, new PointF(100, yPosition));
                    e.Graphics.DrawString("DESCRIÇÃO", font1b, whiteBrush, new PointF(289, yPosition));
                    e.Graphics.DrawString("PREÇO UNIT", font1b, whiteBrush, new PointF(570, yPosition));
                    e.Graphics.DrawString("PREÇO TOTAL", font1b, whiteBrush, new PointF(680, yPosition));
                    // Five vertical borders from y = 344 to 764 split the table into QT,
                    // DESCRIÇÃO, PREÇO UNIT and PREÇO TOTAL columns.
                    e.Graphics.DrawLine(pen_5, 85, 344, 85, 764);
                    e.Graphics.DrawLine(pen_5, 135, 344, 135, 764);
                    e.Graphics.DrawLine(pen_5, 550, 344, 550, 764);
                    e.Graphics.DrawLine(pen_5, 659, 344, 659, 764);
                    e.Graphics.DrawLine(pen_5, 775, 344, 775, 764);
                    yPosition += 15;
                    // line1 follows the item rows from the first grid line (359), while yPosition
                    // keeps moving down for the grid itself.
                    float line1 = yPosition;
                    for (int I = 0; I < 33; I++)
                    {
                        if (I < 28)
                        {
                            e.Graphics.DrawLine(pen_5, 85, yPosition, 775, yPosition);
                        }
                        else
                        {
                            e.Graphics.DrawLine(pen_5, 659, yPosition, 775, yPosition);
                        }
                        yPosition += 15;
                    }
                    // The report type string must match exactly, including the "MontlyInvoices"
                    // spelling on the next line, for the date or month load to run.
                    if (Prt2.Get_String(key.ReportType) == "DailyInvoices")
                    {
                        Sale.LoadByDate(Prt2.Get_String(key.ReportDate));
                    }
                    if (Prt2.Get_String(key.ReportType) == "MontlyInvoices") { Sale.LoadByMonth(int.Parse(Prt2.Get_String(key.ReportDate))); }
                    Sale.LoadByInvoices(readInvoice);
                    // Row columns used: 3 product name, 5 unit price text, 6 quantity. The price
                    // text has Tool.o and the currency symbol stripped before decimal.Parse.
                    // Example: unit 150 and qt 3 give a line total of 450, which is added to
                    // total2.
                    while (Sale.loader.Read())
                    {
                        string prod = Sale.loader.GetString(3);
                        int qt = Sale.loader.GetInt32(6);
                        decimal unit = decimal.Parse(Sale.loader.GetString(5).Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), ""));
                        decimal total = unit * qt;
                        total2 += total;
                        // Overwritten on each row, so the last row's tax regime and discount
                        // method reach TaxProcess; with no rows both stay null.
                        TaxRegime_ = Sale.loader["TaxRegime"].ToString();
                        DescountMethod_ = Sale.loader["DescountMethod"].ToString();
                        e.Graphics.DrawString(qt.ToString(Tool.Q), font1r7, blackBrush, new PointF(95, line1 + 2));
                        e.Graphics.DrawString(prod, font1r7, blackBrush, new PointF(140, line1 + 2));
                        e.Graphics.DrawString(unit.ToString(LTool.QuerencyR), font1r7, blackBrush, new PointF(xPosition(unit.ToString(LTool.QuerencyR), AddOrSubSimbol: "+", value: 2), line1 + 2));
                        e.Graphics.DrawString(total.ToString(LTool.QuerencyR), font1r7, blackBrush, new PointF(xPosition(total.ToString(LTool.QuerencyR), AddOrSubSimbol: "+", value: 117), line1 + 2));
                        line1 += 15;
                    }
                    // TaxProcess returns an array read by index: 0 subtotal, 1 discount, 2 IVA, 3
                    // total. Each index repeats the call with the same arguments.
                    string SUBTOTAL = LTool.TaxProcess(total2, TaxRegime_, DescountMethod_)[0];
                    string DESCOUNT_ = LTool.TaxProcess(total2, TaxRegime_, DescountMethod_)[1];
                    string IVA = LTool.TaxProcess(total2, TaxRegime_, DescountMethod_)[2];
                    string TOTAL = LTool.TaxProcess(total2, TaxRegime_, DescountMethod_)[3];
                    // With yPosition at 854 the offsets place the totals area between 779 and 839,
                    // and the four text rows at 780, 795, 810 and 825, matching the short grid
                    // lines.
                    e.Graphics.DrawLine(pen_5, 659, yPosition - 75, 659, yPosition - 15);
                    e.Graphics.DrawLine(pen_5, 775, yPosition - 75, 775, yPosition - 15);
                    e.Graphics.DrawLine(pen_15, 550, yPosition - 30, 659, yPosition - 30);
                    e.Graphics.FillRectangle(Brushes.WhiteSmoke, 660, yPosition - 74, 114, 13);
                    e.Graphics.FillRectangle(Brushes.WhiteSmoke, 660, yPosition - 59, 114, 13);
                    e.Graphics.FillRectangle(Brushes.WhiteSmoke, 660, yPosition - 44, 114, 13);
                    e.Graphics.FillRectangle(Brushes.WhiteSmoke, 660, yPosition - 29, 114, 13);
                    e.Graphics.DrawString("SUBTOTAL", font18, blackBrush, new PointF(595, yPosition - 74));
                    e.Graphics.DrawString("IVA 16%", font18, blackBrush, new PointF(610, yPosition - 59));
                    e.Graphics.DrawString("DISC " + DESCOUNT_, font18, blackBrush, new PointF(605, yPosition - 44));
                    e.Graphics.DrawString("TOTAL", font1b, blackBrush, new PointF(615, yPosition - 29));
                    // xPosition derives the x coordinate from the formatted text and the offset,
                    // so amounts of different lengths land differently in the total column.
                    e.Graphics.DrawString(total2.ToString(LTool.QuerencyR), font18, blackBrush, new PointF(xPosition(total2.ToString(LTool.QuerencyR), AddOrSubSimbol: "+", value: 113), yPosition - 74));
                    e.Graphics.DrawString(SUBTOTAL, font18, blackBrush, new PointF(xPosition(SUBTOTAL, AddOrSubSimbol: "+", value: 113), yPosition - 59));
                    e.Graphics.DrawString(IVA, font18, blackBrush, new PointF(xPosition(IVA, AddOrSubSimbol: "+", value: 113), yPosition - 44));
                    e.Graphics.DrawString(TOTAL, font1b, blackBrush, new PointF(xPosition(TOTAL, AddOrSubSimbol: "+", value: 112), yPosition - 29));
                    // The break ends the loop after one invoice, so each page holds a single guia;
                    // another page is requested only while HasUnprinted reports one left.
                    if (HasUnprinted(tmpinvoicesList)) { e.HasMorePages = true; }
                    break;
                }
                // Drawn after the loop with the last customer values set, at the fixed block
                // 400–775 across, 275–328 down.
                e.Graphics.FillRectangle(Brushes.MidnightBlue, 400, 275, 375, 12);
                e.Graphics.DrawString("CLIENTE", font1b, whiteBrush, new PointF(401, 275));                

                e.Graphics.DrawString("NOME:      " + tmpClientName, font18, blackBrush, new PointF(401, 289));
                e.Graphics.DrawString("ENDEREÇO:  " + tmpClientAddress, font18, blackBrush, new PointF(401, 302));
                e.Graphics.DrawString("NUIT:      " + tmpClientNuit, font18, blackBrush, new PointF(401, 315));
                yPosition += 15;

                PrintFooter(ref e, ref font8, ref blackBrush);
                // Sale.Reset runs between the two footers, after all rows of this page are read.
                Sale.Reset("", "");
                PrintOtherFooter(ref e, ref blackBrush);
                PrintStore(ref e);
                // When Guia_Add returns true, the invoice stored under key.Invoice is marked as
                // copy, its non-invoice rows are removed, the key is cleared and the action is
                // written to History with the financial year and user.
                if (Sale.Guia_Add())
                {
                    string readInvoice = Prt2.Get_String(key.Invoice);
                    Sale.SetGuiaAsCopy(readInvoice);
                    Sale.RemoveNonInvoices(readInvoice);
                    Prt2.Remove(key.Invoice);
                    History.Add("Transação- [Guia de Remessa " + readInvoice + "]", FINANCIAL_YEAR, CURRENT_USER);
                }
            }
            catch (Exception Ex)
            {
                // Any failure shows the full exception text; the page keeps whatever was drawn
                // before it.
                MessageBox.Show(Ex.ToString());
            }
        }

        /// <summary>
        /// Joins the company name, NUIT, phone, address and e-mail settings into one line.
        /// Non-empty values after the name get a label, and every non-blank part is preceded by
        /// four spaces. Example: name "X", Tel "123", others empty gives "    X    Tel: 123". Any
        /// exception returns "".
        /// </summary>
        private string WaterMark2()
        {
            try
            {
                string watermark2 = "";
                string[] contents = new string[]
                {
                        Prt.Get_String("CompanyName"),
                        Prt.Get_String("Nuit"),
                        Prt.Get_String("Tel"),
                        Prt.Get_String("Address"),
                        Prt.Get_String("Email")
                };
                if (!string.IsNullOrWhiteSpace(contents[1])) { contents[1] = "NUIT: " + contents[1]; }
                if (!string.IsNullOrWhiteSpace(contents[2])) { contents[2] = "Tel: " + contents[2]; }
                if (!string.IsNullOrWhiteSpace(contents[3])) { contents[3] = "Address: " + contents[3]; }
                if (!string.IsNullOrWhiteSpace(contents[4])) { contents[4] = "Email: " + contents[4]; }
                foreach (string CT in contents)
                {
                    if (!string.IsNullOrWhiteSpace(CT)) { watermark2 += "    " + CT; }
                }
                return watermark2;
            }
            catch (Exception)
            {
                return "";
            }
        }
        /// <summary>
        /// Lists the loaded invoices one row each, with count, item total, cost, customer and date,
        /// over as many pages as needed. Rows already in printedContents are skipped, so each call
        /// continues where the last page stopped. The header is drawn only while PrintHeader is
        /// true.
        /// </summary>
        public void InvoiceFullReport_PrintPage(Object sender, PrintPageEventArgs e)
        {
            try
            {
                e.HasMorePages = false;
                Tool.Library();
                LTool.Library();
                string font = "Courier New";
                string title = "INVOICES ANALYSIS";
                string datenow = DateTime.Today.Day.ToString() + "/" + DateTime.Today.Month.ToString() + "/" + DateTime.Today.Year.ToString() + "  at " + DateTime.Now.Hour.ToString() + ":" + DateTime.Now.Minute.ToString() + ":" + DateTime.Now.Second.ToString();
                SolidBrush blackBrush = new SolidBrush(Color.Black);
                Font font_0 = new Font(font, 7);
                Pen pen_0 = new Pen(Color.Black, 1);
                Pen pen_5 = new Pen(Color.Black, float.Parse("0.5".Replace(LTool.o, LTool.r)));
                Font font8 = new Font(font, 10, FontStyle.Regular);
                Font font9 = new Font(font, 9, FontStyle.Regular);
                Font fonttitle = new Font(font, 12, FontStyle.Regular);
                Font font1r = new Font(font, 8, FontStyle.Regular);
                Font font28 = new Font(font, 25, FontStyle.Regular);
                int count = 0;
                int yPosition = 180;
                if (PrintHeader)
                {
                    try
                    {
                        e.Graphics.DrawImage(Image.FromFile("logo.png"), 300, 5, 250, 100);//Company logo
                    }
                    catch (Exception)
                    {
                    }
                    string date = Prt2.Get_String(key.ReportDate);
                    // A ReportDate shorter than three characters is read as a month number.
                    // Example: "3" becomes MonthNames(true)[3] + "/" + the financial year. Longer
                    // values go through StringMonthDate as a full date.
                    if (date.Length < 3)
                    {
                        date = Tool.MonthNames(true)[int.Parse(date)] + "/" + Prt2.Get_String(key.FinancialYear);
                    }
                    else
                    {
                        date = Tool.StringMonthDate(date);
                    }
                    e.Graphics.DrawString(title, fonttitle, blackBrush, new PointF(50, 105));
                    e.Graphics.DrawString("INVOICES EXTENSIVE REPORT", font8, blackBrush, new PointF(50, 123));
                    e.Graphics.DrawString(date, font8, blackBrush, new PointF(50, 141));
                    // Header rows end at 205 (180 + 10 + 15), where the first invoice row starts.
                    yPosition += 10;
                    e.Graphics.DrawString("NR", font8, blackBrush, new PointF(7, yPosition));
                    e.Graphics.DrawString("Invoice", font8, blackBrush, new PointF(50, yPosition));
                    e.Graphics.DrawString("ITEMS", font8, blackBrush, new PointF(175, yPosition));
                    e.Graphics.DrawString("COST", font8, blackBrush, new PointF(285, yPosition));                    
                    e.Graphics.DrawString("CUSTOMER", font8, blackBrush, new PointF(500, yPosition));
                    e.Graphics.DrawString("DATE", font8, blackBrush, new PointF(748, yPosition));
                    yPosition += 15;
                    e.Graphics.DrawLine(pen_5, 10, yPosition, 835, yPosition);
                }
                int readLine = 1;
                if (Prt2.Get_String(key.ReportType) == "DailyInvoices")
                {
                    Sale.LoadByDate(Prt2.Get_String(key.ReportDate));
                }
                if (Prt2.Get_String(key.ReportType) == "MontlyInvoices") { Sale.LoadByMonth(int.Parse(Prt2.Get_String(key.ReportDate))); }
                // printedContents gains "invoice;" for each row drawn; the skip test looks for the
                // invoice bounded by semicolons on both sides.
                foreach (string concatenedInvoices in Invoices())
                {
                    if (printedContents.Contains(";" + concatenedInvoices + ";")) continue;
                    decimal TotalCost = 0;
                    int TotalItems = 0;
                    string nameCustomer = "";
                    string rDate = "";
                    Sale.LoadByInvoices(concatenedInvoices);
                    while (Sale.loader.Read())
                    {
                        // Cost adds Business_TotalPrice of the parsed unit price and quantity per
                        // row. The item count sums column 6, while customer (column 7) and date
                        // (column 9) keep the last row's values.
                        TotalCost += Tool.Business_TotalPrice(decimal.Parse(Sale.loader.GetString(5).Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), "")), Sale.loader.GetInt32(6));
                        TotalItems += Sale.loader.GetInt32(6);
                        nameCustomer = Sale.loader.GetString(7);
                        rDate = Sale.loader.GetString(9);
                    }
                    // Cleared after each invoice so the next LoadByInvoices starts fresh.
                    Sale.Reset("", "");
                    e.Graphics.DrawLine(pen_5, 10, yPosition, 835, yPosition);
                    yPosition += 5;
                    // readLine is local, so numbering restarts at 1 on every page.
                    e.Graphics.DrawString((readLine++).ToString(), font9, blackBrush, new PointF(7, yPosition));
                    e.Graphics.DrawString(concatenedInvoices, font9, blackBrush, new PointF(50, yPosition));
                    e.Graphics.DrawString(Tool.Num(TotalItems), font9, blackBrush, new PointF(175, yPosition));
                    e.Graphics.DrawString(TotalCost.ToString(LTool.QuerencyL), font9, blackBrush, new PointF(285, yPosition));
                    e.Graphics.DrawString(nameCustomer, font9, blackBrush, new PointF(500, yPosition));
                    e.Graphics.DrawString(rDate, font9, blackBrush, new PointF(748, yPosition));
                    yPosition += 15;
                    e.Graphics.DrawLine(pen_5, 10, yPosition, 835, yPosition);
                    printedContents += concatenedInvoices + ";";
                    #region
                    // Each row takes 20 units. A header page stops after 40 rows (the second
                    // test), ending near y = 1005, and clears PrintHeader so later pages skip the
                    // header. Pages without it stop after 50 rows, starting at y = 180. A page
                    // that runs out of invoices leaves HasMorePages false and ends the job.
                    count++;
                    if (count < 50)
                    {
                    }
                    else
                    {
                        e.HasMorePages = true;
                        break;
                    }
                    if (PrintHeader)
                    {
                        if (count < (50 - 10))
                        {
                        }
                        else
                        {
                            PrintHeader = false;
                            e.HasMorePages = true;
                            break;
                        }
                    }
                    #endregion
                }
                // Print the footer
                PrintOtherFooter(ref e, ref blackBrush);
            }
            catch (Exception Ex)
            {
                // Errors are stored in fx as text rather than shown, and the page ends with what
                // was drawn.
                fx = Ex.ToString();
            }
        }
        /// <summary>
        /// Same row and page logic as InvoiceFullReport_PrintPage, but for CustomerInvoices, with
        /// the Prt2 "Customer" value in the heading and a narrower table ending at x = 600 without
        /// a customer column. Both handlers read and write the same printedContents and PrintHeader
        /// fields. No date or month load runs here before the invoice loop.
        /// </summary>
        public void customerFullReport_PrintPage(Object sender, PrintPageEventArgs e)
        {
            try
            {
                e.HasMorePages = false;
                LTool.Library();
                Tool.Library();
                string font = "Courier New";
                string datenow = DateTime.Today.Day.ToString() + "/" + DateTime.Today.Month.ToString() + "/" + DateTime.Today.Year.ToString() + " at " + DateTime.Now.Hour.ToString() + ":" + DateTime.Now.Minute.ToString() + ":" + DateTime.Now.Second.ToString();
                SolidBrush blackBrush = new SolidBrush(Color.Black);
                Font font_0 = new Font(font, 7);
                Pen pen_0 = new Pen(Color.Black, 1);
                Pen pen_5 = new Pen(Color.Black, float.Parse("0.5".Replace(LTool.o, LTool.r)));
                Font font8 = new Font(font, 9, FontStyle.Regular);//ITEMS
                Font font9 = new Font(font, 9, FontStyle.Regular);//Table
                Font fonttitle = new Font(font, 12, FontStyle.Regular);
                Font font1r = new Font(font, 8, FontStyle.Regular);
                Font font28 = new Font(font, 25, FontStyle.Regular);
                int count = 0;
                int yPosition = 180;
                if (PrintHeader)
                {
                    try
                    {
                        e.Graphics.DrawImage(Image.FromFile("logo.png"), 300, 5, 250, 100);//Company logo
                    }
                    catch (Exception)
                    {
                    }
                    string date = Prt2.Get_String(key.ReportDate);
                    // Same month-number rule as the invoice report: under three characters is a
                    // month index plus the financial year, otherwise a full date.
                    if (date.Length < 3)
                    {
                        date = Tool.MonthNames(true)[int.Parse(date)] + "/" + Prt2.Get_String(key.FinancialYear);
                    }
                    else
                    {
                        date = Tool.StringMonthDate(date);
                    }
                    e.Graphics.DrawString("CUSTOMERS ACTIVITIES", fonttitle, blackBrush, new PointF(30, 105));
                    e.Graphics.DrawString(Prt2.Get_String("Customer"), fonttitle, blackBrush, new PointF(30, 123));
                    e.Graphics.DrawString(date, fonttitle, blackBrush, new PointF(30, 141));
                    yPosition += 10;
                    e.Graphics.DrawString("NR", font8, blackBrush, new PointF(7, yPosition));
                    e.Graphics.DrawString("Invoice", font8, blackBrush, new PointF(50, yPosition));
                    e.Graphics.DrawString("ITEMS", font8, blackBrush, new PointF(170, yPosition));
                    e.Graphics.DrawString("COST", font8, blackBrush, new PointF(270, yPosition));
                    e.Graphics.DrawString("DATE", font8, blackBrush, new PointF(450, yPosition));
                    yPosition += 15;
                    e.Graphics.DrawLine(pen_5, 10, yPosition, 600, yPosition);
                }
                int readLine = 1;
                foreach (string concatenedInvoices in CustomerInvoices())
                {
                    if (printedContents.Contains(";" + concatenedInvoices + ";")) continue;
                    decimal TotalCost = 0;
                    int TotalItems = 0;
                    string rDate = "";
                    // Only cost, item count and the last row's date (column 9) are collected; the
                    // date goes through StringMonthDate when drawn.
                    Sale.LoadByInvoices(concatenedInvoices);
                    while (Sale.loader.Read())
                    {
                        TotalCost += Tool.Business_TotalPrice(decimal.Parse(Sale.loader.GetString(5).Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), "")), Sale.loader.GetInt32(6));
                        TotalItems += Sale.loader.GetInt32(6);
                        rDate = Sale.loader.GetString(9);
                    }
                    Sale.Reset("", "");
                    e.Graphics.DrawLine(pen_5, 10, yPosition, 600, yPosition);
                    yPosition += 5;
                    e.Graphics.DrawString((readLine++).ToString(), font9, blackBrush, new PointF(7, yPosition));
                    e.Graphics.DrawString(concatenedInvoices, font9, blackBrush, new PointF(50, yPosition));
                    e.Graphics.DrawString(Tool.Num(TotalItems), font9, blackBrush, new PointF(170, yPosition));
                    e.Graphics.DrawString(TotalCost.ToString(LTool.QuerencyL), font9, blackBrush, new PointF(270, yPosition));
                    e.Graphics.DrawString(Tool.StringMonthDate(rDate), font9, blackBrush, new PointF(450, yPosition));
                    yPosition += 15;
                    e.Graphics.DrawLine(pen_5, 10, yPosition, 600, yPosition);
                    printedContents += concatenedInvoices + ";";
                    #region
                    // Same limits as the invoice report: 40 rows on the page with the header, then
                    // 50 rows per page, with PrintHeader cleared once the first limit is reached.
                    count++;
                    if (count < 50)
                    {
                    }
                    else
                    {
                        e.HasMorePages = true;
                        break;
                    }
                    if (PrintHeader)
                    {
                        if (count < (50 - 10))
                        {
                        }
                        else
                        {
                            PrintHeader = false;
                            e.HasMorePages = true;
                            break;
                        }
                    }
                    #endregion
                }
                // Print the footer
                PrintOtherFooter(ref e, ref blackBrush);
            }
            catch (Exception Ex)
            {
                // The exception text is kept in fx; nothing is shown to the user.
                fx = Ex.ToString();
            }
        }
    }
}
