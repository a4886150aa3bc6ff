/*
 * Prints supplier and mix reports through System.Drawing PrintDocument. Each method attaches a
 * PrintPage handler and then calls Print, which raises that handler once per page. The mix report
 * draws a caller-supplied list of lines on one page. The two supplier extracts query invoices for
 * selected calendar days or for a month value, total items and price per invoice, compare the
 * total with the paid amount, and add the difference into the positiveBalance and negativeBalance
 * fields. Paging rests on the printedContents and newPage fields: each page rerun restarts the
 * invoice loop and skips listed invoices, and the count-based break ends a page early.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace LocalLibrary
{
    public partial class Reporting
    {
        /// <summary>
        /// print mix extracts
        /// </summary>
        /// <param name="data"></param>
        public void PrintMixExtracts(string[] data)
        {
            // Print raises PrintPage once per page, and the handler sets HasMorePages false before
            // anything else, so this report never asks for a second page, whatever the length of
            // data.
            System.Drawing.Printing.PrintDocument pd = new PrintDocument();

            pd.PrintPage += delegate (object sender, System.Drawing.Printing.PrintPageEventArgs e)
            {
                // Any exception while drawing is swallowed, so a failure part way through still
                // prints whatever was already drawn and skips the watermark.
                try
                {
                    e.HasMorePages = false;
                    LTool.Library();

                    var t = "On " + DateTime.Today.Day + "/" + DateTime.Today.Month + "/" + DateTime.Today.Year + " at " + DateTime.Now.Hour + ":" + DateTime.Now.Minute + ":" + DateTime.Now.Second;

                    SolidBrush blackBrush = new SolidBrush(Color.Black);
                    System.Drawing.Font regular = new System.Drawing.Font("Courier New", 12);
                    System.Drawing.Font regularsmall = new System.Drawing.Font("Courier New", 13);

                    // y is the running vertical position. 180 plus 140 puts the heading at 320,
                    // and the +3 below moves the base to 323, so the first ordinary line lands at
                    // 358 and an ==INDICATORS== line at 413.
                    var y = 180;
                    try
                    {
                        // Image.FromFile resolves logo.png against the current directory. A
                        // missing or unreadable file is ignored, so the report still prints
                        // without a logo.
                        e.Graphics.DrawImage(Image.FromFile("logo.png"), 300, 5, 250, 100);

                    }
                    catch (Exception) { }

                    // The title is the Prt2 value under key.ReportType, upper-cased and drawn in
                    // regularsmall, the 13-point font, one point larger than the 12-point body
                    // font.
                    e.Graphics.DrawString(Prt2.Get_String(key.ReportType).ToUpper(), regularsmall,
                        blackBrush,
                        new PointF(90, 150));

                    y += 140; e.Graphics.DrawString("==TIME INTERVAL SALES==", regular,
                       blackBrush,
                       new PointF(70, y));

                    y += 3;

                    // Blank or whitespace-only entries are skipped without moving y. The marker
                    // line ==INDICATORS== is itself drawn, with a 90-unit gap above it, while
                    // every other line gets 35. Nothing here compares y with the page height.
                    foreach (var line in data)
                    {
                        if (string.IsNullOrWhiteSpace(line))
                            continue;
                        else if (line == "==INDICATORS==")
                            y += 90;
                        else y += 35;
                        e.Graphics.DrawString(line, regular,
                    blackBrush,
                    new PointF(70, y));
                    }

                    // Drawn last, so it is skipped whenever anything above threw.
                    WaterMarkLine();

                }
                catch (Exception) { }

                /// <summary>
                /// print water mark line
                /// </summary>
                void WaterMarkLine()
                {
                    //watermarking
                    System.Drawing.Font waterMark = new System.Drawing.Font("Courier New", 6);
                    SolidBrush blackBrush = new SolidBrush(Color.Black);
                    // The pen width is the text "0.5" with LTool.o replaced by LTool.r, parsed by
                    // float.Parse under the current culture. The pen draws a rule at y 1045 from x
                    // 0 to 900, and the watermark text goes 15 units below at 1060.
                    Pen pen = new Pen(Color.Black, float.Parse("0.5".Replace(LTool.o, LTool.r)));

                    // Draw line
                    e.Graphics.DrawLine(pen, 0, 1045, 900, 1045);

                    // Draw watermark
                    e.Graphics.DrawString(WaterMarkProcessing(), waterMark,
                    blackBrush,
                    new PointF(20, 1060));
                }
            };

            // Print runs the whole page loop, calling the handler above for each page, before it
            // returns.
            pd.Print();
        }


        /// <summary>
        /// print day report
        /// </summary>
        /// <param name="dates"></param>
        public void PrintSuppliyerExtractFromDays(System.Windows.Controls.SelectedDatesCollection dates)
        {
            System.Drawing.Printing.PrintDocument pd = new PrintDocument();
            // printedContents is the semicolon-joined list of invoices already handled. It is
            // cleared once per print, outside the handler, so it survives from one page event to
            // the next and lets later pages skip what earlier ones processed.
            printedContents = "";

            // The handler reruns from the top for every page. Header and column titles are
            // redrawn, and the loops restart from the first date, relying on printedContents to
            // pass over invoices already handled.
            pd.PrintPage += delegate (object sender, System.Drawing.Printing.PrintPageEventArgs e)
            {
                try
                {
                    // Defaults to the last page; only the count-based break further down sets this
                    // to true.
                    e.HasMorePages = false;

                    var t = "On " + DateTime.Today.Day + "/" + DateTime.Today.Month + "/" + DateTime.Today.Year + " at " + DateTime.Now.Hour + ":" + DateTime.Now.Minute + ":" + DateTime.Now.Second;

                    SolidBrush blackBrush = new SolidBrush(Color.Black);
                    SolidBrush greenBrush = new SolidBrush(Color.DarkGreen);
                    SolidBrush redBrush = new SolidBrush(Color.Red);
                    System.Drawing.Font small = new System.Drawing.Font("Courier New", 9, System.Drawing.FontStyle.Regular);
                    System.Drawing.Font regular = new System.Drawing.Font("Courier New", 13, System.Drawing.FontStyle.Regular);

                    // Header layout: logo at top right, then the title, TargetName and the time
                    // scope text from Prt2 at y 100, 120 and 140. Column titles follow at 200 and
                    // the first invoice row at 225.
                    var y = 60;
                    try
                    {
                        e.Graphics.DrawImage(Image.FromFile("logo.png"), 675, 30, 100, 50);
                    }
                    catch (Exception) { }

                    y += 40;
                    e.Graphics.DrawString(@"==Extract==", small,
                        blackBrush,
                        new PointF(50, y));

                    y += 20;
                    e.Graphics.DrawString(Prt2.Get_String("TargetName"), small,
                        blackBrush,
                        new PointF(50, y));


                    y += 20;
                    e.Graphics.DrawString(Prt2.Get_String("SuppliyerExtractTimeScope"), small,
                        blackBrush,
                        new PointF(50, y));


                    // Column titles share their x positions (20, 140, 231, 305, 459, 565, 695)
                    // with the row cells drawn below, so moving a column means changing both
                    // places.
                    y += 60;
                    e.Graphics.DrawString(@"InvoiceDate", small,
                        blackBrush,
                        new PointF(20, y));
                    e.Graphics.DrawString(@"Invoice", small,
                    blackBrush,
                    new PointF(140, y));
                    e.Graphics.DrawString(@"Itens", small,
                        blackBrush,
                        new PointF(231, y));
                    e.Graphics.DrawString(@"Price", small,
                    blackBrush,
                    new PointF(305, y));
                    e.Graphics.DrawString(@"PayMethod", small,
                        blackBrush,
                        new PointF(459, y));
                    e.Graphics.DrawString(@"Credit", small,
                    blackBrush,
                    new PointF(565, y));
                    e.Graphics.DrawString(@"Debit", small,
                        blackBrush,
                        new PointF(695, y));

                    y += 25;


                    // Each selected date becomes day/monthname/year, with the name taken from
                    // Tool.MonthNames(true) indexed by the month number. That text is the lookup
                    // key passed to Suppliyer.Invoices.
                    foreach (var date in dates)
                    {
                        string day = date.Day.ToString();
                        var month = date.Month;
                        var year = date.Year.ToString();
                        var fullcalendardate = day + "/" + Tool.MonthNames(true)[month] + "/" + year;

                        // Invoices is evaluated once per date. The later reassignment of
                        // fullcalendardate inside the row loop therefore only changes the date
                        // drawn, not the query.
                        foreach (var invoice in Suppliyer.Invoices(fullcalendardate))
                        {
                            // Skipping recorded invoices keeps a continuation page from repeating
                            // rows, because each page starts again at the first date.
                            if (IsPrinted(printedContents, invoice))
                                continue;

                            // Per-invoice accumulators. pm, pa and d start as - so that an invoice
                            // whose load returns no rows keeps placeholders.
                            int Q = 0;
                            decimal T = 0;
                            string pm = "-";
                            string pa = "-";
                            string d = "-";
                            Suppliyer.InvoicesLoad(invoice);
                            // Each row adds its quantity (column 6) to Q, and its unit price
                            // (column 5, with Tool.o and the currency text stripped) times that
                            // quantity to T. For example, rows of 2 at 10 and 3 at 5 give Q 5 and
                            // T 35. Method, paid amount and date are overwritten per row, so the
                            // last row wins. A parse failure here ends the page through the outer
                            // catch.
                            while (Suppliyer.loader.Read())
                            {
                                Q += int.Parse(Suppliyer.loader.GetString(6));
                                T += decimal.Parse(Suppliyer.loader.GetString(5).Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), "")) * int.Parse(Suppliyer.loader.GetString(6));

                                fullcalendardate = Tool.ShortStringMonthDate(Suppliyer.loader.GetString(7));
                                pm = Suppliyer.loader["PaymentMethod"].ToString();
                                pa = Suppliyer.loader["PaymentAmount"].ToString();
                            }

                            // The paid amount is parsed after stripping Tool.o and the currency
                            // text, then reformatted with LTool.QuerencyL. Anything unparsable,
                            // including the - placeholder of an invoice with no rows, becomes -.
                            try
                            { pa = decimal.Parse(pa.Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), "")).ToString(LTool.QuerencyL); }
                            catch (Exception) { pa = "-"; }

                            // d is total minus paid in the same format. For example, T 35 paid 20
                            // gives 15, and paid 50 gives minus 15. When pa is - the parse fails
                            // and d stays -, so that invoice leaves both balances unchanged.
                            try
                            { d = (T - decimal.Parse(pa.Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), ""))).ToString(LTool.QuerencyL); }
                            catch (Exception) { d = "-"; }


                            //calc balance
                            try
                            {
                                // The sign is read from the formatted text. Any d containing -
                                // counts as negative, and its magnitude, with -, Tool.o and
                                // currency removed, goes to negativeBalance. The bare -
                                // placeholder strips to an empty string, fails to parse and is
                                // ignored. Both balances are fields, so they keep growing across
                                // the page events of one print.
                                if (d.Contains("-"))
                                    negativeBalance += decimal.Parse(d.Replace("-", "").Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), ""));
                            }
                            catch (Exception) { }
                            try
                            {
                                if (!d.Contains("-"))
                                    positiveBalance += decimal.Parse(d.Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), ""));
                            }
                            catch (Exception) { }


                            // A row is drawn only when the loader's StepCount is above zero. An
                            // invoice that yields none is still recorded and counted toward the
                            // page limit below.
                            if (Suppliyer.loader.StepCount > 0)
                            {
                                e.Graphics.DrawString(fullcalendardate, small,
                                    blackBrush,
                                 new PointF(20, y));
                                e.Graphics.DrawString(invoice, small,
                                    blackBrush,
                                 new PointF(140, y));
                                e.Graphics.DrawString(Q.ToString(Tool.Q), small,
                                    blackBrush,
                                 new PointF(231, y));
                                e.Graphics.DrawString(T.ToString(LTool.QuerencyL), small,
                                    blackBrush,
                                 new PointF(305, y));
                                e.Graphics.DrawString(pm, small,
                                    blackBrush,
                                 new PointF(459, y));
                                e.Graphics.DrawString(pa, small,
                                    blackBrush,
                                 new PointF(565, y));
                                //fix weeirde des behavior
                                if (d == Prt.Get_String(key.Currency) + " ")
                                {
                                    // When d is exactly the currency text plus a space, the
                                    // formatted value carries no digits, so a 0 is appended to
                                    // show a number. The other three branches all draw d unchanged
                                    // in the Debit column.
                                    e.Graphics.DrawString(d + "0", small,
                  blackBrush,
               new PointF(695, y));
                                }
                                else if (d == "-")
                                {
                                    e.Graphics.DrawString(d, small,
                 blackBrush,
              new PointF(695, y));
                                }
                                else if (d.Contains("-"))
                                {
                                    e.Graphics.DrawString(d, small,
                 blackBrush,
              new PointF(695, y));
                                }
                                else if (!d.Contains("-"))
                                {
                                    e.Graphics.DrawString(d, small,
                                        blackBrush,
                                     new PointF(695, y));
                                }
                                // Rows are 19 units apart. With at most 41 invoices per page
                                // starting at 225, the last row starts at 985, above the watermark
                                // at 1060.
                                y += 19;
                            }

                            // The invoice is recorded whether or not its row was drawn.
                            printedContents += invoice + ";";
                            newPage++;
                            // newPage is a field counting invoices across the handler calls. Once
                            // it passes 40, it is reset, another page is requested, and the
                            // handler returns at once. That return skips Reset for the current
                            // date, the balance footer and the watermark, which only the final
                            // page receives. Starting from 0, the break comes after the 41st
                            // invoice.
                            if (newPage > 40)
                            {
                                newPage = 0;
                                e.HasMorePages = true;

                                return;
                            }
                        }

                        // Reset runs after each date's invoices, before the next date is queried.
                        Suppliyer.Reset(null, null);
                    }

                    y += 10;
                    // Reached only on the final page. The net balance covers every page, because
                    // the two balance fields persist across page events. For example, open amounts
                    // of 15 and minus 15 give 15 each side and a net of 0.
                    try
                    { finalBalance = (positiveBalance - negativeBalance).ToString(LTool.QuerencyL); }
                    catch (Exception)
                    { finalBalance = "-"; }


                    // Uses the same digitless-currency check as the Debit cell. Every branch draws
                    // the label and value at x 550.
                    if (finalBalance == Prt.Get_String(key.Currency) + " ")
                    { e.Graphics.DrawString("Actualy Balance  " + finalBalance + "0", small, blackBrush, new PointF(550, y)); }
                    else if (finalBalance == "-")
                    { e.Graphics.DrawString("Actualy Balance  " + finalBalance, small, blackBrush, new PointF(550, y)); }
                    else if (finalBalance.Contains("-"))
                    { e.Graphics.DrawString("Actualy Balance  " + finalBalance, small, blackBrush, new PointF(550, y)); }
                    else if (!finalBalance.Contains("-"))
                    { e.Graphics.DrawString("Actualy Balance  " + finalBalance, small, blackBrush, new PointF(550, y)); }

                    y += 13;
                    // Two dashed rules close the table, the second 10 units lower and starting
                    // further left at x 20.
                    e.Graphics.DrawString("----------------------------------------------------------------------------", small,
                    blackBrush,
                    new PointF(200, y));

                    e.Graphics.DrawString("----------------------------------------------------", small,
                    blackBrush,
                    new PointF(20, y + 10));

                    // Only a page that runs through the whole invoice list reaches this call.
                    WaterMarkLine();

                }
                catch (Exception) { }

                /// <summary>
                /// print water mark line
                /// </summary>
                void WaterMarkLine()
                {
                    //watermarking
                    System.Drawing.Font waterMark = new System.Drawing.Font("Courier New", 6);
                    // Unlike the mix report, this version draws no separator rule, only the
                    // watermark text at x 20, y 1060.
                    SolidBrush blackBrush = new SolidBrush(Color.Black);
                    Pen pen = new Pen(Color.Black, float.Parse("0.5".Replace(LTool.o, LTool.r)));

                    // Draw watermark
                    e.Graphics.DrawString(WaterMarkProcessing(), waterMark,
                    blackBrush,
                    new PointF(20, 1060));
                }
            };

            // Each extra page requested by the break reruns the handler with the same dates and
            // continues past the recorded invoices.
            pd.Print();
        }
        //byMonthArchive
        /// <summary>
        /// print full month extract
        /// </summary>
        /// <param name="time"></param>
        public void PrintSuppliyerExtractFromMonth(string time)
        {
            PrintDocument pd = new PrintDocument();
            // Cleared once per print, as in the day extract, so continuation pages can skip
            // invoices already handled.
            printedContents = "";

            pd.PrintPage += delegate (object sender, System.Drawing.Printing.PrintPageEventArgs e)
            {
                try
                {
                    e.HasMorePages = false;

                    var t = "On " + DateTime.Today.Day + "/" + DateTime.Today.Month + "/" + DateTime.Today.Year + " at " + DateTime.Now.Hour + ":" + DateTime.Now.Minute + ":" + DateTime.Now.Second;

                    SolidBrush blackBrush = new SolidBrush(Color.Black);
                    SolidBrush greenBrush = new SolidBrush(Color.DarkGreen);
                    SolidBrush redBrush = new SolidBrush(Color.Red);
                    System.Drawing.Font small = new System.Drawing.Font("Courier New", 10, System.Drawing.FontStyle.Regular);
                    System.Drawing.Font regular = new System.Drawing.Font("Courier New", 11, System.Drawing.FontStyle.Regular);

                    var y = 60;

                    //show time scope
                    var printTimeScope = time;
                    // A value Tool.IsMonth accepts gets a financial year appended, which
                    // Tool.FinancialYearFromPath derives from the key.FinancialYear setting.
                    // Anything else is shown after On as given. The text is rebuilt on every page,
                    // so the header stays right even though the row loop below reuses the
                    // variable.
                    if (Tool.IsMonth(printTimeScope))
                    {
                        printTimeScope = "On " + printTimeScope + " " + Tool.FinancialYearFromPath(Prt2.Get_String(key.FinancialYear));
                    }
                    else
                        printTimeScope = "On " + printTimeScope;

                    try
                    {
                        e.Graphics.DrawImage(Image.FromFile("logo.png"), 675, 30, 100, 50);
                    }
                    catch (Exception) { }

                    // Header positions match the day extract (100, 120, 140, column titles at 200,
                    // first row 225). Title lines use the 11-point font and the table uses the
                    // 10-point one.
                    y += 40;
                    e.Graphics.DrawString(@"==Extract==", regular,
                        blackBrush,
                        new PointF(50, y));

                    y += 20;
                    e.Graphics.DrawString(Prt2.Get_String("TargetName"), regular,
                        blackBrush,
                        new PointF(50, y));


                    y += 20;
                    e.Graphics.DrawString(printTimeScope, regular,
                        blackBrush,
                        new PointF(50, y));


                    y += 60;
                    e.Graphics.DrawString(@"InvoiceDate", small,
                        blackBrush,
                        new PointF(20, y));
                    e.Graphics.DrawString(@"Invoice", small,
                    blackBrush,
                    new PointF(140, y));
                    e.Graphics.DrawString(@"Itens", small,
                        blackBrush,
                        new PointF(231, y));
                    e.Graphics.DrawString(@"Price", small,
                    blackBrush,
                    new PointF(305, y));
                    e.Graphics.DrawString(@"PayMethod", small,
                        blackBrush,
                        new PointF(459, y));
                    e.Graphics.DrawString(@"Credit", small,
                    blackBrush,
                    new PointF(565, y));
                    e.Graphics.DrawString(@"Debit", small,
                        blackBrush,
                        new PointF(695, y));


                    y += 25;


                    // Invoices are fetched with the raw time argument, not the header text. The
                    // loop restarts on each page and skips invoices already recorded.
                    foreach (var invoice in Suppliyer.Invoices(time))
                    {
                        if (IsPrinted(printedContents, invoice))
                            continue;

                        int Q = 0;
                        decimal T = 0;
                        string pm = "-";
                        string pa = "-";
                        string d = "-";
                        Suppliyer.InvoicesLoad(invoice);
                        // Accumulation matches the day extract: quantity from column 6, price from
                        // column 5 times quantity, and the last row's method and paid amount.
                        // printTimeScope now holds each row's short date for the InvoiceDate cell.
                        while (Suppliyer.loader.Read())
                        {
                            Q += int.Parse(Suppliyer.loader.GetString(6));
                            T += decimal.Parse(Suppliyer.loader.GetString(5).Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), "")) * int.Parse(Suppliyer.loader.GetString(6));

                            printTimeScope = Tool.ShortStringMonthDate(Suppliyer.loader.GetString(7));
                            pm = Suppliyer.loader["PaymentMethod"].ToString();
                            pa = Suppliyer.loader["PaymentAmount"].ToString();
                        }

                        // An unparsable paid amount, including the - placeholder, becomes -. That
                        // in turn makes d -, so the invoice adds to neither balance.
                        try
                        { pa = decimal.Parse(pa.Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), "")).ToString(LTool.QuerencyL); }
                        catch (Exception) { pa = "-"; }

                        try
                        { d = (T - decimal.Parse(pa.Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), ""))).ToString(LTool.QuerencyL); }
                        catch (Exception) { d = "-"; }


                        //calc balance
                        try
                        {
                            // Negative detection again searches the formatted d for -. The
                            // magnitude goes to negativeBalance, and everything else goes to
                            // positiveBalance. Both fields accumulate across page events.
                            if (d.Contains("-"))
                                negativeBalance += decimal.Parse(d.Replace("-", "").Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), ""));
                        }
                        catch (Exception) { }
                        try
                        {
                            if (!d.Contains("-"))
                                positiveBalance += decimal.Parse(d.Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), ""));
                        }
                        catch (Exception) { }


                        // Rows are drawn only when StepCount is above zero. Invoices without steps
                        // still count toward the page limit.
                        if (Suppliyer.loader.StepCount > 0)
                        {
                            e.Graphics.DrawString(printTimeScope, small,
                                blackBrush,
                             new PointF(20, y));
                            e.Graphics.DrawString(invoice, small,
                                blackBrush,
                             new PointF(140, y));
                            e.Graphics.DrawString(Q.ToString(Tool.Q), small,
                                blackBrush,
                             new PointF(231, y));
                            e.Graphics.DrawString(T.ToString(LTool.QuerencyL), small,
                                blackBrush,
                             new PointF(305, y));
                            e.Graphics.DrawString(pm, small,
                                blackBrush,
                             new PointF(459, y));
                            e.Graphics.DrawString(pa, small,
                                blackBrush,
                             new PointF(565, y));
                            //fix weeirde des behavior
                            if (d == Prt.Get_String(key.Currency) + " ")
                            {
                                // A digitless currency-plus-space value gets a 0 appended. The
                                // other branches draw d as is at x 695.
                                e.Graphics.DrawString(d + "0", small,
              blackBrush,
           new PointF(695, y));
                            }
                            else if (d == "-")
                            {
                                e.Graphics.DrawString(d, small,
             blackBrush,
          new PointF(695, y));
                            }
                            else if (d.Contains("-"))
                            {
                                e.Graphics.DrawString(d, small,
             blackBrush,
          new PointF(695, y));
                            }
                            else if (!d.Contains("-"))
                            {
                                e.Graphics.DrawString(d, small,
                                    blackBrush,
                                 new PointF(695, y));
                            }
                            // Same spacing as the day extract, so 41 rows from 225 end with a row
                            // at 985.
                            y += 19;
                        }

                        printedContents += invoice + ";";
                        // Once the field counter passes 40, the page ends immediately. That skips
                        // Reset, the footer and the watermark, and the next page continues with
                        // the unrecorded invoices.
                        newPage++;
                        if (newPage > 40)
                        {
                            newPage = 0;
                            e.HasMorePages = true;

                            return;
                        }
                    }

                    // Reset is called once, after the full invoice list, and only on the final
                    // page.
                    Suppliyer.Reset(null, null);

                    y += 10;
                    // The footer nets the balance fields over all pages of this print.
                    try
                    { finalBalance = (positiveBalance - negativeBalance).ToString(LTool.QuerencyL); }
                    catch (Exception)
                    { finalBalance = "-"; }


                    // The digitless-currency case gets a trailing 0. Every branch draws the label
                    // at x 550.
                    if (finalBalance == Prt.Get_String(key.Currency) + " ")
                    { e.Graphics.DrawString("Actualy Balance  " + finalBalance + "0", small, blackBrush, new PointF(550, y)); }
                    else if (finalBalance == "-")
                    { e.Graphics.DrawString("Actualy Balance  " + finalBalance, small, blackBrush, new PointF(550, y)); }
                    else if (finalBalance.Contains("-"))
                    { e.Graphics.DrawString("Actualy Balance  " + finalBalance, small, blackBrush, new PointF(550, y)); }
                    else if (!finalBalance.Contains("-"))
                    { e.Graphics.DrawString("Actualy Balance  " + finalBalance, small, blackBrush, new PointF(550, y)); }

                    // The rules sit 12 units below the balance here, one unit closer than in the
                    // day extract.
                    y += 12;
                    e.Graphics.DrawString("----------------------------------------------------------------------------", small,
                    blackBrush,
                    new PointF(200, y));

                    e.Graphics.DrawString("----------------------------------------------------", small,
                    blackBrush,
                    new PointF(20, y + 10));

                    // Reached only when the invoice loop completes without a break or an
                    // exception.
                    WaterMarkLine();
                }
                catch (Exception) { }

                /// <summary>
                /// print water mark line
                /// </summary>
                void WaterMarkLine()
                {
                    //watermarking
                    System.Drawing.Font waterMark = new System.Drawing.Font("Courier New", 6);
                    // Draws only the watermark text at x 20, y 1060, with no separator rule.
                    SolidBrush blackBrush = new SolidBrush(Color.Black);
                    Pen pen = new Pen(Color.Black, float.Parse("0.5".Replace(LTool.o, LTool.r)));

                    // Draw watermark
                    e.Graphics.DrawString(WaterMarkProcessing(), waterMark,
                    blackBrush,
                    new PointF(20, 1060));
                }
            };

            // Print returns after the last page, the one whose handler left HasMorePages false.
            pd.Print();
        }
    }
}
