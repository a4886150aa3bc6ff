/*
 * Declares the shared state of Reporting and builds and emails proforma invoices.
 * RenderPdfToMemoryStream draws a one-page proforma with PDFsharp from one invoice's sale rows and
 * from settings read through Prt2, then records a new proforma through Sale. It returns the PDF in
 * a MemoryStream rewound to the start. SendProformaByEmail has TmpProforma_Email_PrintPage draw
 * onto a bitmap through GeneratePdf and saves that image as an A4 PDF in a dated folder under the
 * Desktop. It then passes the file to Mails.SendByUser and logs the result to History. SendEmail
 * sends a file directly through SmtpClient using the same SMTP fields.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using System.Data.SQLite;
using System.Drawing;
using System.Drawing.Printing;
using PdfSharp;
using System.IO;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using System.Net.Mail;
using System.Data.SqlTypes;
using System.Net;
using Microsoft.Win32;
using generalTools;
namespace LocalLibrary
{
    public partial class Reporting
    {
        /// <summary>
        /// CURRENT_USER and FINANCIAL_YEAR are passed to History.Add when an email attempt is
        /// logged.
        /// </summary>
        public string CURRENT_USER = null;
        public string FINANCIAL_YEAR = null;
        public string CURRENCY = null;

        string smtpHost = "smtp.ipage.com";
        int smtpPort = 587;
        /// <summary>
        /// The credentials are read from Prt2 on each access, so changes to those properties apply
        /// to the next send.
        /// </summary>
        string smtpUsername => Prt2.Get_String("SmtpUsername");
        string smtpPassword => Prt2.Get_String("SmtpPassword");
        string smtpFrom = "sender@mailer.example"; //Sender email

        /// <summary>
        /// 3 or 7 chooses the barcode grid. Any other value prints pages with no header and no
        /// images.
        /// </summary>
        int tmpbarCodeSize = 0;
        /// <summary>
        /// Starts at 1 and rises each time a barcode page fills its grid.
        /// </summary>
        int pageNumber = 1;
        string Invoice = null;
        /// <summary>
        /// True while the next detail page should carry the column header. The sales handlers set
        /// it after the totals page and clear it once the first detail page fills.
        /// </summary>
        bool PrintHeader = true;

        Items Iten = new Items();
        Supliyers Suppliyer = new Supliyers();
        Customer Customer = new Customer();
        Salles Sale = new Salles();
        LocalTools LTool = new LocalTools();
        generalTools.Tools Tool = new generalTools.Tools();
        KeshFlow KFlow = new KeshFlow();
        Property Prt = new Property();
        History History = new History();
        Security Security = new Security();
        Properts Prt2 = new Properts();
        Costs Cost = new Costs();
        CostInvoiceMaker CostInvoice = new CostInvoiceMaker();

        Mails Mail = new Mails();

        PrintPreviewDialog PrintPreview = new PrintPreviewDialog();

        private int newPage = 0;
        /// <summary>
        /// Holds sales row ids, each followed by ';', so that later pages of the same job skip rows
        /// already printed.
        /// </summary>
        private string printedContents = "";
        private decimal negativeBalance = 0;
        private decimal positiveBalance = 0;
        private String finalBalance = null;
        /// <summary>
        /// True until the sales handlers have drawn their totals page.
        /// </summary>
        private bool resumePage = true;
        int o = 0;
        /// <summary>
        /// Starts as "." and gains ";"-prefixed barcode paths or "w{i}r" slot ids as images are
        /// drawn.
        /// </summary>
        string printedItens = ".";
        int p = 0;
        
        /// <summary>
        /// Draws a proforma for the given invoice number on a fresh PDF page. The document is saved
        /// after the try block, so a failure during drawing or saving to Sale still returns a PDF
        /// holding whatever was drawn, and the error is shown in a message box.
        /// </summary>
        public System.IO.MemoryStream RenderPdfToMemoryStream(string invoice)
        {
            // Create a MemoryStream for the PDF
            MemoryStream memoryStream = new MemoryStream();

            // Create a PdfDocument
            PdfSharp.Pdf.PdfDocument document = new PdfSharp.Pdf.PdfDocument();

            // Create a PdfPage
            PdfSharp.Pdf.PdfPage page = document.AddPage();

            // Create an XGraphics object from the page
            PdfSharp.Drawing.XGraphics gfx = PdfSharp.Drawing.XGraphics.FromPdfPage(page);
            // Everything from reading settings to recording the proforma shares this one handler.
            try
            {
                Tool.Library();
                LTool.Library();

                string font_name = "Times New Roman";

                PdfSharp.Drawing.XBrush fc_black = PdfSharp.Drawing.XBrushes.Black;
                PdfSharp.Drawing.XBrush fc_red = PdfSharp.Drawing.XBrushes.Red;
                PdfSharp.Drawing.XBrush fc_brush = PdfSharp.Drawing.XBrushes.White;
                PdfSharp.Drawing.XBrush fc_blue_midnight = PdfSharp.Drawing.XBrushes.MidnightBlue;

                Font fr = new Font(font_name, 7);
                System.Drawing.Pen pen = new Pen(Color.Black, 1);
                PdfSharp.Drawing.XPen borderPen = new PdfSharp.Drawing.XPen(PdfSharp.Drawing.XColor.FromKnownColor(PdfSharp.Drawing.XKnownColor.Black), float.Parse("0.5".Replace(Tool.o, Tool.r)));
                PdfSharp.Drawing.XPen borderSpecialPen = new PdfSharp.Drawing.XPen(PdfSharp.Drawing.XColor.FromKnownColor(PdfSharp.Drawing.XKnownColor.Black), float.Parse("1.5".Replace(Tool.o, Tool.r)));

                PdfSharp.Drawing.XFont fr_normalst = new PdfSharp.Drawing.XFont(font_name, 8, XFontStyleEx.Bold);
                PdfSharp.Drawing.XFont fr_normalx = new PdfSharp.Drawing.XFont(font_name, 8, XFontStyleEx.Regular);
                PdfSharp.Drawing.XFont fr_normal = new PdfSharp.Drawing.XFont(font_name, 7, XFontStyleEx.Regular);
                PdfSharp.Drawing.XFont fr_normals = new PdfSharp.Drawing.XFont(font_name, 5, XFontStyleEx.Regular);
                PdfSharp.Drawing.XFont fr_normalsx = new PdfSharp.Drawing.XFont(font_name, 9, XFontStyleEx.Regular);
                PdfSharp.Drawing.XFont fr_normalxx = new PdfSharp.Drawing.XFont(font_name, 12, XFontStyleEx.Regular);
                PdfSharp.Drawing.XFont fr_normalxxx = new PdfSharp.Drawing.XFont(font_name, 11, XFontStyleEx.Regular);

                PdfSharp.Drawing.XFont fcs = new PdfSharp.Drawing.XFont(font_name, 8, XFontStyleEx.Regular);
                PdfSharp.Drawing.XFont f = new PdfSharp.Drawing.XFont(font_name, 8, XFontStyleEx.Regular);

                PdfSharp.Drawing.XFont fsc = new PdfSharp.Drawing.XFont(font_name, 17, XFontStyleEx.Regular);
                PdfSharp.Drawing.XFont fsca = new PdfSharp.Drawing.XFont(font_name, 15, XFontStyleEx.Bold);
                PdfSharp.Drawing.XFont fss = new PdfSharp.Drawing.XFont(font_name, 10, XFontStyleEx.Regular);
                PdfSharp.Drawing.XFont fshs = new PdfSharp.Drawing.XFont(font_name, 28, XFontStyleEx.Regular);

                // The seller's address lines start at y 200 and sit 15 apart.
                int yPoint = 200;

                string SpecialNotes = Prt2.Get_String("ProformaTerms");
                // The try also covers a null ProformaTerms value, whose Length would throw. In
                // that case the text is left as read.
                try
                {
                    // Terms longer than 74 characters get a line break inserted at index 74, and
                    // only at that one place.
                    if (SpecialNotes.Length > 74)
                    {
                        SpecialNotes = Prt2.Get_String("ProformaTerms").Insert(74, "\n");
                    }
                }
                catch (Exception) { }

                string ProformaExtraNotes = Prt2.Get_String("ProformaOtherDetails");
                string ExpiringDate = Tool.StringMonthDate(Prt2.Get_String("ProformaExpireDate"));
                string v_CustomerPName = Prt2.Get_String("ProformaContactPersonName");
                string v_CustomerPCell = Prt2.Get_String("ProformaContactPersonCell");
                string v_CustomerPEmail = Prt2.Get_String("ProformaContactPersonEmail");

                string BankName = Prt2.Get_String("BankName");
                string BankAccount = Prt2.Get_String("BankAccount");
                string BankAccountNIB = Prt2.Get_String("BankAccountNIB");
                string BankAccountTitular = Prt2.Get_String("BankAccountTitular");

                string TaxRegime = null;
                string DescountMethod = null;

                // The number printed in red is the next proforma number from Sale.ProformaNext.
                string ProformaInvoice = Sale.ProformaNext();
                decimal totalAmount = 0;

                String CurrentDate = Tool.StringMonthDate(Sale.DateByInvoice(invoice));

                string CustomerName = Sale.CustomerNameByInvoice(invoice);
                string CustomerAddr = Sale.CustomerAddressByInvoice(invoice);
                string CustomerNUIT = Sale.CustomerNuitByInvoice(invoice);

                // When the invoice has no customer name, the temporary customer properties are
                // used instead. They are read before RandomCustomerDataReset, which is called
                // next, so that order must stay.
                if (String.IsNullOrWhiteSpace(CustomerName))
                {
                    CustomerName = Prt2.Get_String("TmpCustomerName");
                    CustomerAddr = Prt2.Get_String("TmpCustomerAddress");
                    CustomerNUIT = Prt2.Get_String("TmpCustomerNuit");
                    RandomCustomerDataReset();
                }

                try
                {
                    gfx.DrawImage(PdfSharp.Drawing.XImage.FromFile("logo.png"), 86, 85, 150, 109);
                }
                catch (Exception) { }


                foreach (string txt in SallerInformation())
                {
                    gfx.DrawString(txt, fcs, fc_black, new PdfSharp.Drawing.XPoint(89, yPoint));
                    yPoint += 15;
                }
                // Fixed at 344 whatever the number of seller lines, which is where the item table
                // header sits.
                yPoint = 344;

                gfx.DrawString("FACTURA PROFORMA", fsca, fc_blue_midnight, new PdfSharp.Drawing.XPoint(570, 120));

                gfx.DrawRectangle(borderPen, 599, 171, 176, 60);//FACTURA N
                gfx.DrawRectangle(XPens.WhiteSmoke, 600, 198, 174, 17);
                gfx.DrawString(ProformaInvoice, fsca, fc_red, new PdfSharp.Drawing.XPoint(639, 172));
                gfx.DrawString("Original", fr_normalsx, fc_black, new PdfSharp.Drawing.XPoint(660, 155));
                gfx.DrawString("Data:  " + CurrentDate, fr_normalsx, fc_black, new PdfSharp.Drawing.XPoint(620, 199));
                gfx.DrawString("Exp:   " + ExpiringDate, fr_normalsx, fc_black, new PdfSharp.Drawing.XPoint(620, 216));

                gfx.DrawRectangle(XPens.MidnightBlue, 85, 275, 190, 12);
                gfx.DrawString("CLIENTE", fr_normalst, fc_brush, new PdfSharp.Drawing.XPoint(86, 275));
                gfx.DrawString("NOME:     " + CustomerName, f, fc_black, new PdfSharp.Drawing.XPoint(86, 289));
                gfx.DrawString("ENDEREÇO: " + CustomerAddr, f, fc_black, new PdfSharp.Drawing.XPoint(86, 302));
                gfx.DrawString("NUIT:     " + CustomerNUIT, f, fc_black, new PdfSharp.Drawing.XPoint(86, 315));

                // The header band spans x 85–775. The vertical lines below make the columns QT
                // (85–135), description (135–550), unit price (550–659) and total (659–775),
                // running from y 344 to 764.
                gfx.DrawRectangle(XPens.MidnightBlue, 85, 342, 690, 17);
                gfx.DrawString("QT", fr_normalst, fc_brush, new PdfSharp.Drawing.XPoint(100, yPoint));
                gfx.DrawString("DESCRIÇÃO", fr_normalst, fc_brush, new PdfSharp.Drawing.XPoint(289, yPoint));
                gfx.DrawString("PREÇO UNIT", fr_normalst, fc_brush, new PdfSharp.Drawing.XPoint(570, yPoint));
                gfx.DrawString("PREÇO TOTAL", fr_normalst, fc_brush, new PdfSharp.Drawing.XPoint(680, yPoint));

                gfx.DrawLine(borderPen, 85, 344, 85, 764);
                gfx.DrawLine(borderPen, 135, 344, 135, 764);
                gfx.DrawLine(borderPen, 550, 344, 550, 764);
                gfx.DrawLine(borderPen, 659, 344, 659, 764);
                gfx.DrawLine(borderPen, 775, 344, 775, 764);

                yPoint += 15;
                float yPoint_2 = yPoint;

                // The lines start at y 359 and sit 15 apart. The first 28 span the full table (359
                // to 764). The last 5 (779 to 839) cover only the total column and frame the four
                // totals rows. yPoint ends at 359 + 33·15 = 854.
                for (int i = 0; i < 33; i++)
                {
                    if (i < 28)
                        gfx.DrawLine(borderPen, 85, yPoint, 775, yPoint);
                    else
                        gfx.DrawLine(borderPen, 659, yPoint, 775, yPoint);
                    yPoint += 15;
                }

                if (Prt2.Get_String(key.ReportType) == "DailyInvoices")
                {
                    Sale.LoadByDate(Prt2.Get_String(key.ReportDate));
                }
                if (Prt2.Get_String(key.ReportType) == "MontlyInvoices")
                {
                    Sale.LoadByMonth(int.Parse(Prt2.Get_String(key.ReportDate)));
                }
                // Rows come from LoadByInvoices, which is the last load made before reading
                // Sale.loader.
                Sale.LoadByInvoices(invoice);
                while (Sale.loader.Read())
                {
                    string Name = Sale.loader.GetString(3);

                    int Quantity = Sale.loader.GetInt32(6);
                    // The unit price is parsed like the report prices, with Tool.o and the
                    // currency text removed. The line price is unit × quantity, for example 250 ×
                    // 4 = 1000, which is added to totalAmount.
                    decimal unitPice = decimal.Parse(Sale.loader.GetString(5).Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), null));
                    decimal price = unitPice * Quantity;

                    totalAmount += price;

                    // These are taken from each row in turn, so the last row's tax regime and
                    // discount method are the ones passed to TaxProcess. With no rows, both stay
                    // null.
                    TaxRegime = Sale.loader["TaxRegime"].ToString();
                    DescountMethod = Sale.loader["DescountMethod"].ToString();

                    gfx.DrawString(Quantity.ToString(Tool.Q), fr_normal, fc_black, new PdfSharp.Drawing.XPoint(95, yPoint_2 + 2));
                    gfx.DrawString(Name, fr_normal, fc_black, new PdfSharp.Drawing.XPoint(140, yPoint_2 + 2));
                    gfx.DrawString(unitPice.ToString(LTool.QuerencyR), fr_normal, fc_black, new PdfSharp.Drawing.XPoint(xPosition(unitPice.ToString(LTool.QuerencyR), "+", 2), yPoint_2 + 2));
                    gfx.DrawString(price.ToString(LTool.QuerencyR), fr_normal, fc_black, new PdfSharp.Drawing.XPoint(xPosition(price.ToString(LTool.QuerencyR), "+", 117), yPoint_2 + 2));

                    // Items sit 15 apart from y 361. The grid has 28 rows, and each further item
                    // is drawn 15 lower, into the totals area.
                    yPoint_2 += 15;

                }
                // Elements 0 to 3 of the TaxProcess result fill the IVA row, the DISC label, the
                // discount row and the TOTAL row.
                string SST = LTool.TaxProcess(totalAmount, TaxRegime, DescountMethod)[0];
                string TaxTitle = LTool.TaxProcess(totalAmount, TaxRegime, DescountMethod)[1];
                string Discount = LTool.TaxProcess(totalAmount, TaxRegime, DescountMethod)[2];
                string Total = LTool.TaxProcess(totalAmount, TaxRegime, DescountMethod)[3];

                gfx.DrawLine(borderPen, 659, yPoint - 75, 659, yPoint - 15);
                gfx.DrawLine(borderPen, 775, yPoint - 75, 775, yPoint - 15);
                gfx.DrawLine(borderSpecialPen, 550, yPoint - 30, 659, yPoint - 30);


                // With yPoint at 854, the four totals rows sit at y 780, 795, 810 and 825, inside
                // the total-column lines drawn by the loop.
                gfx.DrawRectangle(XPens.WhiteSmoke, 660, yPoint - 74, 114, 13);
                gfx.DrawRectangle(XPens.WhiteSmoke, 660, yPoint - 59, 114, 13);
                gfx.DrawRectangle(XPens.WhiteSmoke, 660, yPoint - 44, 114, 13);
                gfx.DrawRectangle(XPens.WhiteSmoke, 660, yPoint - 29, 114, 13);

                gfx.DrawString("SUBTOTAL", fr_normalx, fc_black, new PdfSharp.Drawing.XPoint(595, yPoint - 74));
                gfx.DrawString("IVA 16%", fr_normalx, fc_black, new PdfSharp.Drawing.XPoint(610, yPoint - 59));
                gfx.DrawString("DISC " + TaxTitle, fr_normalx, fc_black, new PdfSharp.Drawing.XPoint(605, yPoint - 44));
                gfx.DrawString("TOTAL", fr_normalst, fc_black, new PdfSharp.Drawing.XPoint(615, yPoint - 29));

                gfx.DrawString(totalAmount.ToString(LTool.QuerencyR), fr_normalx, fc_black, new PdfSharp.Drawing.XPoint(xPosition(totalAmount.ToString(LTool.QuerencyR), "+", 113), yPoint - 74));
                gfx.DrawString(SST, fr_normalx, fc_black, new PdfSharp.Drawing.XPoint(xPosition(SST, "+", 113), yPoint - 59));
                gfx.DrawString(Discount, fr_normalx, fc_black, new PdfSharp.Drawing.XPoint(xPosition(Discount, "+", 113), yPoint - 44));
                gfx.DrawString(Total, fr_normalst, fc_black, new PdfSharp.Drawing.XPoint(xPosition(Total, "+", 112), yPoint - 29));

                gfx.DrawRectangle(XPens.MidnightBlue, 400, 275, 375, 12);
                gfx.DrawString("PESSOA DE CONTACTO", fr_normalst, fc_brush, new PdfSharp.Drawing.XPoint(401, 275));
                gfx.DrawString("NOME:  " + v_CustomerPName, fr_normalx, fc_black, new PdfSharp.Drawing.XPoint(401, 289));
                gfx.DrawString("CELL:  " + v_CustomerPCell, fr_normalx, fc_black, new PdfSharp.Drawing.XPoint(401, 302));
                gfx.DrawString("EMAIL: " + v_CustomerPEmail, fr_normalx, fc_black, new PdfSharp.Drawing.XPoint(401, 315));

                // yPoint becomes 869, so the terms box spans y 839–884 at x 85–550, to the left of
                // the totals.
                yPoint += 15;

                gfx.DrawRectangle(XPens.MidnightBlue, 85, yPoint - 30, 465, 12);
                gfx.DrawString("TERMOS DE VENDAS E OUTROS COMPROMISSOS", fr_normalst, fc_brush, new PdfSharp.Drawing.XPoint(86, yPoint - 30));
                gfx.DrawString(SpecialNotes, fr_normalx, fc_black, new PdfSharp.Drawing.XPoint(86, yPoint - 15));

                gfx.DrawLine(borderPen, 85, yPoint - 30, 550, yPoint - 30);
                gfx.DrawLine(borderPen, 85, yPoint + 15, 550, yPoint + 15);
                gfx.DrawLine(borderPen, 85, yPoint - 30, 85, yPoint + 15);
                gfx.DrawLine(borderPen, 550, yPoint - 30, 550, yPoint + 15);

                // The details band then sits at y 899, and the bank lines run from y 929 to 994.
                yPoint += 45;
                gfx.DrawRectangle(XPens.MidnightBlue, 85, yPoint - 15, 690, 12);
                gfx.DrawString("DETALHES ADICIONAIS", fr_normalst, fc_brush, new PdfSharp.Drawing.XPoint(86, yPoint - 15));
                gfx.DrawString(ProformaExtraNotes, fr_normalst, fc_black, new PdfSharp.Drawing.XPoint(300, yPoint));
                gfx.DrawString("Detalhes Bancarios:", fr_normalst, fc_black, new PdfSharp.Drawing.XPoint(86, yPoint + 15));
                gfx.DrawString(BankName, fr_normalst, fc_black, new PdfSharp.Drawing.XPoint(86, yPoint + 35));
                gfx.DrawString("Numero de Conta: " + BankAccount, fr_normalst, fc_black, new PdfSharp.Drawing.XPoint(86, yPoint + 50));
                gfx.DrawString("NIB: " + BankAccountNIB, fr_normalst, fc_black, new PdfSharp.Drawing.XPoint(86, yPoint + 65));
                gfx.DrawString("Titular: " + BankAccountTitular, fr_normalst, fc_black, new PdfSharp.Drawing.XPoint(86, yPoint + 80));

                DrawProformaFooter(ref gfx);

                // Recording comes last and only when drawing did not throw. On a successful
                // Proforma_Add, with the expiry date converted by IntMonthDate, the source invoice
                // is marked as a copy, its non-invoice rows are removed and the stored Invoice
                // property is cleared. Sale is reset both before and after.
                Sale.Reset("", "");
                if (Sale.Proforma_Add(Tool.IntMonthDate(ExpiringDate)))
                {
                    Sale.SetProformaAsCopy(invoice);
                    Sale.RemoveNonInvoices(invoice);
                    Prt2.Remove(key.Invoice);
                }
                Sale.Reset("", "");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            // Save the document to the MemoryStream
            document.Save(memoryStream, false);

            // Rewound so the caller reads the PDF from its first byte.
            memoryStream.Position = 0; // Reset the stream position to the beginning

            return memoryStream;
        }

        /// <summary>
        /// WriteTo copies the whole buffer whatever the current Position. FileMode.Create replaces
        /// an existing file at filePath.
        /// </summary>
        static void SaveMemoryStreamToFile(MemoryStream memoryStream, string filePath)
        {
            // Create a file stream and write the contents of the MemoryStream to it
            using (FileStream fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
            {
                memoryStream.WriteTo(fileStream);
            }
        }

        /// <summary>
        /// Sends fileName as an attachment to the fixed recipientEmail, with a plain-text body and
        /// an HTML body read from the template files. It returns false and shows the exception text
        /// when reading a template, connecting or sending fails.
        /// </summary>
        private bool SendEmail(string fileName)
        {
            try
            {
                string recipientEmail = "recipient@mailer.example";
                string subject = "Factura Proforma";

                // Read the contents of your email templates from files
                string plainTextBody = File.ReadAllText("templates\\pt\\mail-templates-2\\UserProforma.txt");
                // Both template paths are relative, so they are resolved against the process's
                // working directory.
                string htmlBody = File.ReadAllText("templates\\pt\\mail-templates-1\\UserProforma.html");

                // On port 587, EnableSsl makes SmtpClient upgrade the connection with STARTTLS
                // before it sends the credentials.
                using var smtpClient = new SmtpClient(smtpHost, smtpPort)
                {
                    Credentials = new NetworkCredential(smtpUsername, smtpPassword),
                    EnableSsl = true // Use SSL/TLS for secure connection
                };

                using MailMessage mailMessage = new MailMessage
                {
                    From = new MailAddress(smtpFrom, system.PosWare.ToString(), System.Text.Encoding.UTF8),  // specify sender and display name in header of recieved email
                    Subject = subject
                };
               
                mailMessage.To.Add(recipientEmail);

                // Create alternate views (plain text and HTML)
                AlternateView plainTextView = AlternateView.CreateAlternateViewFromString(plainTextBody, null, "text/plain");
                // The plain-text view is added first and HTML second, so mail clients that support
                // both show the HTML.
                AlternateView htmlView = AlternateView.CreateAlternateViewFromString(htmlBody, null, "text/html");

                // Add alternate views to the mail message
                mailMessage.AlternateViews.Add(plainTextView);
                mailMessage.AlternateViews.Add(htmlView);

                // The Attachment opens the file here. Disposing mailMessage at the end of the
                // scope also disposes the attachment.
                mailMessage.Attachments.Add(new Attachment(fileName));//path tofile
                
                smtpClient.Send(mailMessage);

                MessageBox.Show("Proforma sent sucessfuly to customer");

                return true;
            }
            catch (Exception ex) {
                MessageBox.Show(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Builds the proforma PDF with GeneratePdf and emails it through Mails.SendByUser to the
        /// CustomerEmail property. The outcome is logged to History with FINANCIAL_YEAR and
        /// CURRENT_USER, and shown in a message box. The return value is true only when SendByUser
        /// succeeded.
        /// </summary>
        public bool SendProformaByEmail()
        {
            Tool.Library();
            LTool.Library();
            
            // Files are grouped under the Desktop by financial year, the current month and the
            // day. CreatFolder is called on the full path before anything is saved there.
            string printDocument = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "PosWare\\" + Prt2.Get_String(key.FinancialYear) + " Financial Year\\Proformas\\Sent By Email\\" + Tool.CurrentMonth() + "\\Day " + Tool.Day());
            Tool.CreatFolder(printDocument);

            // The name carries only the time to the second, so two sends in the same second on the
            // same day share one file name.
            string fileName = printDocument + "\\Proforma " + DateTime.Now.ToString("HHmmss") + ".pdf";
            // GeneratePdf catches its own exceptions, so this method goes on to the send step
            // whether or not the file was written.
            GeneratePdf(fileName);

            string fromDisplayName = Prt.Get_String("CompanyName");
            // You can add more email addresses here to send multiple users at once.
            string[] toClients = { Prt2.Get_String("CustomerEmail") };
            string[] cc = null;
            string[] bcc = null;
            string fromClient = Prt2.Get_String("CustomerName");
            string subject = "Factura Proforma";
            string[] attachmentFilename = { @fileName };
            string templateFilePath = @"templates\pt\mail-templates-1\UserProforma.html";
            string templatePlainTextFilePath = @"templates\pt\mail-templates-2\UserProforma.txt";

            string logo = "logo.png";
            string userName = Prt2.Get_String("CustomerName");
            string AppName = Prt.Get_String("CompanyName");
            string mail1 = Prt.Get_String("Email");
            string tel1 = Prt.Get_String("Tel");
            string tel2 = Prt.Get_String("Address");
            string a3 = null;
            string a4 = null;

            // SendByUser takes these values by position. The logo path, the company and contact
            // details and the two template paths are filled into the message on its side.
            if (Mail.SendByUser(smtpHost, smtpPort, smtpUsername, smtpPassword, smtpFrom, fromDisplayName, toClients, cc, bcc, fromClient, subject, attachmentFilename, templateFilePath, templatePlainTextFilePath, userName, AppName, mail1, tel1, tel2, logo, a3, a4))
            {
                string log = "SUCCESS - Proforma invoice sent by email - Receipt: " + userName;
                History.Add(log, FINANCIAL_YEAR, CURRENT_USER);
                MessageBox.Show("Proforma sent sucessfuly to customer", system.PosWare.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Information); return true;
            }
            else
            {
                string log = "FAIL - Proforma invoice sent by email - Receipt: " + userName;
                History.Add(log, FINANCIAL_YEAR, CURRENT_USER);
                // On failure, Mail.fx supplies the text shown to the user.
                MessageBox.Show(Mail.fx + "\n\nProforma fail to send", system.PosWare.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Warning); return false;
            }
        }

        /// <summary>
        /// Makes a one-page A4 PDF whose whole content is a raster image.
        /// TmpProforma_Email_PrintPage draws onto a bitmap sized for the page at 110 dpi, and the
        /// bitmap is then stretched over the page. Any exception is shown in a message box and no
        /// file is saved.
        /// </summary>
        private void GeneratePdf(string fileName)
        {
            try
            {
                // Create a new PDF document
                PdfSharp.Pdf.PdfDocument document = new PdfSharp.Pdf.PdfDocument();
                document.Info.Title = "PDF with System.Drawing.Printing";

                // Create a PDF page and get the graphics object
                PdfSharp.Pdf.PdfPage page = document.AddPage();
                page.Size = PageSize.A4;
                PdfSharp.Drawing.XGraphics xGraphics = PdfSharp.Drawing.XGraphics.FromPdfPage(page);

                // Set the resolution (DPI) for rendering
                int dpi = 110;

                // Calculate the required bitmap size based on the page size and resolution
                int bitmapWidth = (int)(page.Width.Inch * dpi);
                // A4 is about 8.27 × 11.69 inches, so at 110 dpi the bitmap is about 909 × 1286
                // pixels. The casts truncate any fraction.
                int bitmapHeight = (int)(page.Height.Inch * dpi);

                using (var bitmap = new System.Drawing.Bitmap(bitmapWidth, bitmapHeight))
                {
                    // Set the DPI and resolution for the bitmap
                    bitmap.SetResolution(dpi, dpi); // Set the resolution in DPI

                    // Get the graphics object from the bitmap
                    using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
                    {
                        graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                        // Anti-aliasing is turned on before drawing because the text becomes
                        // pixels and is not re-rendered later.
                        graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

                        System.Drawing.Printing.PrintDocument printDocument = new System.Drawing.Printing.PrintDocument();

                        // The handler gets page and margin bounds that both cover the full bitmap,
                        // the default page settings of a new PrintDocument, and the bitmap's
                        // Graphics.
                        TmpProforma_Email_PrintPage(printDocument, new System.Drawing.Printing.PrintPageEventArgs(graphics, new Rectangle(0, 0, bitmapWidth, bitmapHeight), new Rectangle(0, 0, bitmapWidth, bitmapHeight), printDocument.DefaultPageSettings), graphics);

                        // Convert the rendered bitmap to an image and draw it on the PDF page
                        using (var imageStream = new MemoryStream())
                        {
                            bitmap.Save(imageStream, System.Drawing.Imaging.ImageFormat.Png);
                            // XImage.FromStream needs the stream rewound to the start of the PNG
                            // data that was just written.
                            imageStream.Position = 0;

                            PdfSharp.Drawing.XImage pdfImage = PdfSharp.Drawing.XImage.FromStream(imageStream);

                            // Drawn at the page's full width and height, so the image fills the
                            // page with no margin.
                            xGraphics.DrawImage(pdfImage, 0, 0, page.Width, page.Height);
                        }
                    }
                }
                // Save the PDF document
                document.Save(fileName);
            }
            catch (Exception ex){ MessageBox.Show(ex.ToString()); }
        }
    }
}
