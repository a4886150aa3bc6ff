/*
 * Two page-drawing routines that lay out a proforma invoice ("FACTURA PROFORMA") with GDI+ at
 * fixed coordinates: logo and seller lines, the proforma number box, customer and contact blocks,
 * a ruled four-column item table, a totals box, terms, extra details and bank data. Item rows are
 * read from Sale.loader after Sale load calls keyed by a source invoice id. Their amounts are
 * summed and passed to LTool.TaxProcess for the totals. After drawing, each routine calls
 * Sale.Proforma_Add. On success it marks the source as a copy, removes its non-invoice records and
 * clears key.Invoice from Prt2. The email variant draws one page for the id under key.Invoice onto
 * a supplied Graphics, while the PrintPage variant walks tmpinvoicesList one invoice per page and
 * carries its progress between calls in printedItens.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace LocalLibrary
{
    public partial class Reporting
    {
        /// <summary>
        /// Renders one proforma onto the caller-supplied graphics rather than e.Graphics, for the
        /// source invoice id held in Prt2 under key.Invoice, and then records it through Sale.
        /// Every exception, whether from drawing, parsing or saving, is caught at the end and shown
        /// in a message box, so a failure part-way leaves whatever was already drawn or saved.
        /// </summary>
        public void TmpProforma_Email_PrintPage(object sender, PrintPageEventArgs e, Graphics graphics)
        {
            try
            {
                // Set first, so that even when a later step throws and the catch handles it, the
                // handler returns with no further page requested.
                e.HasMorePages = false;
                // Runs before any Tool or LTool member used below, such as Tool.o, Tool.r, Tool.Q,
                // LTool.QuerencyR and TaxProcess.
                Tool.Library();
                LTool.Library();

                string font_name = "Times New Roman";

                SolidBrush blackBrush = new SolidBrush(Color.Black);
                SolidBrush redBrush = new SolidBrush(Color.Red);
                SolidBrush whiteBrush = new SolidBrush(Color.White);
                SolidBrush blueBrush = new SolidBrush(Color.MidnightBlue);

                Font keyFont = new Font(font_name, 7);
                Pen blackPen = new Pen(Color.Black, 1);
                // The literal has its Tool.o text replaced by Tool.r before float.Parse reads it
                // with the current culture, so the 0.5 and 1.5 widths depend on those two values
                // matching that culture's number format.
                Pen fpPen = new Pen(Color.Black, float.Parse("0.5".Replace(Tool.o, Tool.r)));
                Pen linePen = new Pen(Color.Black, float.Parse("1.5".Replace(Tool.o, Tool.r)));

                // The 8 pt bold font is used for the white bar captions, the table headings, the
                // TOTAL row and the whole details and bank block; keyNormalFont carries the
                // labelled customer, contact and totals text.
                Font sallerNameFont = new Font(font_name, 8, FontStyle.Bold);

                Font keyNormalFont = new Font(font_name, 8, FontStyle.Regular);
                Font valueFont = new Font(font_name, 7, FontStyle.Regular);
                Font valueFontFP = new Font(font_name, 5, FontStyle.Regular);
                Font valueFontB = new Font(font_name, 9, FontStyle.Regular);
                Font valueFontB2 = new Font(font_name, 12, FontStyle.Regular);
                Font valueFontB3 = new Font(font_name, 11, FontStyle.Regular);
                Font valueFontB4 = new Font(font_name, 8, FontStyle.Regular);
                Font valueFontB5 = new Font(font_name, 8, FontStyle.Regular);

                Font legend = new Font(font_name, 17, FontStyle.Regular);
                Font legend2 = new Font(font_name, 15, FontStyle.Bold);
                Font footerFont = new Font(font_name, 10, FontStyle.Regular);
                Font notaseguroFont = new Font(font_name, 28, FontStyle.Regular);


                // Start y for the seller lines; the same variable is later reset to 344 and
                // becomes the running y for the table grid and every block under it.
                float aux = 200;

                // TERMS:
                string terms = Prt2.Get_String("ProformaTerms");
                try
                {
                    // Only one break is inserted. A 100-character text prints as 74 characters
                    // plus 26 on a second line, but a 200-character text still leaves 126 on that
                    // second line. The empty catch also absorbs a null value, which leaves terms
                    // unchanged.
                    if (terms.Length > 74)
                    {
                        terms = Prt2.Get_String("ProformaTerms").Insert(74, "\n");
                    }
                }
                catch (Exception) { }

                // OTHER DETAILS
                string otherDetails = Prt2.Get_String("ProformaOtherDetails");

                // DATES:
                string expDate = Tool.StringMonthDate(Prt2.Get_String("ProformaExpireDate"));

                // CONTACT DATA:
                string contactPersonName = Prt2.Get_String("ProformaContactPersonName");
                string contactPersonCell = Prt2.Get_String("ProformaContactPersonCell");
                string contactPersonEmail = Prt2.Get_String("ProformaContactPersonEmail");

                // BANK DATA
                string bankName = Prt2.Get_String("BankName");
                string bankAccount = Prt2.Get_String("BankAccount");
                string bankAccountNIB = Prt2.Get_String("BankAccountNIB");
                string bankAccounttitular = Prt2.Get_String("BankAccountTitular");


                


                // Source invoice id. It keys the date, the customer lookups and the item load,
                // while invoice below is a new number from Sale.ProformaNext that is only printed.
                string oriPrint = Prt2.Get_String(key.Invoice);

                // Both stay null until the item loop assigns them, so with no item rows TaxProcess
                // receives two nulls and a SubTotal of 0.
                string custumerIVAMode = null;
                string custumerDescountMode = null;
                // INVOICE DATA
                string invoice = Sale.ProformaNext();
                // Running sum of unit price × quantity over every item row read.
                decimal SubTotal = 0;

                // The printed date is the source invoice's date, while the Exp line uses the
                // stored ProformaExpireDate.
                string dt = Tool.StringMonthDate(Sale.DateByInvoice(oriPrint));

                // CUSTUMER
                string custumerName = Sale.CustomerNameByInvoice(oriPrint);
                string custumerAddress = Sale.CustomerAddressByInvoice(oriPrint);
                string custumerNuit = Sale.CustomerNuitByInvoice(oriPrint);
                string custumerEmail = Sale.CustomerEmailByInvoice(oriPrint);

                // Stored before the fallback below, so these keys keep the invoice's own values
                // even when they are blank and the page prints the Tmp customer instead; email has
                // no Tmp fallback.
                Prt2.Set_String("CustomerName", custumerName);
                Prt2.Set_String("CustomerEmail", custumerEmail);


                // A blank or whitespace name swaps in name, address and NUIT together from the Tmp
                // keys, and RandomCustomerDataReset runs only after those three have been read.
                if (string.IsNullOrWhiteSpace(custumerName))
                {
                    custumerName = Prt2.Get_String("TmpCustomerName");
                    custumerAddress = Prt2.Get_String("TmpCustomerAddress");
                    custumerNuit = Prt2.Get_String("TmpCustomerNuit");

                    RandomCustomerDataReset();
                }

                // LOGD DA EMPRESA


                try
                {
                    // "logo.png" is resolved against the process working directory; a missing or
                    // unreadable file is swallowed and the page prints without a logo.
                    graphics.DrawImage(Image.FromFile("logo.png"), 86, 85, 150, 109);
                }
                catch (Exception) { }


                // Each seller line sits 15 units below the previous one from y 200, so five lines
                // land at 200 to 260, just above the customer bar at 275.
                foreach (string sallerInf in SallerInformation())
                {
                    graphics.DrawString(sallerInf, valueFontB4, blackBrush, new PointF(89, aux));
                    aux += 15;
                }


                // TABLE HEAD
                aux = 344;

                // HEADER INFORMATION

                // SECOND ROW
                graphics.DrawString("FACTURA PROFORMA", legend2, blueBrush, new PointF(570, 120));

                // Number box spans x 599–775 and y 171–231; the grey band at 198 sits behind the
                // date line, and "Original" at 155 is printed just above the box.
                graphics.DrawRectangle(fpPen, 599, 171, 176, 60);

                graphics.FillRectangle(Brushes.WhiteSmoke, 600, 198, 174, 17);
                graphics.DrawString(invoice, legend2, redBrush, new PointF(639, 172));
                graphics.DrawString("Original", valueFontB, blackBrush, new PointF(660, 155));
                graphics.DrawString("Data:  " + dt, valueFontB, blackBrush, new PointF(620,199));
                graphics.DrawString("Exp:   " + expDate, valueFontB, blackBrush, new PointF(620, 216));

                // CUSTUMER INFO

                graphics.FillRectangle(Brushes.MidnightBlue, 85, 275,190,12);
                // The customer bar covers x 85–275, and the contact bar drawn later at x 400–775
                // shares y 275, so the two blocks sit side by side.
                graphics.DrawString("CLIENTE", sallerNameFont, whiteBrush, new PointF(86, 275));
                graphics.DrawString("NOME:     " + custumerName , keyNormalFont, blackBrush, new PointF(86, 289));
                graphics.DrawString("ENDEREÇO: " + custumerAddress, keyNormalFont, blackBrush, new PointF(86, 302));
                graphics.DrawString("NUIT:     " + custumerNuit, keyNormalFont, blackBrush, new PointF(86, 315));

                // HEADER TABLE:
                graphics.FillRectangle(Brushes.MidnightBlue, 85, 342, 690, 17);
                // Headings use aux = 344, two units into the blue bar that spans 342–359.
                graphics.DrawString("QT", sallerNameFont, whiteBrush, new PointF(100, aux));
                graphics.DrawString("DESCRIÇÃO", sallerNameFont, whiteBrush, new PointF(289, aux));
                graphics.DrawString("PREÇO UNIT", sallerNameFont, whiteBrush, new PointF(570, aux));
                graphics.DrawString("PREÇO TOTAL", sallerNameFont, whiteBrush, new PointF(680, aux));
                // The verticals at x 85, 135, 550, 659 and 775 bound the quantity, description,
                // unit price and total columns, and they stop at 764, the last full-width row
                // line.
                graphics.DrawLine(fpPen, 85, 344, 85, 764);
                graphics.DrawLine(fpPen, 135, 344, 135, 764);
                graphics.DrawLine(fpPen, 550, 344, 550, 764);
                graphics.DrawLine(fpPen, 659, 344, 659, 764);
                graphics.DrawLine(fpPen, 775, 344, 775, 764);

                // 344 + 15 = 359 is both the first ruled row line and the first item's line, which
                // is why lineY starts from it.
                aux += 15;

                // containing rows.
                float lineY = aux;
                // 33 lines at 15-unit steps. Iterations 0–27 draw full-width lines from y 359 to
                // 764, which gives 27 item bands. Iterations 28–32 rule only the total column at
                // 779–839, forming the four summary cells. Afterwards aux is 359 + 33 × 15 = 854,
                // and every summary and footer position below is an offset from that value.
                for (int i = 0; i < 33; i++)
                {
                    if (i < 28)
                    {
                        graphics.DrawLine(fpPen, 85, aux, 775, aux);
                    }
                    else
                    {
                        graphics.DrawLine(fpPen, 659, aux, 775, aux);
                    }
                    aux += 15;
                }

                // list of sold items
                if (Prt2.Get_String(key.ReportType) == "DailyInvoices")
                {
                    // The daily or monthly load depends on key.ReportType; the monthly branch
                    // parses ReportDate as int, so a non-numeric value throws into the outer
                    // catch.
                    Sale.LoadByDate
                        (Prt2.Get_String(key.ReportDate));
                }
                if (Prt2.Get_String(key.ReportType) == "MontlyInvoices")
                {
                    Sale.LoadByMonth
                        (int.Parse(Prt2.Get_String(key.ReportDate)));
                }
                // This call runs in every case and runs last, and the loop below reads Sale.loader
                // only after all of these calls.
                Sale.LoadByInvoices(oriPrint);


                // SOLD ITENS:
                while (Sale.loader.Read())
                {

                    // Columns are read by index: 3 is the description, 5 the unit price as text
                    // and 6 the quantity as an integer.
                    string it_desc = Sale.loader.GetString(3); // description
                    int it_qt = Sale.loader.GetInt32(6);

                    // The price text has Tool.o removed and the currency string from Prt (not
                    // Prt2) stripped before decimal.Parse; any other leftover character makes
                    // Parse throw and sends the whole page to the catch.
                    decimal it_up = decimal.Parse(Sale.loader.GetString(5).
                        Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency),null));

                    // For example, quantity 3 at unit price 250 gives 750, which is printed in the
                    // total column and added to SubTotal.
                    decimal it_up_by_q = it_up * it_qt;

                    SubTotal += it_up_by_q;
                    // Overwritten on every row, so the tax regime and discount method of the last
                    // row read decide the totals for the whole proforma.
                    custumerIVAMode = Sale.loader["TaxRegime"].ToString();
                    custumerDescountMode = Sale.loader["DescountMethod"].ToString();

                    // Row text is drawn 2 units below its ruled line at lineY, and the quantity
                    // uses the Tool.Q format.
                    graphics.DrawString(it_qt.ToString(Tool.Q), valueFont, blackBrush, new PointF(95, lineY + 2));
                    graphics.DrawString(it_desc, valueFont, blackBrush, new PointF(140, lineY + 2));
                    // The x position comes from xPosition, given the formatted text and an offset
                    // (2 for unit price, 117 for the line total), so it varies with the string
                    // printed.
                    graphics.DrawString(it_up.ToString(LTool.QuerencyR), valueFont, blackBrush, new PointF(xPosition(it_up.ToString(LTool.QuerencyR), "+", 2), lineY + 2));
                    graphics.DrawString(it_up_by_q.ToString(LTool.QuerencyR), valueFont, blackBrush, new PointF(
                        xPosition(it_up_by_q.ToString(LTool.QuerencyR), "+", 117), lineY + 2));


                    // One 15-unit band per item, matching the ruling; lineY is kept apart from
                    // aux, which stays at 854 for the summary.
                    lineY += 15;
                }

                // TaxProcess is called four times with the same arguments, and each call supplies
                // one element: 0, 1, 2 and then 3.
                string subProcess = LTool.TaxProcess(SubTotal, custumerIVAMode, custumerDescountMode)[0];// subtotal
                string ivaProcess = LTool.TaxProcess(SubTotal, custumerIVAMode, custumerDescountMode)[1];// iva Mode
                string totalIvaProcess = LTool.TaxProcess(SubTotal, custumerIVAMode, custumerDescountMode)[2];// iva value
                string totalProcess = LTool.TaxProcess(SubTotal, custumerIVAMode, custumerDescountMode)[3];// total



                // With aux at 854, the summary cells span y 779–839, which matches the partial
                // lines drawn by iterations 28–32.
                graphics.DrawLine(fpPen, 659, aux - 75, 659, aux - 15);
                graphics.DrawLine(fpPen, 775, aux - 75, 775, aux - 15);


                // This heavier rule at y 824 crosses the unit price column and sets the TOTAL row
                // apart from the three rows above it.
                graphics.DrawLine(linePen, 550, aux - 30, 659, aux - 30);

                // The grey fills at 780, 795, 810 and 825 are each 13 high, one unit inside each
                // 15-unit cell.
                graphics.FillRectangle(Brushes.WhiteSmoke, 660, aux - 74, 114, 13);
                graphics.FillRectangle(Brushes.WhiteSmoke, 660, aux - 59, 114, 13);
                graphics.FillRectangle(Brushes.WhiteSmoke, 660, aux - 44, 114, 13);
                graphics.FillRectangle(Brushes.WhiteSmoke, 660, aux - 29, 114, 13);

                // Row labels are SUBTOTAL, IVA 16%, DISC followed by element 1 of TaxProcess, and
                // TOTAL in bold.
                graphics.DrawString("SUBTOTAL", keyNormalFont, blackBrush, new PointF(595, aux - 74));
                graphics.DrawString("IVA 16%", keyNormalFont, blackBrush, new PointF(610, aux - 59));
                graphics.DrawString("DISC " + ivaProcess, keyNormalFont, blackBrush, new PointF(605, aux - 44));
                graphics.DrawString("TOTAL", sallerNameFont, blackBrush, new PointF(615, aux - 29));


                // Values by row: SUBTOTAL shows the raw SubTotal, the IVA row shows element 0, the
                // DISC row shows element 2, and TOTAL shows element 3.
                graphics.DrawString(SubTotal.ToString(LTool.QuerencyR), keyNormalFont, blackBrush, new PointF(
                    xPosition(SubTotal.ToString(LTool.QuerencyR), "+", 113), aux - 74));
                graphics.DrawString(subProcess, keyNormalFont, blackBrush, new PointF(
                    xPosition(subProcess, "+", 113), aux - 59));
                graphics.DrawString(totalIvaProcess, keyNormalFont, blackBrush, new PointF(
                    xPosition(totalIvaProcess, "+", 113), aux - 44));
                graphics.DrawString(totalProcess, sallerNameFont, blackBrush, new PointF(
                    xPosition(totalProcess, "+", 112), aux - 29));


                // CONTACTOS:
                graphics.FillRectangle(Brushes.MidnightBlue, 400, 275, 375, 12);
                // The contact rows at 289, 302 and 315 line up with the customer rows on the left.
                graphics.DrawString("PESSOA DE CONTACTO", sallerNameFont, whiteBrush, new PointF(401, 275));
                graphics.DrawString("NOME:  " + contactPersonName, keyNormalFont, blackBrush, new PointF(401, (289)));
                graphics.DrawString("CELL:  " + contactPersonCell, keyNormalFont, blackBrush, new PointF(401, (289 + 13)));
                graphics.DrawString("EMAIL: " + contactPersonEmail, keyNormalFont, blackBrush, new PointF(401, (289 + 13 + 13)));


                // TERMS:
                aux += 15;


                // After the increment aux is 869, so the terms bar sits at 839, level with the top
                // of the TOTAL cell, and the terms text starts at 854.
                graphics.FillRectangle(Brushes.MidnightBlue, 85, aux - 30, 465, 12);
                graphics.DrawString("TERMOS DE VENDAS E OUTROS COMPROMISSOS", sallerNameFont, whiteBrush, new PointF(86, aux - 30));
                graphics.DrawString(terms, keyNormalFont, blackBrush, new PointF(86, aux - 15));

                
                // Box around the terms area, x 85–550 and y 839–884.
                graphics.DrawLine(fpPen, 85, aux - 30, 550, aux - 30);
                graphics.DrawLine(fpPen, 85, aux + 15, 550, aux + 15);
                graphics.DrawLine(fpPen, 85, aux - 30, 85, aux + 15);
                graphics.DrawLine(fpPen, 550, aux - 30, 550, aux + 15);

                // DETAILS

                // OTHER DETAILS:
                graphics.FillRectangle(Brushes.MidnightBlue, 85, (aux + 30), 690, 12);
                // The details bar sits at 899 and otherDetails at 914 from x 300; the bank lines
                // follow at 929 and then 949 to 994 in 15-unit steps.
                graphics.DrawString("DETALHES ADICIONAIS", sallerNameFont, whiteBrush, new PointF(86, aux + 30));
                graphics.DrawString(otherDetails, sallerNameFont, blackBrush, new PointF(300, aux + 45));

                graphics.DrawString("Detalhes Bancarios:", sallerNameFont, blackBrush, new PointF(86, aux + 60));
                graphics.DrawString(bankName, sallerNameFont, blackBrush, new PointF(86, aux + 80));
                graphics.DrawString("Numero de Conta: " + bankAccount, sallerNameFont, blackBrush, new PointF(86, aux + 95));
                graphics.DrawString("NIB: " + bankAccountNIB, sallerNameFont, blackBrush, new PointF(86, aux + 110));
                graphics.DrawString("Titular: " + bankAccounttitular, sallerNameFont, blackBrush, new PointF(86, aux + 125));




                DrawPageEnd(ref graphics);


                // Sale is reset before the save and again after it.
                Sale.Reset("", "");


                // SALVAR AS PROFORMAS E INVOICES:
                if (Sale.Proforma_Add(Tool.IntMonthDate(expDate)))
                {
                    // MANTER ARQUIVO ORIGEN NA BASE DE DADOS COMO COPIA
                    oriPrint = Prt2.Get_String(key.Invoice);
                    // This block runs only when Proforma_Add returns true. The id is re-read from
                    // Prt2, the source is marked as a copy, its non-invoice records are removed
                    // and key.Invoice is cleared. The save is attempted on every call of this
                    // method, with the expiry date converted back by Tool.IntMonthDate.
                    Sale.SetProformaAsCopy(oriPrint);
                    Sale.RemoveNonInvoices(oriPrint);
                    Prt2.Remove(key.Invoice);

                }

                Sale.Reset("", "");

            }
            catch (Exception ex)
            {
                // The full exception text, stack trace included, goes to the user and nothing is
                // rethrown.
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// PrintPage handler that prints tmpinvoicesList one entry per page. Each call draws the
        /// first entry that is neither blank nor already in printedItens and appends that entry
        /// there. If a further pending entry exists, it sets HasMorePages so the print system calls
        /// the handler again. printedItens and p are fields, so progress carries between calls, and
        /// nothing in this method clears them.
        /// </summary>
        public void TmpProforma_PrintPage(object sender, PrintPageEventArgs e)
        {
            try
            {


                // Stays false unless the loop meets a second pending entry.
                e.HasMorePages = false;
                Tool.Library();
                LTool.Library();

                string font_name = "Times New Roman";

                SolidBrush blackBrush = new SolidBrush(Color.Black);
                SolidBrush redBrush = new SolidBrush(Color.Red);
                SolidBrush whiteBrush = new SolidBrush(Color.White);
                SolidBrush blueBrush = new SolidBrush(Color.MidnightBlue);

                Font keyFont = new Font(font_name, 7);
                Pen blackPen = new Pen(Color.Black, 1);
                Pen fpPen = new Pen(Color.Black, float.Parse("0.5".Replace(Tool.o, Tool.r)));
                Pen linePen = new Pen(Color.Black, float.Parse("1.5".Replace(Tool.o, Tool.r)));

                Font sallerNameFont = new Font(font_name, 8, FontStyle.Bold);

                Font keyNormalFont = new Font(font_name, 8, FontStyle.Regular);
                Font valueFont = new Font(font_name, 7, FontStyle.Regular);
                Font valueFontFP = new Font(font_name, 5, FontStyle.Regular);
                Font valueFontB = new Font(font_name, 9, FontStyle.Regular);
                Font valueFontB2 = new Font(font_name, 12, FontStyle.Regular);
                Font valueFontB3 = new Font(font_name, 11, FontStyle.Regular);
                Font valueFontB4 = new Font(font_name, 8, FontStyle.Regular);
                Font valueFontB5 = new Font(font_name, 8, FontStyle.Regular);

                Font legend = new Font(font_name, 17, FontStyle.Regular);
                Font legend2 = new Font(font_name, 15, FontStyle.Bold);
                Font footerFont = new Font(font_name, 10, FontStyle.Regular);
                Font notaseguroFont = new Font(font_name, 28, FontStyle.Regular);

                // Holds the id drawn on this page for the History entry after saving, and stays
                // empty when nothing was drawn.
                string historicRecord = "";
                float aux = 200;

                // TERMS:
                string terms = Prt2.Get_String("ProformaTerms");
                try
                {
                    if (terms.Length > 74)
                    {
                        terms = Prt2.Get_String("ProformaTerms").Insert(74, "\n");
                    }
                }
                catch (Exception) { }

                // OTHER DETAILS
                string otherDetails = Prt2.Get_String("ProformaOtherDetails");

                // DATES:
                string expDate = Tool.StringMonthDate(Prt2.Get_String("ProformaExpireDate"));

                // CONTACT DATA:
                string contactPersonName = Prt2.Get_String("ProformaContactPersonName");
                string contactPersonCell = Prt2.Get_String("ProformaContactPersonCell");
                string contactPersonEmail = Prt2.Get_String("ProformaContactPersonEmail");

                // BANK DATA
                string bankName = Prt2.Get_String("BankName");
                string bankAccount = Prt2.Get_String("BankAccount");
                string bankAccountNIB = Prt2.Get_String("BankAccountNIB");
                string bankAccounttitular = Prt2.Get_String("BankAccountTitular");


                // Example with entries A, B and C and nothing yet printed. Call 1 draws A and
                // stops at B with HasMorePages true, call 2 skips A, draws B and stops at C, and
                // call 3 draws C and ends the loop with HasMorePages false.
                bool pageDrawn = false;
                foreach (string oriPrint in tmpinvoicesList)
                {

                    if (string.IsNullOrWhiteSpace(oriPrint))
                    {
                        continue;
                    }

                    // IsPrinted is given the printedItens string that is built a few lines below.
                    if (IsPrinted(printedItens, oriPrint))
                    {
                        continue;
                    }

                    // Only a second pending entry reaches this point, which is what limits each
                    // page to one invoice.
                    if (pageDrawn)
                    {
                        e.HasMorePages = true;
                        break;
                    }
                    pageDrawn = true;
                    historicRecord = oriPrint;

                    // Each id is appended with a leading ';', so after A and B the string ends
                    // with ";A;B".
                    printedItens += ";" + oriPrint;

                    p += 1;

                    string custumerIVAMode = null;
                    string custumerDescountMode = null;
                    // INVOICE DATA
                    string invoice = Sale.ProformaNext();
                    // Restarts at 0 for each invoice drawn.
                    decimal SubTotal = 0;

                    string dt = Tool.StringMonthDate(Sale.DateByInvoice(oriPrint));

                    // CUSTUMER
                    string custumerName = Sale.CustomerNameByInvoice(oriPrint);
                    string custumerAddress = Sale.CustomerAddressByInvoice(oriPrint);
                    string custumerNuit = Sale.CustomerNuitByInvoice(oriPrint);
                    // Same Tmp fallback as the email path; no email is looked up here.
                    if (string.IsNullOrWhiteSpace(custumerName))
                    {
                        custumerName = Prt2.Get_String("TmpCustomerName");
                        custumerAddress = Prt2.Get_String("TmpCustomerAddress");
                        custumerNuit = Prt2.Get_String("TmpCustomerNuit");

                        RandomCustomerDataReset();
                    }


                    // LOGD DA EMPRESA


                    try
                    {
                        e.Graphics.DrawImage(Image.FromFile("logo.png"), 86, 85, 150, 109);


                    }
                    catch (Exception) { }


                    // aux is still 200 at this point because only one invoice is drawn per call;
                    // the table code then resets it to 344.
                    foreach (string sallerInf in SallerInformation())
                    {
                        e.Graphics.DrawString(sallerInf, valueFontB4, blackBrush, new PointF(89, aux));
                        aux += 15;
                    }

                    // TABLE HEAD
                    aux = 344;

                    // HEADER INFORMATION

                    // SECOND ROW
                    e.Graphics.DrawString("FACTURA PROFORMA", legend2, blueBrush, new PointF(570, 120));

                    e.Graphics.DrawRectangle(fpPen, 599, 171, 176, 60);

                    e.Graphics.FillRectangle(Brushes.WhiteSmoke, 600, 198, 174, 17);
                    e.Graphics.DrawString(invoice, legend2, redBrush, new PointF(639, 172));
                e.Graphics.DrawString("Original", valueFontB, blackBrush, new PointF(660, 155));
                e.Graphics.DrawString("Data:  " + dt, valueFontB, blackBrush, new PointF(620, 199));
                e.Graphics.DrawString("Exp:   " + expDate, valueFontB, blackBrush, new PointF(620, 216));

                // CUSTUMER INFO

                e.Graphics.FillRectangle(Brushes.MidnightBlue, 85, 275, 190, 12);
                e.Graphics.DrawString("CLIENTE", sallerNameFont, whiteBrush, new PointF(86, 275));
                e.Graphics.DrawString("NOME:     " + custumerName , keyNormalFont, blackBrush, new PointF(86, 289));
                e.Graphics.DrawString("ENDEREÇO: " + custumerAddress, keyNormalFont, blackBrush, new PointF(86, 302));
                e.Graphics.DrawString("NUIT:     " + custumerNuit, keyNormalFont, blackBrush, new PointF(86, 315));

                    // HEADER TABLE:
                    e.Graphics.FillRectangle(Brushes.MidnightBlue, 85, 342, 690, 17);
                    e.Graphics.DrawString("QT", sallerNameFont, whiteBrush, new PointF(100, aux));
                    e.Graphics.DrawString("DESCRIÇÃO", sallerNameFont, whiteBrush, new PointF(289, aux));
                    e.Graphics.DrawString("PREÇO UNIT", sallerNameFont, whiteBrush, new PointF(570, aux));
                    e.Graphics.DrawString("PREÇO TOTAL", sallerNameFont, whiteBrush, new PointF(680, aux));
                    e.Graphics.DrawLine(fpPen, 85, 344, 85, 764);
                    e.Graphics.DrawLine(fpPen, 135, 344, 135, 764);
                    e.Graphics.DrawLine(fpPen, 550, 344, 550, 764);
                    e.Graphics.DrawLine(fpPen, 659, 344, 659, 764);
                    e.Graphics.DrawLine(fpPen, 775, 344, 775, 764);

                    aux += 15;

                    // containing rows.
                    float lineY = aux;
                    // Same ruling as the email path, leaving aux at 854 for the summary block.
                    for (int i = 0; i < 33; i++)
                    {
                        if (i < 28)
                        {
                            e.Graphics.DrawLine(fpPen, 85, aux, 775, aux);
                        }
                        else
                        {
                            e.Graphics.DrawLine(fpPen, 659, aux, 775, aux);
                        }
                        aux += 15;
                    }

                    // list of sold items

                    if (Prt2.Get_String(key.ReportType) == "DailyInvoices")
                    {
                        Sale.LoadByDate
                            (Prt2.Get_String(key.ReportDate));
                    }
                    if (Prt2.Get_String(key.ReportType) == "MontlyInvoices")
                    {
                        Sale.LoadByMonth
                            (int.Parse(Prt2.Get_String(key.ReportDate)));
                    }
                    // This call again runs last, after any report-type load, and uses this page's
                    // entry.
                    Sale.LoadByInvoices(oriPrint);



                    // SOLD ITENS:
                    while (Sale.loader.Read())
                    {

                        string it_desc = Sale.loader.GetString(3); // description
                        int it_qt = Sale.loader.GetInt32(6);

                        decimal it_up = decimal.Parse(Sale.loader.GetString(5).
                            Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), null));

                        decimal it_up_by_q = it_up * it_qt;

                        SubTotal += it_up_by_q;
                        // Here too the last row's regime and discount method decide the totals.
                        custumerIVAMode = Sale.loader["TaxRegime"].ToString();
                        custumerDescountMode = Sale.loader["DescountMethod"].ToString();

                        e.Graphics.DrawString(it_qt.ToString(Tool.Q), valueFont, blackBrush, new PointF(95, lineY + 2));
                        e.Graphics.DrawString(it_desc, valueFont, blackBrush, new PointF(140, lineY + 2));
                        e.Graphics.DrawString(it_up.ToString(LTool.QuerencyR), valueFont, blackBrush, new PointF(xPosition(it_up.ToString(LTool.QuerencyR), "+", 2), lineY + 2));
                        e.Graphics.DrawString(it_up_by_q.ToString(LTool.QuerencyR), valueFont, blackBrush, new PointF(
                            xPosition(it_up_by_q.ToString(LTool.QuerencyR), "+", 117), lineY + 2));

                        lineY += 15;
                    }



                    // Same four-call pattern as the email path, giving elements 0 to 3 for the
                    // summary.
                    string subProcess = LTool.TaxProcess(SubTotal, custumerIVAMode, custumerDescountMode)[0];// subtotal
                    string ivaProcess = LTool.TaxProcess(SubTotal, custumerIVAMode, custumerDescountMode)[1];// iva Mode
                    string totalIvaProcess = LTool.TaxProcess(SubTotal, custumerIVAMode, custumerDescountMode)[2];// iva value
                    string totalProcess = LTool.TaxProcess(SubTotal, custumerIVAMode, custumerDescountMode)[3];// total


                    e.Graphics.DrawLine(fpPen, 659, aux - 75, 659, aux - 15);
                    e.Graphics.DrawLine(fpPen, 775, aux - 75, 775, aux - 15);


                    e.Graphics.DrawLine(linePen, 550, aux - 30, 659, aux - 30);

                    e.Graphics.FillRectangle(Brushes.WhiteSmoke, 660, aux - 74, 114, 13);
                    e.Graphics.FillRectangle(Brushes.WhiteSmoke, 660, aux - 59, 114, 13);
                    e.Graphics.FillRectangle(Brushes.WhiteSmoke, 660, aux - 44, 114, 13);
                    e.Graphics.FillRectangle(Brushes.WhiteSmoke, 660, aux - 29, 114, 13);

                    e.Graphics.DrawString("SUBTOTAL", keyNormalFont, blackBrush, new PointF(595, aux - 74));
                    e.Graphics.DrawString("IVA 16%", keyNormalFont, blackBrush, new PointF(610, aux - 59));
                    e.Graphics.DrawString("DISC " + ivaProcess, keyNormalFont, blackBrush, new PointF(605, aux - 44));
                    e.Graphics.DrawString("TOTAL", sallerNameFont, blackBrush, new PointF(615, aux - 29));


                    e.Graphics.DrawString(SubTotal.ToString(LTool.QuerencyR), keyNormalFont, blackBrush, new PointF(
                        xPosition(SubTotal.ToString(LTool.QuerencyR), "+", 113), aux - 74));
                    e.Graphics.DrawString(subProcess, keyNormalFont, blackBrush, new PointF(
                        xPosition(subProcess, "+", 113), aux - 59));
                    e.Graphics.DrawString(totalIvaProcess, keyNormalFont, blackBrush, new PointF(
                        xPosition(totalIvaProcess, "+", 113), aux - 44));
                    e.Graphics.DrawString(totalProcess, sallerNameFont, blackBrush, new PointF(
                        xPosition(totalProcess, "+", 112), aux - 29));
                }
                #region others
                // CONTACTOS:
                    e.Graphics.FillRectangle(Brushes.MidnightBlue, 400, 275, 375, 12);
                    // These blocks lie outside the loop and run on every call, using aux as the
                    // loop left it: 854 after an invoice was drawn, or still 200 when every entry
                    // was skipped, which puts the terms bar at y 185.
                    e.Graphics.DrawString("PESSOA DE CONTACTO", sallerNameFont, whiteBrush, new PointF(401, 275));
                    e.Graphics.DrawString("NOME:  " + contactPersonName, keyNormalFont, blackBrush, new PointF(401, (289)));
                    e.Graphics.DrawString("CELL:  " + contactPersonCell, keyNormalFont, blackBrush, new PointF(401, (289 + 13)));
                    e.Graphics.DrawString("EMAIL: " + contactPersonEmail, keyNormalFont, blackBrush, new PointF(401, (289 + 13 + 13)));


                    // TERMS:
                    aux += 15;


                    e.Graphics.FillRectangle(Brushes.MidnightBlue, 85, aux - 30, 465, 12);
                    e.Graphics.DrawString("TERMOS DE VENDAS E OUTROS COMPROMISSOS", sallerNameFont, whiteBrush, new PointF(86, aux - 30));
                    e.Graphics.DrawString(terms, keyNormalFont, blackBrush, new PointF(86, aux - 15));


                    e.Graphics.DrawLine(fpPen, 85, aux - 30, 550, aux - 30);
                    e.Graphics.DrawLine(fpPen, 85, aux + 15, 550, aux + 15);
                    e.Graphics.DrawLine(fpPen, 85, aux - 30, 85, aux + 15);
                    e.Graphics.DrawLine(fpPen, 550, aux - 30, 550, aux + 15);

                    // DETAILS

                    // OTHER DETAILS:
                    e.Graphics.FillRectangle(Brushes.MidnightBlue, 85, (aux + 30), 690, 12);
                    e.Graphics.DrawString("DETALHES ADICIONAIS", sallerNameFont, whiteBrush, new PointF(86, aux + 30));
                    e.Graphics.DrawString(otherDetails, sallerNameFont, blackBrush, new PointF(300, aux + 45));

                    e.Graphics.DrawString("Detalhes Bancarios:", sallerNameFont, blackBrush, new PointF(86, aux + 60));
                    e.Graphics.DrawString(bankName, sallerNameFont, blackBrush, new PointF(86, aux + 80));
                    e.Graphics.DrawString("Numero de Conta: " + bankAccount, sallerNameFont, blackBrush, new PointF(86, aux + 95));
                    e.Graphics.DrawString("NIB: " + bankAccountNIB, sallerNameFont, blackBrush, new PointF(86, aux + 110));
                    e.Graphics.DrawString("Titular: " + bankAccounttitular, sallerNameFont, blackBrush, new PointF(86, aux + 125));
                #endregion

                #region update
                // e is passed by ref here, where the email path passes its graphics.
                DrawPageEnd(ref e);

                // SALVAR o NOVO ID
                Sale.Reset("", "");
                
                // MANTER ARQUIVO ORIGEN NA BASE DE DADOS COMO COPIA
                if (Sale.Proforma_Add(Tool.IntMonthDate(expDate)))
                {
                    // This oriPrint is a new local read from key.Invoice, not the loop's list
                    // entry, and this save block runs on every page call, not once per print job.
                    string oriPrint = Prt2.Get_String(key.Invoice);
                    Sale.SetProformaAsCopy(oriPrint);
                    Sale.RemoveNonInvoices(oriPrint);
                    Prt2.Remove(key.Invoice);

                    // The History entry names the list entry drawn on this page, together with
                    // FINANCIAL_YEAR and CURRENT_USER.
                    History.Add("Operação- [Factura proforma " + historicRecord + "]", FINANCIAL_YEAR, CURRENT_USER);
                }
                // Sale is reset again after the save.
                Sale.Reset("", "");
                #endregion
            }
            catch (Exception ex)
            {
                // Any failure from drawing or saving ends up here, is shown as a message box and
                // is not rethrown.
                MessageBox.Show(ex.ToString());
            }
        }
    }
}
