/*
 * Builds report documents and emails them through the mail helper, either for one item's low stock
 * or on a schedule for daily, weekly and monthly sales. The scheduled path is ReportSendMail,
 * which blocks basic licenses, then COD, which checks the configured hour and weekday settings and
 * calls the daily, weekly and monthly senders. Each sender exports documents through Doc, loads
 * recipients and SMTP login through EmailSetup, then sends. On success it writes a history entry
 * and shows a message box. The Tools, Property, Properts and Licenses fields are shared state that
 * each entry point recreates before use.
 */
using System;
using System.Windows.Forms;

namespace LocalLibrary
{
    /// <summary>
    /// Uses MessageBox after a successful send, so a UI thread is expected to be present.
    /// </summary>
    public class Emails
    {
        private Property Prt;
        /// <summary>
        /// Holds report settings and SMTP login. COD reads its schedule keys, so it must be set
        /// before COD runs.
        /// </summary>
        private generalTools.Properts Prt2;
        private generalTools.Tools Tool;
        /// <summary>
        /// Writes the exported documents. Their file paths come back from DocsPath() by position.
        /// </summary>
        private tmpOffice Doc = new tmpOffice();
        private generalTools.Mails Mail = new generalTools.Mails();
        private generalTools.Licenses License;

        /// <summary>
        /// Holds the reason ReportSendMail returned false when the license check blocks it. Nothing
        /// else sets it.
        /// </summary>
        public string sx = "";
        private Security Security = new Security();

        //Email Details
        private string senderName = null;
        /// <summary>
        /// Address lists come from single setting strings split on ';'. For example, "a@x;b@x"
        /// gives two entries.
        /// </summary>
        private string[] to = null;
        private string[] cc = null;
        private string[] bcc = null;
        private string recipientName = null;


        /// <summary>
        /// Must run before any SendMail call, because smtpUsername and smtpPassword are assigned
        /// only here. It also replaces the helper objects that ReportSendMail created.
        /// </summary>
        private void EmailSetup()
        {
            // load configs
            Tool = new generalTools.Tools();
            Prt = new Property();
            Prt2 = new generalTools.Properts();
            License = new generalTools.Licenses();

            // start
            Tool.Library();

            // Email/SMTP details
            senderName = Prt.Get_String("SoftwareName");
            // The to, cc and bcc lists are each split from their own setting on ';'.
            to = Tool.WordsSplit(Prt.Get_String("AutoReportSenderMailTo"), ';');
            cc = Tool.WordsSplit(Prt.Get_String("AutoReportSenderMailCC"), ';');
            bcc = Tool.WordsSplit(Prt.Get_String("AutoReportSenderMailBcc"), ';');
            recipientName = Prt.Get_String("CompanyName");
            smtpUsername = Prt2.Get_String("AutoReportSmtpUsername");
            smtpPassword = Prt2.Get_String("AutoReportSmtpPassword");
        }

        // Your SMTP server settings
        private string smtpHost = "smtp.ipage.com";
        private int smtpPort = 587;
        /// <summary>
        /// Stays null until EmailSetup assigns it.
        /// </summary>
        private string smtpUsername;
        private string smtpPassword;
        private string smtpFrom = "reports@sender.example";

        //CORE //CORE //CORE


        /// <summary>
        ///  Sends auomatic report to the configured email
        /// </summary>
        /// <returns></returns>
        public bool ReportSendMail()
        {
            // load configs
            Tool = new generalTools.Tools();
            // Recreated on every call, so settings changed since the last run are read again.
            Prt = new Property();
            Prt2 = new generalTools.Properts();
            License = new generalTools.Licenses();

            // start
            Tool.Library();

            //
            // This tool is not allowed for basic licenses
            //
            if (License.IsBasic())
            {
                // Returns before COD, so nothing is exported or sent under a basic license.
                sx = "This tool is only allowed for the Enterprise license type";
                return false;
            }


            //
            // Decide if it is time to run any tool
            //
            return COD();
        }

        /// <summary>
        /// Sends one immediate alert for itemId, without the license or schedule checks that the
        /// scheduled reports go through.
        /// </summary>
        public bool SendLowStockEmailReport(int itemId)
        {

            //
            // Create office document
            //
            Doc.ExportLowStockToWord(itemId);

            //
            // Setup email configuration
            //
            EmailSetup();


            // Email content
            string subject = "Alerta de Níveis Baixos de Stock no PosWare";
            // Attaches only DocsPath() position 5, which the Word export just above is expected to
            // fill.
            string[] attachments = { Doc.DocsPath()[5] };
            string templatePath = @"templates\pt\mail-templates-1\stocklowLevelWarning.html";
            string templatePath2 = @"templates\pt\mail-templates-2\stocklowLevelWarning.txt";
            string imagePath = null;

            string embeddedImage = null;

            // Send email
            if (Mail.SendMail(smtpHost, smtpPort,
                smtpUsername, smtpPassword, smtpFrom, senderName,
                to, cc, bcc,
                recipientName,
                subject, attachments, templatePath, templatePath2, imagePath, embeddedImage,"",""))
            {
                // The history entry is tagged with the financial year read from Prt2 and with the
                // current user.
                string logmsg = "Low Stock Report Send - SUCCESS";
                History.Add(logmsg, Prt2.Get_String(key.FinancialYear), Security.CurrentUser());
                MessageBox.Show(logmsg, system.PosWare.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return true;
            }


            // if mail failed
            return false;
        }


        //PRIVATE //PRIVATE//PRIVATE//PRIVATE//PRIVATE//PRIVATE//PRIVATE//PRIVATE//PRIVATE//PRIVATE//PRIVATE//PRIVATE//PRIVATE

        private bool COD()
        {
            try
            {
                // Decide when to send automatic report
                if (Prt2.Get_Int("AutoReportSendHour") != Tool.Hour())
                {
                    // Outside the configured hour nothing is sent. For example, a setting of 9
                    // matches only when Tool.Hour() is 9, so repeated calls within that hour can
                    // send more than once.
                    return false;
                }

                // Decide if it is time to run any tool
                bool todayIsMyAutoReportDay = Prt2.Get_String("AutoReportWeeksDays").Contains(DateTime.Today.DayOfWeek.ToString());
                // Both weekday tests are substring checks of the English day name, such as
                // "Monday", against the setting text. A setting like "Monday;Friday" matches on
                // either day.
                bool dtw = Prt2.Get_String("WeeklyReportSendDay").Contains(DateTime.Today.DayOfWeek.ToString());
                bool monthly = Prt2.Get_Bool("SendMonthlyReports");
                // Whether Saturday counts as a working day changes which date counts as the
                // month's last working day.
                bool monthlyToday = Tool.IsTodayMonthLastWorkinDay(Prt2.Get_Bool("SatIsAWorkingDay"));

                // Run tools here
                if (todayIsMyAutoReportDay)
                {
                    // The daily, weekly and monthly checks are independent, so one call can send
                    // up to three emails.
                    SendDailyReport();
                }

                // The senders' results are ignored, so COD still returns true when a send fails.
                if (dtw)
                {
                    SendWeeklyReport();
                }

                // Both conditions are needed: the monthly setting enabled and today being the last
                // working day.
                if (monthly == true && monthlyToday == true)
                {
                    SendMonthlyReport();
                }

                //
                // Done
                //
                return true;
            }
            catch (Exception a)
            {
                // Any exception from settings, export or sending ends the run, and the result is
                // false.
                return false;
            }

        }

        private bool SendDailyReport()
        {
            // ReportType and ReportDate are stored before Report() runs, so the exports that
            // follow happen after they are set.
            Prt2.Set_String(key.ReportType, "DailySells");
            Prt2.Set_String(key.ReportDate, Tool.CurrentDate());
            return Report();
        }

        /// <summary>
        /// Sets no ReportType or ReportDate, so the last stored values stay in effect.
        /// </summary>
        private bool SendWeeklyReport()
        {
            return ReportW();
        }

        private bool SendMonthlyReport()
        {
            // Stores the current month as the report date instead of the current day.
            Prt2.Set_String(key.ReportType, "MontlySells");
            Prt2.Set_String(key.ReportDate, Tool.CurrentMonth());
            return Rep_();
        }

        private bool Report()
        {
            //
            // Create office document
            Doc.ExportSalesToExel();
            // Both sales exports run before the attachment paths are read at positions 0 to 2.
            Doc.ExportSalesToWord();

            //
            // Setup email configuration
            //
            EmailSetup();


            // Email content
            string subject = "Relatório Diário de Vendas - Resumo do Seu Negócio pelo PosWare";
            // DocsPath() is called once for each attachment, and the paths are read by fixed
            // position.
            string[] attachments = { Doc.DocsPath()[0], Doc.DocsPath()[1], Doc.DocsPath()[2] };
            string templatePath = @"templates\pt\mail-templates-1\salesReportDaily.html";
            string templatePath2 = @"templates\pt\mail-templates-2\salesReportDaily.txt";
            string imagePath = null;

            string embeddedImage = null;

            // Send email
            if (Mail.SendMail(smtpHost, smtpPort,
                smtpUsername, smtpPassword, smtpFrom, senderName,
                to, cc, bcc,
                recipientName,
                subject, attachments, templatePath, templatePath2, imagePath, embeddedImage,"",""))
            {
                // Daily, weekly and monthly sends share the same history text and message, so the
                // log does not say which report went out.
                History.Add("Sales report automatic delivery - SUCCESS", Prt2.Get_String(key.FinancialYear), Security.CurrentUser());
                MessageBox.Show("Email sent sucessfuly to customer", system.PosWare.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return true;
            }

            // if mail failed
            return false;
        }

        private bool ReportW()
        {
            //
            // Create office document
            Doc.ExportSalesToExel();
            Doc.ExportSalesToWord();

            // EmailSetup runs after the exports, reloading recipients and SMTP login before the
            // send.
            EmailSetup();

            // Email content
            string subject = "Relatório Semanal de Vendas - Resumo do Seu Negócio pelo PosWare";
            // Uses the same attachments as the daily report. Only the subject and templates
            // differ.
            string[] attachments = { Doc.DocsPath()[0], Doc.DocsPath()[1], Doc.DocsPath()[2] };
            string templatePath = @"templates\pt\mail-templates-1\salesReportWeekly.html";
            string templatePath2 = @"templates\pt\mail-templates-2\salesReportWeekly.txt";
            string imagePath = null;
            string img = null;
            string img2 = null;
            string img3 = null;

            // Send email
            if (Mail.SendMail(smtpHost, smtpPort,
                smtpUsername, smtpPassword, smtpFrom, senderName,
                to, cc, bcc,
                recipientName,
                subject, attachments, templatePath, templatePath2, imagePath, img, img2, img3))
            {
                History.Add("Sales report automatic delivery - SUCCESS", Prt2.Get_String(key.FinancialYear), Security.CurrentUser());
                MessageBox.Show("Email sent sucessfuly to customer", system.PosWare.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return true;
            }

            // if mail failed
            return false;
        }

        private bool Rep_()
        {
            //
            // Create office document
            Doc.ExportSalesToExel();
            Doc.ExportSalesToWord();
            Doc.ExportCostsToExel();
            // Stock exports are added to the monthly set, along with the sales, costs and insights
            // documents.
            Doc.ExportCurrentStockToExel();
            Doc.ExportCurrentStockToWord();
            Doc.ExportCurrentStockToWord();
            Doc.ExportExtensivSalesInsightsToWord();
            EmailSetup();

            // Email content
            string subject = "Relatório Mensal de Vendas - Resumo do Seu Negócio pelo PosWare";
            // Attaches DocsPath() positions 0, 1, 2, 3, 5, 6 and 7, which is seven files, and
            // skips position 4.
            string[] attachments = { Doc.DocsPath()[0], Doc.DocsPath()[1], Doc.DocsPath()[2], Doc.DocsPath()[3], Doc.DocsPath()[5], Doc.DocsPath()[6],Doc.DocsPath()[7] };
            string templatePath = @"templates\pt\mail-templates-1\salesReportMontthly.html";
            string templatePath2 = @"templates\pt\mail-templates-2\salesReportMontthly.txt";
            string imagePath = null;
            string img = null;
            string img2 = null;
            string img3 = null;

            // Send email
            if (Mail.SendMail(smtpHost, smtpPort,
                smtpUsername, smtpPassword, smtpFrom, senderName,
                to, cc, bcc,
                recipientName,
                subject, attachments, templatePath, templatePath2, imagePath, img, img2, img3))
            {
                History.Add("Sales report automatic delivery - SUCCESS", Prt2.Get_String(key.FinancialYear), Security.CurrentUser());
                MessageBox.Show("Email sent sucessfuly to customer", system.PosWare.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return true;
            }

            // if mail failed
            return false;
        }
    }
}
