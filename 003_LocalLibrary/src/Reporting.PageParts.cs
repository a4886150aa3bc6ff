/*
 * Draws the fixed parts of printed and PDF report pages: watermark footers, signature lines, a
 * vertical column of software details along the left margin, a thermal receipt shown in print
 * preview, and a one-page sales comparison. Most helpers draw on the Graphics of a
 * PrintPageEventArgs passed in by a caller's PrintPage handler; DrawSideMark and
 * DrawProformaFooter draw on a PdfSharp XGraphics instead. Text comes from Prt and Prt2 lookups,
 * WaterMarkProcessing and WaterMark2, and nothing is drawn outside these calls. SuperReport shares
 * state with the rest of the class through Invoice, fx and the static-style Sale object, whose
 * load and reset must bracket the drawing.
 */
using System;
using System.Linq;
using generalTools;

using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using PdfSharp;
using Microsoft.Win32;
using System.IO.Compression;
namespace LocalLibrary
{
    public partial class Reporting
    {
        // printedItens and printedContents hold what a print job has drawn, joined by ";"
        private static bool IsPrinted(string printed, string item)
        {
            // Wrapping both sides in ";" makes only whole entries match: with printed "A;AB", item
            // "AB" is found but "B" is not. A null or empty printed list becomes ";;" and matches
            // no non-empty item, and an item that itself contains ";" is matched as a run of
            // consecutive entries.
            return (";" + printed + ";").Contains(";" + item + ";");
        }

        /// <summary>
        /// True when at least one non-blank entry of list is missing from printedItens; blank
        /// entries are ignored, so an empty or all-blank array gives false, and a null array makes
        /// Array.Exists throw.
        /// </summary>
        private bool HasUnprinted(string[] list)
        {
            return Array.Exists(list, x => !string.IsNullOrWhiteSpace(x) && !IsPrinted(printedItens, x));
        }

        #region A4 pdf

        /// <summary>
        /// Draws a 0.5-wide horizontal rule across the page at y = 1045 and the watermark text 15
        /// units below it, at (20, 1060).
        /// </summary>
        private void foot(ref PrintPageEventArgs e)
        {
            Font font8 = new Font("Courier New", 6);
            SolidBrush blackBrush = new SolidBrush(Color.Black);
            Pen pen = new Pen(Color.Black, float.Parse("0.5".Replace(LTool.o, LTool.r)));

            e.Graphics.DrawLine(pen, 0, 1045, 900, 1045);
            e.Graphics.DrawString(WaterMarkProcessing(), font8, blackBrush, new PointF(20, 1060));
        }
        /// <summary>
        /// Draws only the watermark text at (20, 1060), with no rule line; Stock3,
        /// PrintSallerInformation and the two barcode finishers below draw the same text at the
        /// same spot.
        /// </summary>
        private void Footer(ref PrintPageEventArgs e)
        {
            Font font8 = new Font("Courier New", 6);
            SolidBrush blackBrush = new SolidBrush(Color.Black);
            Pen pen = new Pen(Color.Black, float.Parse("0.5".Replace(LTool.o, LTool.r)));
            e.Graphics.DrawString(WaterMarkProcessing(), font8, blackBrush, new PointF(20, 1060));
        }

        private void Stock3(PrintPageEventArgs e)
        {
            Font font8 = new Font("Courier New", 6);
            SolidBrush blackBrush = new SolidBrush(Color.Black);
            Pen pen = new Pen(Color.Black, float.Parse("0.5".Replace(LTool.o, LTool.r)));
            e.Graphics.DrawString(WaterMarkProcessing(), font8, blackBrush, new PointF(20, 1060));
        }

        private void PrintSallerInformation(PrintPageEventArgs e)
        {
            Font font8 = new Font("Courier New", 6);
            SolidBrush blackBrush = new SolidBrush(Color.Black);
            Pen pen = new Pen(Color.Black, float.Parse("0.5".Replace(LTool.o, LTool.r)));
            e.Graphics.DrawString(WaterMarkProcessing(), font8, blackBrush, new PointF(20, 1060));
        }

        private void FinishBarcodesAutoPage(PrintPageEventArgs e)
        {
            Font font8 = new Font("Courier New", 6);
            SolidBrush blackBrush = new SolidBrush(Color.Black);
            Pen pen = new Pen(Color.Black, float.Parse("0.5".Replace(LTool.o, LTool.r)));
            e.Graphics.DrawString(WaterMarkProcessing(), font8, blackBrush, new PointF(20, 1060));
        }

        private void FinishBarcodesManualPage(PrintPageEventArgs e)
        {
            Font font8 = new Font("Courier New", 6);
            SolidBrush blackBrush = new SolidBrush(Color.Black);
            Pen pen = new Pen(Color.Black, float.Parse("0.5".Replace(LTool.o, LTool.r)));
            e.Graphics.DrawString(WaterMarkProcessing(), font8, blackBrush, new PointF(20, 1060));
        }

        /// <summary>
        /// Same as the other finishers but 10 units higher, at y = 1050; FinishSalesFullReportPage
        /// uses the same position.
        /// </summary>
        private void FinishSalesShortReportPage(PrintPageEventArgs e)
        {
            Font font8 = new Font("Courier New", 6);
            SolidBrush blackBrush = new SolidBrush(Color.Black);
            Pen pen = new Pen(Color.Black, float.Parse("0.5".Replace(LTool.o, LTool.r)));
            e.Graphics.DrawString(WaterMarkProcessing(), font8, blackBrush, new PointF(20, 1050));
        }
        private void FinishSalesFullReportPage(PrintPageEventArgs e)
        {
            Font font8 = new Font("Courier New", 6);
            SolidBrush blackBrush = new SolidBrush(Color.Black);
            Pen pen = new Pen(Color.Black, float.Parse("0.5".Replace(LTool.o, LTool.r)));
            e.Graphics.DrawString(WaterMarkProcessing(), font8, blackBrush, new PointF(20, 1050));
        }

        /// <summary>
        /// Writes four software details as a vertical column, one character at a time, down the
        /// left edge at x = 3; any failure while reading the values or drawing is swallowed, so a
        /// partial column may remain.
        /// </summary>
        private void Print_Footer(ref PrintPageEventArgs e)
        {
            try
            {
                Font font8 = new Font("Courier New", 6);
                SolidBrush blackBrush = new SolidBrush(Color.Black);

                float top = 620;
                // "&" is put between the four values so the loop below can tell where one value
                // ends and the next begins.
                string waterMark = Prt.Get_String("SoftwareCompany") + "&" + Prt.Get_String("SoftwareName") + "&" + Prt.Get_String("SoftwareHelpLine") + "&" + Prt.Get_String("SoftwareEmail");

                // Removing spaces keeps the column free of empty character slots; it also removes
                // any spaces inside each value.
                waterMark = waterMark.Replace(" ", "");

                int length = waterMark.Length;

                // Each character moves down 7 units and each "&" 9 units, starting below 620: for
                // "AB&C", A lands at 627, B at 634, & at 643 and C at 650.
                for (int i = 0; i < length; i++)
                {
                    // The separator is drawn with a white brush, which on a white page leaves a
                    // slightly wider gap between values rather than a visible "&".
                    if (waterMark[i] == '&')
                    {
                        top = top + 9;
                        blackBrush = new SolidBrush(Color.White);
                    }
                    else
                    {
                        top = top + 7;
                        blackBrush = new SolidBrush(Color.Black);
                    }

                    e.Graphics.DrawString(waterMark[i].ToString(), font8, blackBrush, new PointF(3, top));
                }
            }
            catch (Exception) { };
        }
        /// <summary>
        /// Same vertical column as Print_Footer but without the try/catch, so a failure in a lookup
        /// or in drawing propagates to the caller; WebSite, both DrawPageEnd overloads and
        /// PrintStore below repeat the same steps.
        /// </summary>
        private void End(ref PrintPageEventArgs e)
        {
            Font font8 = new Font("Courier New", 6);
            SolidBrush blackBrush = new SolidBrush(Color.Black);

            float top = 620;

            string waterMark = Prt.Get_String("SoftwareCompany") + "&" + Prt.Get_String("SoftwareName") + "&" + Prt.Get_String("SoftwareHelpLine") + "&" + Prt.Get_String("SoftwareEmail");
            waterMark = waterMark.Replace(" ", "");

            int length = waterMark.Length;

            for (int i = 0; i < length; i++)
            {
                if (waterMark[i] == '&')
                {
                    top = top + 9;
                    blackBrush = new SolidBrush(Color.White);
                }
                else
                {
                    top = top + 7;
                    blackBrush = new SolidBrush(Color.Black);
                }

                e.Graphics.DrawString(waterMark[i].ToString(), font8, blackBrush, new PointF(3, top));
            }
        }

        private void WebSite(ref PrintPageEventArgs e)
        {
            Font font8 = new Font("Courier New", 6);
            SolidBrush blackBrush = new SolidBrush(Color.Black);

            float top = 620;

            string waterMark = Prt.Get_String("SoftwareCompany") + "&" + Prt.Get_String("SoftwareName") + "&" + Prt.Get_String("SoftwareHelpLine") + "&" + Prt.Get_String("SoftwareEmail");
            waterMark = waterMark.Replace(" ", "");

            int length = waterMark.Length;

            for (int i = 0; i < length; i++)
            {
                if (waterMark[i] == '&')
                {
                    top = top + 9;
                    blackBrush = new SolidBrush(Color.White);
                }
                else
                {
                    top = top + 7;
                    blackBrush = new SolidBrush(Color.Black);
                }

                e.Graphics.DrawString(waterMark[i].ToString(), font8, blackBrush, new PointF(3, top));
            }
        }

        /// <summary>
        /// Draws two signature lines with a label under each, "Entregue" on the left and "Recebido"
        /// on the right; the dashes sit 15 units above the labels, and the caller supplies the font
        /// and brush, which are only read.
        /// </summary>
        private void SignBox(ref PrintPageEventArgs e, ref Font font8, ref SolidBrush blackBrush)
        {

            e.Graphics.DrawString("Entregue", font8, blackBrush, new PointF(185, 1030));
            e.Graphics.DrawString("Recebido", font8, blackBrush, new PointF(608, 1030));

            e.Graphics.DrawString("---------------------------", font8, blackBrush, new PointF(145, 1015));
            e.Graphics.DrawString("---------------------------", font8, blackBrush, new PointF(562, 1015));
        }
        /// <summary>
        /// Draws the PDF company line from WaterMarkProcessingPdf at (20, 1075), 15 units lower
        /// than the other watermark footers, using the caller's brush.
        /// </summary>
        private void Footer(ref PrintPageEventArgs e, ref SolidBrush wmBlackBrush)
        {
            Font wmF8 = new Font("Courier New", 6);
            Pen pen = new Pen(Color.Black, float.Parse("0.5".Replace(LTool.o, LTool.r)));

            e.Graphics.DrawString(WaterMarkProcessingPdf(), wmF8, wmBlackBrush, new PointF(20, 1075));


        }
        /// <summary>
        /// Builds one line of company details, skipping any value that is blank, with every kept
        /// value preceded by four spaces; any exception yields an empty string.
        /// </summary>
        private string WaterMarkProcessingPdf()
        {
            try
            {
                string waterMark = "";

                string[] comaniInfo = new string[] { Prt.Get_String("CompanyName"), Prt.Get_String("Nuit"), Prt.Get_String("Tel"), Prt.Get_String("Address"), Prt.Get_String("Email") };

                // The name at index 0 keeps no label; the other four get one only when they have
                // content, so a blank value never produces a bare label.
                if (!string.IsNullOrWhiteSpace(comaniInfo[1])) { comaniInfo[1] = "NUIT: " + comaniInfo[1]; }
                if (!string.IsNullOrWhiteSpace(comaniInfo[2])) comaniInfo[2] = "Tel: " + comaniInfo[2];
                if (!string.IsNullOrWhiteSpace(comaniInfo[3])) comaniInfo[3] = "Address: " + comaniInfo[3];
                if (!string.IsNullOrWhiteSpace(comaniInfo[4])) comaniInfo[4] = "Email: " + comaniInfo[4];

                // For example, with name "X", a blank NUIT and Tel "123", the result is "    X
                // Tel: 123".
                foreach (string cc in comaniInfo)
                {
                    if (!string.IsNullOrWhiteSpace(cc))
                        waterMark += "    " + cc;
                }
                return waterMark;
            }
            catch (Exception) { return ""; }


        }

        /// <summary>
        /// Graphics overload of the vertical side column, for callers that draw outside a PrintPage
        /// event.
        /// </summary>
        private void DrawPageEnd(ref Graphics graphics)
        {
            Font font8 = new Font("Courier New", 6);
            SolidBrush blackBrush = new SolidBrush(Color.Black);

            float top = 620;

            string waterMark = Prt.Get_String("SoftwareCompany") + "&" + Prt.Get_String("SoftwareName") + "&" + Prt.Get_String("SoftwareHelpLine") + "&" + Prt.Get_String("SoftwareEmail");
            waterMark = waterMark.Replace(" ", "");

            int length = waterMark.Length;

            for (int i = 0; i < length; i++)
            {
                if (waterMark[i] == '&')
                {
                    top = top + 9;
                    blackBrush = new SolidBrush(Color.White);
                }
                else
                {
                    top = top + 7;
                    blackBrush = new SolidBrush(Color.Black);
                }

                graphics.DrawString(waterMark[i].ToString(), font8, blackBrush, new PointF(3, top));
            }

        }

        /// <summary>
        /// Same vertical column as the Graphics overload, drawn through the event's Graphics.
        /// </summary>
        private void DrawPageEnd(ref PrintPageEventArgs e)
        {
            Font font8 = new Font("Courier New", 6);
            SolidBrush blackBrush = new SolidBrush(Color.Black);
            float top = 620;

            string waterMark = Prt.Get_String("SoftwareCompany") + "&" + Prt.Get_String("SoftwareName") + "&" + Prt.Get_String("SoftwareHelpLine") + "&" + Prt.Get_String("SoftwareEmail");
            waterMark = waterMark.Replace(" ", "");

            int length = waterMark.Length;

            for (int i = 0; i < length; i++)
            {
                if (waterMark[i] == '&')
                {
                    top = top + 9;
                    blackBrush = new SolidBrush(Color.White);
                }
                else
                {
                    top = top + 7;
                    blackBrush = new SolidBrush(Color.Black);
                }

                e.Graphics.DrawString(waterMark[i].ToString(), font8, blackBrush, new PointF(3, top));
            }
        }

        /// <summary>
        /// Same vertical column again at the same coordinates.
        /// </summary>
        private void PrintStore(ref PrintPageEventArgs e)
        {
            Font font8 = new Font("Courier New", 6);
            SolidBrush blackBrush = new SolidBrush(Color.Black);
            float top = 620;


            string waterMark = Prt.Get_String("SoftwareCompany") + "&" + Prt.Get_String("SoftwareName") + "&" + Prt.Get_String("SoftwareHelpLine") + "&" + Prt.Get_String("SoftwareEmail");
            waterMark = waterMark.Replace(" ", "");

            int length = waterMark.Length;

            for (int i = 0; i < length; i++)
            {
                if (waterMark[i] == '&')
                {
                    top = top + 9;
                    blackBrush = new SolidBrush(Color.White);
                }
                else
                {
                    top = top + 7;
                    blackBrush = new SolidBrush(Color.Black);
                }

                e.Graphics.DrawString(waterMark[i].ToString(), font8, blackBrush, new PointF(3, top));
            }
        }

        /// <summary>
        /// Same signature lines and labels as SignBox, at the same coordinates.
        /// </summary>
        private void PrintFooter(ref PrintPageEventArgs e, ref Font font8, ref SolidBrush blackBrush)
        {

            e.Graphics.DrawString("Entregue", font8, blackBrush, new PointF(185, 1030));
            e.Graphics.DrawString("Recebido", font8, blackBrush, new PointF(608, 1030));

            e.Graphics.DrawString("---------------------------", font8, blackBrush, new PointF(145, 1015));
            e.Graphics.DrawString("---------------------------", font8, blackBrush, new PointF(562, 1015));
        }
        /// <summary>
        /// Draws the text from WaterMark2 at (10, 1075) with the caller's brush; DrawProformaFooter
        /// puts the same text at the same point on a PDF page.
        /// </summary>
        private void PrintOtherFooter(ref PrintPageEventArgs e, ref SolidBrush blackBrush)
        {
            Font font8 = new Font("Courier New", 6);
            Pen pen = new Pen(Color.Black, float.Parse("0.5".Replace(LTool.o, LTool.r)));

            e.Graphics.DrawString(WaterMark2(), font8, blackBrush, new PointF(10, 1075));


        }
        /// <summary>
        /// PdfSharp version of the vertical side column: same string, same 620 start and same 7 and
        /// 9 unit steps, using the stock XBrushes instead of new brushes.
        /// </summary>
        private void DrawSideMark(ref PdfSharp.Drawing.XGraphics gfx)
        {
            PdfSharp.Drawing.XFont font8;
            PdfSharp.Drawing.XSolidBrush blackBrush;

            font8 = new PdfSharp.Drawing.XFont("Courier New", 6);
            blackBrush = PdfSharp.Drawing.XBrushes.Black;

            float top = 620;

            string waterMark = Prt.Get_String("SoftwareCompany") + "&" + Prt.Get_String("SoftwareName") + "&" + Prt.Get_String("SoftwareHelpLine") + "&" + Prt.Get_String("SoftwareEmail");
            waterMark = waterMark.Replace(" ", "");

            int length = waterMark.Length;

            for (int i = 0; i < length; i++)
            {
                if (waterMark[i] == '&')
                {
                    top = top + 9;
                    // As in the GDI+ versions, separators are drawn in white so the gap between
                    // values shows but the "&" does not.
                    blackBrush = PdfSharp.Drawing.XBrushes.White;
                }
                else
                {
                    top = top + 7;
                    blackBrush = PdfSharp.Drawing.XBrushes.Black;
                }

                gfx.DrawString(waterMark[i].ToString(), font8, blackBrush, new PdfSharp.Drawing.XPoint(3, top));

            }
        }

        /// <summary>
        /// Draws WaterMark2 at (10, 1075) on the PDF page in 6-point Courier New.
        /// </summary>
        private void DrawProformaFooter(ref PdfSharp.Drawing.XGraphics gfx)
        {
            PdfSharp.Drawing.XFont font8;
            PdfSharp.Drawing.XSolidBrush blackBrush;
            Pen pen;

            font8 = new PdfSharp.Drawing.XFont("Courier New", 6);
            blackBrush = PdfSharp.Drawing.XBrushes.Black;
            pen = new Pen(Color.Black, float.Parse("0.5".Replace(LTool.o, LTool.r)));


            gfx.DrawString(WaterMark2(), font8, blackBrush, new PdfSharp.Drawing.XPoint(10, 1075));

        }

        #endregion

        #region Thermal

        /// <summary>
        /// Shows a receipt for one invoice in a print preview dialog; the page handler reloads the
        /// sale, builds the receipt text into Invoice and draws it, and the call does not return
        /// until the dialog closes.
        /// </summary>
        private void SuperReport(string invoiceNumber, decimal totalPrice, string tax, int totalItemsQuantity, string[] companyInformation)
        {
            PrintDocument p = new PrintDocument();
            // The item list is taken from Invoice before the handler runs, because the handler
            // overwrites Invoice; each time the preview renders the page, it rebuilds from this
            // saved list instead of nesting the previous receipt inside itself.
            string itemList = Invoice;
            // The handler draws a single page, since HasMorePages keeps its default of false; any
            // exception is appended as text to fx and the rest of the page is not drawn.
            p.PrintPage += delegate(object sender, PrintPageEventArgs e)
            { 
                try
                {
                    // Sale.data must hold the tax type at index 0 and the tax value at index 1
                    // after loading, since both are read immediately.
                    Sale.LoadByInvoice(invoiceNumber);

                    string taxType = Sale.data[0];
                    string taxValue = Sale.data[1];

                    // TaxProcess is called with the same arguments for each of its four results:
                    // index 0 is the tax amount, 1 and 2 the discount label and amount, 3 the net
                    // value printed last.
                    string TX01 = LTool.TaxProcess(totalPrice, taxType, taxValue)[0];
                    string TX02 = LTool.TaxProcess(totalPrice, taxType, taxValue)[1];
                    string TX03 = LTool.TaxProcess(totalPrice, taxType, taxValue)[2];
                    string TX04 = LTool.TaxProcess(totalPrice, taxType, taxValue)[3];

                    // A result of "-" means the line does not apply, so the IVA or DESC line is
                    // left out entirely instead of printed with a dash.
                    if (TX01 == "-") TX01 = "";
                    else TX01 = "\n\nIVA " + tax + "                   " + TX01;

                    if (TX03 == "-") TX03 = "";
                    else TX03 = "\n\nDESC " + TX02 + "             " + TX03;



                    // Receipt layout, top to bottom: company details, date and time, a rule, the
                    // item list, total quantity, total value with optional tax and discount lines,
                    // net value and a closing thanks line.
                    Invoice = CompanyInfoProcess() + "\n" +
                                 Tool.CurrentDate() + "   " + Tool.CurrentTime() + "\n" +
                                "-----------------------------------------------------\n\n" +
                                "LISTA DE ITENS\n\n" + itemList +
                                "\n\n" + "QT TOTAL    " + totalItemsQuantity.ToString(Tool.Q) + "  itens" + "\n\n" +
                                "VALOR TOTAL      " + totalPrice.ToString(LTool.QuerencyR) + TX01 + TX03 + "\n\n" +
                                "VALOR LÍQUIDO     " + TX04 + "\n\n" + "-----------------------------------------------------\n" + "OBRIGADO PELA PREFERÊNCIA\n\n";

                    Font font7 = new Font("Arial", 7);

                    Font font2 = new Font("Arial", 6);
                    SolidBrush brush = new SolidBrush(Color.Black);
                    // A missing or unreadable logo.png is not fatal: the error text is stored in
                    // fx and the receipt is still drawn, starting at y = 120 below the logo area.
                    try { e.Graphics.DrawImage(Image.FromFile("logo.png"), 1, 5, 150, 70); }
                    catch (Exception imageError) { fx = imageError.ToString(); }
                    e.Graphics.DrawString(Invoice, font7, brush, 0.0f, 120);
                    // DevLoge is a local function, so it can be called here before its declaration
                    // and still reach e, font2 and brush.
                    DevLoge();

                    // Sale is reset only after the page is drawn, so each render loads the invoice
                    // fresh.
                    Sale.Reset();

                    // Writes the system values and the website text in one row at y = 1049, then a
                    // single "." at y = 1100 below them.
                    void DevLoge()
                    {
                        e.Graphics.DrawString(system.PosWare.ToString(), font2, brush, new PointF(2, 1049));
                        e.Graphics.DrawString(system.SolmeRo.ToString(), font2, brush, new PointF(40, 1049));
                        e.Graphics.DrawString(Prt.Get_String(system.SoftwareWebsite), font2, brush, new PointF(80, 1049));
                        e.Graphics.DrawString(".", font2, brush, new PointF(1, 1100));
                    }
                }
                catch (Exception ex)
                { fx = fx + "\n\n" + ex.ToString(); }
          
            };
            // The preview dialog renders the document, which fires the PrintPage handler; the
            // handler can run again if the preview is printed.
            System.Windows.Forms.PrintPreviewDialog preview = new System.Windows.Forms.PrintPreviewDialog();
            preview.Document = p;
            preview.ShowDialog();

            // Builds the receipt header from companyInformation, which must have at least five
            // entries, otherwise the index error is caught and the header is empty.
            string CompanyInfoProcess()
            {
                try
                {
                    string waterMark = "";

                    // A clone is edited so the labels and line breaks added here never accumulate
                    // in the caller's array across repeated renders.
                    string[] comaniInfo = (string[])companyInformation.Clone();

                    if (!string.IsNullOrWhiteSpace(comaniInfo[2])) comaniInfo[2] = "\nTel: " + comaniInfo[2];
                    // Addresses of 20 or more characters are split after the 20th: a 25-character
                    // address becomes its first 20 characters, a line break and the last 5; one of
                    // exactly 20 just gains a trailing break.
                    if (!string.IsNullOrWhiteSpace(comaniInfo[3])) comaniInfo[3] = "\nEnder: " + (comaniInfo[3].Length >= 20 ? comaniInfo[3].Insert(20, "\n") : comaniInfo[3]);
                    if (!string.IsNullOrWhiteSpace(comaniInfo[4])) comaniInfo[4] = "\nEmail: " + comaniInfo[4];

                    foreach (string cc in comaniInfo)
                    {
                        if (!string.IsNullOrWhiteSpace(cc))
                            waterMark += "    " + cc;
                    }
                    return waterMark;
                }
                catch (Exception) { return ""; }


            }
        }
        #endregion

        #region Comparison

        /// <summary>
        /// Returns a handler that draws the comparison of two sales periods and their variances on
        /// one page; the arrays are captured, so they are read when printing happens, not when this
        /// method is called.
        /// </summary>
        private PrintPageEventHandler SalesComparisonPage(string[] data1, string[] data2, string[] variances)
        {
            return delegate(object sender, PrintPageEventArgs e)
            {
                try
                {
                    // The comparison always fits one page, so printing stops after it; any
                    // exception inside leaves the page partly drawn with no message.
                    e.HasMorePages = false;

                    SolidBrush blackBrush = new SolidBrush(Color.Black);
                    Font font12 = new Font("Courier New", 12, FontStyle.Regular);

                    try { e.Graphics.DrawImage(Image.FromFile("logo.png"), 300, 5, 250, 100); }
                    catch (Exception) { }

                    string period1 = data1[0];
                    // A period containing a slash or backslash is treated as a date and converted
                    // by Tool.StringMonthDate; otherwise it is taken as a month and the financial
                    // year is appended, giving e.g. "3/" plus the year.
                    if (period1.Contains("\\") || period1.Contains("/")) period1 = Tool.StringMonthDate(period1);
                    else period1 = period1 + "/" + Prt2.Get_String(key.FinancialYear);

                    string period2 = data2[0];
                    if (period2.Contains("\\") || period2.Contains("/")) period2 = Tool.StringMonthDate(period2);
                    else period2 = period2 + "/" + Prt2.Get_String(key.FinancialYear);

                    e.Graphics.DrawString(Prt2.Get_String(key.ReportType), font12, blackBrush, new PointF(50, 110));
                    e.Graphics.DrawString(period1 + "  VS  " + period2, font12, blackBrush, new PointF(50, 128));

                    // Sections start at y = 250, 500 and 750; only the two sales sections split
                    // into a second column, and variances get their separator after the third line
                    // instead of the fourth.
                    DrawSection("==SALES 1 RESULTS==", data1, 250, 4, true);
                    DrawSection("==SALES 2 RESULTS==", data2, 500, 4, true);
                    DrawSection("==VARIANCES==", variances, 750, 3, false);

                    DrawFooter();

                    void DrawSection(string title, string[] lines, int sectionTop, int separatorAfter, bool splitIndicators)
                    {
                        int y = sectionTop;
                        float x = 50;
                        int row = 1;

                        e.Graphics.DrawString(title, font12, blackBrush, new PointF(x, y));

                        foreach (string line in lines)
                        {
                            // Blank lines are skipped before row is incremented, so they neither
                            // take space nor count toward the separator position.
                            if (string.IsNullOrWhiteSpace(line)) continue;

                            if (splitIndicators && line.Contains("INDICATORS"))
                            {
                                x = 500;
                                y = sectionTop;
                            }
                            else y += 30;

                            e.Graphics.DrawString(line, font12, blackBrush, new PointF(x, y));

                            // After the separatorAfter-th drawn line, a dashed rule goes 18 units
                            // lower at x = 30; with sectionTop 250 and four lines, they sit at
                            // 280, 310, 340 and 370, the rule at 388 and a fifth line at 418.
                            if (row++ == separatorAfter)
                            {
                                y += 18;
                                e.Graphics.DrawString("----------------------------------------------------------------------------", font12, blackBrush, new PointF(30, y));
                            }
                        }
                    }

                    // Draws the same watermark text at (20, 1060) as the A4 finishers.
                    void DrawFooter()
                    {
                        Font font8 = new Font("Courier New", 6);
                        SolidBrush footerBrush = new SolidBrush(Color.Black);
                        Pen pen = new Pen(Color.Black, float.Parse("0.5".Replace(LTool.o, LTool.r)));
                        e.Graphics.DrawString(WaterMarkProcessing(), font8, footerBrush, new PointF(20, 1060));
                    }
                }
                catch (Exception) { }
            };
        }

        #endregion
    }
}
