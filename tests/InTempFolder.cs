using System;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using generalTools;
using LocalLibrary;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // Each test works in a new temporary folder, since the library opens its files relative to the current folder.
    public abstract class InTempFolder : IDisposable
    {
        /// <summary>
        /// A new GUID per test instance, so no test sees another's files.
        /// </summary>
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), "pos-tests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Read before the constructor changes it, and restored in Dispose.
        /// </summary>
        readonly string previousFolder = Directory.GetCurrentDirectory();
        Process smtpServer;

        protected InTempFolder()
        {
            Directory.CreateDirectory(Folder);
            // The current folder and environment variables are process-wide, which is why test
            // parallelization is turned off for the assembly.
            Directory.SetCurrentDirectory(Folder);
            // Licences live in the user's local application data: point it here, where none is installed.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Folder, "data"));
        }

        public virtual void Dispose()
        {
            if (smtpServer != null)
            {
                // The certificate callback is global and only StartSmtpServer sets it, so it is
                // reset here along with the server.
                smtpServer.Kill();
                ServicePointManager.ServerCertificateValidationCallback = null;
            }
            Directory.SetCurrentDirectory(previousFolder);
            // Pooled SQLite connections keep the database files open. Clearing them lets the
            // folder be deleted.
            SQLiteConnection.ClearAllPools();
            // A folder that can't be deleted is left behind rather than failing the test.
            try { Directory.Delete(Folder, true); } catch (Exception) { }
        }

        // Starts a server on this machine and waits until its port answers.
        protected static Process StartServer(string fileName, string arguments, string workingFolder, int port)
        {
            Process server = Process.Start(new ProcessStartInfo(fileName, arguments) { WorkingDirectory = workingFolder, UseShellExecute = false });
            // 100 tries 100 ms apart, so about 10 s before giving up.
            for (int i = 0; i < 100; i++)
            {
                // A connection that opens means the port is listening. It is closed at once.
                try { using (new TcpClient("127.0.0.1", port)) return server; }
                catch (SocketException) { Thread.Sleep(100); }
            }
            // A server that never listened is not left running.
            server.Kill();
            throw new TimeoutException(fileName + " did not listen on port " + port);
        }

        // A real SMTP server on this machine (aiosmtpd, STARTTLS, login "user" / "secret"); returns its port
        protected int StartSmtpServer()
        {
            int port = FreePort();
            // Makes a self-signed certificate with an unencrypted key. The wait ensures both files
            // exist before the server reads them.
            Process.Start(new ProcessStartInfo("openssl", "req -x509 -newkey rsa:2048 -nodes -keyout key.pem -out cert.pem -days 1 -subj /CN=localhost") { UseShellExecute = false, RedirectStandardError = true }).WaitForExit();
            string script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "smtp_server.py");
            smtpServer = StartServer("/usr/bin/python3", script + " " + port + " cert.pem key.pem maildir user secret", Folder, port);
            // The certificate is self-signed, so every certificate is accepted until Dispose.
            ServicePointManager.ServerCertificateValidationCallback = (s, c, ch, e) => true;
            return port;
        }

        // The messages the SMTP server received, as text
        protected string[] ReceivedMails()
        {
            return Directory.GetFiles(Path.Combine(Folder, "maildir", "new")).Select(File.ReadAllText).ToArray();
        }

        protected static int FreePort()
        {
            // Port 0 lets the system pick a free port, which is read back and released for the
            // server to bind.
            var listener = new TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }

    // The calling program first sets the financial-year folder in generalTools' settings; LocalLibrary's classes open their files there.
    public abstract class InFinancialYear : InTempFolder
    {
        protected InFinancialYear()
        {
            // "2026" is the folder that PdtTables and the tests below open their files in.
            Properts settings = new Properts();
            settings.StartUP();
            Directory.CreateDirectory("2026");
            settings.Set_String(key.FinancialYear, "2026");
        }
    }
}
