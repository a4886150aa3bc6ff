/*
 * Draws invoices and proforma invoices onto printed pages as PrintPage handlers for a
 * PrintDocument. Each handler walks tmpinvoicesList and skips blank numbers and numbers already
 * recorded in the shared printedItens string. It draws the next remaining document, and when
 * HasUnprinted still reports entries it sets HasMorePages and stops, so the print system calls the
 * handler again for the next page. Each page combines seller lines, a customer block, a fixed
 * 28-row item grid filled from Sale.loader and a totals block built from LTool.TaxProcess. After
 * the footer, a document whose print state contains "Orig" is switched to a copy through Sale.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace LocalLibrary
{
    public partial class Reporting
    {
        //\\is short report invoices
        public void InvoiceShortReport_PrintPage(object sender, PrintPageEventArgs e)
        {
            // Runs once per printed page and draws rows at fixed page coordinates. Items go in a
            // 28-row grid between y 359 and 764, with column rules at x 85, 135, 550, 659 and 775
            // for quantity, description, unit price and line total. Any exception is shown in a
            // message box and is not passed back to the print loop.
            try
            {
                // Cleared first so the job stops after this page unless an unprinted invoice is
                // found further down.
                e.HasMorePages = false;
                string fnt = "Times New Roman";
                SolidBrush drawbrush = new SolidBrush(Color.Black);
                SolidBrush redbrush = new SolidBrush(Color.Red);
                SolidBrush banana = new SolidBrush(Color.White);
                SolidBrush blue = new SolidBrush(Color.MidnightBlue);
                System.Drawing.Font fnt2 = new System.Drawing.Font(fnt, 7);

                Pen _pen = new Pen(Color.Black, 1);
                // Pen widths come from text that goes through the Tool.o to Tool.r replacement
                // before float.Parse, which reads the number with the current culture.
                Pen _penThin = new Pen(Color.Black, float.Parse("0.5".Replace(Tool.o, Tool.r)));
                Pen _penThick = new Pen(Color.Black, float.Parse("1.5".Replace(Tool.o, Tool.r)));

                System.Drawing.Font strfontBold = new System.Drawing.Font(fnt, 8, System.Drawing.FontStyle.Bold);
                System.Drawing.Font strfontRegular = new System.Drawing.Font(fnt, 8, System.Drawing.FontStyle.Regular);

                System.Drawing.Font strfontRegularSixH = new System.Drawing.Font(fnt, 7, System.Drawing.FontStyle.Regular);
                System.Drawing.Font strfontRegularTiny = new System.Drawing.Font(fnt, 5, System.Drawing.FontStyle.Regular);

                System.Drawing.Font strfontRegularTwH = new System.Drawing.Font(fnt, 9, System.Drawing.FontStyle.Regular);
                System.Drawing.Font fnt17 = new System.Drawing.Font(fnt, 12, System.Drawing.FontStyle.Regular);
                System.Drawing.Font strfontRegularEl = new System.Drawing.Font(fnt, 11, System.Drawing.FontStyle.Regular);
                System.Drawing.Font strfontRegularEight = new System.Drawing.Font(fnt, 8, System.Drawing.FontStyle.Regular);
                System.Drawing.Font strfontRegularEight2 = new System.Drawing.Font(fnt, 8, System.Drawing.FontStyle.Regular);
                System.Drawing.Font strfontRegularSeventeen = new System.Drawing.Font(fnt, 17, System.Drawing.FontStyle.Regular);
                System.Drawing.Font strfontRegularTenBold = new System.Drawing.Font(fnt, 15, System.Drawing.FontStyle.Bold);
                System.Drawing.Font strfontRegularTen = new System.Drawing.Font(fnt, 10, System.Drawing.FontStyle.Regular);
                System.Drawing.Font strfontRegularTwentyEight = new System.Drawing.Font(fnt, 28, System.Drawing.FontStyle.Regular);
                // These keep the number and state of the invoice drawn on this page, so the copy
                // marking after the loop acts on that invoice.
                string printstate = null, _printedInvoice = null;

                // The whole list is walked on every call, and numbers already in printedItens are
                // skipped, so each call picks up where the previous page stopped.
                foreach (string inv in tmpinvoicesList)
                {
                    if (string.IsNullOrWhiteSpace(inv) == true)
                    {
                        continue;
                    }
                    if (IsPrinted(printedItens, inv))
                    {
                        continue;
                    }
                    // Recorded before any drawing, so this invoice counts as printed on later
                    // calls even if drawing below fails; after pages for A and B the string has
                    // gained ";A" and then ";B".
                    printedItens += ";" + inv;
                    _printedInvoice = inv;
                    p += 1;

                    string _taxRegimeP = null, _descountMethodP = null;

                    float hpos;
                    // Seller lines start at y 200 and step 15 each, so four lines land at 200,
                    // 215, 230 and 245.
                    hpos = 200;
                    decimal subtotal = new decimal();


                    // Header values are fetched per invoice from Sale, and the date goes through
                    // Tool.StringMonthDate for display.
                    printstate = Sale.InvoicePrintState(inv);
                    string _previewInvoiceDate = Tool.StringMonthDate(Sale.DateByInvoice(inv));
                    string customer = Sale.CustomerNameByInvoice(inv);
                    string custAddress = Sale.CustomerAddressByInvoice(inv);
                    string custNuit = Sale.CustomerNuitByInvoice(inv);
                    // When the invoice has no stored customer name, the three Tmp customer values
                    // are used instead and then removed, so they apply to this one invoice only.
                    if (string.IsNullOrWhiteSpace(customer))
                    {
                        customer = Prt2.Get_String("TmpCustomerName");
                        custAddress = Prt2.Get_String("TmpCustomerAddress");
                        custNuit = Prt2.Get_String("TmpCustomerNuit");
                        RandomCustomerDataReset();
                    }

                    //\\logo
                    try
                    {
                        // Loaded from logo.png relative to the working directory; a missing or
                        // unreadable file throws, and the empty catch leaves the page without a
                        // logo.
                        e.Graphics.DrawImage(Image.FromFile("logo.png"), 86, 85, 150, 109);
                    }
                    catch (Exception er)
                    { }

                    //\\saller Generic informations
                    foreach (string sallerInf in SallerInformation())
                    {
                        e.Graphics.DrawString(sallerInf, strfontRegularEight, drawbrush, new PointF(89, hpos)); hpos += 15;
                    }

                    // Moves y to the table header row, which sits inside the blue bar drawn at y
                    // 342 with height 17.
                    hpos = 344;

                    //\\invoice table build
                    e.Graphics.DrawString("FACTURA", fnt17, blue, new PointF(630, 120));
                    // In the number box, the number is drawn at the top, the print state on the
                    // shaded strip at y 198 and the date below it at y 216.
                    e.Graphics.DrawRectangle(_penThin, 599, 171, 176, 60);
                    e.Graphics.FillRectangle(Brushes.WhiteSmoke, 600, 198, 174, 17);
                    e.Graphics.DrawString(inv, strfontRegularTenBold, redbrush, new PointF(639, 172));
                    e.Graphics.DrawString(printstate, strfontRegularTwH, drawbrush, new PointF(660, 198));
                    e.Graphics.DrawString(_previewInvoiceDate, strfontRegularTwH, drawbrush, new PointF(640, 216));

                    //billtotable
                    e.Graphics.FillRectangle(Brushes.MidnightBlue, 500, 275, 275, 12);
                    // White text on the blue bar; the customer block takes the right side of the
                    // page, x 500 to 775.
                    e.Graphics.DrawString("CLIENTE", strfontBold, banana, new PointF(501, 275));
                    //\\customer information print
                    e.Graphics.DrawString("NOME:    " + customer, strfontRegular, drawbrush, new PointF(501, 289));
                    e.Graphics.DrawString("ENDEREÇO:  " + custAddress, strfontRegular, drawbrush, new PointF(501, 302));
                    e.Graphics.DrawString("NUIT:      " + custNuit, strfontRegular, drawbrush, new PointF(501, 315));

                    //\\table design
                    e.Graphics.FillRectangle(Brushes.MidnightBlue, 85, 342, 690, 17);
                    e.Graphics.DrawString("QT", strfontBold, banana, new PointF(100, hpos));
                    e.Graphics.DrawString("DESCRIÇÃO", strfontBold, banana, new PointF(289, hpos));//289
                    e.Graphics.DrawString("PREÇO UNIT", strfontBold, banana, new PointF(570, hpos));
                    e.Graphics.DrawString("PREÇO TOTAL", strfontBold, banana, new PointF(680, hpos));

                    // Column rules run from the header down to y 764, the bottom of the 28th
                    // full-width row.
                    e.Graphics.DrawLine(_penThin, 85, 344, 85, 764);//85
                    e.Graphics.DrawLine(_penThin, 135, 344, 135, 764);//135
                    e.Graphics.DrawLine(_penThin, 550, 344, 550, 764);//550
                    e.Graphics.DrawLine(_penThin, 659, 344, 659, 764);//659
                    e.Graphics.DrawLine(_penThin, 775, 344, 775, 764);//775
                    // Item rows start at y 359; hpos2 keeps that start for item text while hpos
                    // keeps moving down through the grid.
                    hpos += 15;
                    float hpos2 = hpos;
                    // Draws 33 horizontal rules 15 apart. Rules 0 to 27 span the whole table at y
                    // 359 to 764, and rules 28 to 32 cover only the total column at y 779 to 839,
                    // forming the totals boxes. hpos ends at 359 + 33 * 15 = 854.
                    for (int i = 0; i < 33; i++)
                    {
                        if (i < 28)
                        {
                            e.Graphics.DrawLine(_penThin, 85, hpos, 775, hpos);
                        }
                        else
                        {
                            e.Graphics.DrawLine(_penThin, 659, hpos, 775, hpos);
                        }
                        hpos += 15;
                    }

                    //print proxesses
                    if (Prt2.Get_String(key.ReportType) == "DailyInvoices")
                    {
                        Sale.LoadByDate(Prt2.Get_String(key.ReportDate));
                    }
                    if (Prt2.Get_String(key.ReportType) == "MontlyInvoices")
                    {
                        Sale.LoadByMonth(int.Parse(Prt2.Get_String(key.ReportDate)));
                    }
                    Sale.LoadByInvoices(inv);
                    // Each row read becomes one grid line, 15 units below the one before.
                    while (Sale.loader.Read())
                    {
                        // Columns 3 and 6 give the description and quantity, and column 5 holds
                        // the price text.
                        string description = Sale.loader.GetString(3);
                        int quantity = Sale.loader.GetInt32(6);
                        // Every Tool.o and every occurrence of the configured currency text are
                        // removed from the price text before decimal.Parse. Any leftover
                        // characters make Parse throw, which ends the page in the message box.
                        // Example: quantity 3 at 125.50 gives a line total of 376.50, which is
                        // added to subtotal.
                        decimal price_u = decimal.Parse(Sale.loader.GetString(5).Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), null));
                        decimal price_us = price_u;
                        decimal price_t = price_us;
                        decimal price = price_t * quantity;
                        subtotal += price;
                        // Tax regime and discount method are overwritten on each row, so
                        // TaxProcess gets the values from the last row; with no rows they stay
                        // null and subtotal stays 0.
                        _taxRegimeP = Sale.loader["TaxRegime"].ToString();
                        _descountMethodP = Sale.loader["DescountMethod"].ToString();

                        // Text is drawn 2 units below the row rule; the two price columns take
                        // their x from xPosition, with offsets 2 and 117.
                        e.Graphics.DrawString(quantity.ToString(Tool.Q), strfontRegularSixH, drawbrush, new PointF(95, hpos2 + 2));
                        e.Graphics.DrawString(description, strfontRegularSixH, drawbrush, new PointF(140, hpos2 + 2));
                        e.Graphics.DrawString(price_t.ToString(LTool.QuerencyR), strfontRegularSixH, drawbrush, new PointF(xPosition(price_t.ToString(LTool.QuerencyR), "+", 2), hpos2 + 2));
                        e.Graphics.DrawString(price.ToString(LTool.QuerencyR), strfontRegularSixH, drawbrush, new PointF(xPosition(price.ToString(LTool.QuerencyR), "+", 117), hpos2 + 2));
                        hpos2 += 15;
                    }
                    // The four TaxProcess results are taken by index 0 to 3 into subt, discountS,
                    // iVA and totalSum.
                    string subt = LTool.TaxProcess(subtotal, _taxRegimeP, _descountMethodP)[0];
                    string discountS = LTool.TaxProcess(subtotal, _taxRegimeP, _descountMethodP)[1];
                    string iVA = LTool.TaxProcess(subtotal, _taxRegimeP, _descountMethodP)[2];
                    string totalSum = LTool.TaxProcess(subtotal, _taxRegimeP, _descountMethodP)[3];

                    // With hpos at 854, these rules run from y 779 to 839 at x 659 and 775,
                    // closing the total column below the grid. The thick rule at y 824 marks off
                    // the TOTAL row.
                    e.Graphics.DrawLine(_penThin, 659, hpos - 75, 659, hpos - 15);//659
                    e.Graphics.DrawLine(_penThin, 775, hpos - 75, 775, hpos - 15);//775
                    e.Graphics.DrawLine(_penThick, 550, hpos - 30, 659, hpos - 30);//550

                    // Shaded boxes at y 780, 795, 810 and 825, one per totals row, each 13 units
                    // high inside a 15-unit row.
                    e.Graphics.FillRectangle(Brushes.WhiteSmoke, 660, hpos - 29 - 45, 114, 13);
                    e.Graphics.FillRectangle(Brushes.WhiteSmoke, 660, hpos - 29 - 30, 114, 13);
                    e.Graphics.FillRectangle(Brushes.WhiteSmoke, 660, hpos - 29 - 15, 114, 13);
                    e.Graphics.FillRectangle(Brushes.WhiteSmoke, 660, hpos - 29, 114, 13);

                    // Labels sit to the left of the total column at the same four y positions, and
                    // the DISC label carries the discountS text.
                    e.Graphics.DrawString("SUBTOTAL", strfontRegularEight, drawbrush, new PointF(595, hpos - 29 - 45));
                    e.Graphics.DrawString("IVA 16%", strfontRegularEight, drawbrush, new PointF(610, hpos - 29 - 30));
                    e.Graphics.DrawString("DISC " + discountS, strfontRegularEight, drawbrush, new PointF(605, hpos - 29 - 15));
                    e.Graphics.DrawString("TOTAL", strfontBold, drawbrush, new PointF(615, hpos - 29));

                    // Amounts are placed in the boxes through xPosition with offset 113, or 112
                    // for the bold total.
                    e.Graphics.DrawString(subtotal.ToString(LTool.QuerencyR), strfontRegularEight, drawbrush, new PointF(xPosition(subtotal.ToString(LTool.QuerencyR), "+", 113), hpos - 29 - 45));
                    e.Graphics.DrawString(subt, strfontRegularEight, drawbrush, new PointF(xPosition(subt, "+", 113), hpos - 29 - 30));
                    e.Graphics.DrawString(iVA, strfontRegularEight, drawbrush, new PointF(xPosition(iVA, "+", 113), hpos - 29 - 15));
                    e.Graphics.DrawString(totalSum, strfontBold, drawbrush, new PointF(xPosition(totalSum, "+", 112), hpos - 29));

                    Sale.Reset("", "");
                    // When entries remain, the page ends here; the print system calls this handler
                    // again, and the loop skips everything already in printedItens.
                    if (HasUnprinted(tmpinvoicesList))
                    {
                        e.HasMorePages = true;
                        break;
                    }
                }
                // The footer is drawn once per page, after the loop, whether or not more pages
                // follow.
                Print_Footer(ref e);

                // A state containing "Orig" marks the invoice just drawn as a copy; this happens
                // after drawing, so this page still shows the state read at the top.
                if (printstate.Contains("Orig"))
                {
                    Sale.SetInvoiceAsCopy(_printedInvoice);
                }
            }
            catch (Exception er)
            {
                // Errors end here in a message box. HasMorePages keeps its current value, which is
                // false unless the break path already set it.
                MessageBox.Show(er.Message);
            }

        }

        //\\Print invoice preview
        public void Proforma_PrintPage(object sender, PrintPageEventArgs e)
        {
            // Uses the same page layout and paging as the invoice handler, but for proformas, with
            // rows from Sale.LoadProformas. It adds an expiry date and moves the customer block to
            // the left. After the loop it draws the contact person, sale terms, additional details
            // and bank details below the totals.
            try
            {
                e.HasMorePages = false;
                string fnt = "Times New Roman";
                SolidBrush drawbrush = new SolidBrush(Color.Black);
                SolidBrush redbrush = new SolidBrush(Color.Red);
                SolidBrush banana = new SolidBrush(Color.White);
                SolidBrush blue = new SolidBrush(Color.MidnightBlue);
                System.Drawing.Font fnt2 = new System.Drawing.Font(fnt, 7);

                Pen _pen = new Pen(Color.Black, 1);
                Pen _penThin = new Pen(Color.Black, float.Parse("0.5".Replace(Tool.o, Tool.r)));
                Pen _penThick = new Pen(Color.Black, float.Parse("1.5".Replace(Tool.o, Tool.r)));

                System.Drawing.Font strfontBold = new System.Drawing.Font(fnt, 8, System.Drawing.FontStyle.Bold);
                System.Drawing.Font strfontRegular = new System.Drawing.Font(fnt, 8, System.Drawing.FontStyle.Regular);

                System.Drawing.Font strfontRegularSixH = new System.Drawing.Font(fnt, 7, System.Drawing.FontStyle.Regular);
                System.Drawing.Font strfontRegularTiny = new System.Drawing.Font(fnt, 5, System.Drawing.FontStyle.Regular);

                System.Drawing.Font strfontRegularTwH = new System.Drawing.Font(fnt, 9, System.Drawing.FontStyle.Regular);
                System.Drawing.Font fnt17 = new System.Drawing.Font(fnt, 12, System.Drawing.FontStyle.Regular);
                System.Drawing.Font strfontRegularEl = new System.Drawing.Font(fnt, 11, System.Drawing.FontStyle.Regular);
                System.Drawing.Font strfontRegularEight = new System.Drawing.Font(fnt, 8, System.Drawing.FontStyle.Regular);
                System.Drawing.Font strfontRegularEight2 = new System.Drawing.Font(fnt, 8, System.Drawing.FontStyle.Regular);
                System.Drawing.Font strfontRegularSeventeen = new System.Drawing.Font(fnt, 17, System.Drawing.FontStyle.Regular);
                System.Drawing.Font strfontRegularTenBold = new System.Drawing.Font(fnt, 15, System.Drawing.FontStyle.Bold);
                System.Drawing.Font strfontRegularTen = new System.Drawing.Font(fnt, 10, System.Drawing.FontStyle.Regular);
                System.Drawing.Font strfontRegularTwentyEight = new System.Drawing.Font(fnt, 28, System.Drawing.FontStyle.Regular);

                // hpos is set once here, outside the loop; the first pass starts the seller lines
                // at y 200, and the blocks after the loop continue from where the grid leaves it.
                float hpos = 200;
                string printstate = null, _proformaInvoice = null;
                // Terms longer than 74 characters get one line break inserted at index 74, so a
                // 100-character text prints as 74 characters and then 26. Longer texts still get
                // only that one break.
                string opr = Prt2.Get_String("ProformaTerms");
                if (opr.Length > 74)
                {
                    opr = Prt2.Get_String("ProformaTerms").Insert(74, "\n");
                }
                // Contact, bank and extra details are read once per page from Prt2 and drawn after
                // the loop.
                string otherDetails = Prt2.Get_String("ProformaOtherDetails");
                string expireDate = "";
                string ContactPersonName = Prt2.Get_String("ProformaContactPersonName");
                string ContactPersonCell = Prt2.Get_String("ProformaContactPersonCell");
                string ContactPersonEmail = Prt2.Get_String("ProformaContactPersonEmail");
                string BankName = Prt2.Get_String("BankName");
                string BankAccount = Prt2.Get_String("BankAccount");
                string BankAccountNIB = Prt2.Get_String("BankAccountNIB");
                string BankAccountTitular = Prt2.Get_String("BankAccountTitular");


                foreach (string invoice in tmpinvoicesList)
                {
                    if (string.IsNullOrWhiteSpace(invoice))
                    {
                        continue;
                    }
                    if (IsPrinted(printedItens, invoice))
                    {
                        continue;
                    }
                    // Recorded before drawing so later calls skip this proforma; the string grows
                    // by ";" plus the number.
                    printedItens += ";" + invoice;
                    p += 1;

                    string _taxRegimeP = null, _descountMethodP = null;

                    _proformaInvoice = invoice;
                    // The print state, expiry and issue dates and customer data all come from the
                    // proforma lookups on Sale.
                    printstate = Sale.ProformaPrintState(_proformaInvoice);
                    decimal subtotal = new decimal();
                    expireDate = Tool.StringMonthDate(Sale.ProformaExpireDate(invoice));
                    string _previewProformaDate = Tool.StringMonthDate(Sale.DateByProforma(invoice));
                    string customer = Sale.CustomerNameByProforma(invoice);
                    string custAddress = Sale.CustomerAddressByProforma(invoice);
                    string custNuit = Sale.CustomerNuitByProforma(invoice);
                    // With no stored customer name, the Tmp customer values fill in for this
                    // proforma only and are then removed.
                    if (string.IsNullOrWhiteSpace(customer))
                    {
                        customer = Prt2.Get_String("TmpCustomerName");
                        custAddress = Prt2.Get_String("TmpCustomerAddress");
                        custNuit = Prt2.Get_String("TmpCustomerNuit");
                        RandomCustomerDataReset();
                    }

                    //\\logo
                    try
                    {
                        // A missing or unreadable logo.png throws, and the empty catch leaves the
                        // page without a logo.
                        e.Graphics.DrawImage(Image.FromFile("logo.png"), 86, 85, 150, 109);
                    }
                    catch (Exception er)
                    { }

                    //\\saller Generic informations
                    foreach (string sallerInf in SallerInformation())
                    {
                        e.Graphics.DrawString(sallerInf, strfontRegularEight, drawbrush, new PointF(89, hpos)); hpos += 15;
                    }

                    hpos = 344;

                    //\\invoice table build
                    e.Graphics.DrawString("FACTURA PROFORMA", strfontRegularTenBold, blue, new PointF(570, 120));
                    e.Graphics.DrawRectangle(_penThin, 599, 171, 176, 60);
                    e.Graphics.FillRectangle(Brushes.WhiteSmoke, 600, 198, 174, 17);
                    e.Graphics.DrawString(_proformaInvoice, strfontRegularTenBold, redbrush, new PointF(639, 172));
                    // The print state is drawn above the number box at y 155; the shaded strip
                    // holds the issue date, with the expiry date below it.
                    e.Graphics.DrawString(printstate, strfontRegularTwH, drawbrush, new PointF(660, 155));
                    e.Graphics.DrawString("Data:  " + _previewProformaDate, strfontRegularTwH, drawbrush, new PointF(620, 199));
                    e.Graphics.DrawString("Exp:   " + expireDate, strfontRegularTwH, drawbrush, new PointF(620, 216));

                    //billtotable
                    e.Graphics.FillRectangle(Brushes.MidnightBlue, 85, 275, 190, 12);
                    e.Graphics.DrawString("CLIENTE", strfontBold, banana, new PointF(86, 275));
                    //\\customer information print
                    e.Graphics.DrawString("NOME:     " + customer, strfontRegular, drawbrush, new PointF(86, 289));
                    e.Graphics.DrawString("ENDEREÇO: " + custAddress, strfontRegular, drawbrush, new PointF(86, 302));
                    e.Graphics.DrawString("NUIT:     " + custNuit, strfontRegular, drawbrush, new PointF(86, 315));

                    //\\table design
                    e.Graphics.FillRectangle(Brushes.MidnightBlue, 85, 342, 690, 17);
                    e.Graphics.DrawString("QT", strfontBold, banana, new PointF(100, hpos));
                    e.Graphics.DrawString("DESCRIÇÃO", strfontBold, banana, new PointF(289, hpos));//289
                    e.Graphics.DrawString("PREÇO UNIT", strfontBold, banana, new PointF(570, hpos));
                    e.Graphics.DrawString("PREÇO TOTAL", strfontBold, banana, new PointF(680, hpos));

                    e.Graphics.DrawLine(_penThin, 85, 344, 85, 764);//85
                    e.Graphics.DrawLine(_penThin, 135, 344, 135, 764);//135
                    e.Graphics.DrawLine(_penThin, 550, 344, 550, 764);//550
                    e.Graphics.DrawLine(_penThin, 659, 344, 659, 764);//659
                    e.Graphics.DrawLine(_penThin, 775, 344, 775, 764);//775
                    hpos += 15;
                    float hpos2 = hpos;
                    // Same grid as for invoices: 28 full-width rules from y 359 to 764, then five
                    // total-column rules to 839, leaving hpos at 854.
                    for (int i = 0; i < 33; i++)
                    {
                        if (i < 28)
                        {
                            e.Graphics.DrawLine(_penThin, 85, hpos, 775, hpos);
                        }
                        else
                        {
                            e.Graphics.DrawLine(_penThin, 659, hpos, 775, hpos);
                        }
                        hpos += 15;
                    }

                    //print proxesses
                    Sale.LoadProformas(_proformaInvoice);
                    while (Sale.loader.Read())
                    {
                        string description = Sale.loader.GetString(3);
                        int quantity = Sale.loader.GetInt32(6);
                        // Same price cleaning as for invoices; the parsed unit price is used
                        // directly as price_t, and price is price_t times quantity.
                        decimal price_u = decimal.Parse(Sale.loader.GetString(5).Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), null));
                        decimal price_t = price_u;
                        decimal price = price_t * quantity;
                        subtotal += price;
                        // Overwritten on each row, so the last row's regime and discount method
                        // feed TaxProcess.
                        _taxRegimeP = Sale.loader["TaxRegime"].ToString();
                        _descountMethodP = Sale.loader["DescountMethod"].ToString();

                        e.Graphics.DrawString(quantity.ToString(Tool.Q), strfontRegularSixH, drawbrush, new PointF(95, hpos2 + 2));
                        e.Graphics.DrawString(description, strfontRegularSixH, drawbrush, new PointF(140, hpos2 + 2));
                        e.Graphics.DrawString(price_t.ToString(LTool.QuerencyR), strfontRegularSixH, drawbrush, new PointF(xPosition(price_t.ToString(LTool.QuerencyR), "+", 2), hpos2 + 2));
                        e.Graphics.DrawString(price.ToString(LTool.QuerencyR), strfontRegularSixH, drawbrush, new PointF(xPosition(price.ToString(LTool.QuerencyR), "+", 117), hpos2 + 2));
                        hpos2 += 15;
                    }
                    // The four TaxProcess results are taken by index 0 to 3 for the totals rows.
                    string subt = LTool.TaxProcess(subtotal, _taxRegimeP, _descountMethodP)[0];
                    string discountS = LTool.TaxProcess(subtotal, _taxRegimeP, _descountMethodP)[1];
                    string iVA = LTool.TaxProcess(subtotal, _taxRegimeP, _descountMethodP)[2];
                    string totalSum = LTool.TaxProcess(subtotal, _taxRegimeP, _descountMethodP)[3];

                    e.Graphics.DrawLine(_penThin, 659, hpos - 75, 659, hpos - 15);//659
                    e.Graphics.DrawLine(_penThin, 775, hpos - 75, 775, hpos - 15);//775
                    e.Graphics.DrawLine(_penThick, 550, hpos - 30, 659, hpos - 30);//550

                    e.Graphics.FillRectangle(Brushes.WhiteSmoke, 660, hpos - 29 - 45, 114, 13);
                    e.Graphics.FillRectangle(Brushes.WhiteSmoke, 660, hpos - 29 - 30, 114, 13);
                    e.Graphics.FillRectangle(Brushes.WhiteSmoke, 660, hpos - 29 - 15, 114, 13);
                    e.Graphics.FillRectangle(Brushes.WhiteSmoke, 660, hpos - 29, 114, 13);

                    e.Graphics.DrawString("SUBTOTAL", strfontRegularEight, drawbrush, new PointF(595, hpos - 29 - 45));
                    e.Graphics.DrawString("IVA 16%", strfontRegularEight, drawbrush, new PointF(610, hpos - 29 - 30));
                    e.Graphics.DrawString("DISC " + discountS, strfontRegularEight, drawbrush, new PointF(605, hpos - 29 - 15));
                    e.Graphics.DrawString("TOTAL", strfontBold, drawbrush, new PointF(615, hpos - 29));

                    e.Graphics.DrawString(subtotal.ToString(LTool.QuerencyR), strfontRegularEight, drawbrush, new PointF(xPosition(subtotal.ToString(LTool.QuerencyR), "+", 113), hpos - 29 - 45));
                    e.Graphics.DrawString(subt, strfontRegularEight, drawbrush, new PointF(xPosition(subt, "+", 113), hpos - 29 - 30));
                    e.Graphics.DrawString(iVA, strfontRegularEight, drawbrush, new PointF(xPosition(iVA, "+", 113), hpos - 29 - 15));
                    e.Graphics.DrawString(totalSum, strfontBold, drawbrush, new PointF(xPosition(totalSum, "+", 112), hpos - 29));


                    Sale.Reset("", "");
                    // When entries remain, the page ends here and the next call draws the next
                    // unprinted proforma.
                    if (HasUnprinted(tmpinvoicesList))
                    {
                        e.HasMorePages = true;
                        break;
                    }
                }

                //\\Contact person design
                e.Graphics.FillRectangle(Brushes.MidnightBlue, 400, 275, 375, 12);
                e.Graphics.DrawString("PESSOA DE CONTACTO", strfontBold, banana, new PointF(401, 275));
                //\\Contact information print
                e.Graphics.DrawString("NOME:  " + ContactPersonName, strfontRegular, drawbrush, new PointF(401, 289));
                e.Graphics.DrawString("CELL:  " + ContactPersonCell, strfontRegular, drawbrush, new PointF(401, 302));
                e.Graphics.DrawString("EMAIL: " + ContactPersonEmail, strfontRegular, drawbrush, new PointF(401, 315));
                //\\Printing sale terms design
                hpos += 15f;
                e.Graphics.FillRectangle(Brushes.MidnightBlue, 85, hpos - 30, 465, 12);
                e.Graphics.DrawString("TERMOS DE VENDAS E OUTROS COMPROMISSOS", strfontBold, banana, new PointF(86, hpos - 30));
                //\\Printing sale terms
                e.Graphics.DrawString(opr, strfontRegular, drawbrush, new PointF(86, hpos - 15));
                e.Graphics.DrawLine(_penThin, 85, hpos - 30, 550, hpos - 30);//550
                e.Graphics.DrawLine(_penThin, 85, hpos + 15, 550, hpos + 15);//550
                e.Graphics.DrawLine(_penThin, 85, hpos - 30, 85, hpos + 15);//85
                e.Graphics.DrawLine(_penThin, 550, hpos - 30, 550, hpos + 15);//550
                //\\Printing other facts design
                e.Graphics.FillRectangle(Brushes.MidnightBlue, 85, hpos + 30, 690, 12);
                e.Graphics.DrawString("DETALHES ADICIONAIS", strfontBold, banana, new PointF(86, hpos + 30));
                //\\Printing other facts
                e.Graphics.DrawString(otherDetails, strfontBold, drawbrush, new PointF(300, hpos + 45));
                //\\Printing Bank details
                e.Graphics.DrawString("Detalhes Bancarios:", strfontBold, drawbrush, new PointF(86, hpos + 60));
                e.Graphics.DrawString(BankName, strfontBold, drawbrush, new PointF(86, hpos + 80));
                e.Graphics.DrawString("Numero de Conta: " + BankAccount, strfontBold, drawbrush, new PointF(86, hpos + 95));
                e.Graphics.DrawString("NIB: " + BankAccountNIB, strfontBold, drawbrush, new PointF(86, hpos + 110));
                e.Graphics.DrawString("Titular: " + BankAccountTitular, strfontBold, drawbrush, new PointF(86, hpos + 125));

                Print_Footer(ref e);

                Sale.Reset("", "");

                // A state containing "Orig" marks the proforma just drawn as a copy, after the
                // page content and footer are in place.
                if (printstate.Contains("Orig"))
                {
                    Sale.SetProformaAsCopy(_proformaInvoice);
                }

            }
            catch (Exception er)
            {
                MessageBox.Show(er.Message);
            }

        }

        /// <summary>
        /// Removes the three temporary customer values so a fallback customer serves only one
        /// document; any exception from Prt2.Remove is swallowed.
        /// </summary>
        void RandomCustomerDataReset()
        {
            try
            {
                Prt2.Remove("TmpCustomerName");
                Prt2.Remove("TmpCustomerAddress");
                Prt2.Remove("TmpCustomerNuit");
            }
            catch (Exception er)
            { }
        }

    }
}
