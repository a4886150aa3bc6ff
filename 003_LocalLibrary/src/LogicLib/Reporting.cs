/*
 * Draws two stock reports as PrintPage handlers, plus helpers for seller details and text
 * positions. The single-item handler prints one stored item per page, moving through tmpItensList
 * by the shared index o. It looks one item ahead to decide whether another page follows. The table
 * handler re-reads every item on each page and skips ids already listed in the shared
 * printedContents string; PrintHeader limits the logo and column titles to the first page. Both
 * handlers store exception text in fx instead of throwing, so a failure ends the print job
 * quietly.
 */
using System;

namespace LocalLibrary
{
    public partial class Reporting
    {
        /*
         * This Class control the print
         * */

        public void StockSingleItenFullDetails_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            // Prints the item at index o as a full detail sheet, then advances o so the next call
            // prints the following item. The field o must point at the first wanted item before
            // printing starts, and it stays shared between calls.
            try
            {
                // Set before anything else, so an exception anywhere below ends the job with no
                // further page.
                e.HasMorePages = false;
                // Runs before LTool.dot, LTool.interrogation and the LTool format strings are read
                // further down.
                LTool.Library();

                string font2 = "Courier New";

                string Title = "SINGLE PRODUCT STOCK ANALYSIS";

                string date = DateTime.Today.Day.ToString() + "/" + DateTime.Today.Month.ToString() + "/" + DateTime.Today.Year.ToString() + " at " +
                DateTime.Now.Hour.ToString() + ":" + DateTime.Now.Minute.ToString() + ":" + DateTime.Now.Second.ToString();

                System.Drawing.SolidBrush blackBrush = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
                System.Drawing.Font Font1 = new System.Drawing.Font(font2, 7); System.Drawing.Pen penn = new System.Drawing.Pen(System.Drawing.Color.Black, 1);
                // The pen width comes from parsing text after LTool.dot is swapped for
                // LTool.interrogation. The result depends only on those two values and the current
                // culture.
                System.Drawing.Pen penn2 = new System.Drawing.Pen(System.Drawing.Color.Black, float.Parse("0.5".Replace(LTool.dot, LTool.interrogation)));
                System.Drawing.Font RoundedCourRegular7 = new System.Drawing.Font(font2, 10, System.Drawing.FontStyle.Regular);
                System.Drawing.Font RoundedCourRegular10 = new System.Drawing.Font(font2, 13, System.Drawing.FontStyle.Regular);
                System.Drawing.Font Courier = new System.Drawing.Font(font2, 12, System.Drawing.FontStyle.Regular);
                System.Drawing.Font CourierBig = new System.Drawing.Font(font2, 25, System.Drawing.FontStyle.Regular);
                System.Drawing.Font CourierTitle = new System.Drawing.Font(font2, 18, System.Drawing.FontStyle.Regular);

                // Vertical cursor in page units. The separator line is drawn at 190, the item name
                // at 235 and the buy-method label at 300; each detail row after that moves down
                // 40.
                int y = 180;

                // If logo.png is missing or cannot be loaded, the error is swallowed and the page
                // prints without a logo.
                try
                {
                    e.Graphics.DrawImage(System.Drawing.Image.FromFile("logo.png"), 300, 5, 250, 100);
                }
                catch (Exception )
                {
                }


                e.Graphics.DrawString(Title, CourierTitle, blackBrush, new System.Drawing.PointF(210, 105));
                y += 10;
                e.Graphics.DrawLine(penn2, 10, y, 835, y);


                float tab = 50;

                // Loads the stored record for item o and moves to its first row. All columns below
                // are read by position from that row.
                Iten.RLoad(tmpItensList[o]);
                Iten.loader.Read();

                // Column 13 holds the buy method as the enum name. Each branch reads prices and
                // quantities from different columns. A value matching none of the three branches
                // leaves only the title and the line on the page.
                if (Iten.loader.GetString(13) == BuyMethod.Wholesale.ToString())
                {
                    // Tool.dot characters are removed from columns 14 (lots) and 15 (items per
                    // lot) before parsing. Any other non-digit text makes long.Parse throw, and
                    // the page ends in the outer catch.
                    long QuerLote = long.Parse(Iten.loader.GetString(14).Replace(Tool.dot, ""));
                    long QuerItems = long.Parse(Iten.loader.GetString(15).Replace(Tool.dot, ""));
                    long QuerIOut = Iten.loader.GetInt32(7);
                    // Total units are whole lots times items per lot plus loose items. For
                    // example, 3 lots of 12 with 5 loose gives 3 × 12 + 5 = 41.
                    long Total = QuerLote * QuerItems + QuerIOut;

                    // Column 5 is the cost per lot and column 6 the sale price. Only the sale
                    // price also has the currency text from Prt removed before parsing.
                    decimal got = decimal.Parse(Iten.loader.GetString(5).Replace(Tool.dot, ""));
                    decimal got2 = decimal.Parse(Iten.loader.GetString(6).Replace(Tool.dot, "").Replace(Prt.Get_String(key.Currency), null));

                    // Margin, total cost and loose-item cost all take the same lot, per-lot and
                    // loose counts. Profit is then derived from the margin and the total cost.
                    decimal tmpMargin = Tool.Business_Margin(got2, QuerLote, QuerItems, QuerIOut);

                    decimal Total_Cost = Tool.Business_TotalCost(got, QuerLote, QuerItems, QuerIOut);
                    decimal profit = Tool.Business_Profit(tmpMargin, Total_Cost);

                    decimal out_qtd_cost = Tool.Business_OutOfLoteItemsCost(got, QuerLote, QuerItems, QuerIOut);


                    // The name is drawn in the 25-point font, so the gap before the next row is 65
                    // rather than the usual 40.
                    y += 45;
                    e.Graphics.DrawString(Iten.loader.GetString(3), CourierBig, blackBrush, new System.Drawing.PointF(tab, y));
                    y += 65;
                    e.Graphics.DrawString("WHOLE SALE", RoundedCourRegular10, blackBrush, new System.Drawing.PointF(tab, y));
                    y += 40;
                    e.Graphics.DrawString("CODE:              " + Iten.loader.GetString(1), RoundedCourRegular10, blackBrush, new System.Drawing.PointF(tab, y));
                    y += 40;
                    e.Graphics.DrawString("CATEGORY:          " + Iten.loader.GetString(2), RoundedCourRegular10, blackBrush, new System.Drawing.PointF(tab, y));
                    y += 40;
                    e.Graphics.DrawString("UNITY:             " + Iten.loader.GetString(4), RoundedCourRegular10, blackBrush, new System.Drawing.PointF(tab, y));
                    y += 40;
                    e.Graphics.DrawString("LOTES:             " + QuerLote.ToString(Tool.Q) + " Lotes", RoundedCourRegular10, blackBrush, new System.Drawing.PointF(tab, y));
                    y += 40;
                    e.Graphics.DrawString("ITEMS PER LOTE:    " + QuerItems.ToString() + " Items", RoundedCourRegular10, blackBrush, new System.Drawing.PointF(tab, y));
                    y += 40;
                    e.Graphics.DrawString("ITEMS OUT OF LOTE:    " + QuerIOut.ToString() + " Items", RoundedCourRegular10, blackBrush, new System.Drawing.PointF(tab, y));
                    y += 40;
                    e.Graphics.DrawString("TOTAL ITEMS QUANT:          " + Total.ToString(LTool.Quantit) + " Items", RoundedCourRegular10, blackBrush, new System.Drawing.PointF(tab, y));
                    y += 40;
                    e.Graphics.DrawString("COST PER LOTE:      " + got.ToString(LTool.QuerencyR), RoundedCourRegular10, blackBrush, new System.Drawing.PointF(tab, y));
                    y += 40;
                    e.Graphics.DrawString("ITEMS OUT OF LOTE's COST:      " + out_qtd_cost.ToString(LTool.QuerencyR), RoundedCourRegular10, blackBrush, new System.Drawing.PointF(tab, y));
                    y += 40;
                    e.Graphics.DrawString("TOTAL COST:        " + Total_Cost.ToString(LTool.QuerencyR), RoundedCourRegular10, blackBrush, new System.Drawing.PointF(tab, y));
                    y += 40;
                    e.Graphics.DrawString("SALE PRICE:        " + got2.ToString(LTool.QuerencyR), RoundedCourRegular10, blackBrush, new System.Drawing.PointF(tab, y));
                    y += 40;
                    e.Graphics.DrawString("MARGIN:     " + tmpMargin.ToString(LTool.QuerencyR), RoundedCourRegular10, blackBrush, new System.Drawing.PointF(tab, y));
                    y += 40;
                    e.Graphics.DrawString("PROFIT:            " + profit.ToString(LTool.QuerencyR), RoundedCourRegular10, blackBrush, new System.Drawing.PointF(tab, y));
                    y += 40;
                    e.Graphics.DrawString("SUPLIYER:          " + Iten.loader.GetString(8), RoundedCourRegular10, blackBrush, new System.Drawing.PointF(tab, y));
                    y += 40;
                    e.Graphics.DrawString("DATE: " + Iten.loader.GetString(9), RoundedCourRegular10, blackBrush, new System.Drawing.PointF(tab, y));
                }
                else if (Iten.loader.GetString(13) == BuyMethod.Retail.ToString())
                {
                    // Retail stores only a unit count in column 7, so the cost and margin helpers
                    // take the two-argument form.
                    long Items = Iten.loader.GetInt32(7);

                    // Column 5 is the unit cost and column 6 the sale price. As in the wholesale
                    // branch, only the sale price has the currency text stripped.
                    decimal got = decimal.Parse(Iten.loader.GetString(5).Replace(Tool.dot, ""));
                    decimal got2 = decimal.Parse(Iten.loader.GetString(6).Replace(Tool.dot, "").Replace(Prt.Get_String(key.Currency), null));

                    decimal tmpMargin = Tool.Business_Margin(got2, Items);

                    decimal Total_Cost = Tool.Business_TotalCost(got, Items);
                    decimal profit = Tool.Business_Profit(tmpMargin, Total_Cost);

                    y += 45;
                    e.Graphics.DrawString(Iten.loader.GetString(3), CourierBig, blackBrush, new System.Drawing.PointF(tab, y));
                    y += 65;
                    e.Graphics.DrawString("RATAIL", RoundedCourRegular10, blackBrush, new System.Drawing.PointF(tab, y));
                    y += 40;
                    e.Graphics.DrawString("CODE:              " + Iten.loader.GetString(1), RoundedCourRegular10, blackBrush, new System.Drawing.PointF(tab, y));
                    y += 40;
                    e.Graphics.DrawString("CATEGORY:          " + Iten.loader.GetString(2), RoundedCourRegular10, blackBrush, new System.Drawing.PointF(tab, y));
                    y += 40;
                    e.Graphics.DrawString("UNITY:             " + Iten.loader.GetString(4), RoundedCourRegular10, blackBrush, new System.Drawing.PointF(tab, y));
                    y += 40;
                    e.Graphics.DrawString("ITEMS QUANTITY:          " + Items.ToString(Tool.Q) + " Items", RoundedCourRegular10, blackBrush, new System.Drawing.PointF(tab, y));
                    y += 40;
                    e.Graphics.DrawString("UNITARY COST:      " + got.ToString(LTool.QuerencyR), RoundedCourRegular10, blackBrush, new System.Drawing.PointF(tab, y));
                    y += 40;
                    e.Graphics.DrawString("TOTAL COST:        " + Total_Cost.ToString(LTool.QuerencyR), RoundedCourRegular10, blackBrush, new System.Drawing.PointF(tab, y));
                    y += 40;
                    e.Graphics.DrawString("SALE PRICE:        " + got2.ToString(LTool.QuerencyR), RoundedCourRegular10, blackBrush, new System.Drawing.PointF(tab, y));
                    y += 40;
                    e.Graphics.DrawString("MARGIN:     " + tmpMargin.ToString(LTool.QuerencyR), RoundedCourRegular10, blackBrush, new System.Drawing.PointF(tab, y));
                    y += 40;
                    e.Graphics.DrawString("PROFIT:            " + profit.ToString(LTool.QuerencyR), RoundedCourRegular10, blackBrush, new System.Drawing.PointF(tab, y));
                    y += 40;
                    e.Graphics.DrawString("SUPLIYER:          " + Iten.loader.GetString(8), RoundedCourRegular10, blackBrush, new System.Drawing.PointF(tab, y));
                    y += 40;
                    e.Graphics.DrawString("DATE: " + Iten.loader.GetString(9), RoundedCourRegular10, blackBrush, new System.Drawing.PointF(tab, y));
                }
                else if (Iten.loader.GetString(13) == BuyMethod.Production.ToString())
                {
                    // Production reads the price columns the other way round from the other
                    // branches.
                    long Items = Iten.loader.GetInt32(7);

                    // Here got is the sale price from column 6 and got2 the total cost from column
                    // 5. Both have the currency text stripped.
                    decimal got = decimal.Parse(Iten.loader.GetString(6).Replace(Tool.dot, "").Replace(Prt.Get_String(key.Currency), null));
                    decimal got2 = decimal.Parse(Iten.loader.GetString(5).Replace(Tool.dot, "").Replace(Prt.Get_String(key.Currency), null));

                    // No total cost is computed from quantities. The stored column 5 value is used
                    // directly as the cost for profit.
                    decimal tmpMargin = Tool.Business_Margin(got, Items);
                    decimal profit = Tool.Business_Profit(tmpMargin, got2);

                    y += 45;
                    e.Graphics.DrawString(Iten.loader.GetString(3), CourierBig, blackBrush, new System.Drawing.PointF(tab, y));
                    y += 65;
                    e.Graphics.DrawString("PRODUCTION", RoundedCourRegular10, blackBrush, new System.Drawing.PointF(tab, y));
                    y += 40;
                    e.Graphics.DrawString("CODE:              " + Iten.loader.GetString(1), RoundedCourRegular10, blackBrush, new System.Drawing.PointF(tab, y));
                    y += 40;
                    e.Graphics.DrawString("CATEGORY:          " + Iten.loader.GetString(2), RoundedCourRegular10, blackBrush, new System.Drawing.PointF(tab, y));
                    y += 40;
                    e.Graphics.DrawString("UNITY:             " + Iten.loader.GetString(4), RoundedCourRegular10, blackBrush, new System.Drawing.PointF(tab, y));
                    y += 40;
                    e.Graphics.DrawString("ITEMS QUANTITY:          " + Items.ToString(Tool.Q) + " Items", RoundedCourRegular10, blackBrush, new System.Drawing.PointF(tab, y));
                    y += 40;
                    e.Graphics.DrawString("TOTAL COST:      " + got2.ToString(LTool.QuerencyR), RoundedCourRegular10, blackBrush, new System.Drawing.PointF(tab, y));
                    y += 40;
                    e.Graphics.DrawString("SALE PRICE:        " + got.ToString(LTool.QuerencyR), RoundedCourRegular10, blackBrush, new System.Drawing.PointF(tab, y));
                    y += 40;
                    e.Graphics.DrawString("MARGIN:     " + tmpMargin.ToString(LTool.QuerencyR), RoundedCourRegular10, blackBrush, new System.Drawing.PointF(tab, y));
                    y += 40;
                    e.Graphics.DrawString("PROFIT:            " + profit.ToString(LTool.QuerencyR), RoundedCourRegular10, blackBrush, new System.Drawing.PointF(tab, y));
                    y += 40;
                    e.Graphics.DrawString("SUPLIYER:          " + Iten.loader.GetString(8), RoundedCourRegular10, blackBrush, new System.Drawing.PointF(tab, y));
                    y += 40;
                    e.Graphics.DrawString("DATE: " + Iten.loader.GetString(9), RoundedCourRegular10, blackBrush, new System.Drawing.PointF(tab, y));
                }

                // Called after the item block has been drawn, with the same page arguments, before
                // the lookahead below.
                Stock3(e);

                // Look-ahead: advance o and load the next item to see whether another page is
                // needed. The next call loads the same item again before drawing it.
                o++;
                Iten.RLoad(tmpItensList[o]);
                Iten.loader.Read();
                // Reading column 13 fails when the load produced no current row. The method then
                // returns with HasMorePages still false, which ends the job.
                try
                {
                    Iten.loader.GetString(13);
                }
                catch (Exception)
                {
                    return;
                }
                // Reached only when the next item has a readable row, so the printing framework
                // calls this handler again for one more page.
                e.HasMorePages = true;
            }
            catch (Exception ex)
            {
                // The index o goes in front of the exception text, so fx shows which item was
                // being handled when printing stopped.
                fx = o.ToString() + "\n\n" + ex.ToString();
            }
        }

        /// <summary>
        /// Prints a table with one line per item, continuing across pages. Rows already printed are
        /// skipped because their ids are recorded in printedContents, and every page ends with the
        /// seller information.
        /// </summary>
        public void StockShortReport_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            try
            {
                // As in the detail report, HasMorePages defaults to false. It becomes true only
                // when the row limit below stops the loop early.
                e.HasMorePages = false;
                LTool.Library();


                string font2 = "Times New Roman";

                string Title = "MULTIPLE PRODUCTS STOCK ANALYSIS";

                string date = DateTime.Today.Day.ToString() + "/" + DateTime.Today.Month.ToString() + "/" + DateTime.Today.Year.ToString() + "   at " +
                DateTime.Now.Hour.ToString() + ":" + DateTime.Now.Minute.ToString() + ":" + DateTime.Now.Second.ToString() + " horas";

                System.Drawing.SolidBrush blackBrush = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
                System.Drawing.Font Font1 = new System.Drawing.Font(font2, 7); System.Drawing.Pen penn = new System.Drawing.Pen(System.Drawing.Color.Black, 1);
                System.Drawing.Pen penn2 = new System.Drawing.Pen(System.Drawing.Color.Black, float.Parse("0.5".Replace(LTool.dot, LTool.interrogation)));
                System.Drawing.Font RoundedCourRegular7 = new System.Drawing.Font(font2, 7, System.Drawing.FontStyle.Regular);
                System.Drawing.Font RoundedCourRegular10 = new System.Drawing.Font(font2, 9, System.Drawing.FontStyle.Regular);
                System.Drawing.Font Courier = new System.Drawing.Font(font2, 12, System.Drawing.FontStyle.Regular);

                System.Drawing.Font RoundedCourRegular8M = new System.Drawing.Font(font2, 8, System.Drawing.FontStyle.Regular);

                // Counts rows drawn on this page only. It restarts at 0 on each call, while
                // printedContents carries progress between calls.
                int lim = 0;
                // With the header, titles sit at 195 and the rule at 210. Each row then takes 20
                // units, so 40 rows end at 1010. A page without the header starts rows at 185, and
                // 50 rows end at 1185.
                int y = 185;

                // PrintHeader is true only until the first page fills. This method never sets it
                // back to true.
                if (PrintHeader)
                {
                    try
                    {
                        e.Graphics.DrawImage(System.Drawing.Image.FromFile("logo.png"), 300, 5, 250, 100);
                    }
                    catch (Exception )
                    {
                    }


                    e.Graphics.DrawString(Title, Courier, blackBrush, new System.Drawing.PointF(50, 130));

                    // The column titles use the same x positions as the row cells below (7, 50,
                    // 373, 570, 708), so both line up.
                    y += 10;

                    e.Graphics.DrawString("NR", RoundedCourRegular7, blackBrush,
                        new System.Drawing.PointF(7, y));
                    e.Graphics.DrawString("ITEM", RoundedCourRegular7, blackBrush,
                        new System.Drawing.PointF(50, y));
                    e.Graphics.DrawString("IN STOCK", RoundedCourRegular7, blackBrush,
                        new System.Drawing.PointF(373, y));
                    e.Graphics.DrawString("COST", RoundedCourRegular7, blackBrush,
                        new System.Drawing.PointF(570, y));
                    e.Graphics.DrawString("EARN", RoundedCourRegular7, blackBrush,
                        new System.Drawing.PointF(708, y));

                    y += 15;
                    e.Graphics.DrawLine(penn2, 10, y, 835, y);
                }

                int j = 1;
                // Loads all items again on every page. Items printed on earlier pages are skipped,
                // so each page continues where the last one stopped.
                Iten.Load(null, null);
                while (Iten.loader.Read())
                {
                    // The id is wrapped in semicolons so that 7 does not match inside 17. Because
                    // each id is appended followed by a semicolon, this works only if
                    // printedContents begins with a semicolon; for example, ";4;17;" contains
                    // ";17;" but not ";7;".
                    if (printedContents.Contains(";" + Iten.loader.GetInt32(0) + ";")) continue;
                    string code = "";
                    string designation = "";
                    string in_store = "";
                    string earn = "";

                    // Same column layout as the detail report. Each branch fills four text cells:
                    // the name in code, the quantity in designation, the cost in in_store and the
                    // margin in earn.
                    if (Iten.loader.GetString(13) == BuyMethod.Wholesale.ToString())
                    {
                        long QuerItems = long.Parse(Iten.loader.GetString(15).Replace(Tool.dot, ""));
                        long QuerIOut = Iten.loader.GetInt32(7);

                        decimal got = decimal.Parse(Iten.loader.GetString(5).Replace(Tool.dot, ""));
                        decimal got2 = decimal.Parse(Iten.loader.GetString(6).Replace(Tool.dot, "").Replace(Prt.Get_String(key.Currency), null));

                        long QuerLote = long.Parse(Iten.loader.GetString(14).Replace(Tool.dot, ""));

                        code = Iten.loader.GetString(3);
                        // Wholesale shows whole lots plus loose items rather than one total unit
                        // count.
                        designation = QuerLote.ToString(Tool.Q) + " Lotes e " + QuerIOut.ToString(Tool.Q) + " Items";
                        // Wholesale margin and cost use the LTool.Quantit format, while the retail
                        // and production branches use LTool.QuerencyL.
                        earn = Tool.Business_Margin(got2, QuerLote, QuerItems, QuerIOut).ToString(LTool.Quantit);
                        in_store = Tool.Business_TotalCost(got, QuerLote, QuerItems, QuerIOut).ToString(LTool.Quantit);

                    }
                    else if (Iten.loader.GetString(13) == BuyMethod.Retail.ToString())
                    {
                        // Retail uses the unit count from column 7 for both the quantity text and
                        // the money helpers.
                        long QuerItems = Iten.loader.GetInt32(7);
                        
                        decimal got = decimal.Parse(Iten.loader.GetString(5).Replace(Tool.dot, ""));
                        decimal got2 = decimal.Parse(Iten.loader.GetString(6).Replace(Tool.dot, "").Replace(Prt.Get_String(key.Currency), null));

                        code = Iten.loader.GetString(3);
                        designation = QuerItems.ToString(LTool.Quantit) + " Items";
                        // The margin is computed from the sale price in column 6 and the count.
                        // The cost is computed from the unit cost in column 5.
                        earn = Tool.Business_Margin(got2, QuerItems).ToString(LTool.QuerencyL);
                        in_store = Tool.Business_TotalCost(got, QuerItems).ToString(LTool.QuerencyL);
                    }
                    else if (Iten.loader.GetString(13) == BuyMethod.Production.ToString())
                    {
                        // Production reads sale price from column 6 and total cost from column 5,
                        // mirroring the detail report.
                        long QuerItems = Iten.loader.GetInt32(7);

                        decimal got = decimal.Parse(Iten.loader.GetString(6).Replace(Tool.dot, "").Replace(Prt.Get_String(key.Currency), null));
                        decimal got2 = decimal.Parse(Iten.loader.GetString(5).Replace(Tool.dot, "").Replace(Prt.Get_String(key.Currency), null));

                        code = Iten.loader.GetString(3);
                        designation = QuerItems.ToString(LTool.Quantit) + " Items";
                        earn = Tool.Business_Margin(got, QuerItems).ToString(LTool.QuerencyL);
                        // The stored cost is shown as it is, not multiplied by the count.
                        in_store = got2.ToString(LTool.QuerencyL);
                    }

                    // Each row is boxed by a rule above and below. The row below's top rule lands
                    // on the same y as this row's bottom rule.
                    e.Graphics.DrawLine(penn2, 10, y, 835, y);
                    y += 5;

                    // j numbers rows from 1 on each page, because it restarts with every call.
                    e.Graphics.DrawString(j++.ToString(), RoundedCourRegular10, blackBrush,
                        new System.Drawing.PointF(7, y));
                        e.Graphics.DrawString(code, RoundedCourRegular10, blackBrush,
                            new System.Drawing.PointF(50, y));
                        e.Graphics.DrawString(designation, RoundedCourRegular10, blackBrush,
                            new System.Drawing.PointF(373, y));
                        e.Graphics.DrawString(in_store, RoundedCourRegular10, blackBrush,
                            new System.Drawing.PointF(570, y));
                        e.Graphics.DrawString(earn, RoundedCourRegular10, blackBrush,
                            new System.Drawing.PointF(708, y));

                    y += 15;
                    e.Graphics.DrawLine(penn2, 10, y, 835, y);
                    // Recorded only after the row is drawn, so a row that fails part-way is not
                    // marked as printed.
                    printedContents += Iten.loader.GetInt32(0) + ";";

                    // The 50-row check comes first. On a header page the 40-row check below always
                    // stops the loop earlier, because lim reaches 40 before 50.
                    lim++;
                    if (lim >= 50)
                    {
                        e.HasMorePages = true;
                        break;
                    }
                    else if (PrintHeader)
                    {
                        // The header page takes only 40 rows, because the logo and titles use the
                        // top of the page.
                        if (lim >= 40)
                        {
                            // Turning the header off here makes every later page start at y 185
                            // and hold up to 50 rows.
                            PrintHeader = false;
                            e.HasMorePages = true;
                            break;
                        }
                    }
                }

                // Drawn on every page, including pages cut short by the row limit.
                PrintSallerInformation(e);
            }
            catch (Exception ex )
            {
                // Unlike the detail report, only the exception text is kept here, with no row
                // index.
                fx = ex.ToString();
            }
        }

        /// <summary>
        /// Returns an x coordinate chosen by the character count of num, then moved by value
        /// according to AddOrSubSimbol. For example, "12345" with "+" and 3 gives positions[4] + 3,
        /// which is 627 + 3 = 630.
        /// </summary>
        private float xPosition(string num, string AddOrSubSimbol, float value)
        {
            // Entry i is used for a text of i + 1 characters, so the 21 entries cover lengths 1 to
            // 21.
            float[] positions = new float[]
            {
                649, 644, 639, 633, 627, 622, 616, 611, 606, 598, 600,
                595, 590, 585, 570, 575, 565, 560, 555, 550, 545
            };

            // An empty num, or one longer than 21 characters, returns 0. A null num throws on
            // ToString.
            int length = num.ToString().Length;
            if (length < 1 || length > positions.Length)
            {
                return 0;
            }

            // Length is one-based and the array is zero-based, hence the minus one.
            float position = positions[length - 1];

            // Any sign other than "+" or "-", including null, returns the table position
            // unchanged.
            switch (AddOrSubSimbol)
            {
                case "+":
                    return position + value;
                case "-":
                    return position - value;
                default:
                    return position;
            }
        }

        /// <summary>
        /// Returns four seller details in a fixed order: NUIT, address, phone and email. Each
        /// non-blank value gets a label in front. If reading the settings throws, it returns null
        /// instead of an array.
        /// </summary>
        private string[] SallerInformation()
        {
            try
            {
                // The index order here fixes which label is added below and the order in which
                // callers receive the values.
                string[] info = new string[] { Prt.Get_String("Nuit"), Prt.Get_String("Address"), Prt.Get_String("Tel"), Prt.Get_String("Email") };

                // Blank or whitespace-only values stay as Prt returned them, with no label, so an
                // empty setting does not print a bare label.
                if (!string.IsNullOrWhiteSpace(info[0]))
                    info[0] = "NUIT: " + info[0];
                if (!string.IsNullOrWhiteSpace(info[1]))
                    info[1] = "Endereço: " + info[1];
                if (!string.IsNullOrWhiteSpace(info[2]))
                    info[2] = "Cel/Tel: " + info[2];
                if (!string.IsNullOrWhiteSpace(info[3]))
                    info[3] = "Email: " + info[3];

                return info;
            }
            catch (Exception)
            {
                // Callers receive null rather than an exception and must check for it before
                // indexing the result.
                return null;
            }
        }
    }
}
