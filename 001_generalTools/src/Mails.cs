/*
 * Fills HTML and plain-text email templates from disk and sends them over SMTP with SSL, returning
 * true on success and false on any failure that reaches the outer catch. SendMail fills license
 * and date placeholders, while SendByUser first turns contact details into HTML link fragments and
 * an encoded logo. Both pass a two-column table of placeholder and value to ReplacePlaceholders,
 * then add recipients, alternate views and attachments before sending. When a send fails, the
 * exception text is kept in the public fields fx and sx for the caller to read afterwards.
 */
using System.Net.Mail;

namespace generalTools
{
    using System;
    using System.IO;
    using System.Net;
    using System.Text;

    public class Mails
    {
        /// <summary>
        /// Set to error.ToString(), stack trace included, when a send fails; a later successful
        /// send does not clear it, so read it only right after a false return.
        /// </summary>
        public string fx = "";
        /// <summary>
        /// Set to just error.Message of the same failure that filled fx.
        /// </summary>
        public string sx = "";

        /// <summary>
        /// Supplies the date strings used for the currentDate and currentMonthAndYear placeholders.
        /// </summary>
        Tools Tool = new Tools();

        /// <summary>
        /// Applies the rows in order, so a value inserted by an earlier row is searched by every
        /// later row; for example "Hi {{recipientName}}" with the row {"{{recipientName}}", "Ana"}
        /// becomes "Hi Ana".
        /// </summary>
        public string ReplacePlaceholders(string template, string[,] replacements)
        {
            string result = template;
            // Column 0 of each row is the placeholder and column 1 is its replacement; a table
            // with zero rows returns the template unchanged.
            for (int i = 0; i < replacements.GetLength(0); i++)
            {
                string placeholder = replacements[i, 0];
                string value = replacements[i, 1];
                // A null value removes the placeholder, while a null or empty placeholder makes
                // string.Replace throw, which the callers' outer catch turns into a false return.
                result = result.Replace(placeholder, value);
            }
            return result;
        }

        public bool SendMail(
                          string smtpHost,
                          int smtpPort,
                          string smtpUsername,
                          string smtpPassword,
                          string smtpFrom,
                          string smtpSenderName,
                          string[] to,
                          string[] cc,
                          string[] bcc,
                          string recipientName,
                          string subject,
                          string[] attachments,
                          string htmlTemplatePath,
                          string textTemplatePath,
                          string licenseType,
                          string licenseActivationDateTime,
                          string startDate,
                          string endDate)
        {
            try
            {
                // Both templates are read before any mail object exists, so a missing file ends
                // the call with false and nothing sent.
                string htmlTemplate = File.ReadAllText(htmlTemplatePath);
                string textTemplate = File.ReadAllText(textTemplatePath);

                // footerYear comes from the local clock at the moment of sending.
                string[,] replacements = new string[,]
                {
                    { "{{recipientName}}", recipientName },
                    { "{{footerYear}}", DateTime.Now.Year.ToString() },
                    { "{{licenseType}}", licenseType },
                    { "{{licenseActivationDateTime}}", licenseActivationDateTime },
                    { "{{currentDate}}", Tool.Date_StringMonth() },
                    { "{{currentMonthAndYear}}", Tool.CurrentMonthAndYear() },
                    { "{{startDate}}", startDate },
                    { "{{endDate}}", endDate }
                };
                // The same table fills both templates, so any placeholder in either file is
                // replaced.
                htmlTemplate = ReplacePlaceholders(htmlTemplate, replacements);
                textTemplate = ReplacePlaceholders(textTemplate, replacements);

                using SmtpClient smtp = new SmtpClient(smtpHost, smtpPort)
                {
                    Credentials = new NetworkCredential(smtpUsername, smtpPassword),
                    EnableSsl = true
                };

                using MailMessage mail = new MailMessage
                {
                    From = new MailAddress(smtpFrom, smtpSenderName, Encoding.UTF8),
                    Subject = subject,
                };

                // A null to array or a malformed address throws here and aborts the whole send
                // with false.
                foreach (string t in to)
                {
                    mail.To.Add(t);
                }

                // One try wraps the whole loop, so the first bad address skips it and every later
                // cc entry, and a null cc array adds no cc at all instead of failing the send.
                try
                {
                    foreach (string i in cc)
                    {
                        mail.CC.Add(i);
                    }
                }
                catch (Exception) { }

                try
                {
                    foreach (string i in bcc)
                    {
                        mail.Bcc.Add(i);
                    }
                }
                catch (Exception) { }

                // No Body is set; the HTML and plain-text versions travel only as these two
                // alternate views.
                AlternateView htmlView = AlternateView.CreateAlternateViewFromString(htmlTemplate, null, "text/html");
                AlternateView textView = AlternateView.CreateAlternateViewFromString(textTemplate, null, "text/plain");

                mail.AlternateViews.Add(htmlView);
                mail.AlternateViews.Add(textView);

                // Each attachment has its own try, so an unreadable path drops only that file, but
                // a null attachments array throws and returns false.
                foreach (string t in attachments)
                {
                    try
                    {
                        mail.Attachments.Add(new Attachment(t));
                    }
                    catch (Exception) { }
                }

                // Send blocks until the server answers; the using declarations dispose the message
                // and client when the try block exits either way.
                smtp.Send(mail);
                return true;
            }
            catch (Exception error)
            {
                fx = error.ToString();
                sx = error.Message;
                return false;

            }
        }


        /// <summary>
        /// Same send sequence as SendMail, but the table carries user contact details, an assembled
        /// contact block and an inline logo instead of license data.
        /// </summary>
        public bool SendByUser(
                          string smtpHost,
                          int smtpPort,
                          string smtpUsername,
                          string smtpPassword,
                          string smtpFrom,
                          string smtpSenderName,
                          string[] to,
                          string[] cc,
                          string[] bcc,
                          string recipientName,
                          string subject,
                          string[] attachments,
                          string htmlTemplatePath,
                          string textTemplatePath,
                          string userCustomer,
                          string userCompany,
                          string userEmail,
                          string userCell,
                          string userAddress,
                          string userLogoPath,
                          string userWhatsapp,
                          string userWebsite)
        {
            try
            {
                string htmlTemplate = File.ReadAllText(htmlTemplatePath);
                string textTemplate = File.ReadAllText(textTemplatePath);


                // Encoded before templating; any exception from it lands in the outer catch and
                // returns false.
                string base64Image = Tools.EncodeImageToBase64(userLogoPath);
                // Fixed value passed to the template whatever the logo file's real format.
                string imageMimeType = "image/png";

                // Only non-blank values are wrapped; blank ones keep their original empty,
                // whitespace or null value.
                if (!string.IsNullOrWhiteSpace(userCompany))
                {
                    userCompany = "<a href='#' style='margin-right: 10px; color: #777;'>" + userCompany + "</a>";
                }
                if (!string.IsNullOrWhiteSpace(userAddress))
                {
                    userAddress = "<a href='#' style='margin-right: 10px; color: #777;'>" + userAddress + "</a><br/>";
                }
                if (!string.IsNullOrWhiteSpace(userCell))
                {
                    // For example, a cell value of 555 becomes an anchor whose href is tel:555
                    // with a telephone icon class.
                    userCell = "<a href=tel:" + userCell + " style='margin-right: 10px;' class='bi bi-telephone fs-3'></a>";
                }
                if (!string.IsNullOrWhiteSpace(userWhatsapp))
                {
                    userWhatsapp = "<a href='https://wa.me/" + userWhatsapp + "' style='margin-right: 10px;' class='bi bi-whatsapp fs-3'></a>";
                }
                if (!string.IsNullOrWhiteSpace(userEmail))
                {
                    userEmail = "<a href='mailto:" + userEmail + "' style='margin-right: 10px;' class='bi bi-envelope fs-3'></a>";
                }
                if (!string.IsNullOrWhiteSpace(userWebsite))
                {
                    userWebsite = "<a href='" + userWebsite + "' style='margin-right: 10px;' class='bi bi-globe fs-3'></a>";
                }
                // Built in the fixed order company, address, cell, WhatsApp, email, website; null
                // parts add nothing to the concatenation.
                string userContacts = userCompany + userAddress + userCell + userWhatsapp + userEmail + userWebsite;


                // The single-field placeholders receive the already wrapped HTML fragments, not
                // the raw values.
                string[,] replacements = new string[,]
                {
                    { "{{recipientName}}", recipientName },
                    { "{{footerYear}}", DateTime.Now.Year.ToString() },
                    { "{{currentDate}}", Tool.Date_StringMonth() },
                    { "{{userCustomer}}", userCustomer },
                    { "{{userCompany}}", userCompany },
                    { "{{userEmail}}", userEmail },
                    { "{{userCell}}", userCell },
                    { "{{userAddress}}", userAddress },
                    { "{{base64Image}}", base64Image },
                    { "{{imageMimeType}}", imageMimeType },
                    { "{{userContacts}}", userContacts }
                };
                htmlTemplate = ReplacePlaceholders(htmlTemplate, replacements);
                // The text template is filled from the same table, so its contact placeholders
                // also receive HTML markup.
                textTemplate = ReplacePlaceholders(textTemplate, replacements);

                using SmtpClient smtp = new SmtpClient(smtpHost, smtpPort)
                {
                    Credentials = new NetworkCredential(smtpUsername, smtpPassword),
                    EnableSsl = true
                };

                using MailMessage mail = new MailMessage
                {
                    From = new MailAddress(smtpFrom, smtpSenderName, Encoding.UTF8),
                    Subject = subject
                };

                // Recipient, view and attachment handling matches SendMail, including which
                // failures skip entries and which abort the send.
                foreach (string t in to)
                {
                    mail.To.Add(t);
                }

                try
                {
                    foreach (string i in cc)
                    {
                        mail.CC.Add(i);
                    }
                }
                catch (Exception) { }

                try
                {
                    foreach (string i in bcc)
                    {
                        mail.Bcc.Add(i);
                    }
                }
                catch (Exception) { }

                AlternateView htmlView = AlternateView.CreateAlternateViewFromString(htmlTemplate, null, "text/html");
                AlternateView textView = AlternateView.CreateAlternateViewFromString(textTemplate, null, "text/plain");

                mail.AlternateViews.Add(htmlView);
                mail.AlternateViews.Add(textView);

                foreach (string t in attachments)
                {
                    try
                    {
                        mail.Attachments.Add(new Attachment(t));
                    }
                    catch (Exception) { }
                }

                smtp.Send(mail);
                return true;
            }
            catch (Exception error)
            {
                // Same error capture as SendMail, overwriting the details from any earlier
                // failure.
                fx = error.ToString();
                sx = error.Message;
                return false;
            }
        }
    }
}
