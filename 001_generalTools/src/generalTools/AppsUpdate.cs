/*
 * Helps replace a running application with a newer build. It compares a version string fetched
 * over HTTP with the current one, stops the processes named by appName, and downloads an update
 * file to disk. Requests carry no-cache headers so that a cached version string or file is not
 * returned. Errors are shown in message boxes, and the version check also keeps them in fx and sx.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;


namespace generalTools
{
    public class AppsUpdate
    {
        private void DeleteTargeFile()
        {
            try {
                File.Delete(targetFile);
            }
            catch(Exception z) {  }
        }

        public string newVersion = "";
        private string appName = "PosWare", targetFile = "UpdateCode.pwu";

        public string fx;
        public string sx;

        /// <summary>
        /// Kills every process named appName and waits for each one to end, ignoring any that
        /// cannot be killed. It then undoes file-system encryption on currentFile with File.Decrypt
        /// and ignores any failure there.
        /// </summary>
        public void MainSoftwareProccessStop(string currentFile)
        {
            Process[] ps = Process.GetProcessesByName(appName);
            foreach (Process p in ps)
            {
                try {
                    p.Kill();
                    p.WaitForExit();
                }
                catch (Exception x) {   }
            }
            try {
                File.Decrypt(currentFile);
            }
            catch(Exception) { }
        }

        public async Task<bool> IsAppVersionNewAsync(string versionUrl, string currentVersion)
        {
            try {
                var client = new HttpClient();

                client.DefaultRequestHeaders.CacheControl = new System.Net.Http.Headers.CacheControlHeaderValue()
                {
                    NoCache = true,
                    NoStore = true,
                    MustRevalidate = true
                };
                string latestVersion = await client.GetStringAsync(versionUrl);
                // Any difference after trimming counts as new, because versions are not ordered: a
                // fetched "1.0" against a current "1.1" also returns true. newVersion keeps the
                // untrimmed text.
                if (latestVersion.Trim() != currentVersion)
                {
                    MessageBox.Show(latestVersion);
                    newVersion = latestVersion;
                    return true;
                }
                return false;
            }
            catch (Exception xx) {
                MessageBox.Show(xx.ToString());
                fx = xx.ToString();
                sx = xx.Message;
                return false;
            }
        }

        /// <summary>
        /// Because this is async void, the caller gets no task to await. It cannot tell when the
        /// download ends or whether it worked, and download errors only appear in a message box.
        /// </summary>
        public async void Update(string updateUrl, string updateFileName)
        {


            var client = new HttpClient();
            await DownloadFileWithProgressAsync(client, updateUrl, updateFileName);
        }
        
        private async Task DownloadFileWithProgressAsync(HttpClient client, string url, string destinationPath)
        {
            client.DefaultRequestHeaders.CacheControl = new System.Net.Http.Headers.CacheControlHeaderValue()
            {
                NoCache = true,
                NoStore = true,
                MustRevalidate = true
            };

            try {
                // ResponseHeadersRead returns as soon as the headers arrive, so the body is
                // streamed in 8 KB chunks instead of being buffered. A non-success status throws
                // before the destination file is created.
                using (var response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead)) {
                    response.EnsureSuccessStatusCode();

                    // totalBytes is 0 when the server sends no Content-Length.
                    var totalBytes = response.Content.Headers.ContentLength ?? 0;
                    var contentStream = await response.Content.ReadAsStreamAsync();

                    // FileMode.Create overwrites any existing file at destinationPath.
                    using (var fileStream = new FileStream(destinationPath, FileMode.Create, FileAccess.Write, FileShare.None, 8192, true)) {
                        var totalRead = 0L;
                        var buffer = new byte[8192];
                        var isMoreToRead = true;

                        do {
                            var read = await contentStream.ReadAsync(buffer, 0, buffer.Length);
                            if (read == 0)
                                isMoreToRead = false;
                            else {
                                await fileStream.WriteAsync(buffer, 0, read);
                                totalRead += read;
                            }

                        } while (isMoreToRead);
                    }

                }
            }
            catch(Exception xx) { MessageBox.Show(xx.ToString()); }
        }
    }
}
