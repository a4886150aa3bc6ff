/*
 * Prints barcode sheets and sales reports as PrintPage handlers, which the print system calls once
 * per page until HasMorePages stays false. Each call draws one page. Progress across calls lives
 * in class fields: printedItens records barcode paths or slot ids already drawn, printedContents
 * records sales row ids, and pageNumber, resumePage and PrintHeader choose what the next page
 * shows. The barcode handlers lay images on a 3- or 7-column grid chosen by tmpbarCodeSize. The
 * sales handlers first draw a totals page, then detail rows. Nothing in these handlers resets
 * those fields, so they hold their values from one call to the next.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PdfSharp.Pdf;
using PdfSharp.Drawing;

#pragma warning disable CA1416

namespace LocalLibrary
{
    public partial class Reporting
    {
        #region Barcodes Printing
        /// <summary>
        /// Draws every top-level .jpg in the "barcodes" folder once across the pages of a job. Each
        /// call lists the folder again and skips any path already appended to printedItens, so a
        /// new page continues where the last one stopped. A tmpbarCodeSize other than 3 or 7 draws
        /// nothing but still reaches the finishing call.
        /// </summary>
        private void BarcodesAuto(object sender, PrintPageEventArgs e)
        {
            // Starts false so that only a page that fills its grid asks the print system for
            // another call.
            e.HasMorePages = false;
            Font printFont = new Font("Courier new", 10);
            SolidBrush BrushBlack = new SolidBrush(Color.Black);
            int column = 1;
            int row = 1;
            // The first image row starts at y 65, below the two header lines drawn at y 11 and y
            // 26.
            float py = 65;
            // Size 3 uses three columns at x 30, 300 and 570, each image 250 by 100, with rows 150
            // apart.
            if (tmpbarCodeSize == 3)
            {
                e.Graphics.DrawString(Prt.Get_String("CompanyName"), printFont, BrushBlack, new PointF(13, 11));
                e.Graphics.DrawString("POSWARE Barcodes - " + Tool.DateAndTime() + "   Size 3   Page " + pageNumber, printFont, BrushBlack, new PointF(13, 26));
                
                float pbx = 250;
                float pbm = 100;
                foreach (string file in Directory.GetFiles("barcodes", "*.jpg", SearchOption.TopDirectoryOnly))
                {
                    // The check is a substring search on the ';'-joined string, and the path is
                    // appended before drawing, so a file is never offered twice in one job.
                    if (printedItens.Contains(file)) continue;
                    printedItens += ";" + file;
                    // fx is given the same accumulated list after each image.
                    fx = printedItens;

                    if (column == 1)
                    {
                        column = 2;
                        e.Graphics.DrawImage(Image.FromFile(file), 30, py, pbx, pbm);
                    }
                    else if (column == 2)
                    {
                        column = 3;
                        e.Graphics.DrawImage(Image.FromFile(file), 300, py, pbx, pbm);
                    }
                    else if (column == 3)
                    {
                        column = 1;
                        e.Graphics.DrawImage(Image.FromFile(file), 570, py, pbx, pbm);
                        // Only the third column moves down a row. Rows drawn at y 65, 215, ... 965
                        // give seven rows per page.
                        py = py + 150;
                        row++;

                        // row starts at 1 and grows after each full row, so reaching 8 means 7
                        // rows of 3, which is 21 images. If the file count is an exact multiple of
                        // 21, another page is still requested, and that page gets only the header.
                        if (row == 8)
                        {
                            pageNumber++;
                            e.HasMorePages = true;
                            break;
                        }
                    }
                }
            }
            else if (tmpbarCodeSize == 7)
            {
                e.Graphics.DrawString(Prt.Get_String("CompanyName"), printFont, BrushBlack, new PointF(13, 11));
                // The header carries the size and the current pageNumber, which only rises when a
                // grid fills.
                e.Graphics.DrawString("POSWARE Barcodes - " + Tool.DateAndTime() + "   Size 7   Page " + pageNumber, printFont, BrushBlack, new PointF(13, 26));

                // Size 7 uses seven 100-by-50 images per row at x 12 + 120·k (12, 132 ... 732),
                // with rows 86 apart.
                float pbx2 = 100;
                float pbm2 = 50;
                foreach (string file in Directory.GetFiles("barcodes", "*.jpg", SearchOption.TopDirectoryOnly))
                {
                    if (printedItens.Contains(file)) continue;
                    printedItens += ";" + file;
                    fx = printedItens;

                    if (column == 1)
                    {
                        column = 2;
                        e.Graphics.DrawImage(Image.FromFile(file), 12, py, pbx2, pbm2);
                    }
                    else if (column == 2)
                    {
                        column = 3;
                        e.Graphics.DrawImage(Image.FromFile(file), 132, py, pbx2, pbm2);
                    }
                    else if (column == 3)
                    {
                        column = 4;
                        e.Graphics.DrawImage(Image.FromFile(file), 252, py, pbx2, pbm2);
                    }
                    else if (column == 4)
                    {
                        column = 5;
                        e.Graphics.DrawImage(Image.FromFile(file), 372, py, pbx2, pbm2);
                    }
                    else if (column == 5)
                    {
                        column = 6;
                        e.Graphics.DrawImage(Image.FromFile(file), 492, py, pbx2, pbm2);
                    }
                    else if (column == 6)
                    {
                        column = 7;
                        e.Graphics.DrawImage(Image.FromFile(file), 612, py, pbx2, pbm2);
                    }
                    else if (column == 7)
                    {
                        column = 1;
                        e.Graphics.DrawImage(Image.FromFile(file), 732, py, pbx2, pbm2);
                        // Only the seventh column advances py, so a partly filled last row stays
                        // on the same y.
                        py = py + 86;
                        row++;
                        
                        // Twelve full rows (row 1 to 13) make 84 images per page. The last row is
                        // drawn at y 65 + 86·11 = 1011.
                        if (row == 13)
                        {
                            pageNumber++;
                            e.HasMorePages = true;
                            break;
                        }
                    }
                }
            }
            // Runs on every call, whether or not the grid filled.
            FinishBarcodesAutoPage(e);
        }

        /// <summary>
        /// Prints tmpQuantit copies of one image, the first entry Directory.GetFiles returns for
        /// "barcodes", using the same grids as BarcodesAuto. Copies are tracked by slot index
        /// instead of by path, so one file can fill many slots. An empty folder makes the [0] index
        /// throw, and this method does not catch it.
        /// </summary>
        private void BarcodesManual(object sender, PrintPageEventArgs e)
        {
            e.HasMorePages = false;
            Font printFont = new Font("Courier new", 10);
            SolidBrush BrushBlack = new SolidBrush(Color.Black);
            int column = 1;
            int row = 1;
            float py = 65;

            if (tmpbarCodeSize == 3)
            {
                e.Graphics.DrawString(Prt.Get_String("CompanyName"), printFont, BrushBlack, new PointF(13, 11));
                e.Graphics.DrawString("POSWARE Barcodes - " + Tool.DateAndTime() + "   Size 3   Page " + pageNumber, printFont, BrushBlack, new PointF(13, 26));

                float pbx = 250;
                float pbm = 100;
                // The loop restarts at 0 on every page and skips slots already recorded. With size
                // 3, page two skips 0–20 and starts drawing at i = 21.
                for (long i = 0; i < tmpQuantit; i++)
                {
                    // The folder is listed again for every slot, and only its first entry is used.
                    string file = Directory.GetFiles("barcodes", "*.jpg", SearchOption.TopDirectoryOnly)[0];
                    // The 'w' and 'r' around the index keep one id from matching inside another.
                    // For example, "w1r" is not found in ";w12r", where a bare "1" would be.
                    string lid = "w" + i.ToString() + "r";
                    if (printedItens.Contains(lid)) continue;
                    printedItens += ";" + lid;
                    fx = printedItens;

                    if (column == 1)
                    {
                        column = 2;
                        e.Graphics.DrawImage(Image.FromFile(file), 30, py, pbx, pbm);
                    }
                    else if (column == 2)
                    {
                        column = 3;
                        e.Graphics.DrawImage(Image.FromFile(file), 300, py, pbx, pbm);
                    }
                    else if (column == 3)
                    {
                        column = 1;
                        e.Graphics.DrawImage(Image.FromFile(file), 570, py, pbx, pbm);
                        py = py + 150;
                        row++;

                        // Same limit as BarcodesAuto: 7 rows of 3 gives 21 copies per page.
                        if (row == 8)
                        {
                            pageNumber++;
                            e.HasMorePages = true;
                            break;
                        }
                    }
                }
            }
            else if (tmpbarCodeSize == 7)
            {
                e.Graphics.DrawString(Prt.Get_String("CompanyName"), printFont, BrushBlack, new PointF(13, 11));
                e.Graphics.DrawString("POSWARE Barcodes - " + Tool.DateAndTime() + "   Size 7   Page " + pageNumber, printFont, BrushBlack, new PointF(13, 26));

                float pbx2 = 100;
                float pbm2 = 50;
                // The size-7 branch also counts slots from 0 each call, so its pages hold 84
                // copies each.
                for (long i = 0; i < tmpQuantit; i++)
                {
                    string file = Directory.GetFiles("barcodes", "*.jpg", SearchOption.TopDirectoryOnly)[0];
                    string lid = "w" + i.ToString() + "r";
                    if (printedItens.Contains(lid)) continue;
                    printedItens += ";" + lid;
                    fx = printedItens;

                    if (column == 1)
                    {
                        column = 2;
                        e.Graphics.DrawImage(Image.FromFile(file), 12, py, pbx2, pbm2);
                    }
                    else if (column == 2)
                    {
                        column = 3;
                        e.Graphics.DrawImage(Image.FromFile(file), 132, py, pbx2, pbm2);
                    }
                    else if (column == 3)
                    {
                        column = 4;
                        e.Graphics.DrawImage(Image.FromFile(file), 252, py, pbx2, pbm2);
                    }
                    else if (column == 4)
                    {
                        column = 5;
                        e.Graphics.DrawImage(Image.FromFile(file), 372, py, pbx2, pbm2);
                    }
                    else if (column == 5)
                    {
                        column = 6;
                        e.Graphics.DrawImage(Image.FromFile(file), 492, py, pbx2, pbm2);
                    }
                    else if (column == 6)
                    {
                        column = 7;
                        e.Graphics.DrawImage(Image.FromFile(file), 612, py, pbx2, pbm2);
                    }
                    else if (column == 7)
                    {
                        column = 1;
                        e.Graphics.DrawImage(Image.FromFile(file), 732, py, pbx2, pbm2);
                        py = py + 86;
                        row++;

                        // After 12 rows of 7, the page is full.
                        if (row == 13)
                        {
                            pageNumber++;
                            e.HasMorePages = true;
                            break;
                        }
                    }
                }
            }
            FinishBarcodesManualPage(e);
        }
        #endregion

        #region Sales Reports Printing
        /// <summary>
        /// Builds the short sales report from the invoice ids in tmpItensList. The first call
        /// (resumePage true) draws only a totals page. Later calls draw detail rows, 40 on the
        /// first detail page under the column header and 50 on each page after. Any exception is
        /// stored in fx, and the page ends with whatever was drawn so far and with HasMorePages as
        /// it stood.
        /// </summary>
        public void SalesShortReport_PrintPage(object sender, PrintPageEventArgs e)
        {
            try
            {
                // Starts false; only the totals page or a page that reaches its row limit sets it
                // true.
                e.HasMorePages = false;
                LTool.Library();
                Tool.Library();
                string letterType = "Courier New";
                string TimeAndDate = DateTime.Today.Day.ToString() + "/" + DateTime.Today.Month.ToString() + "/" + DateTime.Today.Year.ToString()
                    + " at " + DateTime.Now.Hour.ToString() + ":" + DateTime.Now.Minute.ToString() + ":" + DateTime.Now.Second.ToString();
                SolidBrush BrushBlack = new SolidBrush(Color.Black);
                Font printFontS = new Font(letterType, 7);
                System.Drawing.Pen p1 = new System.Drawing.Pen(System.Drawing.Color.Black, 1);
                System.Drawing.Pen p2 = new System.Drawing.Pen(System.Drawing.Color.Black, float.Parse("0.5".Replace(LTool.o, LTool.r)));
                Font printFont = new Font(letterType, 10, FontStyle.Regular);
                Font printFont2 = new Font(letterType, 9, FontStyle.Regular);
                Font printFont3 = new Font(letterType, 12, FontStyle.Regular);
                Font printFontH = new Font(letterType, 8, FontStyle.Regular);
                Font printFontBig = new Font(letterType, 20, FontStyle.Regular);
                int iPrint = 0;
                // Detail rows start at y 180 unless the column header below moves them down.
                int yy = 180;

                // resumePage starts true in the field declaration, so the totals page comes first
                // in a job.
                if (resumePage)
                {
                    decimal tmpTotalIncome;
                    tmpTotalIncome = 0;

                    List<string> Invoices = new List<string>(); int pocInv = 0;
                    List<string> Itens = new List<string>(); int pocItens = 0;
                    List<string> Days = new List<string>(); int pocDays = 0;
                    // Ids of zero or less are skipped. Each remaining invoice is loaded through
                    // Sale.RLoad and its rows are read from Sale.loader.
                    foreach (int tmpInvoice in tmpItensList)
                    {
                        if (tmpInvoice <= 0) continue;
                        Sale.RLoad(tmpInvoice);
                        while (Sale.loader.Read())
                        {
                            // Column 5 holds a price string. Tool.o and the configured currency
                            // text are removed before decimal.Parse, and the result with the
                            // quantity in column 6 goes to Business_TotalPrice. A price string
                            // that still fails to parse throws and ends the page through the outer
                            // catch.
                            decimal tmpItemValue = Tool.Business_TotalPrice(decimal.Parse(Sale.loader.GetString(5).Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), null)), Sale.loader.GetInt32(6));
                            tmpTotalIncome += tmpItemValue;

                            // Distinct counts use List.Contains on column 12 (invoice), column 3
                            // (item name) and column 9 (date). Each poc counter therefore equals
                            // the length of its list.
                            if (!Invoices.Contains(Sale.loader.GetString(12)))
                            {
                                Invoices.Add(Sale.loader.GetString(12));
                                pocInv++;
                            }
                            if (!Itens.Contains(Sale.loader.GetString(3)))
                            {
                                Itens.Add(Sale.loader.GetString(3));
                                pocItens++;
                            }
                            if (!Days.Contains(Sale.loader.GetString(9)))
                            {
                                Days.Add(Sale.loader.GetString(9));
                                pocDays++;
                            }
                        }
                    }
                    
                    // A missing or unreadable logo.png is ignored, and the page prints without it.
                    try { e.Graphics.DrawImage(Image.FromFile("logo.png"), 550, 10, 250, 100); }
                    catch (Exception) { }
                    string sss = Prt2.Get_String(key.ReportDate);
                    // A ReportDate shorter than 3 characters is taken as a month index into
                    // MonthNames(true) and joined with the financial year, for example "3" becomes
                    // MonthNames(true)[3] + "/" + year. Longer values are formatted by
                    // StringMonthDate.
                    if (sss.Length < 3) sss = Tool.MonthNames(true)[int.Parse(sss)] + "/" + Prt2.Get_String(key.FinancialYear);
                    else
                        sss = Tool.StringMonthDate(sss);
                    e.Graphics.DrawString("SALES REPORT", printFont3, BrushBlack, new PointF(30, 105));
                    e.Graphics.DrawString(sss, printFont3, BrushBlack, new PointF(30, 123));
                    e.Graphics.DrawString("QUICK RESUME", printFont3, BrushBlack, new PointF(30, 141));
                    
                    yy = yy + 10;
                    // With yy at 190, the four totals sit at y 250, 310, 370 and 430 in the
                    // 20-point font.
                    e.Graphics.DrawString("TOTAL SOLD ITEMS:  " + pocItens.ToString(Tool.Q), printFontBig, BrushBlack, new PointF(15, yy + 60));
                    e.Graphics.DrawString("TOTAL EARN      :  " + tmpTotalIncome.ToString(LTool.QuerencyR), printFontBig, BrushBlack, new PointF(15, yy + 120));
                    e.Graphics.DrawString("TOTAL INVOICES  :  " + pocInv.ToString(Tool.Q), printFontBig, BrushBlack, new PointF(15, yy + 180));
                    e.Graphics.DrawString("TOTAL SALE DATES:  " + pocDays.ToString(Tool.Q), printFontBig, BrushBlack, new PointF(15, yy + 240));
                    
                    FinishSalesShortReportPage(e);

                    // The order matters: setting PrintHeader and clearing resumePage makes the
                    // next call draw the column header and the first detail rows instead of this
                    // totals page again.
                    PrintHeader = true;
                    resumePage = false;
                    e.HasMorePages = true;

                    return;
                }
                // Only the first detail page carries the logo, title and column header.
                // PrintHeader is cleared once that page fills.
                if (PrintHeader)
                {
                    try { e.Graphics.DrawImage(Image.FromFile("logo.png"), 300, 5, 250, 100); }
                    catch (Exception) { }
                    string sss = Prt2.Get_String(key.ReportDate);
                    if (sss.Length < 3) sss = Tool.MonthNames(true)[int.Parse(sss)] + "/" + Prt2.Get_String(key.FinancialYear);
                    else sss = Tool.StringMonthDate(sss);

                    e.Graphics.DrawString("SALES REPORT", printFont3, BrushBlack, new PointF(30, 105));
                    e.Graphics.DrawString(sss, printFont3, BrushBlack, new PointF(30, 123));
                    e.Graphics.DrawString("EXTENSIVE RESUME", printFont3, BrushBlack, new PointF(30, 141));
                    yy = yy + 10;

                    e.Graphics.DrawString("NR", printFont, BrushBlack, new PointF(7, yy));
                    e.Graphics.DrawString("ITEM", printFont, BrushBlack, new PointF(50, yy));
                    e.Graphics.DrawString("Invoice", printFont, BrushBlack, new PointF(390, yy));
                    e.Graphics.DrawString("QUANTIT", printFont, BrushBlack, new PointF(480, yy));
                    e.Graphics.DrawString("EARN", printFont, BrushBlack, new PointF(593, yy));
                    e.Graphics.DrawString("DATE", printFont, BrushBlack, new PointF(748, yy));
                    // The header moves yy from 180 to 205 before the first row.
                    yy = yy + 15;
                    e.Graphics.DrawLine(p2, 10, yy, 835, yy);
                }

                int line = 1;
                if (Prt2.Get_String(key.ReportType) == "DailySells") { Sale.LoadByDate(Prt2.Get_String(key.ReportDate)); }
                if (Prt2.Get_String(key.ReportType) == "MontlySells") { Sale.LoadByMonth(int.Parse(Prt2.Get_String(key.ReportDate))); }
                
                // Invoices are walked again in list order on every page. Rows already printed are
                // skipped by their id so the page continues from the last row.
                foreach (int tmpInvoice in tmpItensList)
                {
                    if (tmpInvoice <= 0) continue;
                    Sale.RLoad(tmpInvoice);
                    while (Sale.loader.Read())
                    {
                        // Column 0 is the row id. Rows whose ";id;" form appears in
                        // printedContents are skipped, and the id is appended after the row is
                        // drawn.
                        if (printedContents.Contains(";" + Sale.loader.GetInt32(0) + ";")) continue;
                        string tmpItemValue = Tool.Business_TotalPrice(decimal.Parse(Sale.loader.GetString(5).Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), null)), Sale.loader.GetInt32(6)).ToString(LTool.QuerencyL);

                        // Each row takes 20 units (5 above the text and 15 below) and is framed by
                        // lines from x 10 to 835.
                        e.Graphics.DrawLine(p2, 10, yy, 835, yy);
                        yy = yy + 5;
                        e.Graphics.DrawString((line++).ToString(), printFont2, BrushBlack, new PointF(7, yy));
                        e.Graphics.DrawString(Sale.loader.GetString(3), printFont2, BrushBlack, new PointF(50, yy));
                        e.Graphics.DrawString(Sale.loader.GetString(12), printFont2, BrushBlack, new PointF(390, yy));
                        e.Graphics.DrawString(Sale.loader.GetInt32(6).ToString(LTool.Quantit) + " " + Sale.loader.GetString(4), printFont2, BrushBlack, new PointF(480, yy));
                        e.Graphics.DrawString(tmpItemValue, printFont2, BrushBlack, new PointF(593, yy));
                        e.Graphics.DrawString(Sale.loader.GetString(9), printFont2, BrushBlack, new PointF(748, yy));
                        yy = yy + 15;
                        e.Graphics.DrawLine(p2, 10, yy, 835, yy);
                        printedContents += Sale.loader.GetInt32(0) + ";";
                        
                        iPrint++;
                        // Later pages stop at 50 rows: 180 + 50·20 = 1180. The header page is
                        // checked next and stops at 40 rows, 205 + 40·20 = 1005, leaving room for
                        // the header.
                        if (iPrint >= 50)
                        {
                            e.HasMorePages = true;
                            break;
                        }
                        else if (PrintHeader && iPrint >= 40)
                        {
                            PrintHeader = false;
                            e.HasMorePages = true;
                            break;
                        }
                    }
                    // break only leaves the inner while loop, so this check also stops the loop
                    // over invoices once the page is full.
                    if (e.HasMorePages) break;
                }

                FinishSalesShortReportPage(e);
            }
            catch (Exception ex)
            {
                // Errors are kept in fx rather than shown.
                fx = ex.ToString();
            }
        }

        /// <summary>
        /// Same two-stage report as SalesShortReport_PrintPage, but rows come from Sale.LoadByDate
        /// or Sale.LoadByMonth, chosen by the ReportType property ("DailySells" or "MontlySells"),
        /// instead of from tmpItensList. For any other ReportType, both loops read whatever
        /// Sale.loader currently holds. The totals page here uses a 25-point font.
        /// </summary>
        public void SalesFullReport_PrintPage(object sender, PrintPageEventArgs e)
        {
            try
            {
                e.HasMorePages = false;
                LTool.Library();
                Tool.Library();
                string letterType = "Courier New";
                string TimeAndDate = DateTime.Today.Day.ToString() + "/" + DateTime.Today.Month.ToString() + "/" + DateTime.Today.Year.ToString()
                    + " at " + DateTime.Now.Hour.ToString() + ":" + DateTime.Now.Minute.ToString() + ":" + DateTime.Now.Second.ToString();
                SolidBrush BrushBlack = new SolidBrush(Color.Black);
                Font printFontS = new Font(letterType, 7);
                System.Drawing.Pen p1 = new System.Drawing.Pen(System.Drawing.Color.Black, 1);
                System.Drawing.Pen p2 = new System.Drawing.Pen(System.Drawing.Color.Black, float.Parse("0.5".Replace(LTool.o, LTool.r)));
                Font printFont = new Font(letterType, 9, FontStyle.Regular);
                Font printFont2 = new Font(letterType, 9, FontStyle.Regular);
                Font printFont3 = new Font(letterType, 12, FontStyle.Regular);
                Font printFontH = new Font(letterType, 8, FontStyle.Regular);
                Font printFontBig = new Font(letterType, 25, FontStyle.Regular);
                int iPrint = 0;
                int yy = 180;

                if (resumePage)
                {
                    decimal tmpTotalIncome;
                    tmpTotalIncome = 0;

                    List<string> Invoices = new List<string>(); int pocInv = 0;
                    List<string> Itens = new List<string>(); int pocItens = 0;
                    List<string> Days = new List<string>(); int pocDays = 0;

                    // The summary loads the period once and reads every row. The detail pages
                    // reload it on each call and skip ids already in printedContents.
                    if (Prt2.Get_String(key.ReportType) == "DailySells") { Sale.LoadByDate(Prt2.Get_String(key.ReportDate)); }
                    if (Prt2.Get_String(key.ReportType) == "MontlySells") { Sale.LoadByMonth(int.Parse(Prt2.Get_String(key.ReportDate))); }
                    while (Sale.loader.Read())
                    {
                        decimal tmpItemValue = Tool.Business_TotalPrice(decimal.Parse(Sale.loader.GetString(5).Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), null)), Sale.loader.GetInt32(6));
                        tmpTotalIncome += tmpItemValue;

                        if (!Invoices.Contains(Sale.loader.GetString(12)))
                        {
                            Invoices.Add(Sale.loader.GetString(12));
                            pocInv++;
                        }
                        if (!Itens.Contains(Sale.loader.GetString(3)))
                        {
                            Itens.Add(Sale.loader.GetString(3));
                            pocItens++;
                        }
                        if (!Days.Contains(Sale.loader.GetString(9)))
                        {
                            Days.Add(Sale.loader.GetString(9));
                            pocDays++;
                        }
                    }

                    try { e.Graphics.DrawImage(Image.FromFile("logo.png"), 550, 10, 250, 100); }
                    catch (Exception) { }
                    string sss = Prt2.Get_String(key.ReportDate);
                    if (sss.Length < 3) sss = Tool.MonthNames(true)[int.Parse(sss)] + "/" + Prt2.Get_String(key.FinancialYear);
                    else
                        sss = Tool.StringMonthDate(sss);
                    e.Graphics.DrawString("SALES REPORT", printFont3, BrushBlack, new PointF(30, 105));
                    e.Graphics.DrawString(sss, printFont3, BrushBlack, new PointF(30, 123));
                    e.Graphics.DrawString("FULL RESUME", printFont3, BrushBlack, new PointF(30, 141));

                    yy = yy + 10;
                    e.Graphics.DrawString("TOTAL SOLD ITEMS:  " + pocItens.ToString(Tool.Q), printFontBig, BrushBlack, new PointF(15, yy + 60));
                    e.Graphics.DrawString("TOTAL EARN      :  " + tmpTotalIncome.ToString(LTool.QuerencyR), printFontBig, BrushBlack, new PointF(15, yy + 120));
                    e.Graphics.DrawString("TOTAL INVOICES  :  " + pocInv.ToString(Tool.Q), printFontBig, BrushBlack, new PointF(15, yy + 180));
                    e.Graphics.DrawString("TOTAL SALE DATES:  " + pocDays.ToString(Tool.Q), printFontBig, BrushBlack, new PointF(15, yy + 240));

                    FinishSalesFullReportPage(e);

                    PrintHeader = true;
                    resumePage = false;
                    e.HasMorePages = true;

                    return;
                }
                if (PrintHeader)
                {
                    try { e.Graphics.DrawImage(Image.FromFile("logo.png"), 300, 5, 250, 100); }
                    catch (Exception) { }
                    string sss = Prt2.Get_String(key.ReportDate);
                    if (sss.Length < 3) sss = Tool.MonthNames(true)[int.Parse(sss)] + "/" + Prt2.Get_String(key.FinancialYear);
                    else sss = Tool.StringMonthDate(sss);

                    // This header draws the period at y 105 and the title at y 123. It has no
                    // "SALES REPORT" line, unlike the short report.
                    e.Graphics.DrawString(sss, printFont3, BrushBlack, new PointF(30, 105));
                    e.Graphics.DrawString("FULL RESUME", printFont3, BrushBlack, new PointF(30, 123));
                    yy = yy + 10;

                    e.Graphics.DrawString("NR", printFont, BrushBlack, new PointF(7, yy));
                    e.Graphics.DrawString("ITEM", printFont, BrushBlack, new PointF(50, yy));
                    e.Graphics.DrawString("Invoice", printFont, BrushBlack, new PointF(390, yy));
                    e.Graphics.DrawString("QUANTIT", printFont, BrushBlack, new PointF(480, yy));
                    e.Graphics.DrawString("EARN", printFont, BrushBlack, new PointF(593, yy));
                    e.Graphics.DrawString("DATE", printFont, BrushBlack, new PointF(748, yy));
                    yy = yy + 15;
                    e.Graphics.DrawLine(p2, 10, yy, 835, yy);
                }

                int line = 1;
                // The reload on every page means each call starts from the first row of the period
                // and relies on printedContents to skip what earlier pages printed.
                if (Prt2.Get_String(key.ReportType) == "DailySells") { Sale.LoadByDate(Prt2.Get_String(key.ReportDate)); }
                if (Prt2.Get_String(key.ReportType) == "MontlySells") { Sale.LoadByMonth(int.Parse(Prt2.Get_String(key.ReportDate))); }

                while (Sale.loader.Read())
                {
                    if (printedContents.Contains(";" + Sale.loader.GetInt32(0) + ";")) continue;
                    string tmpItemValue = Tool.Business_TotalPrice(decimal.Parse(Sale.loader.GetString(5).Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), null)), Sale.loader.GetInt32(6)).ToString(LTool.QuerencyL);

                    e.Graphics.DrawLine(p2, 10, yy, 835, yy);
                    yy = yy + 5;
                    e.Graphics.DrawString((line++).ToString(), printFont2, BrushBlack, new PointF(7, yy));
                    e.Graphics.DrawString(Sale.loader.GetString(3), printFont2, BrushBlack, new PointF(50, yy));
                    e.Graphics.DrawString(Sale.loader.GetString(12), printFont2, BrushBlack, new PointF(390, yy));
                    e.Graphics.DrawString(Sale.loader.GetInt32(6).ToString(LTool.Quantit) + " " + Sale.loader.GetString(4), printFont2, BrushBlack, new PointF(480, yy));
                    e.Graphics.DrawString(tmpItemValue, printFont2, BrushBlack, new PointF(593, yy));
                    e.Graphics.DrawString(Sale.loader.GetString(9), printFont2, BrushBlack, new PointF(748, yy));
                    yy = yy + 15;
                    e.Graphics.DrawLine(p2, 10, yy, 835, yy);
                    printedContents += Sale.loader.GetInt32(0) + ";";

                    iPrint++;
                    // Same limits as the short report: 40 rows under the header on the first
                    // detail page, 50 rows after that.
                    if (iPrint >= 50)
                    {
                        e.HasMorePages = true;
                        break;
                    }
                    else if (PrintHeader && iPrint >= 40)
                    {
                        PrintHeader = false;
                        e.HasMorePages = true;
                        break;
                    }
                }

                FinishSalesFullReportPage(e);
            }
            catch (Exception ex)
            {
                // As in the short report, the exception text goes to fx, and the page is left as
                // drawn.
                fx = ex.ToString();
            }
        }
        #endregion
    }
}
