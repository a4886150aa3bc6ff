/*
 * Checks a remote version text file against the locally stored software version and, if the user
 * agrees, downloads an updater executable and hands control to it. CheckForUpdates and
 * DownloadManually both start IsAppVersionNewAsync without awaiting it. That method compares
 * versions, prompts the user and calls DownloadFileWithProgressAsync. After a successful download,
 * the file is launched and the related processes are stopped. If the download fails,
 * RemoveUpdateTool deletes the partial file.
 */
using generalTools;
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;

namespace LocalLibrary
{
    public class Updates
    {
        /// <summary>
        /// Tool supplies the network check, and Prt2 reads stored settings such as the local
        /// version string.
        /// </summary>
        private generalTools.Tools Tool = new generalTools.Tools();
        private generalTools.Properts Prt2 = new generalTools.Properts();
        private Property Prt = new Property();

        /// <summary>
        /// Hidden modal form that CheckForUpdates shows after starting the version check.
        /// </summary>
        JustToFix form;
        public void CheckForUpdates()
        {
            try
            {
                // With no network, the method returns silently, without a message or a version
                // request.
                if (!Tool.NetWorkState())
                {
                    return;
                }

                string CurrentVersion = Prt2.Get_String("SoftwareVersion");
                string url = "http://www.updates-server.example/Software/Updates/version.txt"; //online version of the application

                // Call the async method
                Task<bool> checkForUpdatesTask = IsAppVersionNewAsync(url, CurrentVersion);

                // The form is minimised, hidden and kept out of the taskbar, then shown modally;
                // ShowDialog blocks this method until the form closes.
                form = new JustToFix();
                form.WindowState = FormWindowState.Minimized;
                form.Hide();
                form.ShowInTaskbar = false;
                form.Visible = false;
                form.WindowState = FormWindowState.Minimized;
                form.ShowDialog();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.ToString());

            }
        }

        public async Task<bool> IsAppVersionNewAsync(string versionUrl, string localVersion)
        {
            try
            {
                HttpClient client = new HttpClient();
                // Cache headers ask the server and any proxy for a fresh copy, so a cached version
                // file is not mistaken for the current one.
                client.DefaultRequestHeaders.CacheControl = new CacheControlHeaderValue
                {
                    NoCache = true,
                    NoStore = true,
                    MustRevalidate = true
                };
                string latestVersion = await client.GetStringAsync(versionUrl);
                // Both the remote and the local version are shown to the user before they are
                // compared.
                System.Windows.MessageBox.Show(latestVersion + "\n\n" + localVersion);

                // Only the remote text is trimmed, and any difference counts as an update,
                // including an older remote version. For example, remote "1.2.0\n" trims to
                // "1.2.0" and matches a local "1.2.0".
                if (latestVersion.Trim() != localVersion)
                {
                    MessageBoxResult result = System.Windows.MessageBox.Show("Atualizações Disponiveis. Recomendamos-lhe que atualize o software.\n\nAtualizar agora?", system.PosWare.ToString(), MessageBoxButton.YesNo, MessageBoxImage.Question);

                    if (result == MessageBoxResult.Yes)
                    {
                        // Respond to the Yes result...
                        await DownloadFileWithProgressAsync();

                    }
                }
                else
                {
                    System.Windows.MessageBox.Show("Atualizações Indisponíveis.\nO Seu Sistema encontra-se atualizado.", system.PosWare.ToString(), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
                // True means the check ran, whether or not an update was found or installed; false
                // means an exception occurred.
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }
        private async Task DownloadFileWithProgressAsync()
        {
            HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.CacheControl = new CacheControlHeaderValue
            {
                NoCache = true,
                NoStore = true,
                MustRevalidate = true
            };
            // The file name comes from system.updateTool plus ".exe" and is relative, so it is
            // saved in the current working directory; the same name is appended to the download
            // URL.
            string destinationPath = system.updateTool.ToString() + ".exe";
            string url = "https://www.updates-server.example/Software/Updates/" + destinationPath;
            try
            {
                // ResponseHeadersRead returns once the headers arrive, so the body is streamed to
                // disk in 8 KB chunks instead of being buffered whole.
                using (HttpResponseMessage response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead))
                {
                    response.EnsureSuccessStatusCode();

                    // A response without a Content-Length header yields 0 here.
                    long totalBytes = response.Content.Headers.ContentLength.GetValueOrDefault();
                    Stream contentStream = await response.Content.ReadAsStreamAsync();
                    using (FileStream fileStream = new FileStream(destinationPath, FileMode.Create, FileAccess.Write, FileShare.None, 8192, true))
                    {
                        long totalRead = 0;
                        byte[] buffer = new byte[8192];
                        bool isMoreToRead = true;

                        do
                        {
                            int read = await contentStream.ReadAsync(buffer, 0, buffer.Length);

                            // A read of 0 bytes marks the end of the stream and ends the loop.
                            if (read == 0)
                            {
                                isMoreToRead = false;
                            }
                            else
                            {
                                await fileStream.WriteAsync(buffer, 0, read);

                                totalRead += read;
                            }
                        } while (isMoreToRead);
                    }
                }
            }
            catch (Exception)
            {
                // On any failure the partly written file is deleted, and the process steps below
                // are skipped.
                RemoveUpdateTool();
                return;
            }

            generalTools.Systems Systen = new generalTools.Systems();
            // Order: stop system.AutoRprt, stop any running copy of the updater, start the freshly
            // downloaded updater, then stop system.PosWare last.
            Systen.ProccessStop(system.AutoRprt);
            Systen.ProccessStop(system.updateTool);
            Systen.ProccessRun(system.updateTool);
            Systen.ProccessStop(system.PosWare);
        }
        public static void RemoveUpdateTool()
        {
            try
            {
                // Any error, such as the file being in use, is ignored.
                File.Delete(system.updateTool.ToString() + ".exe");
            }
            catch (Exception)
            {

            }
        }
        public void DownloadManually()

        {
            try
            {
                // A leftover updater from an earlier download is deleted before checking again.
                RemoveUpdateTool();
                if (!Tool.NetWorkState())
                {
                    return;
                }

                // This path reads the version key through system.SoftwareVersion and shows no
                // hidden form, so it returns as soon as the check has started.
                string CurrentVersion = Prt2.Get_String(system.SoftwareVersion);
                string url = "http://www.updates-server.example/Software/Updates/version.txt"; //online version of the application

                // Call the async method
                Task<bool> checkForUpdatesTask = IsAppVersionNewAsync(url, CurrentVersion);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.ToString());

            }
        }

    }

}
