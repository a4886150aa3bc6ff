/*
 * Prints two sales extracts on 850 × 1100 pages: one for a single period string and one for a set
 * of selected calendar days. Each public method builds a PrintDocument and attaches a PrintPage
 * handler, then prints only if the user confirms the Windows Forms print dialog. On each page the
 * handler draws a header, then one row per invoice from Customer.Invoices and
 * Customer.InvoicesLoad, and adds each row's balance to the positiveBalance or negativeBalance
 * class fields. The printedContents field and the newPage counter carry state between page events,
 * so a continued page skips invoices that are already printed. The closing balance line is drawn
 * only on the page where the invoice loop ends without a page break.
 */
using System;
using System.Data;
using System.Drawing.Printing;
using System.IO;
using PdfSharp.Drawing;
using System.Windows.Controls;
using static System.IO.File;
using static System.IO.Path;
using static System.IO.Directory;
using System.Printing;
using System.Drawing;
using PdfSharp.Pdf;
using Image = System.Drawing.Image;
using PrintDialog = System.Windows.Forms.PrintDialog;

namespace LocalLibrary
{
    public partial class Reporting
    {
        #region Sales Reports

        #region Sales Reports Month
     
        #region Monthly

        #region Printer 
        /// <summary>
        /// Prints the extract for one period. The same `time` string is passed unchanged to
        /// Customer.Invoices to find the invoices and is also shown in the date-scope header line.
        /// </summary>
        public void SalesMonthPrint(string time)
        {
            PrintDialog printDialog = new PrintDialog();
            // The handler marks printed invoices by appending their numbers to this shared string,
            // so it is cleared before every new print job.
            printedContents = "";

            PrintDocument printDocument = new PrintDocument();

            printDocument.PrinterSettings.Copies = 1;

            printDialog.Document = printDocument;

            // PaperSize takes hundredths of an inch, so 850 by 1100 is an 8.5 by 11 inch page; the
            // y-coordinates used below are in those same units.
            printDocument.DefaultPageSettings.PaperSize = new PaperSize("custom", 850, 1100);

            // PrintPage runs once per page, and each call redraws everything from the top.
            // Continuation works only through printedContents and newPage, which live outside the
            // handler.
            printDocument.PrintPage += delegate (object sender, PrintPageEventArgs e)
            {
                try
                {
                    // A page is treated as the last page unless the invoice loop later sets
                    // HasMorePages to true and returns early.
                    e.HasMorePages = false;

                    string str = "On " + DateTime.Today.Day + "/" + DateTime.Today.Month + "/" + DateTime.Today.Year + " at " + DateTime.Now.Hour + ":" + DateTime.Now.Minute + ":" + DateTime.Now.Second;

                    SolidBrush blackBrush = new SolidBrush(Color.Black);
                    SolidBrush greenBrush = new SolidBrush(Color.DarkGreen);
                    SolidBrush redBrush = new SolidBrush(Color.Red);

                    Font font7 = new Font("Courier New", 10, FontStyle.Regular);
                    Font font9 = new Font("Courier New", 11, FontStyle.Regular);

                    // This is the running y-coordinate. It becomes 100 for the title, 120 for the
                    // target name, 140 for the date scope and 200 for the column headers, and
                    // invoice rows begin at 225.
                    int positionOfLines = 60;

                    string time1 = time;

                    // When the period is a month, the financial year taken from the stored setting
                    // is appended, so the header reads "On " + period + " " + year. Any other
                    // period is shown simply as "On " + period.
                    if (Tool.IsMonth(time1))
                    {
                        time1 = "On " + time1 + " " + Tool.FinancialYearFromPath(Prt2.Get_String(key.FinancialYear));
                    }
                    else
                    {
                        time1 = "On " + time1;
                    }

                    #region

                    #region Title
                    // Image.FromFile uses a relative path, so the logo is looked up relative to
                    // the process's current directory. Any failure is swallowed, and the page then
                    // prints without a logo.
                    try
                    {
                        e.Graphics.DrawImage(Image.FromFile(@"logo.png"), 675, 30, 100, 50);
                    }
                    catch (Exception ex)
                    {

                    }

                    positionOfLines = positionOfLines + 40;

                    e.Graphics.DrawString("==Extract==",
                        font9,
                        blackBrush,
                        new PointF(50, positionOfLines));

                    positionOfLines = positionOfLines + 20;
                    #endregion

                    #region Target
                    e.Graphics.DrawString(Prt2.Get_String("TargetName"),
                        font9,
                        blackBrush,
                        new PointF(50, positionOfLines));

                    positionOfLines = positionOfLines + 20;
                    #endregion

                    #region Date Scope
                    e.Graphics.DrawString(time1,
                        font9,
                        blackBrush,
                        new PointF(50, positionOfLines));

                    positionOfLines = positionOfLines + 60;
                    #endregion

                    #region Headers
                    e.Graphics.DrawString("InvoiceDate",
                        font7,
                        blackBrush,
                        new PointF(20, positionOfLines));

                    e.Graphics.DrawString("Invoice",
                        font7,
                        blackBrush,
                        new PointF(140, positionOfLines));

                    e.Graphics.DrawString("Itens",
                        font7,
                        blackBrush,
                        new PointF(231, positionOfLines));

                    e.Graphics.DrawString("Price",
                        font7,
                        blackBrush,
                        new PointF(305, positionOfLines));

                    e.Graphics.DrawString("PayMethod",
                        font7,
                        blackBrush,
                        new PointF(459, positionOfLines));

                    e.Graphics.DrawString("Credit",
                        font7,
                        blackBrush,
                        new PointF(565, positionOfLines));

                    e.Graphics.DrawString("Debit",
                        font7,
                        blackBrush,
                        new PointF(695, positionOfLines));

                    positionOfLines = positionOfLines + 25;

                    #endregion

                    #region Infos

                    // The same period string given to the method selects the invoices, and every
                    // page event fetches this list again and starts from index 0.
                    string[] data = Customer.Invoices(time);
                    
                    // MAIN MOTHLY FOR1
                    for (int i = 0; i < data.Length; i++)
                    {
                        // Invoices already drawn on an earlier page are skipped. This is how a
                        // continuation page resumes, because the loop index restarts at zero on
                        // each call.
                        if (IsPrinted(printedContents, data[i]))
                            continue;

                        int itens = 0;

                        decimal netAmountMulti = 0;

                        string time2 = "-";
                        string PaymentAmount1 = "-";
                        string PaymentBalance1 = "-";

                        // This points Customer.loader at the item rows of one invoice. The loop
                        // below reads them by column position (5, 6 and 9) and by name.
                        Customer.InvoicesLoad(data[i]);

                        while (Customer.loader.Read())
                        {
                            itens = itens + Customer.loader.GetInt32(6);
                            // Column 5 is a price string; the Tool.o text and the currency text
                            // are stripped from it before parsing, and it is multiplied by the
                            // quantity in column 6. For example, rows of 2 × 10 and 1 × 5 give
                            // itens = 3 and netAmountMulti = 25.
                            netAmountMulti = netAmountMulti + (decimal.Parse(Customer.loader.GetString(5).Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), "")) * Customer.loader.GetInt32(6));
                            time1 = Tool.StringMonthDate(Customer.loader.GetString(9));
                            time2 = Customer.loader["PaymentMethod"].ToString();
                            PaymentAmount1 = Customer.loader["PaymentAmount"].ToString();
                            time2 = Customer.loader["PaymentMethod"].ToString();
                            // time1 is assigned several times in this loop, and this last
                            // assignment wins, so the row shows the raw SaleDate of the invoice's
                            // final item row. Because time1 was already drawn in the header,
                            // overwriting it here does not change the header.
                            time1 = Customer.loader["SaleDate"].ToString();
                        }

                        try
                        {
                            // The payment text is cleaned and reformatted in the currency format.
                            // If it cannot be parsed, for example when no rows were read and it is
                            // still "-", it becomes "-".
                            PaymentAmount1 = decimal.Parse(PaymentAmount1.Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), "")).ToString(LTool.QuerencyL);
                        }
                        catch (Exception ex)
                        {
                            PaymentAmount1 = "-";
                        }

                        try
                        {
                            // Balance is the net amount minus the payment: 25 net with 20 paid
                            // gives 5, and 25 net with 30 paid gives -5. A payment of "-" fails to
                            // parse here, so the balance also becomes "-".
                            PaymentBalance1 = (netAmountMulti - decimal.Parse(PaymentAmount1.Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), ""))).ToString(LTool.QuerencyL);
                        }
                        catch (Exception ex)
                        {
                            PaymentBalance1 = "-";
                        }

                        try
                        {
                            // A formatted balance containing a minus sign has the sign removed and
                            // its size added to negativeBalance, so -5 adds 5. A balance of just
                            // "-" leaves an empty string, fails to parse and is ignored.
                            if (PaymentBalance1.Contains("-"))
                                negativeBalance = negativeBalance + decimal.Parse(PaymentBalance1.Replace("-", "").Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), ""));
                        }
                        catch (Exception ex)
                        {

                        }

                        try
                        {
                            // Balances without a minus sign add to positiveBalance. Both totals
                            // are class fields that are not cleared in this method, so rows from
                            // earlier pages are still counted in the final balance.
                            if (!PaymentBalance1.Contains("-"))
                                positiveBalance = positiveBalance + decimal.Parse(PaymentBalance1.Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), ""));
                        }
                        catch (Exception ex)
                        {

                        }

                        // A row is drawn only if the loader actually read item rows. An invoice
                        // with no rows is still marked as printed below and still counts toward
                        // the page limit.
                        if (Customer.loader.StepCount > 0)
                        {
                            e.Graphics.DrawString(time1,
                                font7,
                                blackBrush,
                                new PointF(20, positionOfLines));

                            e.Graphics.DrawString(data[i],
                                font7,
                                blackBrush,
                                new PointF(140, positionOfLines));

                            e.Graphics.DrawString(itens.ToString(Tool.Q),
                                font7,
                                blackBrush,
                                new PointF(231, positionOfLines));

                            e.Graphics.DrawString(netAmountMulti.ToString(LTool.QuerencyL),
                                font7,
                                blackBrush,
                                new PointF(305, positionOfLines));

                            e.Graphics.DrawString(time2,
                                font7,
                                blackBrush,
                                new PointF(459, positionOfLines));

                            e.Graphics.DrawString(PaymentAmount1,
                            font7,
                            blackBrush,
                            new PointF(565, positionOfLines));

                            // If formatting produced only the currency text and a trailing space,
                            // a "0" is appended so the Debit column is not left blank. Every other
                            // branch draws the string exactly as it is.
                            if (PaymentBalance1 == Prt.Get_String(key.Currency) + " ")
                            {
                                e.Graphics.DrawString(PaymentBalance1 + "0",
                                font7,
                                blackBrush,
                                new PointF(695, positionOfLines));
                            }
                            else if (PaymentBalance1 == "-")
                            {
                                e.Graphics.DrawString(PaymentBalance1,
                                font7,
                                blackBrush,
                                new PointF(695, positionOfLines));
                            }
                            else if (PaymentBalance1.Contains("-"))
                            {
                                e.Graphics.DrawString(PaymentBalance1,
                                font7,
                                blackBrush,
                                new PointF(695, positionOfLines));
                            }
                            else if (!PaymentBalance1.Contains("-"))
                            {
                                e.Graphics.DrawString(PaymentBalance1,
                                font7,
                                blackBrush,
                                new PointF(695, positionOfLines));
                            }

                            // Each drawn invoice moves the cursor 19 units down the page.
                            positionOfLines = positionOfLines + 19;

                        }

                        // The invoice is recorded as printed before the page-limit check, so the
                        // invoice that triggers a page break is not repeated on the next page.
                        printedContents = printedContents + data[i] + ";";

                        // newPage is compared before it is incremented. Starting from 0, the 41st
                        // processed invoice sees 40, resets the counter, requests another page and
                        // leaves the handler, so the totals and the Customer.Reset call run only
                        // on the final page.
                        if (newPage++ >= 40)
                        {
                            newPage = 0;
                            e.HasMorePages = true;
                            return;
                        }
                    }
                    // MAIN MOTHLY FOR1

                    Customer.Reset("", "");

                    positionOfLines = positionOfLines + 10;

                    try
                    {
                        // The net figure is the accumulated positive balances minus the
                        // accumulated negative ones: for example, 5 owed on one invoice and 5
                        // overpaid on another gives 0.
                        finalBalance = (positiveBalance - negativeBalance).ToString(LTool.QuerencyL);
                    }
                    catch (Exception ex)
                    {
                        finalBalance = "-";
                    }

                    // This applies the same rule as the per-row Debit column: a formatted value
                    // that is only the currency text and a space is shown with a "0" added.
                    if (finalBalance == Prt.Get_String(key.Currency) + " ")
                    {
                        e.Graphics.DrawString("Actualy Balance  " + finalBalance + "0",
                        font7,
                        blackBrush,
                        new PointF(550, positionOfLines));
                    }
                    else if (finalBalance == "-")
                    {
                        e.Graphics.DrawString("Actualy Balance  " + finalBalance,
                        font7,
                        blackBrush,
                        new PointF(550, positionOfLines));
                    }
                    else if (finalBalance.Contains("-"))
                    {
                        e.Graphics.DrawString("Actualy Balance  " + finalBalance,
                        font7,
                        blackBrush,
                        new PointF(550, positionOfLines));
                    }
                    else if (!finalBalance.Contains("-"))
                    {
                        e.Graphics.DrawString("Actualy Balance  " + finalBalance,
                        font7,
                        blackBrush,
                        new PointF(550, positionOfLines));
                    }

                    positionOfLines = positionOfLines + 12;

                    // Two separator lines close the table, 12 and 22 units below the balance line.
                    e.Graphics.DrawString("----------------------------------------------------------------------------",
                        font7,
                        blackBrush,
                        new PointF(200, positionOfLines));

                    e.Graphics.DrawString("----------------------------------------------------",                        
                        font7,
                        blackBrush,
                        new PointF(20, positionOfLines + 10));
                    #endregion
                    #endregion

                    // The watermark text is drawn in small type at y = 1060, near the bottom of
                    // the 1100-unit page.
                    Font font8 = new Font("Courier New", 6);
                    SolidBrush brush = new SolidBrush(Color.Black);
                    Pen pen = new Pen(Color.Black, float.Parse("0.5".Replace(LTool.o, LTool.r)));
                    e.Graphics.DrawString(WaterMarkProcessing(), font8, brush, new PointF(20, 1060));
                }
                catch (Exception ex)
                {
                    // Any drawing or data error ends the current page. The full exception text is
                    // kept in fx and the message in sx, and fx is shown in a WPF message box.
                    fx = ex.ToString();
                    sx = ex.Message;

                    System.Windows.MessageBox.Show(fx);
                }
            };

            // Printing happens only on OK. Print then raises PrintPage repeatedly for as long as a
            // page sets HasMorePages to true.
            if (printDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                printDocument.Print();
        }
        #endregion

        #endregion
        #endregion

        #region Sales Reports Custom

        #region Printer 
        /// <summary>
        /// Prints the extract for the days selected in a WPF calendar. It queries invoices one day
        /// at a time and applies the same per-invoice totals, page limit and balance rules as the
        /// monthly extract.
        /// </summary>
        public void SalesCustomPrint(SelectedDatesCollection dates)
        {
            PrintDialog printDialog = new PrintDialog();
            // printedContents is cleared here as well. Besides continuing across pages, it also
            // stops an invoice returned for more than one selected day from being printed twice.
            printedContents = "";

            PrintDocument printDocument = new PrintDocument();

            printDocument.PrinterSettings.Copies = 1;

            printDialog.Document = printDocument;

            printDocument.DefaultPageSettings.PaperSize = new PaperSize("custom", 850, 1100);

            // Unlike the monthly handler, the header lines here use the smaller font7.
            printDocument.PrintPage += delegate (object sender, PrintPageEventArgs e)
            {

    
                try
                {
                    e.HasMorePages = false;

                    string str = "On " + DateTime.Today.Day + "/" + DateTime.Today.Month + "/" + DateTime.Today.Year + " at " + DateTime.Now.Hour + ":" + DateTime.Now.Minute + ":" + DateTime.Now.Second;

                    SolidBrush blackBrush = new SolidBrush(Color.Black);
                    SolidBrush greenBrush = new SolidBrush(Color.DarkGreen);
                    SolidBrush redBrush = new SolidBrush(Color.Red);

                    Font font7 = new Font("Courier New", 9, FontStyle.Regular);
                    Font font9 = new Font("Courier New", 13, FontStyle.Regular);

                    int positionOfLines = 60;
                    #region

                    #region Title
                    // LOGO WITH RELATIVE PATH
                    try
                    {
                        e.Graphics.DrawImage(Image.FromFile(@"logo.png"), 675, 30, 100, 50);
                    }
                    catch (Exception ex)
                    {

                    }

                    positionOfLines = positionOfLines + 40;

                    e.Graphics.DrawString("==Extract==",
                        font7,
                        blackBrush,
                        new PointF(50, positionOfLines));

                    positionOfLines = positionOfLines + 20;
                    #endregion

                    #region Target
                    e.Graphics.DrawString(Prt2.Get_String("TargetName"),
                        font7,
                        blackBrush,
                        new PointF(50, positionOfLines));

                    positionOfLines = positionOfLines + 20;
                    #endregion

                    #region Date Scope
                    // The date-scope line is a stored setting, not text built from the selected
                    // dates.
                    e.Graphics.DrawString(Prt2.Get_String("CustomerExtractTimeScope"),
                        font7,
                        blackBrush,
                        new PointF(50, positionOfLines));

                    positionOfLines = positionOfLines + 60;
                    #endregion

                    #region Headers
                    e.Graphics.DrawString("InvoiceDate",
                        font7,
                        blackBrush,
                        new PointF(20, positionOfLines));

                    e.Graphics.DrawString("Invoice",
                        font7,
                        blackBrush,
                        new PointF(140, positionOfLines));

                    e.Graphics.DrawString("Itens",
                        font7,
                        blackBrush,
                        new PointF(231, positionOfLines));

                    e.Graphics.DrawString("Price",
                        font7,
                        blackBrush,
                        new PointF(305, positionOfLines));

                    e.Graphics.DrawString("PayMethod",
                        font7,
                        blackBrush,
                        new PointF(459, positionOfLines));

                    e.Graphics.DrawString("Credit",
                        font7,
                        blackBrush,
                        new PointF(565, positionOfLines));

                    e.Graphics.DrawString("Debit",
                        font7,
                        blackBrush,
                        new PointF(695, positionOfLines));

                    positionOfLines = positionOfLines + 25;

                    #endregion

                    #region Infos
                    // Each page event walks all selected days from the first one again. Days whose
                    // invoices are all in printedContents therefore draw nothing.
                    foreach (DateTime day in dates)
                    {
                        // This builds the day key as day + "/" + month name + "/" + year, with the
                        // MonthNames array indexed by the 1-based month number. For example, day 5
                        // of the third month gives "5/" + the name at index 3 + "/" + the year.
                        string daysClient = day.Day + "/" + Tool.MonthNames(true)[day.Month] + "/" + day.Year.ToString();



                        // Invoices are fetched for each day separately using that key.
                        string[] data = Customer.Invoices(daysClient);

                        for (int i = 0; i < data.Length; i++)
                        {
                            if (IsPrinted(printedContents, data[i]))
                                continue;

                            int itens = 0;
                            decimal netAmountMulti = 0;

                            string time = "-";
                            string PaymentAmount0 = "-";
                            string PaymentBalance0 = "-";

                            Customer.InvoicesLoad(data[i]);

                            while (Customer.loader.Read())
                            {
                                itens = itens + Customer.loader.GetInt32(6);
                                netAmountMulti = netAmountMulti + (decimal.Parse(Customer.loader.GetString(5).Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), "")) * Customer.loader.GetInt32(6));
                                // daysClient is reused to hold the short date from column 9 of the
                                // last item row, and that date is what the row shows. The day key
                                // is rebuilt on the next day's iteration.
                                daysClient = Tool.ShortStringMonthDate(Customer.loader.GetString(9));

                                time = Customer.loader["PaymentMethod"].ToString();
                                PaymentAmount0 = Customer.loader["PaymentAmount"].ToString();

                            }

                            try
                            {
                                PaymentAmount0 = decimal.Parse(PaymentAmount0.Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), "")).ToString(LTool.QuerencyL);
                            }
                            catch (Exception ex)
                            {
                                PaymentAmount0 = "-";
                            }

                            try
                            {
                                PaymentBalance0 = (netAmountMulti - decimal.Parse(PaymentAmount0.Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), ""))).ToString(LTool.QuerencyL);
                            }
                            catch (Exception ex)
                            {
                                PaymentBalance0 = "-";
                            }

                            try
                            {
                                if (PaymentBalance0.Contains("-"))
                                    negativeBalance = negativeBalance + decimal.Parse(PaymentBalance0.Replace("-", "").Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), ""));
                            }
                            catch (Exception ex)
                            {

                            }

                            try
                            {
                                if (!PaymentBalance0.Contains("-"))
                                    positiveBalance = positiveBalance + decimal.Parse(PaymentBalance0.Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), ""));
                            }
                            catch (Exception ex)
                            {

                            }

                            // As in the monthly extract, only invoices whose loader read rows are
                            // drawn, but every processed invoice is marked and counted.
                            if (Customer.loader.StepCount > 0)
                            {
                                e.Graphics.DrawString(daysClient,
                                    font7,
                                    blackBrush,
                                    new PointF(20, positionOfLines));

                                e.Graphics.DrawString(data[i],
                                    font7,
                                    blackBrush,
                                    new PointF(140, positionOfLines));

                                e.Graphics.DrawString(itens.ToString(Tool.Q),
                                    font7,
                                    blackBrush,
                                    new PointF(231, positionOfLines));

                                e.Graphics.DrawString(netAmountMulti.ToString(LTool.QuerencyL),
                                    font7,
                                    blackBrush,
                                    new PointF(305, positionOfLines));

                                e.Graphics.DrawString(time,
                                font7,
                                blackBrush,
                                new PointF(459, positionOfLines));

                                e.Graphics.DrawString(PaymentAmount0,
                                font7,
                                blackBrush,
                                new PointF(565, positionOfLines));

                                if (PaymentBalance0 == Prt.Get_String(key.Currency) + " ")
                                {
                                    e.Graphics.DrawString(PaymentBalance0 + "0",
                                    font7,
                                    blackBrush,
                                    new PointF(695, positionOfLines));
                                }
                                else if (PaymentBalance0 == "-")
                                {
                                    e.Graphics.DrawString(PaymentBalance0,
                                    font7,
                                    blackBrush,
                                    new PointF(695, positionOfLines));
                                }
                                else if (PaymentBalance0.Contains("-"))
                                {
                                    e.Graphics.DrawString(PaymentBalance0,
                                    font7,
                                    blackBrush,
                                    new PointF(695, positionOfLines));
                                }
                                else if (!PaymentBalance0.Contains("-"))
                                {
                                    e.Graphics.DrawString(PaymentBalance0,
                                    font7,
                                    blackBrush,
                                    new PointF(695, positionOfLines));
                                }

                                positionOfLines = positionOfLines + 19;

                            }

                            printedContents = printedContents + data[i] + ";";

                            // This is the same 41-invoice page limit. The count runs across day
                            // boundaries, and an early return skips the final balance and the
                            // Reset call for the current day.
                            if (newPage++ >= 40)
                            {
                                newPage = 0;
                                e.HasMorePages = true;
                                return;
                            }
                        }

                        // The customer state is reset after each day's invoices, not once at the
                        // end.
                        Customer.Reset("", "");
                    }
                    #endregion

                    positionOfLines = positionOfLines + 10;

                    try
                    {
                        // The final balance again combines the class-level positive and negative
                        // totals, so it includes rows drawn on earlier pages of this job.
                        finalBalance = (positiveBalance - negativeBalance).ToString(LTool.QuerencyL);
                    }
                    catch (Exception ex)
                    {
                        finalBalance = "-";
                    }

                    if (finalBalance == Prt.Get_String(key.Currency) + " ")
                    {
                        e.Graphics.DrawString("Actualy Balance  " + finalBalance + "0",
                        font7,
                        blackBrush,
                        new PointF(550, positionOfLines));
                    }
                    else if (finalBalance == "-")
                    {
                        e.Graphics.DrawString("Actualy Balance  " + finalBalance,
                        font7,
                        blackBrush,
                        new PointF(550, positionOfLines));
                    }
                    else if (finalBalance.Contains("-"))
                    {
                        e.Graphics.DrawString("Actualy Balance  " + finalBalance,
                        font7,
                        blackBrush,
                        new PointF(550, positionOfLines));
                    }
                    else if (!finalBalance.Contains("-"))
                    {
                        e.Graphics.DrawString("Actualy Balance  " + finalBalance,
                        font7,
                        blackBrush,
                        new PointF(550, positionOfLines));
                    }

                    positionOfLines = positionOfLines + 12;

                    e.Graphics.DrawString("----------------------------------------------------------------------------",
                        font7,
                        blackBrush,
                        new PointF(200, positionOfLines));

                    e.Graphics.DrawString("----------------------------------------------------",                        
                        font7,
                        blackBrush,
                        new PointF(20, positionOfLines + 10));
                    #endregion

                    Font font8 = new Font("Courier New", 6);
                    SolidBrush brush = new SolidBrush(Color.Black);
                    Pen pen = new Pen(Color.Black, float.Parse("0.5".Replace(LTool.o, LTool.r)));
                    // This uses the same bottom-of-page watermark as the monthly extract.
                    e.Graphics.DrawString(WaterMarkProcessing(), font8, brush, new PointF(20, 1060));
                }
                catch (Exception ex)
                {
                    // An error on any page is stored in fx and sx and shown to the user. The
                    // exception is not rethrown, so that page ends and the print job continues or
                    // finishes according to HasMorePages.
                    fx = ex.ToString();
                    sx = ex.Message;

                    System.Windows.MessageBox.Show(fx);
                }
            };

            // Nothing is printed unless the dialog returns OK.
            if (printDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                printDocument.Print();
        }
        #endregion

        #endregion
        #endregion
    }
}
