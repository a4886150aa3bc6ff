/*
 * Renders two printed stock reports as PrintPage handlers, drawing text and rules at fixed
 * coordinates on each page. The full report reloads every item row through Iten on each page call,
 * skips rows whose ids are already in the shared printedContents string, and stops after 40 rows
 * on a page that carries the heading or 50 on later pages, asking for another page through
 * HasMorePages. The single-item report prints one item from tmpItensList per page, advancing the
 * shared index o and probing the next item to decide whether another page follows. Both branch on
 * the buy method stored in column 13 of the row and derive totals through Tool's business helpers.
 * Exceptions are caught, and their text is kept in fx and written to the debug output.
 */
using System;
using System.Data.SQLite;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace LocalLibrary
{
    public partial class Reporting
    {
        #region for all Iten

        /// <summary>
        /// Draws one page of the all-items list; the print document calls it again while
        /// HasMorePages is true. State between calls lives in two places: PrintHeader, which is
        /// cleared once the first page overflows so later pages start their rows higher with no
        /// heading, and printedContents, which remembers the ids already drawn.
        /// </summary>
        public void StockFullReport_PrintPage( object sender, PrintPageEventArgs e )
        {
            try
            {
                // Default to last page; only the two overflow branches in the row loop set it back
                // to true.
                e.HasMorePages = false;
                LTool.Library();

                string fontName = "Courier New";
                string _Date = ( DateTime.Today ).Day.ToString() + "/" + ( DateTime.Today ).Month.ToString() + "/" + ( DateTime.Today ).Year.ToString() + " at " + ( DateTime.Now ).Hour.ToString() + ":" + ( DateTime.Now ).Minute.ToString() + ":" + ( DateTime.Now ).Second.ToString();

                SolidBrush brush = new SolidBrush( Color.Black );
                System.Drawing.Font Footerfont = new System.Drawing.Font( fontName, 7 );

                Pen blackPen = new Pen( Color.Black, 1 );
                Pen blackPen1 = new Pen( Color.Black, float.Parse( "0.5".Replace( LTool.o, LTool.r ) ) );

                System.Drawing.Font Normalfont = new System.Drawing.Font( fontName, 10, FontStyle.Regular );
                System.Drawing.Font Normalfont_Small = new System.Drawing.Font( fontName, 9, FontStyle.Regular );
                System.Drawing.Font fontX = new System.Drawing.Font( fontName, 12, FontStyle.Regular );
                System.Drawing.Font LotefontX = new System.Drawing.Font( fontName, 8, FontStyle.Regular );

                int LF = 0;
                // Row cursor in page units; pages without the heading start drawing rows here,
                // while the heading pushes the first row down to 205.
                int vPos = 180;

                //start header

                if ( PrintHeader )
                {
                    try
                    {
                        // The logo is optional: a missing or unreadable file is swallowed so the
                        // rest of the page still prints.
                        e.Graphics.DrawImage( Image.FromFile( "logo.png" ), 300, 5, 250, 100 );
                    }
                    catch ( Exception ex )
                    {
                    }

                    string ReportPeriod = Prt2.Get_String( key.ReportDate );
                    // A stored value of one or two characters is read as a month number and used
                    // as an index into the month-name list, then joined with the financial year,
                    // e.g. "3" gives MonthNames(true)[3] + "/" + year. Longer values go to
                    // Tool.StringMonthDate instead. A short value that is not a number makes
                    // int.Parse throw, which ends the page in the outer catch.
                    if ( ReportPeriod.Length < 3 )
                        ReportPeriod = Tool.MonthNames( true )[int.Parse( ReportPeriod ) ] + "/" + Prt2.Get_String( key.FinancialYear );
                    else
                    ReportPeriod=
                    Tool.StringMonthDate( ReportPeriod );

                    e.Graphics.DrawString( "STOCK FULL REPORT", fontX, brush, new PointF( 20, 141 ) );
                    e.Graphics.DrawString( ReportPeriod, fontX, brush, new PointF( 20, 123 ) );

                    // Column headings sit at the same x positions (7, 50, 408, 605, 733) that each
                    // data row uses below, so moving one means moving both.
                    vPos += 10;
                    e.Graphics.DrawString( "NR", Normalfont, brush, new PointF( 7, vPos ) );

                    e.Graphics.DrawString( "ITEM", Normalfont, brush, new PointF( 50, vPos ) );

                    e.Graphics.DrawString( "IN STOCK", Normalfont, brush, new PointF( 408, vPos ) );

                    e.Graphics.DrawString( "COST", Normalfont, brush, new PointF( 605, vPos ) );

                    e.Graphics.DrawString( "EARN", Normalfont, brush, new PointF( 733, vPos ) );

                    vPos += 15;

                    e.Graphics.DrawLine( blackPen1, 10, vPos, 835, vPos );

                }

                //end header

                int M = 1;

                // The full item set is read from the start on every page call; continuation works
                // only through the printedContents skip below, not by keeping the reader's
                // position.
                Iten.Load( "", "" );
                while ( Iten.loader.Read() )
                {
                    // Ids are stored wrapped in semicolons, so searching for ";12;" cannot match
                    // ";112;". A row whose id is already listed was drawn on an earlier page and
                    // is skipped without counting towards this page.
                    if ( printedContents.Contains( ";" + Iten.loader.GetInt32( 0 ) + ";" ) ) continue;


                    string Iten_Name = "";
                    string Iten_QuantityInLote = "";
                    string Iten_Cost = "";
                    string Iten_earn = "";

                    // Column 13 holds the buy method as the enum member's name; a row matching
                    // none of the three keeps empty strings and is still numbered and drawn as a
                    // blank line.
                    if ( Iten.loader.GetString( 13 ) == BuyMethod.Wholesale.ToString() )
                    {
                        // Wholesale rows: column 15 is items per lote, 14 the lote count, 7 the
                        // loose items, 5 the cost per lote and 6 the price per lote. Occurrences
                        // of Tool.o are stripped before parsing, and the price also has the
                        // configured currency text removed, so any other non-numeric text in these
                        // columns makes the parse throw.
                        long ItemsPerLote = long.Parse( Iten.loader.GetString( 15 ).Replace( Tool.o, "" ) );
                        long itemsOutOFlote = Iten.loader.GetInt32( 7 );

                        decimal CostPerLote = decimal.Parse( Iten.loader.GetString( 5 ).Replace( Tool.o, "" ) );
                        decimal PricePerLote = decimal.Parse( Iten.loader.GetString( 6 ).Replace( Tool.o, "" ).Replace( Prt.Get_String( key.Currency ), null ) );
                        long loteTOT = long.Parse( Iten.loader.GetString( 14 ).Replace( Tool.o, "" ) );

                        Iten_Name = Iten.loader.GetString( 3 );
                        // Quantity shows both parts, e.g. 3 lotes and 5 loose items print "3 Lotes
                        // e 5 Items"; Earn and Cost are the totals Tool computes from all four
                        // values, not per-lote figures.
                        Iten_QuantityInLote = loteTOT.ToString( Tool.Q ) + " Lotes e " + itemsOutOFlote.ToString( Tool.Q ) + " Items";
                        Iten_earn = Tool.Business_Margin( PricePerLote, loteTOT, ItemsPerLote, itemsOutOFlote ).ToString( LTool.Quantit );
                        Iten_Cost = Tool.Business_TotalCost( CostPerLote, loteTOT, ItemsPerLote, itemsOutOFlote ).ToString( LTool.Quantit );

                    }
                    else if ( Iten.loader.GetString( 13 ) == BuyMethod.Retail.ToString() )
                    {
                        // Retail rows have no lotes: only the loose count from column 7 feeds the
                        // margin and cost helpers, with columns 5 and 6 as per-item cost and
                        // price.
                        long itemsOutOFlote = Iten.loader.GetInt32( 7 );

                        decimal CostPerLote = decimal.Parse( Iten.loader.GetString( 5 ).Replace( Tool.o, "" ) );
                        decimal PricePerLote = decimal.Parse( Iten.loader.GetString( 6 ).Replace( Tool.o, "" ).Replace( Prt.Get_String( key.Currency ), null ) );

                        Iten_Name = Iten.loader.GetString( 3 );
                        Iten_QuantityInLote = itemsOutOFlote.ToString( LTool.Quantit ) + " Items";
                        Iten_earn = Tool.Business_Margin( PricePerLote, itemsOutOFlote ).ToString( LTool.QuerencyL );
                        Iten_Cost = Tool.Business_TotalCost( CostPerLote, itemsOutOFlote ).ToString( LTool.QuerencyL );


                    }
                    else if ( Iten.loader.GetString( 13 ) == BuyMethod.Production.ToString() )
                    {
                        // For production rows the names are crossed: CostPerLote holds column 6
                        // and PricePerLote column 5, both with currency text removed. Earn is the
                        // margin of the column 6 value over the item count, and Cost prints the
                        // column 5 value as it is, the same figures the single-item report shows
                        // as margin and total cost.
                        long itemsOutOFlote = Iten.loader.GetInt32( 7 );

                        decimal CostPerLote = decimal.Parse( Iten.loader.GetString( 6 ).Replace( Tool.o, "" ).Replace( Prt.Get_String( key.Currency ), null ) );
                        decimal PricePerLote = decimal.Parse( Iten.loader.GetString( 5 ).Replace( Tool.o, "" ).Replace( Prt.Get_String( key.Currency ), null ) );

                        Iten_Name = Iten.loader.GetString( 3 );
                        Iten_QuantityInLote = itemsOutOFlote.ToString( LTool.Quantit ) + " Items";
                        Iten_earn = Tool.Business_Margin( CostPerLote, itemsOutOFlote ).ToString( LTool.QuerencyL );
                        Iten_Cost = PricePerLote.ToString( LTool.QuerencyL );


                    }



                    // Each row takes 20 units: a rule above, 5 units of padding, the text, 15 more
                    // units and a rule below, so the next row's top rule lands on this row's
                    // bottom rule.
                    e.Graphics.DrawLine( blackPen1, 10, vPos, 835, vPos );
                    vPos += 5;

                    // M is local, so numbering starts again at 1 on every page.
                    e.Graphics.DrawString( ( M++ ).ToString(), Normalfont_Small, brush, new PointF( 7, vPos ) );

                    e.Graphics.DrawString( Iten_Name, Normalfont_Small, brush, new PointF( 50, vPos ) );

                    e.Graphics.DrawString( Iten_QuantityInLote, Normalfont_Small, brush, new PointF( 408, vPos ) );

                    e.Graphics.DrawString( Iten_Cost, Normalfont_Small, brush, new PointF( 605, vPos ) );

                    e.Graphics.DrawString( Iten_earn, Normalfont_Small, brush, new PointF( 733, vPos ) );


                    vPos += 15;

                    e.Graphics.DrawLine( blackPen1, 10, vPos, 835, vPos );
                    // Recording the id after drawing is what lets the next page call skip this row
                    // when it rereads the whole set.
                    printedContents += ";" + Iten.loader.GetInt32( 0 ) + ";";

                    // LF counts rows drawn on this page only. With the heading, the page breaks
                    // after 40 rows (205 + 40 × 20 = 1005) and PrintHeader is turned off; without
                    // it, after 50 rows (180 + 50 × 20 = 1180). Breaking leaves the reader
                    // part-way; the next call reloads from the start.
                    LF++;
                    if ( LF < 50 )
                    {
                        if ( PrintHeader )
                        {
                            if ( LF < 40 )
                                continue;
                            else
                            {
                                // Clearing PrintHeader here is what makes every later page use the
                                // 50-row limit and skip the heading block.
                                PrintHeader = false;
                                e.HasMorePages = true;
                                break;
                            }
                        }

                    }
                    else
                    {
                        e.HasMorePages = true;
                        break;
                    }
                }
                // Running out of rows without a break means the report is complete, so the id list
                // goes back to ";" for the next print run; while pages remain it keeps its
                // contents.
                if ( !e.HasMorePages ) printedContents = ";";

                // Called for every page, after the rows have been drawn.
                Footer( ref e );
            }
            catch ( Exception ex )
            {
                // On failure the page is cut short and HasMorePages keeps whatever value it held
                // at that point.
                fx = ex.ToString();
                Debug.WriteLine( ex.ToString() );

            }

        }
        #endregion

        #region single Iten fullReport_PrintPage
        /// <summary>
        /// Prints one item per page from tmpItensList, starting at the current index o, as a column
        /// of labelled values under a title; after drawing it advances o and loads the next item to
        /// decide whether another page follows.
        /// </summary>
        public void StockSingleItenShortDetails_PrintPage( object sender, PrintPageEventArgs e )
        {
            try
            {
                // Stays false unless the probe at the end finds another item.
                e.HasMorePages = false;
                LTool.Library();

                string fontName = "Courier New";

                string ReportT = "SINGLE PRODUCT STOCK ANALYSIS",
                      _Date = ( DateTime.Today ).Day.ToString() + "/" + ( DateTime.Today ).Month.ToString() + "/" + ( DateTime.Today ).Year.ToString() + " at " + ( DateTime.Now ).Hour.ToString() + ":" + ( DateTime.Now ).Minute.ToString() + ":" + ( DateTime.Now ).Second.ToString();

                SolidBrush brush = new SolidBrush( Color.Black );
                System.Drawing.Font Footerfont = new System.Drawing.Font( fontName, 7 );

                Pen blackPen = new Pen( Color.Black, 1 );
                Pen blackPen1 = new Pen( Color.Black, float.Parse( "0.5".Replace( LTool.o, LTool.r ) ) );

                System.Drawing.Font Normalfont = new System.Drawing.Font( fontName, 10, FontStyle.Regular );
                System.Drawing.Font fontX = new System.Drawing.Font( fontName, 13, FontStyle.Regular );

                System.Drawing.Font MidorDetailFont = new System.Drawing.Font( fontName, 12, FontStyle.Regular );
                System.Drawing.Font DetailFont = new System.Drawing.Font( fontName, 25, FontStyle.Regular );

                System.Drawing.Font DetailTittleFont = new System.Drawing.Font( fontName, 18, FontStyle.Regular );

                int vPos = 180;

                //start header

                try
                {
                    e.Graphics.DrawImage( Image.FromFile( "logo.png" ), 300, 5, 250, 100 );
                }
                catch ( Exception ex )
                {
                }

                e.Graphics.DrawString( ReportT, DetailTittleFont, brush, new PointF( 210, 105 ) );

                // The title rule sits at 180 + 10 = 190; all item lines are placed relative to it.
                vPos += 10;

                e.Graphics.DrawLine( blackPen1, 10, vPos, 835, vPos );



                //end header

                float x = 50;


                // The first page prints whatever position o holds when printing starts, since
                // nothing here resets it.
                Iten.RLoad( tmpItensList[o] );


                // The result of Read is not checked; if no row came back, the GetString below
                // throws and the page ends in the outer catch with only the title drawn.
                Iten.loader.Read();
                long ItemsPerLote, LoteInStock, itemsOutOFlote, itemsInLotes;
                decimal CostPerLote, PricePerLote, Margin, CustoTotal, ItemsOutOflCost;

                if ( Iten.loader.GetString( 13 ) == BuyMethod.Wholesale.ToString() )
                {

                    LoteInStock = long.Parse( Iten.loader.GetString( 14 ).Replace( Tool.o, "" ) );

                    ItemsPerLote = long.Parse( Iten.loader.GetString( 15 ).Replace( Tool.o, "" ) );
                    itemsOutOFlote = Iten.loader.GetInt32( 7 );

                    // Total pieces are full lotes times lote size plus loose items, e.g. 3 lotes
                    // of 12 with 5 loose gives 3 × 12 + 5 = 41.
                    itemsInLotes = LoteInStock * ItemsPerLote + itemsOutOFlote;

                    CostPerLote = decimal.Parse( Iten.loader.GetString( 5 ).Replace( Tool.o, "" ) );
                    PricePerLote = decimal.Parse( Iten.loader.GetString( 6 ).Replace( Tool.o, "" ).Replace( Prt.Get_String( key.Currency ), null ) );

                    Margin = Tool.Business_Margin( PricePerLote, LoteInStock, ItemsPerLote, itemsOutOFlote );
                    CustoTotal = Tool.Business_TotalCost( CostPerLote, LoteInStock, ItemsPerLote, itemsOutOFlote );
                    ItemsOutOflCost = Tool.Business_OutOfLoteItemsCost( CostPerLote, LoteInStock, ItemsPerLote, itemsOutOFlote );

                    // Profit is derived from the margin and total cost just computed, so it
                    // inherits all four parsed inputs.
                    decimal Profit = Tool.Business_Profit( Margin, CustoTotal );


                    // Layout: the name in the 25-point font 45 units below the rule (235), the
                    // buy-method label 65 further (300), then one line every 40 units; the
                    // wholesale block's 15 lines end at 900, retail's 11 at 740 and production's
                    // 10 at 700.
                    vPos += 45;
                    e.Graphics.DrawString( Iten.loader.GetString( 3 ), DetailFont, brush, new PointF( x, vPos ) );

                    vPos += 65;
                    e.Graphics.DrawString( "WHOLE SALE", fontX, brush, new PointF( x, vPos ) );


                    vPos += 40;
                    e.Graphics.DrawString( "CODE:              " + Iten.loader.GetString( 1 ), fontX, brush, new PointF( x, vPos ) );
                    vPos += 40;
                    e.Graphics.DrawString( "CATEGORY:          " + Iten.loader.GetString( 2 ), fontX, brush, new PointF( x, vPos ) );

                    vPos += 40;
                    e.Graphics.DrawString( "UNITY:             " + Iten.loader.GetString( 4 ), fontX, brush, new PointF( x, vPos ) );

                    vPos += 40;
                    e.Graphics.DrawString( "LOTES:             " + LoteInStock.ToString( LTool.Quantit ) + " Lotes", fontX, brush, new PointF( x, vPos ) );
                    vPos += 40;
                    e.Graphics.DrawString( "ITEMS PER LOTE:    " + ItemsPerLote.ToString( LTool.Quantit ) + " Items", fontX, brush, new PointF( x, vPos ) );
                    vPos += 40;
                    e.Graphics.DrawString( "ITEMS OUT OF LOTE:    " + itemsOutOFlote.ToString( LTool.Quantit ) + " Items", fontX, brush, new PointF( x, vPos ) );
                    vPos += 40;
                    e.Graphics.DrawString( "TOTAL ITEMS QUANT:          " + itemsInLotes.ToString( LTool.Quantit ) + " Items", fontX, brush, new PointF( x, vPos ) );
                    vPos += 40;
                    e.Graphics.DrawString( "COST PER LOTE:      " + CostPerLote.ToString( LTool.QuerencyR ), fontX, brush, new PointF( x, vPos ) );

                    vPos += 40;
                    e.Graphics.DrawString( "ITEMS OUT OF LOTE's COST:      " + ItemsOutOflCost.ToString( LTool.QuerencyR ), fontX, brush, new PointF( x, vPos ) );

                    vPos += 40;
                    e.Graphics.DrawString( "TOTAL COST:        " + CustoTotal.ToString( LTool.QuerencyR ), fontX, brush, new PointF( x, vPos ) );
                    vPos += 40;
                    e.Graphics.DrawString( "SALE PRICE:        " + PricePerLote.ToString( LTool.QuerencyR ), fontX, brush, new PointF( x, vPos ) );
                    vPos += 40;
                    e.Graphics.DrawString( "MARGIN:     " + Margin.ToString( LTool.QuerencyR ), fontX, brush, new PointF( x, vPos ) );
                    vPos += 40;
                    e.Graphics.DrawString( "PROFIT:            " + Profit.ToString( LTool.QuerencyR ), fontX, brush, new PointF( x, vPos ) );
                    vPos += 40;
                    e.Graphics.DrawString( "SUPLIYER:          " + Iten.loader.GetString( 8 ), fontX, brush, new PointF( x, vPos ) );
                    vPos += 40;
                    e.Graphics.DrawString( "DATE: " + Iten.loader.GetString( 9 ), fontX, brush, new PointF( x, vPos ) );

                }
                else if ( Iten.loader.GetString( 13 ) == BuyMethod.Retail.ToString() )
                {
                    // Retail uses only the loose count; column 5 is shown as the unit cost, and
                    // the total cost is computed by Tool from that cost and the count.
                    itemsOutOFlote = Iten.loader.GetInt32( 7 );

                    CostPerLote = decimal.Parse( Iten.loader.GetString( 5 ).Replace( Tool.o, "" ) );
                    PricePerLote = decimal.Parse( Iten.loader.GetString( 6 ).Replace( Tool.o, "" ).Replace( Prt.Get_String( key.Currency ), null ) );

                    Margin = Tool.Business_Margin( PricePerLote, itemsOutOFlote );
                    CustoTotal = Tool.Business_TotalCost( CostPerLote, itemsOutOFlote );

                    decimal Profit = Tool.Business_Profit( Margin, CustoTotal );


                    vPos += 45;
                    e.Graphics.DrawString( Iten.loader.GetString( 3 ), DetailFont, brush, new PointF( x, vPos ) );

                    vPos += 65;
                    e.Graphics.DrawString( "RATAIL", fontX, brush, new PointF( x, vPos ) );

                    vPos += 40;
                    e.Graphics.DrawString( "CODE:              " + Iten.loader.GetString( 1 ), fontX, brush, new PointF( x, vPos ) );
                    vPos += 40;
                    e.Graphics.DrawString( "CATEGORY:          " + Iten.loader.GetString( 2 ), fontX, brush, new PointF( x, vPos ) );

                    vPos += 40;
                    e.Graphics.DrawString( "UNITY:             " + Iten.loader.GetString( 4 ), fontX, brush, new PointF( x, vPos ) );

                    vPos += 40;
                    e.Graphics.DrawString( "ITEMS QUANTITY:          " + itemsOutOFlote.ToString( Tool.Q ) + " Items", fontX, brush, new PointF( x, vPos ) );

                    vPos += 40;
                    e.Graphics.DrawString( "UNITARY COST:      " + CostPerLote.ToString( LTool.QuerencyR ), fontX, brush, new PointF( x, vPos ) );

                    vPos += 40;
                    e.Graphics.DrawString( "TOTAL COST:        " + CustoTotal.ToString( LTool.QuerencyR ), fontX, brush, new PointF( x, vPos ) );
                    vPos += 40;
                    e.Graphics.DrawString( "SALE PRICE:        " + PricePerLote.ToString( LTool.QuerencyR ), fontX, brush, new PointF( x, vPos ) );
                    vPos += 40;
                    e.Graphics.DrawString( "MARGIN:     " + Margin.ToString( LTool.QuerencyR ), fontX, brush, new PointF( x, vPos ) );
                    vPos += 40;
                    e.Graphics.DrawString( "PROFIT:            " + Profit.ToString( LTool.QuerencyR ), fontX, brush, new PointF( x, vPos ) );
                    vPos += 40;
                    e.Graphics.DrawString( "SUPLIYER:          " + Iten.loader.GetString( 8 ), fontX, brush, new PointF( x, vPos ) );
                    vPos += 40;
                    e.Graphics.DrawString( "DATE: " + Iten.loader.GetString( 9 ), fontX, brush, new PointF( x, vPos ) );
                }
                else if ( Iten.loader.GetString( 13 ) == BuyMethod.Production.ToString() )
                {
                    // Production does not multiply cost by quantity: the column 5 value is printed
                    // as the total cost and passed straight to Business_Profit along with the
                    // margin of the column 6 price over the count.
                    itemsOutOFlote = Iten.loader.GetInt32( 7 );

                    PricePerLote = decimal.Parse( Iten.loader.GetString( 6 ).Replace( Tool.o, "" ).Replace( Prt.Get_String( key.Currency ), null ) );
                    CostPerLote = decimal.Parse( Iten.loader.GetString( 5 ).Replace( Tool.o, "" ).Replace( Prt.Get_String( key.Currency ), null ) );

                    Margin = Tool.Business_Margin( PricePerLote, itemsOutOFlote );

                    decimal Profit = Tool.Business_Profit( Margin, CostPerLote );


                    vPos += 45;
                    e.Graphics.DrawString( Iten.loader.GetString( 3 ), DetailFont, brush, new PointF( x, vPos ) );

                    vPos += 65;
                    e.Graphics.DrawString( "PRODUCTION", fontX, brush, new PointF( x, vPos ) );

                    vPos += 40;
                    e.Graphics.DrawString( "CODE:              " + Iten.loader.GetString( 1 ), fontX, brush, new PointF( x, vPos ) );
                    vPos += 40;
                    e.Graphics.DrawString( "CATEGORY:          " + Iten.loader.GetString( 2 ), fontX, brush, new PointF( x, vPos ) );

                    vPos += 40;
                    e.Graphics.DrawString( "UNITY:             " + Iten.loader.GetString( 4 ), fontX, brush, new PointF( x, vPos ) );

                    vPos += 40;
                    e.Graphics.DrawString( "ITEMS QUANTITY:          " + itemsOutOFlote.ToString( Tool.Q ) + " Items", fontX, brush, new PointF( x, vPos ) );

                    vPos += 40;
                    e.Graphics.DrawString( "TOTAL COST:      " + CostPerLote.ToString( LTool.QuerencyR ), fontX, brush, new PointF( x, vPos ) );

                    vPos += 40;
                    e.Graphics.DrawString( "SALE PRICE:        " + PricePerLote.ToString( LTool.QuerencyR ), fontX, brush, new PointF( x, vPos ) );
                    vPos += 40;
                    e.Graphics.DrawString( "MARGIN:     " + Margin.ToString( LTool.QuerencyR ), fontX, brush, new PointF( x, vPos ) );
                    vPos += 40;
                    e.Graphics.DrawString( "PROFIT:            " + Profit.ToString( LTool.QuerencyR ), fontX, brush, new PointF( x, vPos ) );
                    vPos += 40;
                    e.Graphics.DrawString("SUPLIYER:          "+ Iten.loader.GetString( 8 ), fontX, brush, new PointF( x, vPos ) );
                    vPos += 40;
                    e.Graphics.DrawString( "DATE: " + Iten.loader.GetString( 9 ), fontX, brush, new PointF( x, vPos ) );
                }



                // The footer is drawn before the look-ahead, so the last page gets it too.
                Footer( ref e );
                // Advance now so the next call prints the following item; RLoad with the new index
                // sits outside the inner try, so if indexing tmpItensList at the new o throws, the
                // outer catch handles it and HasMorePages stays false.
                o++;
                Iten.RLoad( tmpItensList[o] );


                Iten.loader.Read();

                try
                {
                    // Reading column 13 serves as the end test: if the reader has no current row
                    // this throws, the handler returns with HasMorePages still false, and printing
                    // stops.
                    Iten.loader.GetString( 13 );
                }
                catch ( Exception ex )
                {
                    return;
                }
                // Reaching here means another item exists, so another page is requested; that page
                // reloads the item with RLoad because this probe has already consumed the reader.
                e.HasMorePages = true;

            }
            catch ( Exception ex )
            {
                // The current o is put in front of the exception text, recording which list
                // position failed.
                fx = o.ToString() + "\n\n" + ex.ToString();

                Debug.WriteLine( ex.ToString() );

            }

        }
        #endregion
    }
}
