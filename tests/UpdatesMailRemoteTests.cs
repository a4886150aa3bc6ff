using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Threading;
using generalTools;
using LocalLibrary;
using Xunit;

namespace Tests
{
    // The library shows WinForms message boxes, which wait for a click: close the next one within 30 s
    // (the tests do not reference WinForms, hence reflection)
    static class MessageBoxes
    {
        public static void CloseWhenShown()
        {
            var forms = (ICollection)Type.GetType("System.Windows.Forms.Application, System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089")
                .GetProperty("OpenForms").GetValue(null);
            new Thread(() =>
            {
                for (int i = 0; i < 300; i++, Thread.Sleep(100))
                    try
                    {
                        object box = forms.Cast<object>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                        if (box == null) continue;
                        box.GetType().GetMethod("BeginInvoke", new[] { typeof(Delegate) }).Invoke(box, new object[] { Delegate.CreateDelegate(typeof(Action), box, "Close") });
                        return;
                    }
                    catch (Exception) { }
            }) { IsBackground = true }.Start();
        }
    }

    public class UpdatesTests : InTempFolder
    {
        // IsAppVersionNewAsync, CheckForUpdates and DownloadManually name WPF, and the download reads a fixed address: checked by reading
        [Fact]
        public void RemoveUpdateTool_deletes_the_downloaded_update_tool()
        {
            File.WriteAllText("updateTool.exe", "tool");
            Updates.RemoveUpdateTool();
            Assert.False(File.Exists("updateTool.exe"));
        }
    }

    public class EmailsTests : InFinancialYear
    {
        readonly string desktop = Environment.GetEnvironmentVariable("XDG_DESKTOP_DIR");

        public EmailsTests()
        {
            // the Office reports are written under the desktop
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", Path.Combine(Folder, "desktop"));
        }

        public override void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", desktop);
            base.Dispose();
        }

        [Fact]
        public void SendLowStockEmailReport_mails_the_alert_to_the_configured_recipients()
        {
            int port = StartSmtpServer();
            Property settings = new Property();
            settings.StartUP();
            settings.Set_String("AutoReportSenderMailTo", "ana@example.com; rui@example.com");
            settings.Set_String("SoftwareName", "PosWare");
            settings.Set_String("CompanyName", "Loja Ana");
            // the code names the shipped templates with Windows separators, which here are part of a file name: copy them to those names
            foreach (string template in new[] { @"templates\pt\mail-templates-1\stocklowLevelWarning.html", @"templates\pt\mail-templates-2\stocklowLevelWarning.txt" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, template.Replace('\\', '/')), template);

            new Properts().Set_String("AutoReportSmtpUsername", "user");
            new Properts().Set_String("AutoReportSmtpPassword", "secret");

            Emails emails = new Emails();
            // the SMTP server is fixed in the class (no setting names it): point it at this machine's server
            Set(emails, "smtpHost", "127.0.0.1");
            Set(emails, "smtpPort", port);
            // on success the class shows a message box
            MessageBoxes.CloseWhenShown();

            Assert.True(emails.SendLowStockEmailReport(1));
            string mail = Assert.Single(ReceivedMails());
            Assert.Contains("To: ana@example.com, rui@example.com", mail);
            Assert.Contains("Caro(a) Loja Ana,", mail);
            Assert.DoesNotContain("{{", mail);
        }

        static void Set(Emails emails, string field, object value)
        {
            typeof(Emails).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(emails, value);
        }

        [Fact]
        public void ReportSendMail_without_a_licence_waits_for_the_report_hour_and_day()
        {
            Properts settings = new Properts();
            settings.Set_String("AutoReportWeeksDays", DateTime.Today.DayOfWeek.ToString());
            settings.Set_String("WeeklyReportSendDay", "");
            settings.Set_Int("AutoReportSendHour", (DateTime.Now.Hour + 1) % 24);
            Assert.False(new Emails().ReportSendMail());
            Assert.Null(settings.Get_String(key.ReportType));

            // at the hour the daily report is prepared; its Office export names WPF, so it stops there
            settings.Set_Int("AutoReportSendHour", DateTime.Now.Hour);
            Assert.False(new Emails().ReportSendMail());
            Assert.Equal("DailySells", settings.Get_String(key.ReportType));
            Assert.Equal(new Tools().CurrentDate(), settings.Get_String(key.ReportDate));
        }
    }

    public class RemoteControlTests : InTempFolder
    {
        [Fact]
        public void Download_takes_the_financial_year_folder_that_Upload_serves()
        {
            // the serving side is a second program in its own folder, since both sides work in the current folder
            string server = Path.Combine(Folder, "server");
            Directory.CreateDirectory(Path.Combine(server, "2026", "sub"));
            File.WriteAllText(Path.Combine(server, "2026", "pdt.db"), "stock");
            File.WriteAllText(Path.Combine(server, "2026", "sub", "notes.txt"), "notes");
            byte[] photo = new byte[6000000];   // does not compress: the copy is larger than one read buffer
            new Random(1).NextBytes(photo);
            File.WriteAllBytes(Path.Combine(server, "2026", "photo.jpg"), photo);
            int port = FreePort();
            File.WriteAllText(Path.Combine(server, "upload.cs"), "var s = new generalTools.Properts(); s.StartUP(); s.Set_String(\"FinancialYear\", \"2026\");" +
                " s.Set_Int(\"RemoteAccessKey\", " + port + "); Environment.Exit(new LocalLibrary.RemoteControl().Upload() ? 0 : 1);");
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            var start = new ProcessStartInfo("csharp", "-r:" + Path.Combine(bin, "generalTools.dll") + " -r:" + Path.Combine(bin, "LocalLibrary.dll") + " upload.cs") { WorkingDirectory = server, UseShellExecute = false };
            start.EnvironmentVariables["MONO_PATH"] = bin;
            Process upload = Process.Start(start);
            try
            {
                Assert.True(SpinWait.SpinUntil(() => IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners().Any(l => l.Port == port), 10000));

                Properts settings = new Properts();
                settings.StartUP();
                settings.Set_String(key.FinancialYear, "2025");
                settings.Set_Int("RemoteAccessKey", port);
                settings.Set_String("RemoteAccessID", new Tools().EncriptIP("127.0.0.1"));
                Directory.CreateDirectory("2026");
                File.WriteAllText("2026/old.txt", "stale");
                MessageBoxes.CloseWhenShown();  // on failure it shows a message box
                Assert.True(new RemoteControl().Download());

                Assert.True(upload.WaitForExit(10000));
                Assert.Equal(0, upload.ExitCode);
                Assert.Equal("2026", settings.Get_String(key.FinancialYear));
                Assert.Equal(new[] { "pdt.db", "photo.jpg", "sub/notes.txt" }, Directory.GetFiles("2026", "*", SearchOption.AllDirectories).Select(f => f.Substring(5)).OrderBy(f => f));
                Assert.Equal("stock", File.ReadAllText("2026/pdt.db"));
                Assert.Equal("notes", File.ReadAllText("2026/sub/notes.txt"));
                Assert.Equal(photo, File.ReadAllBytes("2026/photo.jpg"));
                Assert.Empty(Directory.GetFiles(".", "*.pos").Concat(Directory.GetFiles(server, "*.pos")));
            }
            finally
            {
                if (!upload.HasExited) upload.Kill();
            }
        }
    }

    public class JustToFixTests : InTempFolder
    {
        [Fact]
        public void JustToFix_opens_and_closes()
        {
            // a WinForms form; the tests do not reference WinForms, hence reflection
            object form = new JustToFix();
            Type type = form.GetType();
            type.GetMethod("Show", Type.EmptyTypes).Invoke(form, null);
            Assert.True((bool)type.GetProperty("Visible").GetValue(form));
            type.GetMethod("Close").Invoke(form, null);
            Assert.True((bool)type.GetProperty("IsDisposed").GetValue(form));
        }
    }
}
