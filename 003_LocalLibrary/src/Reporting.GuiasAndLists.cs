/*
 * Draws three kinds of printed page as PrintPage handlers: one "guia de remessa" per page, and two
 * tabular lists, of proformas and of guias, that summarise each document's item count, cost,
 * customer and date. Each handler keeps its progress in class fields (printedItens,
 * printedContents, PrintHeader, p), so repeated PrintPage calls skip what was already drawn and
 * set HasMorePages to ask for another page. Item rows are read from Sale.loader after a Sale.Load…
 * call, and Sale.Reset is called once a reader has been consumed. Exceptions are caught: the guia
 * handler shows them in a message box, and the list handlers store the text in fx.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;

namespace LocalLibrary {
    public partial class Reporting {

        /// <summary>
        /// Draws one guia per page. It takes the first entry of tmpinvoicesList that is non-blank
        /// and not yet in printedItens, then draws its header, item grid and totals, and breaks out
        /// of the loop. The client box, signature, footer and website are drawn after the loop, so
        /// when no entry qualifies they are still drawn, with the customer fields empty.
        /// </summary>
        public void GuiaDeRemessa_PrintPage(object sender, PrintPageEventArgs e)
        {
            try {

                /* FONTS */

                e.HasMorePages = false;

                string family = "Times New Roman";

                SolidBrush blackBrush = new SolidBrush(Color.Black);
                SolidBrush redBrush = new SolidBrush(Color.Red);
                SolidBrush whiteBrush = new SolidBrush(Color.White);
                SolidBrush blueBrush = new SolidBrush(Color.MidnightBlue);
                Font font1 = new Font(family, 7);
                Pen blackPen = new Pen(Color.Black, 1);
                // Each width string goes through Replace(Tool.o, Tool.r) before float.Parse, so
                // parsing relies on that replacement yielding text the current culture accepts.
                Pen greyPen = new Pen(Color.Black, float.Parse("0.5".Replace(Tool.o, Tool.r)));
                Pen redPen = new Pen(Color.Black, float.Parse("1.5".Replace(Tool.o, Tool.r)));
                Font headerFont = new Font(family, 8, FontStyle.Bold);
                Font containFont = new Font(family, 8, FontStyle.Regular);
                Font font7 = new Font(family, 7, FontStyle.Regular);
                Font st = new Font(family, 5, FontStyle.Regular);
                Font font9 = new Font(family, 9, FontStyle.Regular);
                Font ot = new Font(family, 12, FontStyle.Regular);
                Font font8 = new Font(family, 11, FontStyle.Regular);
                Font otf = new Font(family, 8, FontStyle.Regular);
                Font gs = new Font(family, 8, FontStyle.Regular);
                Font dtdetails = new Font(family, 17, FontStyle.Regular);
                Font typeFont = new Font(family, 15, FontStyle.Bold);
                Font boldNameFont = new Font(family, 10, FontStyle.Regular);
                Font ssj = new Font(family, 28, FontStyle.Regular);

                /* POSITION */

                float y = 200;

                /* INVOICES PROCESS */

                string TmpState = null;
                string TmpKey = null;
                string CustomerName = "";
                string CustomerAddress = "";
                string CustomerNuit = "";

                // The loop draws at most one guia, because it always ends with a break once a guia
                // is drawn; HasMorePages then carries printing on to the next entry.
                foreach (string invoice in tmpinvoicesList) {

                    /* INVOICE VERIFICATION */

                    if (string.IsNullOrWhiteSpace(invoice)) continue;
                    // printedItens is a ';'-joined string that grows by one key per guia drawn;
                    // IsPrinted checks it, so a key is never printed twice in the same run.
                    if (IsPrinted(printedItens, invoice)) continue;

                    /* META */

                    printedItens = printedItens + ";" + invoice;
                    // p is a class field, so it keeps counting the guias drawn across PrintPage
                    // calls.
                    p++;
                    string pTaxRegime = null; string pDescountMethod = null;
                    // new decimal() is zero; each item row adds its quantity times unit price to
                    // this subtotal, which later feeds TaxProcess.
                    decimal Fsubtotal = new decimal();

                    TmpKey = invoice;
                    // TmpState is shown in the state box and, after the page is drawn, checked for
                    // "Orig" to decide whether to mark the guia as a copy.
                    TmpState = Sale.GuiaPrintState(invoice);
                    string date = Tool.StringMonthDate(Sale.DateByGuia(invoice));
                    CustomerName = Sale.CustomerNameByGuia(invoice);
                    CustomerAddress = Sale.CustomerAddressByGuia(invoice);
                    CustomerNuit = Sale.CustomerNuitByGuia(invoice);

                    /* CLIENTE DEFAULT */

                    if (string.IsNullOrWhiteSpace(CustomerName))
                    {

                        // When the guia has no customer name, the stored temporary customer values
                        // are used; they are read before RandomCustomerDataReset runs, since the
                        // reset comes after.
                        CustomerName = Prt2.Get_String("TmpCustomerName");
                        CustomerAddress = Prt2.Get_String("TmpCustomerAddress");
                        CustomerNuit = Prt2.Get_String("TmpCustomerNuit");
                        RandomCustomerDataReset();

                    }

                    /* HEADER */

                    try {
                // Any failure to load logo.png is swallowed, so the page still prints without the
                // image.
                e.Graphics.DrawImage(Image.FromFile("logo.png"), 86, 85, 150, 109);
            }
                catch (Exception er) {
                }

                    // The seller information lines start at y = 200 and are spaced 15 units apart.
                    foreach (string s in SallerInformation()) {
                e.Graphics.DrawString(s, otf, blackBrush, new PointF(89, y));
                y += 15;
            }
            
                    /* HEADER CONTINUATION */
                    y = 244 + 100;

                    /* THE GUIÃO */

                    e.Graphics.DrawString("GUIA DE REMESSA", typeFont, blueBrush, new PointF(588, 120));

                    /* INVOICE STATE */
                    e.Graphics.DrawRectangle(greyPen, 599, 171, 176, 60);
                    // State, guia number and date are placed inside the grey box that starts at
                    // (599, 171).
                    e.Graphics.DrawString(TmpState, font9, blackBrush, new PointF(660, 198));
                    e.Graphics.DrawString(invoice, typeFont, redBrush, new PointF(639, 176));
                    e.Graphics.DrawString(date, font9, blackBrush, new PointF(640, 212));

                    /* ITEMS HEADER */
                    e.Graphics.FillRectangle(Brushes.MidnightBlue, 85, 342, 690, 17);
                // y was set to 344 just above, so these labels sit on the blue band filled at 342.
                e.Graphics.DrawString("QT", headerFont, whiteBrush, new PointF(100, y));
                e.Graphics.DrawString("DESCRIÇÃO", headerFont, whiteBrush, new PointF(289, y));
                e.Graphics.DrawString("PREÇO UNIT", headerFont, whiteBrush, new PointF(570, y));
                e.Graphics.DrawString("PREÇO TOTAL", headerFont, whiteBrush, new PointF(680, y));

                    // Five vertical dividers from 344 to 764 split the grid into quantity,
                    // description, unit price and total columns.
                    e.Graphics.DrawLine(greyPen, 85, 344, 85, 764);
                    e.Graphics.DrawLine(greyPen, 135, 344, 135, 764);
                    e.Graphics.DrawLine(greyPen, 550, 344, 550, 764);
                    e.Graphics.DrawLine(greyPen, 659, 344, 659, 764);
                    e.Graphics.DrawLine(greyPen, 775, 344, 775, 764);

                    y += 15;
                    // ly tracks the item text rows starting at the first grid row (359), while y
                    // keeps moving through the ruled lines.
                    float ly = y;
                    for (int cal = 0; cal < 33; cal++) {
                        if (cal < 28) e.Graphics.DrawLine(greyPen, 85,      y, 775, y);
                        else          e.Graphics.DrawLine(greyPen, 659,     y, 775, y);
                        y += 15;
                    }

                    /* THE ITEMS */

                    Sale.LoadGuias(invoice);
                    while (Sale.loader.Read()) {

                        /* ANALIZE */
                        string itemCode = Sale.loader.GetString(3);
                        // Column 6 holds the quantity and column 3 the text printed in the
                        // description column.
                        int qty = Sale.loader.GetInt32(6);
                        // The unit price is read as text from column 5, with Tool.o and the Prt
                        // currency string removed, before decimal.Parse. A value that still has
                        // other characters makes Parse throw, and the outer catch shows the error.
                        decimal priceUnit = decimal.Parse((Sale.loader.GetString(5).Replace(Tool.o, "")).Replace(Prt.Get_String(key.Currency), null));
                        decimal priceTotal = (priceUnit * qty);
                        Fsubtotal = Fsubtotal + priceTotal;

                        // These are overwritten on every row, so TaxProcess receives the tax
                        // regime and discount method of the last item read.
                        pTaxRegime = Sale.loader["TaxRegime"].ToString();
                        pDescountMethod = Sale.loader["DescountMethod"].ToString();

                        e.Graphics.DrawString(qty.ToString(Tool.Q),     font7, blackBrush, new PointF(95, ly + 2));
                        e.Graphics.DrawString(itemCode,                 font7, blackBrush, new PointF(140, ly + 2));
                        e.Graphics.DrawString(priceUnit.ToString(LTool.QuerencyR), font7, blackBrush, new PointF(xPosition(priceUnit.ToString(LTool.QuerencyR), "+", 2), ly + 2));
                        e.Graphics.DrawString(priceTotal.ToString(LTool.QuerencyR), font7, blackBrush, new PointF(xPosition(priceTotal.ToString(LTool.QuerencyR), "+", 117), ly + 2));

                        ly += 15;
                    }

                    /* INVOICE TOTAL */

                    /* PROCESS */
                string IvaValue = LTool.TaxProcess(Fsubtotal, pTaxRegime, pDescountMethod)[0];
                // TaxProcess is called four times with the same arguments, and each call keeps one
                // element: [0] is IVA, [1] the discount rate, [2] the discount value and [3] the
                // total.
                string DescountRate = LTool.TaxProcess(Fsubtotal, pTaxRegime, pDescountMethod)[1];
                string DescountValue = LTool.TaxProcess(Fsubtotal, pTaxRegime, pDescountMethod)[2];
                string TotalValue = LTool.TaxProcess(Fsubtotal, pTaxRegime, pDescountMethod)[3];
                    
                /* DRAW */

                    /* COLUMN */
                    e.Graphics.DrawLine(greyPen, 659, y - 75, 659, y - 15);
                    // With y = 854, these vertical lines run from 779 to 839, closing the five
                    // short total rows.
                    e.Graphics.DrawLine(greyPen, 775, y - 75, 775, y - 15);

                    /* FILL HORIZONTAL SPACE */
                    e.Graphics.DrawLine(redPen, 550, y - 30, 659, y - 30);

                    /* HIGHTLIGHT THE FIELD */
                    e.Graphics.FillRectangle(Brushes.WhiteSmoke, 660, y - 74, 114, 13);
                    // The four highlighted cells sit at y − 74, −59, −44 and −29, that is 780,
                    // 795, 810 and 825, one inside each total row.
                    e.Graphics.FillRectangle(Brushes.WhiteSmoke, 660, y - 59, 114, 13);
                    e.Graphics.FillRectangle(Brushes.WhiteSmoke, 660, y - 44, 114, 13);
                    e.Graphics.FillRectangle(Brushes.WhiteSmoke, 660, y - 29, 114, 13);

                    /* HEADER */
                    e.Graphics.DrawString("SUBTOTAL", containFont, blackBrush, new PointF(595,  y - 74));
                    // The "IVA 16%" label is fixed text; the amount beside it comes from
                    // TaxProcess.
                    e.Graphics.DrawString("IVA 16%",  containFont, blackBrush, new PointF(610, y - 59));
                    e.Graphics.DrawString("DISC "+ DescountRate, containFont, blackBrush, new PointF(605, y - 44));
                    e.Graphics.DrawString("TOTAL",    headerFont, blackBrush,    new PointF(615, y - 29));

                    /* PRECO */
                    e.Graphics.DrawString(Fsubtotal.ToString(LTool.QuerencyR),      containFont, blackBrush,    new PointF(xPosition(Fsubtotal.ToString(LTool.QuerencyR), "+", 113), y - 74));
                    // The subtotal, IVA, discount and total texts are positioned by xPosition at
                    // offsets 113 or 112, matching the subtotal line above.
                    e.Graphics.DrawString(IvaValue,   containFont, blackBrush,    new PointF(xPosition(IvaValue, "+", 113), y - 59));
                    e.Graphics.DrawString(DescountValue, containFont, blackBrush, new PointF(xPosition(DescountValue, "+", 113), y - 44));
                    e.Graphics.DrawString(TotalValue,  headerFont, blackBrush,    new PointF(xPosition(TotalValue, "+", 112), y - 29));
                    // Releases the item reader before any further Sale query runs.
                    Sale.Reset("", "");

                    // HasUnprinted decides whether another PrintPage call follows; the break
                    // ensures this page holds only this guia.
                    if (HasUnprinted(tmpinvoicesList)) e.HasMorePages = true;
                    break;

                }

                /* CLIENT */

                e.Graphics.FillRectangle(Brushes.MidnightBlue, 400, 275, 375, 12);
                // The client box is drawn at a fixed position with the customer values of the guia
                // drawn in the loop, or with empty strings if none was drawn.
                e.Graphics.DrawString("CLIENTE",    headerFont, whiteBrush, new PointF(401, 275));
                e.Graphics.DrawString("NOME:      " + CustomerName,    containFont, blackBrush, new PointF(401, 275 + 14));
                e.Graphics.DrawString("ENDEREÇO:  " + CustomerAddress, containFont, blackBrush, new PointF(401, 275 + 27));
                e.Graphics.DrawString("NUIT:      " + CustomerNuit,    containFont, blackBrush, new PointF(401, 275 + 40));
                y += 15;
                // Signature box, footer and website line are drawn once per page, after the loop.
                SignBox(ref e, ref font8, ref blackBrush);
                Sale.Reset("", "");
                Footer(ref e, ref blackBrush);
                WebSite(ref e); /* PIE DE PAGINA */
                // TmpKey still holds the guia drawn on this page; when its state text contains
                // "Orig", the guia is marked through SetGuiaAsCopy.
                if (TmpState != null && TmpState.Contains("Orig")) Sale.SetGuiaAsCopy(TmpKey);

            } catch (Exception er) { MessageBox.Show(er.ToString()); }
        }

        /// <summary>
        /// Lists proformas, one row each, showing line number, key, item count, cost, customer and
        /// date. A page holds up to 40 rows when it carries the header and up to 50 otherwise. The
        /// keys already drawn are kept in printedContents across pages.
        /// </summary>
        public void ProformasList_PrintPage(object sender, PrintPageEventArgs e)
        {

            try
            {

                string family = "Courier New"; string title = "PROFORMAS ANALYSIS";
                SolidBrush blackBrush = new SolidBrush(Color.Black); Font font = new Font(family, 7);
                Pen blackPen = new Pen(Color.Black, 1); Pen greyPen = new Pen(Color.Black, float.Parse("0.5".Replace(LTool.o, LTool.r)));
                Font font5 = new Font(family, 10, FontStyle.Regular); Font font6 = new Font(family, 9, FontStyle.Regular);
                Font font7 = new Font(family, 12, FontStyle.Regular); Font font8 = new Font(family, 8, FontStyle.Regular);
                Font font9 = new Font(family, 25, FontStyle.Regular);

                // y stays at 180 for pages without the header, where rows start directly.
                e.HasMorePages = false; int count = 0; int y = 180;
                // PrintHeader is a class field. It is cleared after 40 rows, so later pages skip
                // the logo and title and use the extra room for rows.
                if (PrintHeader)
                {

                    try
                    {
                        e.Graphics.DrawImage(Image.FromFile("logo.png"), 300, 5, 250, 100);
                    }
                    catch (Exception er)
                    {

                    }
                    string stringData = Prt2.Get_String(key.ReportDate);
                    // A ReportDate shorter than 3 characters is treated as a month number. For
                    // example, "3" becomes MonthNames(true)[3] + "/" + FinancialYear; longer
                    // values are formatted as a date.
                    if (stringData.Length < 3) stringData = Tool.MonthNames(true)[int.Parse(stringData)] + "/" + Prt2.Get_String(key.FinancialYear);
                    else stringData = Tool.StringMonthDate(stringData);

                    e.Graphics.DrawString(title, font7, blackBrush, new Point(50, 105));
                    e.Graphics.DrawString("PROFORMAS EXTENSIVE REPORT", font5, blackBrush, new Point(50, 123));
                    e.Graphics.DrawString(stringData, font5, blackBrush, new Point(50, 141));

                    /* HEADER CONTINUATION */

                    y = 180 + 10;

                    e.Graphics.DrawString("NR",         font5, blackBrush, new Point(7, y));
                    e.Graphics.DrawString("PROFORMA",   font5, blackBrush, new Point(50, y));
                    e.Graphics.DrawString("ITEMS",  font5, blackBrush, new Point(175, y));
                    e.Graphics.DrawString("COST",        font5, blackBrush, new Point(285, y));
                    e.Graphics.DrawString("CUSTOMER", font5, blackBrush, new Point(500, y));
                    e.Graphics.DrawString("DATE",        font5, blackBrush, new Point(748, y));

                    // The column titles sit at y = 190; the underline is drawn at 205, where the
                    // first row begins.
                    y += 15;
                    e.Graphics.DrawLine(greyPen, 10, y, 835, y);

                }

                // contLinha is local, so row numbering restarts at 1 on every page.
                int contLinha = 1;

                // Only the ReportType values "DailyProformas" and "MontlyProformas" trigger a load
                // before Proformas() is enumerated.
                if (Prt2.Get_String(key.ReportType) == "DailyProformas")
                {
                    Sale.LoadProformasByDate(Prt2.Get_String(key.ReportDate));
                }
                if (Prt2.Get_String(key.ReportType) == "MontlyProformas")
                {
                    Sale.LoadProformasByMonth(int.Parse(Prt2.Get_String(key.ReportDate)));
                }

                foreach (string invoice in Proformas())
                {
                    // The check needs the key with ';' on both sides, while the append below adds
                    // only key + ';'. A match therefore relies on the text before the key already
                    // ending in ';'.
                    if (printedContents.Contains(";" + invoice + ";")) continue;

                    decimal total = new decimal();
                    int qty = 0;
                    string customer, date;
                    customer = ""; date = "";

                    // Each proforma's items are summed separately.
                    Sale.LoadProformas(invoice);
                    while (Sale.loader.Read())
                    {

                        // The unit price (column 5, cleaned the same way as on the guia) and the
                        // quantity (column 6) go to Business_TotalPrice. Customer (column 7) and
                        // date (column 9) are taken from the last row read.
                        total += Tool.Business_TotalPrice(decimal.Parse((Sale.loader.GetString(5).Replace(Tool.o, "")).Replace(Prt.Get_String(key.Currency), null)), Sale.loader.GetInt32(6));
                        qty += Sale.loader.GetInt32(6);
                        customer = Sale.loader.GetString(7);
                        date = Sale.loader.GetString(9);

                    }

                    Sale.Reset("", "");

                    e.Graphics.DrawLine(greyPen, 10, y, 835, y);
                    // Each row advances y by 20: 5 before the text and 15 after. With the header,
                    // 40 rows run from 205 to 1005; without it, 50 rows run from 180 to 1180.
                    y += 5;
                    e.Graphics.DrawString((contLinha++).ToString(), font6, blackBrush, new Point(7, y)); // line count
                    e.Graphics.DrawString(invoice.ToString(), font6, blackBrush, new Point(50, y)); // invoice key
                    e.Graphics.DrawString(Tool.Num(qty), font6, blackBrush, new Point(175, y)); // num items
                    e.Graphics.DrawString(total.ToString(LTool.QuerencyL), font6, blackBrush, new Point(285, y)); // total
                    e.Graphics.DrawString(customer, font6, blackBrush, new Point(500, y)); // client
                    e.Graphics.DrawString(date, font6, blackBrush, new Point(748, y)); // date

                    y += 15;
                    e.Graphics.DrawLine(greyPen, 10, y, 835, y);
                    printedContents += invoice + ";";

                    count++;
                    // The first limit that applies ends the page. On a header page the 40-row
                    // limit is reached first, and it also turns the header off for later pages.
                    if (count >= 50) { e.HasMorePages = true; break; }
                    if (PrintHeader && count >= 40) { PrintHeader = false;  e.HasMorePages = true; break; }

                }
                // The website footer is drawn once per page, after the rows.
                WebSite(ref e); // PIE DE PAGINA
            }

            catch (Exception er)
            {
                // Errors are kept in fx rather than shown. HasMorePages keeps whatever value it
                // had, so a failure before any row ends the print job.
                fx = er.ToString();
            }

        }

        /// <summary>
        /// Lists guias in the same layout and with the same paging as the proforma list, but loads
        /// through LoadGuias and Guias(). It uses the same printedContents and PrintHeader fields
        /// as that list.
        /// </summary>
        public void GuiasList_PrintPage(object sender, PrintPageEventArgs e)
        {

            try
            {

                string family = "Courier New"; string title = "GUIAS ANALYSIS";
                SolidBrush blackBrush = new SolidBrush(Color.Black); Font font = new Font(family, 7);
                Pen blackPen = new Pen(Color.Black, 1); Pen greyPen = new Pen(Color.Black, float.Parse("0.5".Replace(LTool.o, LTool.r)));
                Font font5 = new Font(family, 10, FontStyle.Regular); Font font6 = new Font(family, 9, FontStyle.Regular);
                Font font7 = new Font(family, 12, FontStyle.Regular); Font font8 = new Font(family, 8, FontStyle.Regular);
                Font font9 = new Font(family, 25, FontStyle.Regular);

                e.HasMorePages = false; int count = 0; int y = 180;
                if (PrintHeader)
                {

                    try
                    {
                        e.Graphics.DrawImage(Image.FromFile("logo.png"), 300, 5, 250, 100);
                    }
                    catch (Exception er)
                    {

                    }
                    string stringData = Prt2.Get_String(key.ReportDate);
                    // As in the proforma list, a ReportDate of under three characters is read as a
                    // month index plus the financial year.
                    if (stringData.Length < 3) stringData = Tool.MonthNames(true)[int.Parse(stringData)] + "/" + Prt2.Get_String(key.FinancialYear);
                    else stringData = Tool.StringMonthDate(stringData);

                    e.Graphics.DrawString(title, font7, blackBrush, new Point(50, 105));
                    e.Graphics.DrawString("GUIAS EXTENSIVE REPORT", font5, blackBrush, new Point(50, 123));
                    e.Graphics.DrawString(stringData, font5, blackBrush, new Point(50, 141));

                    /* HEADER CONTINUATION */

                    y = 180 + 10;

                    e.Graphics.DrawString("NR", font5, blackBrush, new Point(7, y));
                    e.Graphics.DrawString("GUIA", font5, blackBrush, new Point(50, y));
                    e.Graphics.DrawString("ITEMS", font5, blackBrush, new Point(175, y));
                    e.Graphics.DrawString("COST", font5, blackBrush, new Point(285, y));
                    e.Graphics.DrawString("CUSTOMER", font5, blackBrush, new Point(500, y));
                    e.Graphics.DrawString("DATE", font5, blackBrush, new Point(748, y));

                    y += 15;
                    e.Graphics.DrawLine(greyPen, 10, y, 835, y);

                }

                int contLinha = 1;

                // Only the ReportType values "DailyGuias" and "MontlyGuias" trigger a load before
                // Guias() is enumerated.
                if (Prt2.Get_String(key.ReportType) == "DailyGuias")
                {
                    Sale.LoadGuiasByDate(Prt2.Get_String(key.ReportDate));
                }
                if (Prt2.Get_String(key.ReportType) == "MontlyGuias")
                {
                    Sale.LoadGuiasByMonth(int.Parse(Prt2.Get_String(key.ReportDate)));
                }

                foreach (string invoice in Guias())
                {
                    // This uses the same ';'-delimited membership rule as the proforma list, on
                    // the same printedContents string.
                    if (printedContents.Contains(";" + invoice + ";")) continue;

                    decimal total = new decimal();
                    int qty = 0;
                    string customer, date;
                    customer = ""; date = "";

                    Sale.LoadGuias(invoice);
                    while (Sale.loader.Read())
                    {

                        // Each guia's total is the sum of Business_TotalPrice over its rows;
                        // customer and date come from the last row read.
                        total += Tool.Business_TotalPrice(decimal.Parse((Sale.loader.GetString(5).Replace(Tool.o, "")).Replace(Prt.Get_String(key.Currency), null)), Sale.loader.GetInt32(6));
                        qty += Sale.loader.GetInt32(6);
                        customer = Sale.loader.GetString(7);
                        date = Sale.loader.GetString(9);

                    }

                    Sale.Reset("", "");

                    e.Graphics.DrawLine(greyPen, 10, y, 835, y);
                    y += 5;
                    e.Graphics.DrawString((contLinha++).ToString(), font6, blackBrush, new Point(7, y)); // line count
                    e.Graphics.DrawString(invoice.ToString(), font6, blackBrush, new Point(50, y)); // invoice key
                    e.Graphics.DrawString(Tool.Num(qty), font6, blackBrush, new Point(175, y)); // num items
                    e.Graphics.DrawString(total.ToString(LTool.QuerencyL), font6, blackBrush, new Point(285, y)); // total
                    e.Graphics.DrawString(customer, font6, blackBrush, new Point(500, y)); // client
                    e.Graphics.DrawString(date, font6, blackBrush, new Point(748, y)); // date

                    y += 15;
                    e.Graphics.DrawLine(greyPen, 10, y, 835, y);
                    printedContents += invoice + ";";

                    count++;
                    // On a header page the 40-row limit is reached first and clears PrintHeader;
                    // later pages stop at 50 rows.
                    if (count >= 50) { e.HasMorePages = true; break; }
                    if (PrintHeader && count >= 40) { PrintHeader = false; e.HasMorePages = true; break; }

                }
                WebSite(ref e); // PIE DE PAGINA
            }

            catch (Exception er)
            {
                // As in the proforma list, the exception text is kept in fx and printing stops
                // unless HasMorePages was already set.
                fx = er.ToString();
            }

        }

    }
}
