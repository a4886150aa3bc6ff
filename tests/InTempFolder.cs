using System;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // Each test works in a new temporary folder, since the library opens its files relative to the current folder.
    public abstract class InTempFolder : IDisposable
    {
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), "pos-tests-" + Guid.NewGuid().ToString("N"));
        readonly string previousFolder = Directory.GetCurrentDirectory();

        protected InTempFolder()
        {
            Directory.CreateDirectory(Folder);
            Directory.SetCurrentDirectory(Folder);
            // Licences live in the user's local application data: point it here, where none is installed.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Folder, "data"));
        }

        public virtual void Dispose()
        {
            Directory.SetCurrentDirectory(previousFolder);
            SQLiteConnection.ClearAllPools();
            try { Directory.Delete(Folder, true); } catch (Exception) { }
        }

        // Starts a server on this machine and waits until its port answers.
        protected static Process StartServer(string fileName, string arguments, string workingFolder, int port)
        {
            Process server = Process.Start(new ProcessStartInfo(fileName, arguments) { WorkingDirectory = workingFolder, UseShellExecute = false });
            for (int i = 0; i < 100; i++)
            {
                try { using (new TcpClient("127.0.0.1", port)) return server; }
                catch (SocketException) { Thread.Sleep(100); }
            }
            server.Kill();
            throw new TimeoutException(fileName + " did not listen on port " + port);
        }

        protected static int FreePort()
        {
            var listener = new TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
