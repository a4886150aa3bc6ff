/*
 * Exercises generalTools classes, each test inside a fresh temporary folder from InTempFolder, so
 * every store the library creates relative to the current folder starts empty. The settings test
 * goes through Properts' typed setters and getters, keyed both by enum and by string. The log and
 * history tests first write rows and then read them back through the library's filters. The
 * licence tests run with no licence installed. The backup, mail and update tests check real files,
 * a local SMTP server and a running process.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Threading;
using generalTools;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Keys passed as enum values; the asserts read the same entries back by the enum's name, so
    /// Set_String(Setting.Tax, ...) and Get_String("Tax") must reach one entry.
    /// </summary>
    public enum Setting { Tax, IsNetworkDatabase, Copies }
    /// <summary>
    /// Passed to RunAutoBackUp; the zip is then looked for under a "PosWare Backups" folder.
    /// </summary>
    public enum Software { PosWare }

    public class PropertsTests : InTempFolder
    {
        [Fact]
        public void Settings_keep_strings_ints_and_bools_and_a_second_start_finds_the_store()
        {
            Properts settings = new Properts();
            Assert.True(settings.StartUP());
            // A fresh store answers the default currency, trailing space included, before anything
            // is set.
            Assert.Equal("MT ", settings.Get_String("Currency"));
            settings.Set_String("Currency", "USD");
            // A second StartUP must keep the stored value rather than write the default back.
            Assert.True(settings.StartUP());
            Assert.Equal("USD", settings.Get_String("Currency"));

            settings.Set_String(Setting.Tax, "IVA");
            settings.Set_Int("Copies", 3);
            settings.Set_Bool(Setting.IsNetworkDatabase, true);
            settings.Set_Bool("Printed", false);
            Assert.Equal("IVA", settings.Get_String("Tax"));
            Assert.Equal(3, settings.Get_Int(Setting.Copies));
            Assert.True(settings.Get_Bool("IsNetworkDatabase"));
            Assert.False(settings.Get_Bool("Printed"));

            Assert.True(settings.Remove(Setting.Tax));
            Assert.True(settings.Remove("Copies"));
            // Once removed, a string reads as null and an int as 0.
            Assert.Null(settings.Get_String(Setting.Tax));
            Assert.Equal(0, settings.Get_Int("Copies"));
        }
    }

    public class LogsTests : InTempFolder
    {
        [Fact]
        public void Logs_are_kept_in_the_financial_year_and_loaded_by_level()
        {
            Properts settings = new Properts();
            settings.StartUP();
            Directory.CreateDirectory("2026");
            settings.Set_String("FinancialYear", "2026");

            // The Logs store is expected inside the folder named by FinancialYear, so that setting
            // is written before StartUP.
            Assert.True(Logs.StartUP());
            Assert.True(File.Exists("2026/systemlgs.db"));
            Assert.True(Logs.Add("Info", "started", "", "test"));
            Assert.True(Logs.Add("Error", "disk full", "IOException", "test"));

            // Loading by a level returns only that level's rows; an empty level returns both.
            Assert.Equal(new[] { "disk full" }, Logs.LoadLoags("Error").Select(l => l.Message));
            Assert.Equal(2, Logs.LoadLoags("").Count);
        }
    }

    public class HistoryTests : InTempFolder
    {
        /// <summary>
        /// Writes straight into the History table with parameters, so the test controls the Date
        /// text that the filters later match.
        /// </summary>
        static void Insert(string database, string responsable, string operation, string date)
        {
            using (var connection = new SQLiteConnection("Data Source=" + database))
            {
                connection.Open();
                var command = new SQLiteCommand("INSERT INTO History (Responsable, Operation, Date) VALUES (@r, @o, @d)", connection);
                command.Parameters.AddWithValue("@r", responsable);
                command.Parameters.AddWithValue("@o", operation);
                command.Parameters.AddWithValue("@d", date);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Drains the reader that load leaves in history.loader and closes it, so load must be
        /// called before each use of this helper.
        /// </summary>
        static List<string> Operations(generalTools.History history)
        {
            var operations = new List<string>();
            while (history.loader.Read())
                operations.Add(history.loader["Operation"].ToString());
            history.loader.Close();
            return operations;
        }

        [Fact]
        public void History_loads_with_its_filters_and_is_erased()
        {
            var history = new generalTools.History();
            Assert.True(history.StartUP());
            Insert("archive.db", "ana", "Sale", "10 December 2026");
            Insert("archive.db", "rui", "Login", "11 December 2026");
            Insert("archive.db", "ana", "Login", "3 January 2027");

            // Null filters are not applied: only the responsable filter acts, keeping ana's Sale
            // and Login in insertion order.
            history.load("ana", null, null);
            Assert.Equal(new[] { "Sale", "Login" }, Operations(history));
            // Two rows are Login, but only rui's date contains "December", so one row is expected;
            // the date filter matches part of the date text.
            history.load(null, "Login", "December");
            Assert.Equal(new[] { "Login" }, Operations(history));

            // Erase is expected to empty the table, so an unfiltered load afterwards reads
            // nothing.
            Assert.True(history.Erase());
            history.load(null, null, null);
            Assert.Empty(Operations(history));
        }

        [Fact]
        public void History_under_a_root_uses_that_folder()
        {
            Directory.CreateDirectory("server");
            // Both root and the StartUP argument name the folder; the archive is then expected
            // there, not in the current folder.
            var history = new generalTools.History { root = "server" };
            Assert.True(history.StartUP("server"));
            Assert.True(File.Exists("server/archive.db"));
            Insert("server/archive.db", "ana", "Backup", "10 December 2026");
            history.load(null, "Backup", null);
            Assert.Single(Operations(history));
        }
    }

    public class LicensesTests : InTempFolder
    {
        [Fact]
        public void Without_a_licence_every_question_answers_none()
        {
            // No licence exists under the XDG_DATA_HOME that InTempFolder sets, so numeric answers
            // come back as -8 and text answers as null.
            var license = new Licenses();
            Assert.False(license.Exists());
            Assert.Equal(-8, license.Type());
            Assert.Null(license.TypeName());
            Assert.False(license.IsBasic());
            Assert.False(license.IsProfessional());
            Assert.False(license.IsEnterprise());
            Assert.Null(license.LicenseActivationTime());
            Assert.Equal(-8, license.RemainingDays());
        }

        [Fact]
        public void Ativate_refuses_a_file_that_is_not_a_licence_key()
        {
            File.WriteAllText("notes.txt", "not a key");
            var license = new Licenses();
            // A full path to a plain text file is refused, and nothing is installed as a result.
            Assert.False(license.Ativate(Path.Combine(Folder, "notes.txt")));
            Assert.False(license.Exists());
        }

        [Fact]
        public void LicenseFile_names_the_key_in_a_folder_or_reports_a_conflict()
        {
            var license = new Licenses();
            Directory.CreateDirectory("keys");
            File.WriteAllText("keys/ABC123.key", "");
            // Given a folder or a .key file path, LicenseFile answers the file name without its
            // extension.
            Assert.Equal("ABC123", license.LicenseFile("keys"));
            Assert.Equal("ABC123", license.LicenseFile("keys/ABC123.key"));
            // A second key in the same folder makes the answer start with "Conflit!"; a missing
            // path gives "Not found!".
            File.WriteAllText("keys/DEF456.key", "");
            Assert.StartsWith("Conflit!", license.LicenseFile("keys"));
            Assert.Equal("Not found!", license.LicenseFile("nowhere"));
        }
    }

    public class BackUpsTests : InTempFolder
    {
        [Fact]
        public void RunAutoBackUp_zips_the_folder_into_the_dated_destination()
        {
            Directory.CreateDirectory("data");
            File.WriteAllText("data/pdt.db", "stock");
            // The zip is expected under destination/PosWare Backups/year/month name/Day n, with
            // the month name taken from Tools.MonthNames(true) indexed directly by the month
            // number.
            var result = new BackUps().RunAutoBackUp("data", "backups", Software.PosWare, "copy.pwb");

            Assert.Equal("BackUp terminado com sucessos", result);
            string month = new Tools().MonthNames(true)[DateTime.Today.Month];
            string zip = "backups/PosWare Backups/" + DateTime.Today.Year + "/" + month + "/Day " + DateTime.Today.Day + "/copy.pwb";
            // The archive holds the single file under its path from the parent of the source
            // folder, data/pdt.db; backslashes become slashes so either separator passes.
            using (ZipArchive archive = ZipFile.OpenRead(zip))
                Assert.Equal("data/pdt.db", archive.Entries.Single().FullName.Replace('\\', '/'));
        }
    }

    public class MailsTests : InTempFolder
    {
        [Fact]
        public void ReplacePlaceholders_fills_every_placeholder()
        {
            // Every occurrence of each key is replaced: {{recipientName}} appears twice and both
            // become Ana.
            string text = new Mails().ReplacePlaceholders("Dear {{recipientName}}, {{footerYear}} {{recipientName}}",
                new string[,] { { "{{recipientName}}", "Ana" }, { "{{footerYear}}", "2026" } });
            Assert.Equal("Dear Ana, 2026 Ana", text);
        }

        [Fact]
        public void SendMail_and_SendByUser_deliver_through_an_smtp_server_with_starttls()
        {
            // Starts the STARTTLS server from InTempFolder and gets its port; received messages
            // land in maildir/new.
            int port = StartSmtpServer();
            File.WriteAllText("mail.html", "<p>Hello {{recipientName}}, licence {{licenseType}}</p>");
            File.WriteAllText("mail.txt", "Hello {{recipientName}}, licence {{licenseType}}");
            File.WriteAllText("report.csv", "item;qty");
            File.WriteAllBytes("logo.png", new byte[] { 137, 80, 78, 71 });
            var mails = new Mails();

            // mails.fx is passed as the assert's message, so a false result shows the library's
            // error text.
            Assert.True(mails.SendMail("127.0.0.1", port, "user", "secret", "shop@example.com", "Shop", new[] { "ana@example.com" }, null, null,
                "Ana", "Monthly report", new[] { "report.csv" }, "mail.html", "mail.txt", "Professional", "2026;12;1", "1", "31"), mails.fx);
            Assert.True(mails.SendByUser("127.0.0.1", port, "user", "secret", "shop@example.com", "Shop", new[] { "rui@example.com" }, null, null,
                "Rui", "Proforma", new string[0], "mail.html", "mail.txt", "Rui", "Loja", "shop@example.com", "840000000", "Maputo", "logo.png", "", ""), mails.fx);

            // Two sends give two stored messages, each found by its recipient; the first must
            // carry its subject, the placeholders filled from the arguments and the attachment's
            // name.
            string[] messages = ReceivedMails();
            Assert.Equal(2, messages.Length);
            string first = messages.Single(m => m.Contains("ana@example.com"));
            Assert.Contains("Subject: Monthly report", first);
            Assert.Contains("Hello Ana, licence Professional", first);
            Assert.Contains("report.csv", first);
            Assert.Contains("Subject: Proforma", messages.Single(m => m.Contains("rui@example.com")));
        }
    }

    public class AppsUpdateTests : InTempFolder
    {
        [Fact]
        public void MainSoftwareProccessStop_stops_the_running_program()
        {
            // A copy of sleep named PosWare runs for 60 seconds; the call is given "PosWare.exe",
            // and the test expects that to stop the process named PosWare.
            File.Copy("/bin/sleep", "PosWare");
            Process program = Process.Start(new ProcessStartInfo(Path.Combine(Folder, "PosWare"), "60") { UseShellExecute = false });
            // Gives the process time to start before it is looked up.
            Thread.Sleep(200);
            new AppsUpdate().MainSoftwareProccessStop("PosWare.exe");
            // Waits up to five seconds for the process to end.
            Assert.True(program.WaitForExit(5000));
        }
    }
}
