/*
 * Draws printed business reports through System.Drawing.Printing, from rows read out of a SQLite
 * store and from helper classes. The reports are a month-by-month sales-versus-costs page ending
 * in a percentage of profit, a balance comparison, a list of unpaid sales over a period, supplier
 * and client account extracts for a set of days or one month, and one-page quick resumes of stock,
 * sales, invoices, proformas, guias and customers. Each bool method builds a PrintDocument,
 * attaches an anonymous PrintPage handler, calls Print and reports failure through the fx and sx
 * fields. Multi-page reports rerun their query on every page, skip the rows already drawn, and
 * raise HasMorePages once the vertical position reaches 1000. Class fields such as newPage,
 * printedContents, positiveBalance, negativeBalance and finalBalance carry state between the pages
 * of one job, which is why the extract methods reset them before their document prints.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using System.Drawing;
using System.Drawing.Printing;
using System.Data.SqlTypes;
using System.Data.Common;
using System.Windows.Forms;
namespace LocalLibrary
{
    public partial class Reporting
    {
        /// <summary>
        /// Doubles every single quote so a text value can be spliced between quotes in the SQL
        /// strings built below; for example it's becomes it''s. A null value comes back as null,
        /// which string concatenation then treats as empty.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        /// <summary>
        /// Draws a single page with five parts: each month's sales total, each month's combined
        /// invoice, plain and supplier costs, the grand totals of both, their difference as profit,
        /// and that profit times the IRPCPercentage setting divided by 100. Sales months come from
        /// Sale.Months() and cost months from Tool.MonthNames(true), so the two blocks can list
        /// different months. Any exception from the body is shown to the user as its full text in a
        /// MessageBox.
        /// </summary>
        public void IRPC_PrintPage(object sender, PrintPageEventArgs e)
        {
            try
            {
                // Set first so the printing loop ends after this page, even if drawing fails part
                // way.
                e.HasMorePages = false;
                SolidBrush myBrush = new SolidBrush(Color.Black);
                Font font5 = new Font("Courier New", 7);
                Font font = new Font("Courier New", 10, System.Drawing.FontStyle.Bold);
                Font font2 = new Font("Courier New", 11, System.Drawing.FontStyle.Regular);
                // Vertical position in page units; the sales block begins here, below the logo and
                // title, and every block below moves it down.
                int position = 250;
                try
                {
                    // The logo is read from logo.png relative to the process's current directory;
                    // if it is missing or unreadable, the exception is swallowed and the page
                    // prints without it.
                    e.Graphics.DrawImage(System.Drawing.Image.FromFile("logo.png"), 640, 18, 150, 70);
                }
                catch (Exception ex)
                {

                }
                e.Graphics.DrawString("IRPC PROCESSING", font2, myBrush, new PointF(320, 85));
                float tabWith = 50;
                e.Graphics.DrawString("==Sales Earning==", font2, myBrush, new PointF(tabWith, position));
                position += 30;
                tabWith = 35;
                // Column counter for the three-across month grid: 1, 2 or 3 picks the x of the
                // next entry, and reaching 4 wraps back to column 1 on a new line.
                int taku = 1;
                decimal SaleResult = 0;
                // Every month returned by Sale.Months() gets a grid slot, even one whose total is
                // zero.
                foreach (var F in Sale.Months())
                {
                    int x = Tool.monthNumber(F);
                    decimal monthAm = 0;
                    // LoadByMonth fills Sale.loader with that month's rows, and the while loop
                    // drains them before the next month replaces the reader.
                    Sale.LoadByMonth(x);
                    while (Sale.loader.Read())
                    {
                        // Column 5 is a money text: LTool.o and the configured currency symbol are
                        // stripped so decimal.Parse can read it, and a value that still fails to
                        // parse throws to the outer catch. Column 6 is read as an int, and both
                        // values go to Tool.Business_TotalPrice, whose result is added to the
                        // month.
                        monthAm += Tool.Business_TotalPrice(decimal.Parse(Sale.loader.GetString(5).Replace(LTool.o, "").Replace(Prt.Get_String(key.Currency), null)), Sale.loader.GetInt32(6));
                    }
                    // The running sales total feeds both the Total line and the profit below.
                    SaleResult += monthAm;
                    e.Graphics.DrawString(Tool.ShortMonth(x) + ": " + monthAm.ToString(LTool.QuerencyR), font2, myBrush, new PointF(tabWith, position));
                    taku++;
                    // Worked example: the first month draws at x 35, then taku becomes 2 and x
                    // 305; the second draws at 305, then taku 3 and x 585; the third draws at 585,
                    // then taku 4 resets to 1, x goes back to 35 and position moves down 30 for
                    // the next line.
                    if (taku == 2)
                    {
                        tabWith = 305;
                    }
                    if (taku == 3)
                    {
                        tabWith = 585;
                    }
                    if (taku == 4)
                    {
                        taku = 1;
                        tabWith = 35;
                        position += 30;
                    }

                }
                // The total goes at the right-hand column at the current position. After a full
                // row that is a fresh line; after a partly filled row it is the same line, in the
                // empty third slot.
                e.Graphics.DrawString("Total " + SaleResult.ToString(LTool.QuerencyR), font, myBrush, new PointF(588, position));
                // A 150-unit gap separates the sales block from the costs block.
                position += 150;
                e.Graphics.DrawString("==Suppliyers and Other Costs==", font2, myBrush, new PointF(50, position));
                position += 30;
                tabWith = 35;
                taku = 1;
                decimal Cost4 = 0;
                // Each cost month adds up three sources read one after another: cost invoices,
                // plain costs and supplier entries.
                foreach (var Fm in Tool.MonthNames(true))
                {
                    int x = Tool.monthNumber(Fm);
                    decimal monthAm = 0;
                    CostInvoice.LoadByMonth(x);
                    while (CostInvoice.loader.Read())
                    {
                        // The cost invoice amount is the column 7 money text, with Tool.o and the
                        // currency symbol removed, times the integer in column 8; for example
                        // 12.50 with quantity 4 adds 50.
                        monthAm += decimal.Parse(CostInvoice.loader.GetString(7).Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), "")) * CostInvoice.loader.GetInt32(8);
                    }
                    // Each source's Reset runs right after its reader is drained and before the
                    // next source's LoadByMonth, so the three readers never overlap.
                    CostInvoice.Reset(null, null);
                    Cost.LoadByMonth(x);
                    while (Cost.loader.Read())
                    {
                        // Plain costs carry no quantity: column 3 has its spaces removed and
                        // Tool.o replaced by Tool.r before parsing, and the value is added as it
                        // is.
                        monthAm += decimal.Parse(Cost.loader.GetString(3).Replace(" ", "").Replace(Tool.o, Tool.r));
                    }
                    Cost.Reset();
                    Suppliyer.LoadByMonth(x);
                    while (Suppliyer.loader.Read())
                    {
                        // The supplier quantity in column 6 is read as text and parsed with
                        // int.Parse, so a non-numeric quantity throws to the outer catch and ends
                        // the page.
                        monthAm += decimal.Parse(Suppliyer.loader.GetString(5).Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), "")) * int.Parse(Suppliyer.loader.GetString(6));
                    }
                    Suppliyer.Reset("", "");
                    // A month whose three sources sum to zero is skipped before the column counter
                    // moves, so it takes no slot in the grid and the months that are shown close
                    // up. This includes a month whose costs net to exactly zero.
                    if (monthAm == 0)
                    {
                        continue;
                    }
                    Cost4 += monthAm;
                    e.Graphics.DrawString(Tool.ShortMonth(x) + ": " + monthAm.ToString(LTool.QuerencyR), font2, myBrush, new PointF(tabWith, position));
                    taku++;
                    if (taku == 2)
                    {
                        tabWith = 305;
                    }
                    if (taku == 3)
                    {
                        tabWith = 585;
                    }
                    if (taku == 4)
                    {
                        taku = 1;
                        tabWith = 35;
                        position += 30;
                    }

                }
                // The bold cost total follows the same position rule as the sales total.
                e.Graphics.DrawString("Total " + Cost4.ToString(LTool.QuerencyR), font, myBrush, new PointF(588, position));
                // Profit is sales minus costs and can be negative.
                decimal miTotal = SaleResult - Cost4;
                // The percentage setting has Tool.o replaced by Tool.r and is parsed as a decimal.
                // Worked example: sales of 12000 and costs of 4000 give 8000, and a setting of 25
                // gives 8000 * 25 / 100 = 2000.
                decimal IRPCResult = (miTotal * decimal.Parse(Prt2.Get_String("IRPCPercentage").Replace(Tool.o, Tool.r))) / 100;
                position += 120;
                e.Graphics.DrawString("Profit==", font2, myBrush, new PointF(305, position));
                e.Graphics.DrawString(miTotal.ToString(LTool.QuerencyR), font2, myBrush, new PointF(430, position));
                position += 30;
                e.Graphics.DrawString("==IRPC", font2, myBrush, new PointF(305, position));
                // The setting is printed as it is stored, before the substitution used for
                // parsing.
                e.Graphics.DrawString("(" + Prt2.Get_String("IRPCPercentage") + "%) " + IRPCResult.ToString(LTool.QuerencyR), font2, myBrush, new PointF(430, position));
                position += 30;
                e.Graphics.DrawString("----------------------------------------------------------------------------", font2, myBrush, new PointF(120, position));
                position += 30;
                e.Graphics.DrawString("--------------------------------------------------------------", font2, myBrush, new PointF(-1, position));
                // foot receives the event args by reference and runs after all body text.
                foot(ref e);
            }
            catch (Exception ex)
            {
                // Any failure, including a parse error in a row, stops the page where it is.
                // HasMorePages stays false, so the job ends with what was already drawn.
                MessageBox.Show(ex.ToString());
            }
        }
        /// <summary>
        /// Prints a one-page comparison of a former and an actual balance on the named printer. It
        /// returns true once Print has run, even when the page handler caught an exception, because
        /// that handler only stores the error in fx and sx. It returns false only when an exception
        /// escapes outside the handler, for example during document setup. The variances array is
        /// read at indexes 0 through 7.
        /// </summary>
        public bool Comparizon(string[] data1, string[] data2, string[] variances, string printerName)
        {
            // Each bool print method here calls Tool.Library and LTool.Library before building its
            // document.
            Tool.Library();
            LTool.Library();
            // The page body is drawn only while printedContents is empty, so it is cleared before
            // every job.
            printedContents = "";
            try
            {
                // Print raises PrintPage for each page before it returns; the using block then
                // disposes the document.
                using (PrintDocument documento = new PrintDocument())
                {
                    // If printerName names no installed printer, Print throws
                    // InvalidPrinterException and the method returns false.
                    documento.PrinterSettings.PrinterName = printerName;
                    // The anonymous handler captures data1, data2, variances and the class fields,
                    // and PrintDocument calls it once per page.
                    documento.PrintPage += delegate (object sender, PrintPageEventArgs e)
                    {
                        try
                        {
                            // The handler refuses to draw without a Graphics surface; the
                            // ArgumentException lands in the catch at the end of the handler.
                            if (e.Graphics == null)
                            {
                                throw new ArgumentException("e");
                            }
                            // Comparison output is always a single page, because nothing in this
                            // handler sets HasMorePages back to true.
                            e.HasMorePages = false;
                            SQLiteDataReader loader;
                            DateTime Data = DateTime.Now;
                            string bottom = "On " + newPage;
                            SolidBrush myBrush = new SolidBrush(Color.Black);
                            Font font = new Font("Courier New", 12, System.Drawing.FontStyle.Regular);
                            Font font2 = new Font("Courier New", 10, System.Drawing.FontStyle.Regular);
                            Font font3 = new Font("Courier New", 10, System.Drawing.FontStyle.Bold);
                            // Top of the body under the header; head draws at y 240, so the body
                            // starts 20 below it.
                            int position = 260;
                            // Draws one row of three values plus a rule, but only when data1,
                            // data2 and variances are all non-null. Otherwise nothing is drawn and
                            // position does not advance. The values drawn are read from data, not
                            // from data1 or data2.
                            void query()
                            {
                                if (data1 != null && data2 != null && variances != null)
                                {
                                    // data[1] goes on the left, data[3] in the middle and data[2]
                                    // on the right; data[2] also chooses the variance sign further
                                    // down.
                                    e.Graphics.DrawString(data[1], font, myBrush, new PointF(20, position));
                                    e.Graphics.DrawString(data[3], font, myBrush, new PointF(270, position));
                                    e.Graphics.DrawString(data[2], font, myBrush, new PointF(650, position));
                                    position += 25;
                                    e.Graphics.DrawString("----------------------------------------------------------------------------", font, myBrush, new PointF(20, position));
                                }
                            }
                            // Page header: the optional logo, the page number on the right and the
                            // current date and time on the left, both at y 240.
                            void head()
                            {
                                try
                                {
                                    e.Graphics.DrawImage(System.Drawing.Image.FromFile("logo.png"), 320, 10, 170, 100);
                                }
                                catch (Exception ex)
                                {
                                    //load run for logo image
                                }
                                e.Graphics.DrawString(newPage.ToString(), font, myBrush, new PointF(800, 240));
                                // Tool.monthNumber receives the month as numeric text such as "7".
                                // Tool.longDate builds the stamp from the day, that month, the
                                // year, the hour and the minute, all taken from the single
                                // DateTime.Now captured at the start of the page.
                                e.Graphics.DrawString("On " + Tool.longDate(Data.Day, Tool.monthNumber(Data.Month.ToString()), Data.Year, Data.Hour, Data.Minute), font, myBrush, new PointF(30, 240));
                            }
                            // printedContents is set to empty just before Print, so this block
                            // runs on the page.
                            if (printedContents == "")
                            {
                                head();
                                // data[4] names the kind of record being compared; each case, and
                                // any other value, leads to the same drawing below.
                                switch (data[4])
                                {
                                    case "Customers":

                                        break;
                                    case "Sales":

                                        break;
                                    case "Invoices":

                                        break;
                                    case "Guias":

                                        break;
                                    case "Proformas":

                                        break;
                                    case "Suppliers":

                                        break;
                                    case "Stock":

                                        break;
                                    default:
                                        break;
                                }
                                // Layout from here: the title at 260, the data row at 310 with its
                                // rule at 335, Variance at 355 with a rule at 375, then the
                                // balance rows 20 apart.
                                e.Graphics.DrawString("Comparison", font, myBrush, new PointF(300, position));
                                position += 50;
                                query();

                                position += 20;
                                e.Graphics.DrawString("Variance", font, myBrush, new PointF(300, position));
                                position += 20;
                                e.Graphics.DrawString("-----------------------------------------------------------------------", font, myBrush, new PointF(10, position));
                                position += 20;
                                // The former balance row shows variances[0] in the amount column
                                // at x 510, and variances[6] followed by variances[2] at x 650,
                                // whatever sign variances[4] holds.
                                e.Graphics.DrawString("Former total balance", font, myBrush, new PointF(20, position));
                                e.Graphics.DrawString(variances[0], font, myBrush, new PointF(510, position));

                                if (variances[4] == "+")
                                {
                                    e.Graphics.DrawString(variances[6] + variances[2], font, myBrush, new PointF(650, position));
                                }
                                else
                                {
                                    e.Graphics.DrawString(variances[6] + variances[2], font, myBrush, new PointF(650, position));
                                }
                                position += 20;
                                // The actual balance row mirrors the former one, using
                                // variances[1], variances[7] and variances[3], with the branch
                                // reading variances[5].
                                e.Graphics.DrawString("Actual total balance", font, myBrush, new PointF(20, position));
                                e.Graphics.DrawString(variances[1], font, myBrush, new PointF(510, position));
                                if (variances[5] == "+")
                                {
                                    e.Graphics.DrawString(variances[7] + variances[3], font, myBrush, new PointF(650, position));

                                }
                                else
                                {
                                    e.Graphics.DrawString(variances[7] + variances[3], font, myBrush, new PointF(650, position));
                                }
                                position += 20;
                                e.Graphics.DrawString("-----------------------------------------------------------------------", font, myBrush, new PointF(10, position));
                                position += 20;
                                // The amount in variances[2] is printed at 510, and a sign plus
                                // variances[6] at 650.
                                e.Graphics.DrawString("Variance (actual - former)", font, myBrush, new PointF(20, position));
                                e.Graphics.DrawString(variances[2], font, myBrush, new PointF(510, position));
                                // Sign rule traced through the branches. When variances[4] and
                                // variances[5] are both "+", or both something else, the sign is +
                                // if data[2] is D. When exactly one of them is "+", the sign is +
                                // if data[2] is C. Every other combination prints -. For example
                                // "+", "-" and C give +, while "+", "+" and C give -.
                                if (variances[4] == "+")
                                {
                                    if (variances[5] == "+")
                                    {
                                        if (data[2] == "D")
                                        {
                                            e.Graphics.DrawString("+" + variances[6], font, myBrush, new PointF(650, position));
                                        }
                                        else
                                        {
                                            e.Graphics.DrawString("-" + variances[6], font, myBrush, new PointF(650, position));
                                        }
                                    }
                                    else
                                    {
                                        if (data[2] == "C")
                                        {
                                            e.Graphics.DrawString("+" + variances[6], font, myBrush, new PointF(650, position));
                                        }
                                        else
                                        {
                                            e.Graphics.DrawString("-" + variances[6], font, myBrush, new PointF(650, position));
                                        }
                                    }

                                }
                                else
                                {
                                    if (variances[5] == "+")
                                    {
                                        if (data[2] == "C")
                                        {
                                            e.Graphics.DrawString("+" + variances[6], font, myBrush, new PointF(650, position));
                                        }
                                        else
                                        {
                                            e.Graphics.DrawString("-" + variances[6], font, myBrush, new PointF(650, position));
                                        }
                                    }
                                    else
                                    {
                                        if (data[2] == "D")
                                        {
                                            e.Graphics.DrawString("+" + variances[6], font, myBrush, new PointF(650, position));
                                        }
                                        else
                                        {
                                            e.Graphics.DrawString("-" + variances[6], font, myBrush, new PointF(650, position));
                                        }
                                    }

                                }
                                position += 20;
                                e.Graphics.DrawString("-----------------------------------------------------------------------", font, myBrush, new PointF(10, position));
                                foot(ref e);
                            }

                        }
                        catch (Exception ex)
                        {
                            // A drawing error ends the page silently: only fx (the full text) and
                            // sx (the message) record it, and Comparizon still returns true.
                            fx = ex.ToString();
                            sx = ex.Message;
                        }
                    };
                    documento.Print();
                }
                return true;
            }
            catch (Exception ex)
            {
                // Errors from document setup or from Print itself reach here and make the method
                // return false.
                fx = ex.ToString();
                sx = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Prints the unpaid sales that match two configured keys, for a month, an explicit start
        /// and end, or a list of instants, and ends with the total passed in data[0]. data[1] and
        /// data[2] describe the period, as the branches below show. newPage is not reset here, so
        /// page numbers continue from whatever value it already holds.
        /// </summary>
        public bool TimeInterval(string[] data, string printerName)
        {

            Tool.Library();
            LTool.Library();
            printedContents = "";
            // printedRows lives outside the handler, so it survives from one PrintPage call to the
            // next and tells each page how many rows earlier pages already drew.
            int printedRows = 0;
            try
            {
                using (PrintDocument documento = new PrintDocument())
                {
                    documento.PrinterSettings.PrinterName = printerName;
                    // The handler runs once per page; every page redraws the header and reruns the
                    // queries from the first row.
                    documento.PrintPage += delegate (object sender, PrintPageEventArgs e)
                    {
                        try
                        {
                            if (e.Graphics == null)
                            {
                                throw new ArgumentException("e");
                            }
                            e.HasMorePages = false;
                            SQLiteDataReader loader;
                            DateTime Data = DateTime.Now;
                            string bottom = "On " + newPage;
                            SolidBrush myBrush = new SolidBrush(Color.Black);
                            Font font = new Font("Courier New", 12, System.Drawing.FontStyle.Regular);
                            Font font2 = new Font("Courier New", 10, System.Drawing.FontStyle.Regular);
                            Font font3 = new Font("Courier New", 10, System.Drawing.FontStyle.Bold);
                            // position and rows are recreated for every page, so each page starts
                            // at 260 and counts rows from 0 again.
                            int position = 260;
                            int rows = 0;
                            // Runs one query for the range a to b and draws its rows. It shares
                            // rows, position and HasMorePages with the other calls made on the
                            // same page.
                            void query(DateTime a, DateTime b)
                            {
                                // Only sales with Paid equal to '0', whose Dn and Product match
                                // the Sale_Product_D and Finance settings, are listed, newest
                                // first. The settings pass through EscapeSql and the dates through
                                // LTool.DateTimeSql before they are spliced into the SQL text.
                                loader = LTool.Get(open: true, query: "SELECT Invoice,Client,Paid,Balance,Date FROM Sales WHERE Date BETWEEN '" + LTool.DateTimeSql(a) + "' AND '" + LTool.DateTimeSql(b) + "' AND Paid='0' AND Dn='" + EscapeSql(Prt.Get_String(key.Sale_Product_D)) + "' AND Product='" + EscapeSql(Prt.Get_String(key.Finance)) + "' ORDER BY Date DESC");
                                try
                                {
                                    while (loader.Read())
                                    {
                                        // Pagination by skipping: rows counts every row read on
                                        // this page, so with printedRows at 19 the first 19 rows
                                        // are not drawn and the 20th is the first new one. Once
                                        // the page is full, HasMorePages is true and all remaining
                                        // rows are read but skipped.
                                        if (rows++ < printedRows || e.HasMorePages)
                                        {
                                            continue;   // drawn on an earlier page, or this page is full
                                        }
                                        // Slashes in the invoice number print as dots.
                                        e.Graphics.DrawString(loader.GetString(0).Replace("/", "."), font2, myBrush, new PointF(20, position));
                                        e.Graphics.DrawString(loader.GetString(1), font2, myBrush, new PointF(100, position));
                                        e.Graphics.DrawString(loader.GetString(2), font2, myBrush, new PointF(400, position));
                                        e.Graphics.DrawString(loader.GetString(3), font2, myBrush, new PointF(500, position));
                                        e.Graphics.DrawString(loader.GetString(4), font2, myBrush, new PointF(600, position));
                                        position += 20;
                                        e.Graphics.DrawString("----------------------------------------------------------------------------", font2, myBrush, new PointF(20, position));
                                        position += 20;
                                        printedRows++;
                                        // Worked example for this report: rows start at 270 and
                                        // each takes 40 units, so the 19th row brings position to
                                        // 1030 and marks the page full. The next page repeats the
                                        // header and starts again at 270. newPage goes up by one
                                        // for the next page's header; the reset to 100 only
                                        // affects the rest of this page.
                                        if (position >= 1000)
                                        {
                                            e.HasMorePages = true;
                                            newPage++;
                                            position = 100;
                                        }
                                        else
                                        {
                                            // Cleared after each row that still fits, so a page
                                            // whose reader runs out before the page fills leaves
                                            // HasMorePages false and the job stops.
                                            e.HasMorePages = false;
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A read or drawing error in this query is shown in a
                                    // MessageBox during printing, and the rest of the page
                                    // continues.
                                    MessageBox.Show(ex.ToString());
                                }
                            }
                            void head()
                            {
                                try
                                {
                                    e.Graphics.DrawImage(System.Drawing.Image.FromFile("logo.png"), 320, 10, 170, 100);
                                }
                                catch (Exception ex)
                                {
                                    //load run for logo image
                                }
                                e.Graphics.DrawString(newPage.ToString(), font, myBrush, new PointF(800, 240));
                                e.Graphics.DrawString("On " + Tool.longDate(Data.Day, Tool.monthNumber(Data.Month.ToString()), Data.Year, Data.Hour, Data.Minute), font, myBrush, new PointF(30, 240));
                            }
                            if (printedContents == "")
                            {
                                head();
                                // contents is the period label for the heading. A data[2] shorter
                                // than 3 characters is taken as a month index into
                                // Tool.MonthNames(true), followed by data[1].
                                string contents = data[2];
                                if (contents.Length < 3)
                                {
                                    contents = Tool.MonthNames(true)[int.Parse(data[2])] + " " + data[1];
                                }
                                else if (contents.StartsWith("++"))
                                {
                                    // A "++" prefix marks an explicit end. The text after it, a
                                    // slash, the first 9 characters of data[1], a space and the
                                    // rest of data[1] are parsed as a DateTime and passed through
                                    // Tool.startFinishDay. Its day, month, year, hour and minute
                                    // then go to Tool.horaire, and the same expression is parsed
                                    // once for each of those five parts.
                                    contents = Tool.horaire(
                                    Tool.startFinishDay(DateTime.Parse(contents.Replace("++", "") + "/" + data[1].Substring(0, 9) + " " + data[1].Substring(9))).Day,
                                    Tool.startFinishDay(DateTime.Parse(contents.Replace("++", "") + "/" + data[1].Substring(0, 9) + " " + data[1].Substring(9))).Month,
                                    Tool.startFinishDay(DateTime.Parse(contents.Replace("++", "") + "/" + data[1].Substring(0, 9) + " " + data[1].Substring(9))).Year,
                                    Tool.startFinishDay(DateTime.Parse(contents.Replace("++", "") + "/" + data[1].Substring(0, 9) + " " + data[1].Substring(9))).Hour,
                                    Tool.startFinishDay(DateTime.Parse(contents.Replace("++", "") + "/" + data[1].Substring(0, 9) + " " + data[1].Substring(9))).Minute
                                    , true);
                                }
                                else
                                {
                                    // Any other data[2] is a collection of dates, which
                                    // Tool.StringMonthDate turns into the label.
                                    contents = Tool.StringMonthDate(data[2]);
                                }
                                e.Graphics.DrawString("Balance = " + contents, font, myBrush, new PointF(300, position));
                                position += 30;
                                // The query range uses the same three cases as the label above.
                                if (data[2].Length < 3)
                                {
                                    // Each query call is preceded by a 20-unit move up, so the
                                    // first row sits 10 below the Balance heading (260 + 30 - 20 =
                                    // 270).
                                    position -= 20;
                                    string time = Tool.MonthNames(true)[int.Parse(data[2])] + data[1];
                                    // Month range: from day 1 to DaysInMonth for that month in
                                    // today's year, each joined to the month name and data[1] and
                                    // parsed with DateTime.Parse. For February, the end day is 29
                                    // only when the current year is a leap year.
                                    query(DateTime.Parse("01/" + time), DateTime.Parse(DateTime.DaysInMonth(DateTime.Today.Year, int.Parse(data[2])) + "/" + time));
                                }
                                else if (data[2].StartsWith("++"))
                                {
                                    position -= 20;
                                    // The start is the first 10 characters of data[1], a space and
                                    // the remainder; the end is built as in the heading branch,
                                    // but without startFinishDay.
                                    query(
                                        DateTime.Parse(data[1].Substring(0, 10) + " " + data[1].Substring(10)),
                                        DateTime.Parse(data[2].Replace("++", "") + "/" + data[1].Substring(0, 9) + " " + data[1].Substring(9)));
                                }
                                else
                                {
                                    // Each date from Tool.FromCollection is queried as a range
                                    // from itself to itself, so only rows whose stored Date equals
                                    // that exact LTool.DateTimeSql text match. position moves up
                                    // 20 before every call.
                                    DateTime[] dat = Tool.FromCollection(data[2]);
                                    for (int x = 0; x < dat.Length; x++)
                                    {
                                        position -= 20;
                                        query(dat[x], dat[x]);
                                    }
                                }
                                position += 30;
                                if (!e.HasMorePages)   // the total goes on the last page
                                {
                                    // data[0] is printed as given; the rows drawn above do not
                                    // change it.
                                    e.Graphics.DrawString("Total balance = " + data[0], font, myBrush, new PointF(300, position));
                                }
                                position += 30;
                                foot(ref e);
                            }

                        }
                        catch (Exception ex)
                        {
                            // As in Comparizon, errors inside the page only land in fx and sx, and
                            // TimeInterval still returns true.
                            fx = ex.ToString();
                            sx = ex.Message;
                        }
                    };
                    documento.Print();
                }
                return true;
            }
            catch (Exception ex)
            {
                fx = ex.ToString();
                sx = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Prints the ledger rows of the supplier named by the Supliyer setting for each selected
        /// calendar day, then the sums of positive and negative balances on the last page. dates
        /// must hold at least one day.
        /// </summary>
        public bool SuppliyersExtract(System.Windows.Controls.SelectedDatesCollection dates, string printerName)
        {

            Tool.Library();
            LTool.Library();
            // newPage, printedContents, the two sums and finalBalance are class fields; clearing
            // them here keeps a previous job's numbers and page count out of this one.
            newPage = 0;
            printedContents = "";
            int printedRows = 0;
            negativeBalance = 0;
            positiveBalance = 0;
            finalBalance = null;
            try
            {
                using (PrintDocument documento = new PrintDocument())
                {
                    documento.PrinterSettings.PrinterName = printerName;
                    // Same per-page handler pattern as TimeInterval, with printedRows captured
                    // from the method and rows recreated on each page.
                    documento.PrintPage += delegate (object sender, PrintPageEventArgs e)
                    {
                        try
                        {
                            if (e.Graphics == null)
                            {
                                throw new ArgumentException("e");
                            }
                            e.HasMorePages = false;
                            SQLiteDataReader loader;
                            DateTime Data = DateTime.Now;
                            string bottom = "On " + newPage;
                            SolidBrush myBrush = new SolidBrush(Color.Black);
                            Font font = new Font("Courier New", 12, System.Drawing.FontStyle.Regular);
                            Font font2 = new Font("Courier New", 10, System.Drawing.FontStyle.Regular);
                            Font font3 = new Font("Courier New", 10, System.Drawing.FontStyle.Bold);
                            int position = 260;
                            int rows = 0;
                            void query()
                            {
                                // Days print in collection order, and each day's rows print newest
                                // first. rows keeps counting across days, so the skip test works
                                // over the whole sequence.
                                for (int x = 0; x < dates.Count; x++)
                                {
                                    Print2(selectedDate: dates[x]);

                                }
                                void Print2(DateTime selectedDate)
                                {
                                    // A day window from 00:00:01 to 23:59:59 of the selected date;
                                    // the supplier setting is escaped before it is spliced in.
                                    loader = LTool.Get(open: true, query: "SELECT Date,Product,Paid,Balance FROM Suppliyers WHERE Product='" + EscapeSql(Prt.Get_String(key.Supliyer)) + "' AND Date BETWEEN '" + LTool.DateTimeSql(new DateTime(selectedDate.Year, selectedDate.Month, selectedDate.Day, 0, 0, 1)) + "' AND '" + LTool.DateTimeSql(new DateTime(selectedDate.Year, selectedDate.Month, selectedDate.Day, 23, 59, 59)) + "' ORDER BY Date DESC");
                                    while (loader.Read())
                                    {
                                        if (rows++ < printedRows || e.HasMorePages)
                                        {
                                            continue;   // drawn on an earlier page, or this page is full
                                        }
                                        // Balance (column 3) and Paid (column 2) have the currency
                                        // symbol removed and LTool.o replaced by LTool.r before
                                        // decimal.Parse. A value that fails to parse throws, and
                                        // because this variant has no catch around the loop, the
                                        // error goes straight to the page handler's catch.
                                        string a = loader.GetString(3).Replace(Prt.Get_String(key.Currency), "");
                                        decimal k = decimal.Parse(a.Replace(LTool.o, LTool.r));
                                        string b = loader.GetString(2).Replace(Prt.Get_String(key.Currency), "");
                                        decimal l = decimal.Parse(b.Replace(LTool.o, LTool.r));
                                        // Only rows that are actually drawn reach here, so each
                                        // row is added to the sums exactly once across all pages,
                                        // and a zero balance goes into neither sum. Example:
                                        // balances of 300, -120 and 0 give a positive sum of 300
                                        // and a negative sum of -120.
                                        if (k < 0)
                                        {
                                            negativeBalance += k;
                                        }
                                        if (k > 0)
                                        {
                                            positiveBalance += k;
                                        }
                                        // Columns: the formatted date at 40, the product at 150,
                                        // Paid as stored at 550, and the parsed balance
                                        // reformatted with LTool.QuerencyR at 610.
                                        e.Graphics.DrawString(LTool.TimeString(loader.GetString(0)), font2, myBrush, new PointF(40, position));
                                        e.Graphics.DrawString(loader.GetString(1), font2, myBrush, new PointF(150, position));
                                        e.Graphics.DrawString(loader.GetString(2), font2, myBrush, new PointF(550, position));
                                        e.Graphics.DrawString(k.ToString(LTool.QuerencyR), font2, myBrush, new PointF(610, position));
                                        position += 20;
                                        e.Graphics.DrawString("----------------------------------------------------------------------------", font2, myBrush, new PointF(20, position));
                                        position += 20;
                                        printedRows++;
                                        // Rows start at 320 here and take 40 units each, so 320 +
                                        // 17 * 40 = 1000 fills the page at the 17th row, and each
                                        // later page again holds 17.
                                        if (position >= 1000)
                                        {
                                            e.HasMorePages = true;
                                            newPage++;
                                            position = 100;
                                        }
                                        else
                                        {
                                            e.HasMorePages = false;
                                        }
                                    }
                                    // The reader is closed after each day, before the next day's
                                    // query replaces it.
                                    loader.Close();
                                    loader.Dispose();
                                }

                            }
                            // finalBalance first holds the period label: the one day's short date
                            // pattern when fewer than two days are selected, otherwise
                            // LTool.Period of the whole collection. With no days selected,
                            // dates[0] throws and the handler's catch records the error.
                            if (dates.Count < 2)
                            {
                                finalBalance = dates[0].Date.ToString("d");
                            }
                            else
                            {
                                finalBalance = LTool.Period(dates);
                            }
                            void head()
                            {
                                try
                                {
                                    e.Graphics.DrawImage(System.Drawing.Image.FromFile("logo.png"), 320, 10, 170, 100);
                                }
                                catch (Exception ex)
                                {
                                    //load run for logo image
                                }
                                e.Graphics.DrawString(newPage.ToString(), font, myBrush, new PointF(800, 240));
                                e.Graphics.DrawString("on " + Tool.longDate(Data.Day, Tool.monthNumber(Data.Month.ToString()), Data.Year, Data.Hour, Data.Minute), font, myBrush, new PointF(30, 240));
                            }
                            if (printedContents == "")
                            {
                                head();
                                e.Graphics.DrawString("Suppliyers extract", font, myBrush, new PointF(270, position));
                                position += 30;
                                // The period label is drawn here, before finalBalance is reused
                                // for the net sum.
                                e.Graphics.DrawString("Period: " + finalBalance, font, myBrush, new PointF(30, position));
                                position += 30;
                                query();
                                // After the rows are drawn, finalBalance is replaced with the net
                                // of both sums; the next page sets it back to the period label at
                                // its start.
                                finalBalance = (positiveBalance + negativeBalance).ToString(LTool.QuerencyR);
                                if (!e.HasMorePages)   // the balances go on the last page
                                {
                                    position += 20;
                                    // The sums grow page by page, so the values printed here on
                                    // the last page cover every row of the job.
                                    e.Graphics.DrawString("Positive balance: " + positiveBalance.ToString(LTool.QuerencyR), font, myBrush, new PointF(300, position));
                                    position += 20;
                                    e.Graphics.DrawString("Negative balance: " + negativeBalance.ToString(LTool.QuerencyR), font, myBrush, new PointF(300, position));
                                }
                                position += 30;
                                foot(ref e);
                            }

                        }
                        catch (Exception ex)
                        {
                            fx = ex.ToString();
                            sx = ex.Message;
                        }
                    };
                    documento.Print();
                }
                return true;
            }
            catch (Exception ex)
            {
                fx = ex.ToString();
                sx = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Same supplier extract for one whole month given as text: the first character of time
        /// goes through Tool.monthNumber, and the rest follows after a slash. Unlike the date-list
        /// variant, a catch around the reader loop shows read errors in a MessageBox.
        /// </summary>
        public bool SuppliyersExtract(string time, string printerName)
        {

            Tool.Library();
            LTool.Library();
            newPage = 0;
            printedContents = "";
            int printedRows = 0;
            negativeBalance = 0;
            positiveBalance = 0;
            finalBalance = null;
            try
            {
                using (PrintDocument documento = new PrintDocument())
                {
                    documento.PrinterSettings.PrinterName = printerName;
                    documento.PrintPage += delegate (object sender, PrintPageEventArgs e)
                    {
                        try
                        {
                            if (e.Graphics == null)
                            {
                                throw new ArgumentException("e");
                            }
                            e.HasMorePages = false;
                            SQLiteDataReader loader;
                            DateTime Data = DateTime.Now;
                            string bottom = "On " + newPage;
                            SolidBrush myBrush = new SolidBrush(Color.Black);
                            Font font = new Font("Courier New", 12, System.Drawing.FontStyle.Regular);
                            Font font2 = new Font("Courier New", 10, System.Drawing.FontStyle.Regular);
                            Font font3 = new Font("Courier New", 10, System.Drawing.FontStyle.Bold);
                            int position = 260;
                            int rows = 0;
                            void query(DateTime a)
                            {
                                // Month window from the 1st at 00:00:00 to the last day at
                                // 23:59:59; for a date in April, that is the 1st to the 30th.
                                loader = LTool.Get(open: true, query: "SELECT Date,Product,Paid,Balance FROM Suppliyers WHERE Product='" + EscapeSql(Prt.Get_String(key.Supliyer)) + "' AND Date BETWEEN '" + LTool.DateTimeSql(new DateTime(a.Year, a.Month, 1, 0, 0, 0)) + "' AND '" + LTool.DateTimeSql(new DateTime(a.Year, a.Month, DateTime.DaysInMonth(a.Year, a.Month), 23, 59, 59)) + "' ORDER BY Date DESC");
                                try
                                {
                                    while (loader.Read())
                                    {
                                        if (rows++ < printedRows || e.HasMorePages)
                                        {
                                            continue;   // drawn on an earlier page, or this page is full
                                        }
                                        // Parsing is the same as in the date-list variant, but
                                        // here a parse failure is caught below and shown in a
                                        // MessageBox, and the page goes on.
                                        string z = loader.GetString(3).Replace(Prt.Get_String(key.Currency), "");
                                        decimal k = decimal.Parse(z.Replace(LTool.o, LTool.r));
                                        string b = loader.GetString(2).Replace(Prt.Get_String(key.Currency), "");
                                        decimal l = decimal.Parse(b.Replace(LTool.o, LTool.r));
                                        if (k < 0)
                                        {
                                            negativeBalance += k;
                                        }
                                        if (k > 0)
                                        {
                                            positiveBalance += k;
                                        }
                                        e.Graphics.DrawString(LTool.TimeString(loader.GetString(0)), font2, myBrush, new PointF(40, position));
                                        e.Graphics.DrawString(loader.GetString(1), font2, myBrush, new PointF(150, position));
                                        e.Graphics.DrawString(loader.GetString(2), font2, myBrush, new PointF(550, position));
                                        e.Graphics.DrawString(k.ToString(LTool.QuerencyR), font2, myBrush, new PointF(610, position));
                                        position += 20;
                                        e.Graphics.DrawString("----------------------------------------------------------------------------", font2, myBrush, new PointF(20, position));
                                        position += 20;
                                        printedRows++;
                                        if (position >= 1000)
                                        {
                                            e.HasMorePages = true;
                                            newPage++;
                                            position = 100;
                                        }
                                        else
                                        {
                                            e.HasMorePages = false;
                                        }
                                    }
                                    loader.Close();
                                    loader.Dispose();
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show(ex.ToString());
                                }
                            }
                            // Set before this page's rows are read, so on any page it holds the
                            // net of the rows drawn on earlier pages only; this method does not
                            // print it.
                            finalBalance = positiveBalance + negativeBalance + "";
                            void head()
                            {
                                try
                                {
                                    e.Graphics.DrawImage(System.Drawing.Image.FromFile("logo.png"), 320, 10, 170, 100);
                                }
                                catch (Exception ex)
                                {
                                    //load run for logo image
                                }
                                e.Graphics.DrawString(newPage.ToString(), font, myBrush, new PointF(800, 240));
                                e.Graphics.DrawString("on " + Tool.longDate(Data.Day, Tool.monthNumber(Data.Month.ToString()), Data.Year, Data.Hour, Data.Minute), font, myBrush, new PointF(30, 240));
                            }
                            if (printedContents == "")
                            {
                                head();
                                e.Graphics.DrawString("Suppliyers extract", font, myBrush, new PointF(270, position));
                                position += 30;
                                e.Graphics.DrawString("Period: " + time, font, myBrush, new PointF(30, position));
                                position += 30;
                                // The month start is parsed from "01/", the month number from
                                // Tool.monthNumber of time's first character, a slash and the
                                // remainder of time. Only the year and month of the result drive
                                // the query window.
                                query(DateTime.Parse("01/" + Tool.monthNumber(time.Substring(0, 1)) + "/" + time.Substring(1)));
                                if (!e.HasMorePages)   // the balances go on the last page
                                {
                                    position += 20;
                                    e.Graphics.DrawString("Positive balance: " + positiveBalance.ToString(LTool.QuerencyR), font, myBrush, new PointF(300, position));
                                    position += 20;
                                    e.Graphics.DrawString("Negative balance: " + negativeBalance.ToString(LTool.QuerencyR), font, myBrush, new PointF(300, position));
                                }
                                position += 30;
                                foot(ref e);
                            }

                        }
                        catch (Exception ex)
                        {
                            fx = ex.ToString();
                            sx = ex.Message;
                        }
                    };
                    documento.Print();
                }
                return true;
            }
            catch (Exception ex)
            {
                fx = ex.ToString();
                sx = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Client counterpart of the date-list supplier extract: it lists every row of the Clients
        /// table for the chosen days, with no product filter, and sums their balances the same way.
        /// </summary>
        public bool ClientsExtract(System.Windows.Controls.SelectedDatesCollection dates, string printerName)
        {

            Tool.Library();
            LTool.Library();
            newPage = 0;
            printedContents = "";
            int printedRows = 0;
            negativeBalance = 0;
            positiveBalance = 0;
            finalBalance = null;
            try
            {
                using (PrintDocument documento = new PrintDocument())
                {
                    documento.PrinterSettings.PrinterName = printerName;
                    documento.PrintPage += delegate (object sender, PrintPageEventArgs e)
                    {
                        try
                        {
                            if (e.Graphics == null)
                            {
                                throw new ArgumentException("e");
                            }
                            e.HasMorePages = false;
                            SQLiteDataReader loader;
                            DateTime Data = DateTime.Now;
                            string bottom = "On " + newPage;
                            SolidBrush myBrush = new SolidBrush(Color.Black);
                            Font font = new Font("Courier New", 12, System.Drawing.FontStyle.Regular);
                            Font font2 = new Font("Courier New", 10, System.Drawing.FontStyle.Regular);
                            Font font3 = new Font("Courier New", 10, System.Drawing.FontStyle.Bold);
                            int position = 260;
                            int rows = 0;
                            void query()
                            {
                                for (int x = 0; x < dates.Count; x++)
                                {
                                    Print2(selectedDate: dates[x]);

                                }
                                void Print2(DateTime selectedDate)
                                {
                                    // The same 00:00:01 to 23:59:59 window per day, reading Date,
                                    // Paid and Balance.
                                    loader = LTool.Get(open: true, query: "SELECT Date,Paid,Balance FROM Clients WHERE Date BETWEEN '" + LTool.DateTimeSql(new DateTime(selectedDate.Year, selectedDate.Month, selectedDate.Day, 0, 0, 1)) + "' AND '" + LTool.DateTimeSql(new DateTime(selectedDate.Year, selectedDate.Month, selectedDate.Day, 23, 59, 59)) + "' ORDER BY Date DESC");
                                    while (loader.Read())
                                    {
                                        if (rows++ < printedRows || e.HasMorePages)
                                        {
                                            continue;   // drawn on an earlier page, or this page is full
                                        }
                                        // Column 2 is the balance summed into the totals, and
                                        // column 1 is the paid value; both must parse after the
                                        // currency symbol is removed.
                                        string z = loader.GetString(2).Replace(Prt.Get_String(key.Currency), "");
                                        decimal k = decimal.Parse(z.Replace(LTool.o, LTool.r));
                                        string b = loader.GetString(1).Replace(Prt.Get_String(key.Currency), "");
                                        decimal l = decimal.Parse(b.Replace(LTool.o, LTool.r));
                                        if (k < 0)
                                        {
                                            negativeBalance += k;
                                        }
                                        if (k > 0)
                                        {
                                            positiveBalance += k;
                                        }
                                        // Columns: the date at 40, Paid as stored at 300, the
                                        // balance reformatted at 400 and the balance as stored at
                                        // 500.
                                        e.Graphics.DrawString(LTool.TimeString(loader.GetString(0)), font2, myBrush, new PointF(40, position));
                                        e.Graphics.DrawString(loader.GetString(1), font2, myBrush, new PointF(300, position));
                                        e.Graphics.DrawString(k.ToString(LTool.QuerencyR), font2, myBrush, new PointF(400, position));
                                        e.Graphics.DrawString(loader.GetString(2), font2, myBrush, new PointF(500, position));
                                        position += 20;
                                        e.Graphics.DrawString("----------------------------------------------------------------------------", font2, myBrush, new PointF(20, position));
                                        position += 20;
                                        printedRows++;
                                        if (position >= 1000)
                                        {
                                            e.HasMorePages = true;
                                            newPage++;
                                            position = 100;
                                        }
                                        else
                                        {
                                            e.HasMorePages = false;
                                        }
                                    }
                                    loader.Close();
                                    loader.Dispose();
                                }

                            }
                            // Same period label rule as the supplier extract, including the throw
                            // on an empty selection.
                            if (dates.Count < 2)
                            {
                                finalBalance = dates[0].Date.ToString("d");
                            }
                            else
                            {
                                finalBalance = LTool.Period(dates);
                            }
                            void head()
                            {
                                try
                                {
                                    e.Graphics.DrawImage(System.Drawing.Image.FromFile("logo.png"), 320, 10, 170, 100);
                                }
                                catch (Exception ex)
                                {
                                    //load run for logo image
                                }
                                e.Graphics.DrawString(newPage.ToString(), font, myBrush, new PointF(800, 240));
                                e.Graphics.DrawString("on " + Tool.longDate(Data.Day, Tool.monthNumber(Data.Month.ToString()), Data.Year, Data.Hour, Data.Minute), font, myBrush, new PointF(30, 240));
                            }
                            if (printedContents == "")
                            {
                                head();
                                e.Graphics.DrawString("Client account extract", font, myBrush, new PointF(270, position));
                                position += 30;
                                e.Graphics.DrawString("Period: " + finalBalance, font, myBrush, new PointF(30, position));
                                position += 30;
                                query();
                                // Net of both sums after this page's rows, replaced again by the
                                // period label on the next page.
                                finalBalance = (positiveBalance + negativeBalance).ToString(LTool.QuerencyR);
                                if (!e.HasMorePages)   // the balances go on the last page
                                {
                                    position += 20;
                                    e.Graphics.DrawString("Positive balance: " + positiveBalance.ToString(LTool.QuerencyR), font, myBrush, new PointF(300, position));
                                    position += 20;
                                    e.Graphics.DrawString("Negative balance: " + negativeBalance.ToString(LTool.QuerencyR), font, myBrush, new PointF(300, position));
                                }
                                position += 30;
                                foot(ref e);
                            }

                        }
                        catch (Exception ex)
                        {
                            fx = ex.ToString();
                            sx = ex.Message;
                        }
                    };
                    documento.Print();
                }
                return true;
            }
            catch (Exception ex)
            {
                fx = ex.ToString();
                sx = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Month variant of the client extract. Unlike the supplier month variant, the text parsed
        /// for the start has no leading day, and this method also shows finalBalance and any page
        /// error in message boxes.
        /// </summary>
        public bool ClientsExtract(string time, string printerName)
        {

            Tool.Library();
            LTool.Library();
            newPage = 0;
            printedContents = "";
            int printedRows = 0;
            negativeBalance = 0;
            positiveBalance = 0;
            finalBalance = null;
            try
            {
                using (PrintDocument documento = new PrintDocument())
                {
                    documento.PrinterSettings.PrinterName = printerName;
                    documento.PrintPage += delegate (object sender, PrintPageEventArgs e)
                    {
                        try
                        {
                            if (e.Graphics == null)
                            {
                                throw new ArgumentException("e");
                            }
                            e.HasMorePages = false;
                            SQLiteDataReader loader;
                            DateTime Data = DateTime.Now;
                            string bottom = "On " + newPage;
                            SolidBrush myBrush = new SolidBrush(Color.Black);
                            Font font = new Font("Courier New", 12, System.Drawing.FontStyle.Regular);
                            Font font2 = new Font("Courier New", 10, System.Drawing.FontStyle.Regular);
                            Font font3 = new Font("Courier New", 10, System.Drawing.FontStyle.Bold);
                            int position = 260;
                            int rows = 0;
                            void query(DateTime b)
                            {
                                // The query is built in two pieces covering the whole month of b,
                                // from the 1st at 00:00:00 to the last day at 23:59:59.
                                string command2 = "SELECT Date,Paid,Balance FROM Clients WHERE Date BETWEEN '" + LTool.DateTimeSql(new DateTime(b.Year, b.Month, 1, 0, 0, 0)) + "'";
                                command2 += " AND '" + LTool.DateTimeSql(new DateTime(b.Year, b.Month, DateTime.DaysInMonth(b.Year, b.Month), 23, 59, 59)) + "' ORDER BY Date DESC";
                                loader = LTool.Get(open: true, query: command2);
                                try
                                {
                                    while (loader.Read())
                                    {
                                        if (rows++ < printedRows || e.HasMorePages)
                                        {
                                            continue;   // drawn on an earlier page, or this page is full
                                        }
                                        string z = loader.GetString(2).Replace(Prt.Get_String(key.Currency), "");
                                        decimal k = decimal.Parse(z.Replace(LTool.o, LTool.r));
                                        string a = loader.GetString(1).Replace(Prt.Get_String(key.Currency), "");
                                        decimal l = decimal.Parse(a.Replace(LTool.o, LTool.r));
                                        if (k < 0)
                                        {
                                            negativeBalance += k;
                                        }
                                        if (k > 0)
                                        {
                                            positiveBalance += k;
                                        }
                                        e.Graphics.DrawString(LTool.TimeString(loader.GetString(0)), font2, myBrush, new PointF(40, position));
                                        e.Graphics.DrawString(loader.GetString(1), font2, myBrush, new PointF(300, position));
                                        e.Graphics.DrawString(k.ToString(LTool.QuerencyR), font2, myBrush, new PointF(400, position));
                                        e.Graphics.DrawString(loader.GetString(2), font2, myBrush, new PointF(500, position));
                                        position += 20;
                                        e.Graphics.DrawString("----------------------------------------------------------------------------", font2, myBrush, new PointF(20, position));
                                        position += 20;
                                        printedRows++;
                                        if (position >= 1000)
                                        {
                                            e.HasMorePages = true;
                                            newPage++;
                                            position = 100;
                                        }
                                        else
                                        {
                                            e.HasMorePages = false;
                                        }
                                    }
                                    loader.Close();
                                    loader.Dispose();
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show(ex.ToString());
                                }
                            }
                            // As in the supplier month extract, this is computed before this
                            // page's rows are read.
                            finalBalance = positiveBalance + negativeBalance + "";
                            void head()
                            {
                                try
                                {
                                    e.Graphics.DrawImage(System.Drawing.Image.FromFile("logo.png"), 320, 10, 170, 100);
                                }
                                catch (Exception ex)
                                {
                                    //load run for logo image
                                }
                                e.Graphics.DrawString(newPage.ToString(), font, myBrush, new PointF(800, 240));
                                e.Graphics.DrawString("on " + Tool.longDate(Data.Day, Tool.monthNumber(Data.Month.ToString()), Data.Year, Data.Hour, Data.Minute), font, myBrush, new PointF(30, 240));
                            }
                            if (printedContents == "")
                            {
                                head();
                                e.Graphics.DrawString("Client account extract", font, myBrush, new PointF(270, position));
                                position += 30;
                                e.Graphics.DrawString("Period: " + time, font, myBrush, new PointF(30, position));
                                position += 30;
                                // DateTime.Parse gets the month number from the first character of
                                // time, a slash and the remainder; query uses only the parsed year
                                // and month.
                                query(DateTime.Parse(Tool.monthNumber(time.Substring(0, 1)) + "/" + time.Substring(1)));
                                if (!e.HasMorePages)   // the balances go on the last page
                                {
                                    position += 20;
                                    e.Graphics.DrawString("Positive balance: " + positiveBalance.ToString(LTool.QuerencyR), font, myBrush, new PointF(300, position));
                                    position += 20;
                                    e.Graphics.DrawString("Negative balance: " + negativeBalance.ToString(LTool.QuerencyR), font, myBrush, new PointF(300, position));
                                }
                                position += 30;
                                foot(ref e);
                                // Shows finalBalance as it was set at the start of this page,
                                // which is the net of rows drawn on earlier pages; it pops up once
                                // for every printed page.
                                MessageBox.Show(finalBalance);
                            }

                        }
                        catch (Exception ex)
                        {
                            fx = ex.ToString();
                            sx = ex.Message;
                            // Page errors are shown here as well as being stored in fx and sx.
                            MessageBox.Show(fx);
                        }
                    };
                    documento.Print();
                }
                return true;
            }
            catch (Exception ex)
            {
                fx = ex.ToString();
                sx = ex.Message;
                // This catch uses the WPF System.Windows.MessageBox, while the rest of the class
                // uses the Windows Forms one.
                System.Windows.MessageBox.Show(fx);
                return false;
            }
        }

        /// <summary>
        /// Draws one page of stock figures in three blocks (wholesale, retail and totals), each
        /// read from arrays on Iten after Iten.Product() runs. Any exception is swallowed, leaving
        /// the page as far as it was drawn.
        /// </summary>
        public void StockResume_PrintPage(object sender, PrintPageEventArgs e)
        {
            try
            {
                e.HasMorePages = false;
                LTool.Library();
                string bottom = "On " + DateTime.Today.Day + "/" + DateTime.Today.Month + "/" + DateTime.Today.Year + " at " + DateTime.Now.Hour + ":" + DateTime.Now.Minute + ":" + DateTime.Now.Second;
                SolidBrush myBrush = new SolidBrush(Color.Black);
                Font font = new Font("Courier New", 12, System.Drawing.FontStyle.Regular);
                // The body starts at 180; the first += 50 places the wholesale heading at 230,
                // below the title at 105.
                int position = 180;
                try
                {
                    e.Graphics.DrawImage(System.Drawing.Image.FromFile("logo.png"), 300, 5, 250, 100);
                }
                catch (Exception ex)
                {

                }
                e.Graphics.DrawString("RAMEINING STOCK", font, myBrush, new PointF(320, 105));
                position += 50;
                // Iten.Product() is called before wholeData, retailData and totalData are read
                // below.
                Iten.Product();
                e.Graphics.DrawString("==WHOLE SALE STOCK==", font, myBrush, new PointF(50, position));
                position += 30;
                e.Graphics.DrawString("Products:  " + Iten.wholeData[0] + "", font, myBrush, new PointF(50, position));
                position += 30;
                e.Graphics.DrawString(("Categories:  " + Iten.wholeData[1] + ""), font, myBrush, new PointF(50, position));
                position += 30;
                e.Graphics.DrawString(("Lotes quantit:  " + Iten.wholeData[2] + ""), font, myBrush, new PointF(50, position));
                position += 30;
                e.Graphics.DrawString(("Items out of lote:  " + Iten.wholeData[3] + ""), font, myBrush, new PointF(50, position));
                position += 30;
                e.Graphics.DrawString(("Cust:  " + Iten.wholeData[4] + ""), font, myBrush, new PointF(50, position));
                position += 30;
                e.Graphics.DrawString(("Margin:  " + Iten.wholeData[5] + ""), font, myBrush, new PointF(50, position));
                position += 30;
                e.Graphics.DrawString(("Profit:  " + Iten.wholeData[6] + ""), font, myBrush, new PointF(50, position));
                position += 18;
                e.Graphics.DrawString("----------------------------------------------------------------------------", font, myBrush, new PointF(30, position));
                // Each block ends with a rule 18 units below its last line, then an 80-unit gap
                // before the next heading.
                position += 80;
                e.Graphics.DrawString("==RETAIL SALE STOCK==", font, myBrush, new PointF(50, position));
                position += 30;
                e.Graphics.DrawString("Products:  " + Iten.retailData[0] + "", font, myBrush, new PointF(50, position));
                position += 30;
                e.Graphics.DrawString(("Categories:  " + Iten.retailData[1] + ""), font, myBrush, new PointF(50, position));
                position += 30;
                e.Graphics.DrawString(("Items quantit:  " + Iten.retailData[3] + ""), font, myBrush, new PointF(50, position));
                position += 30;
                e.Graphics.DrawString(("Cust:  " + Iten.retailData[4] + ""), font, myBrush, new PointF(50, position));
                position += 30;
                e.Graphics.DrawString(("Margin:  " + Iten.retailData[5] + ""), font, myBrush, new PointF(50, position));
                position += 30;
                e.Graphics.DrawString(("Profit:  " + Iten.retailData[6] + ""), font, myBrush, new PointF(50, position));
                position += 18;
                e.Graphics.DrawString("----------------------------------------------------------------------------", font, myBrush, new PointF(30, position));
                position += 80;
                e.Graphics.DrawString("==TOTAL STOCK==", font, myBrush, new PointF(50, position));
                position += 30;
                e.Graphics.DrawString("Total products:  " + Iten.totalData[0] + "", font, myBrush, new PointF(50, position));
                position += 30;
                e.Graphics.DrawString(("Total categories:  " + Iten.totalData[1] + ""), font, myBrush, new PointF(50, position));
                position += 30;
                e.Graphics.DrawString(("Total items quantit:  " + Iten.totalData[2] + ""), font, myBrush, new PointF(50, position));
                position += 30;
                e.Graphics.DrawString(("Total cust:  " + Iten.totalData[3] + ""), font, myBrush, new PointF(50, position));
                position += 30;
                e.Graphics.DrawString(("Total margin:  " + Iten.totalData[4] + ""), font, myBrush, new PointF(50, position));
                position += 30;
                e.Graphics.DrawString(("Total profit:  " + Iten.totalData[5] + ""), font, myBrush, new PointF(50, position));
                position += 18;
                e.Graphics.DrawString("----------------------------------------------------------------------------", font, myBrush, new PointF(30, position));
                foot(ref e);
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// One-page sales summary: the period heading from the ReportDate setting, then three
        /// values from Sale.data after Sale.SalesReport() runs. Exceptions are swallowed.
        /// </summary>
        public void SalesResume_PrintPage(object sender, PrintPageEventArgs e)
        {
            try
            {
                e.HasMorePages = false;
                LTool.Library();
                string bottom = "On " + DateTime.Today.Day + "/" + DateTime.Today.Month + "/" + DateTime.Today.Year + " at " + DateTime.Now.Hour + ":" + DateTime.Now.Minute + ":" + DateTime.Now.Second;
                SolidBrush myBrush = new SolidBrush(Color.Black);
                Font font = new Font("Courier New", 12, System.Drawing.FontStyle.Regular);
                int position = 180;
                try
                {
                    e.Graphics.DrawImage(System.Drawing.Image.FromFile("logo.png"), 300, 5, 250, 100);
                }
                catch (Exception ex)
                {

                }
                // A ReportDate shorter than 3 characters is a month index into
                // Tool.MonthNames(true), shown with the FinancialYear setting after a space;
                // longer text goes through Tool.StringMonthDate.
                string date = Prt2.Get_String(key.ReportDate);
                if (date.Length < 3)
                {
                    date = Tool.MonthNames(true)[int.Parse(date)] + " " + Prt2.Get_String(key.FinancialYear);
                }
                else
                {
                    date = Tool.StringMonthDate(date);
                }
                e.Graphics.DrawString("SALES QUICK RESUME", font, myBrush, new PointF(50, 105));

                e.Graphics.DrawString(date, font, myBrush, new PointF(50, 123));
                // The body heading sits at 180 + 140 = 320, below the title at 105 and the period
                // at 123.
                position += 140;
                // Sale.data is read right after SalesReport, at indexes 0, 1 and 2 under the
                // labels drawn below.
                Sale.SalesReport();
                e.Graphics.DrawString("==SALES RESUME==", font, myBrush, new PointF(50, position));
                position += 30;
                e.Graphics.DrawString("Sold Items quantit:  " + Sale.data[0] + "", font, myBrush, new PointF(50, position));
                position += 30;
                e.Graphics.DrawString(("Margin:  " + Sale.data[1] + ""), font, myBrush, new PointF(50, position));
                position += 30;
                e.Graphics.DrawString(("Invoices:  " + Sale.data[2] + ""), font, myBrush, new PointF(50, position));
                foot(ref e);
            }
            catch (Exception ex)
            {
                ;
            }
        }
        /// <summary>
        /// Invoice summary built like the sales resume, reading Sale.data after
        /// Sale.LoadInvoices().
        /// </summary>
        public void InvoicesResume_PrintPage(object sender, PrintPageEventArgs e)
        {
            try
            {
                e.HasMorePages = false;
                LTool.Library();
                string bottom = "On " + DateTime.Today.Day + "/" + DateTime.Today.Month + "/" + DateTime.Today.Year + " at " + DateTime.Now.Hour + ":" + DateTime.Now.Minute + ":" + DateTime.Now.Second;
                SolidBrush myBrush = new SolidBrush(Color.Black);
                Font font = new Font("Courier New", 12, System.Drawing.FontStyle.Regular);
                int position = 180;
                try
                {
                    e.Graphics.DrawImage(System.Drawing.Image.FromFile("logo.png"), 300, 5, 250, 100);
                }
                catch (Exception ex)
                {

                }
                string date = Prt2.Get_String(key.ReportDate);
                if (date.Length < 3)
                {
                    date = Tool.MonthNames(true)[int.Parse(date)] + " " + Prt2.Get_String(key.FinancialYear);
                }
                else
                {
                    date = Tool.StringMonthDate(date);
                }
                e.Graphics.DrawString("INVOICES QUICK RESUME", font, myBrush, new PointF(60, 105));
                e.Graphics.DrawString(date, font, myBrush, new PointF(60, 123));
                position += 140;
                Sale.LoadInvoices();
                e.Graphics.DrawString("==INVOICES RESUME==", font, myBrush, new PointF(50, position));
                position += 30;
                e.Graphics.DrawString("Sold items:  " + Sale.data[0] + "", font, myBrush, new PointF(50, position));
                position += 30;
                e.Graphics.DrawString(("Margin:  " + Sale.data[1] + ""), font, myBrush, new PointF(50, position));
                position += 30;
                e.Graphics.DrawString(("Invoices:  " + Sale.data[2] + ""), font, myBrush, new PointF(50, position));
                foot(ref e);
            }
            catch (Exception ex)
            {
                ;
            }
        }
        /// <summary>
        /// Proforma summary: it prints Sale.data[0] and Sale.data[2] after Sale.LoadProformas(),
        /// with no margin line.
        /// </summary>
        public void ProformaResume_PrintPage(object sender, PrintPageEventArgs e)
        {
            try
            {
                e.HasMorePages = false;
                LTool.Library();
                string bottom = "On " + DateTime.Today.Day + "/" + DateTime.Today.Month + "/" + DateTime.Today.Year + " at " + DateTime.Now.Hour + ":" + DateTime.Now.Minute + ":" + DateTime.Now.Second;
                SolidBrush myBrush = new SolidBrush(Color.Black);
                Font font = new Font("Courier New", 12, System.Drawing.FontStyle.Regular);
                int position = 180;
                try
                {
                    e.Graphics.DrawImage(System.Drawing.Image.FromFile("logo.png"), 300, 5, 250, 100);
                }
                catch (Exception ex)
                {

                }
                string date = Prt2.Get_String(key.ReportDate);
                if (date.Length < 3)
                {
                    date = Tool.MonthNames(true)[int.Parse(date)] + " " + Prt2.Get_String(key.FinancialYear);
                }
                else
                {
                    date = Tool.StringMonthDate(date);
                }
                e.Graphics.DrawString("PROFORMA QUICK RESUME", font, myBrush, new PointF(60, 105));
                e.Graphics.DrawString(date, font, myBrush, new PointF(60, 123));
                position += 140;
                Sale.LoadProformas();
                e.Graphics.DrawString("==PROFORMAS RESUME==", font, myBrush, new PointF(50, position));
                position += 30;
                e.Graphics.DrawString("Sold items:  " + Sale.data[0] + "", font, myBrush, new PointF(50, position));
                position += 30;
                e.Graphics.DrawString(("Proformas:  " + Sale.data[2] + ""), font, myBrush, new PointF(50, position));
                foot(ref e);
            }
            catch (Exception ex)
            {
                ;
            }
        }
        /// <summary>
        /// Guia summary with the same layout as the invoice resume, reading Sale.data after
        /// Sale.LoadGuias().
        /// </summary>
        public void GuiaResume_PrintPage(object sender, PrintPageEventArgs e)
        {
            try
            {
                e.HasMorePages = false;
                LTool.Library();
                string bottom = "On " + DateTime.Today.Day + "/" + DateTime.Today.Month + "/" + DateTime.Today.Year + " at " + DateTime.Now.Hour + ":" + DateTime.Now.Minute + ":" + DateTime.Now.Second;
                SolidBrush myBrush = new SolidBrush(Color.Black);
                Font font = new Font("Courier New", 12, System.Drawing.FontStyle.Regular);
                int position = 180;
                try
                {
                    e.Graphics.DrawImage(System.Drawing.Image.FromFile("logo.png"), 300, 5, 250, 100);
                }
                catch (Exception ex)
                {

                }
                string date = Prt2.Get_String(key.ReportDate);
                if (date.Length < 3)
                {
                    date = Tool.MonthNames(true)[int.Parse(date)] + " " + Prt2.Get_String(key.FinancialYear);
                }
                else
                {
                    date = Tool.StringMonthDate(date);
                }
                e.Graphics.DrawString("GUIA QUICK RESUME", font, myBrush, new PointF(60, 105));

                e.Graphics.DrawString(date, font, myBrush, new PointF(60, 123));
                position += 140;
                Sale.LoadGuias();
                e.Graphics.DrawString("==GUIAS RESUME==", font, myBrush, new PointF(50, position));
                position += 30;
                e.Graphics.DrawString("Sold items:  " + Sale.data[0] + "", font, myBrush, new PointF(50, position));
                position += 30;
                e.Graphics.DrawString(("Margin:  " + Sale.data[1] + ""), font, myBrush, new PointF(50, position));
                position += 30;
                e.Graphics.DrawString(("Guias:  " + Sale.data[2] + ""), font, myBrush, new PointF(50, position));
                foot(ref e);
            }
            catch (Exception ex)
            {
                ;
            }
        }
        /// <summary>
        /// Customer summary for the Customer setting: the period, the customer name, then sold
        /// items, paid amount and invoices from Sale.data after Sale.Customers() runs.
        /// </summary>
        public void CustomerResume_PrintPage(object sender, PrintPageEventArgs e)
        {
            try
            {
                e.HasMorePages = false;
                LTool.Library();
                string bottom = "On " + DateTime.Today.Day + " " + DateTime.Today.Month + "/" + DateTime.Today.Year + " at " + DateTime.Now.Hour + ":" + DateTime.Now.Minute + ":" + DateTime.Now.Second;
                SolidBrush myBrush = new SolidBrush(Color.Black);
                Font font = new Font("Courier New", 12, System.Drawing.FontStyle.Regular);
                int position = 180;
                try
                {
                    e.Graphics.DrawImage(System.Drawing.Image.FromFile("logo.png"), 300, 5, 250, 100);
                }
                catch (Exception ex)
                {

                }
                string date = Prt2.Get_String(key.ReportDate);
                if (date.Length < 3)
                {
                    // Here the month name and FinancialYear are joined with a slash instead of a
                    // space.
                    date = Tool.MonthNames(true)[int.Parse(date)] + "/" + Prt2.Get_String(key.FinancialYear);
                }
                else
                {
                    date = Tool.StringMonthDate(date);
                }
                e.Graphics.DrawString("CUSTOMERS ACTIVITIES", font, myBrush, new PointF(50, 105));
                e.Graphics.DrawString(date, font, myBrush, new PointF(50, 123));
                // The customer name is read from the Customer setting and printed at y 141.
                e.Graphics.DrawString(Prt2.Get_String("Customer"), font, myBrush, new PointF(50, 141));
                position += 140;
                Sale.Customers();
                // Sale.fx is copied into this class's fx right after Sale.Customers(), so fx holds
                // that value once the page has drawn.
                fx = Sale.fx;
                e.Graphics.DrawString("==CUSTOMER RESUME==", font, myBrush, new PointF(50, position));
                position += 30;
                e.Graphics.DrawString("Sold items:  " + Sale.data[0] + "", font, myBrush, new PointF(50, position));
                position += 30;
                e.Graphics.DrawString(("Paid:  " + Sale.data[1] + ""), font, myBrush, new PointF(50, position));
                position += 30;
                e.Graphics.DrawString(("Invoices:  " + Sale.data[2] + ""), font, myBrush, new PointF(50, position));
                foot(ref e);
            }
            catch (Exception ex)
            {
                ;
            }
        }
    }
}
