/*
 * Activates a license in two steps. First, Active compares the local license file with the text
 * returned by an FTP directory listing. Only when the two match exactly does it call
 * GenerateNewFisicalKey. That method reads a renewal period and a tier from the server text,
 * writes them as one row in a fresh SQLite file inside a temporary folder, zips the folder into a
 * .key file, copies that beside the local license and hands it to Licenses.Ativate. The instance
 * fields Conn, Cmd and loader hold the open database objects between steps. Reset closes them and
 * records error text in fx and sx.
 */
using System;
using System.ComponentModel;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Windows;

namespace generalTools
{
    /// <summary>
    /// Keeps the open SQLite objects in fields between steps, so one instance should run one
    /// activation at a time.
    /// </summary>
    public class LicensesSerialKey
    {
        /// <summary>
        /// Full error text: the exception's ToString() from Reset, or the mismatch message set by
        /// Active.
        /// </summary>
        public string fx;
        /// <summary>
        /// Short error text (exception message) stored by Reset; Active never sets it.
        /// </summary>
        public string sx;
        SQLiteDataReader loader;
        SQLiteCommand Cmd;
        SQLiteConnection Conn;
        Tools Tool = new Tools();
        Properts Prt2 = new Properts();
        Licenses License = new Licenses();

        /// <summary>
        /// Stores the two error strings, then resets and disposes the command, closes the reader,
        /// and closes and disposes the connection. Each step has its own try, so one failure cannot
        /// skip the rest. Calling it with nulls clears earlier error text.
        /// </summary>
        void Reset(string xshort, string xfull)
        {
            fx = xfull;
            sx = xshort;

            try
            {
                if (Cmd != null)
                {
                    Cmd.Reset();
                }
            }
            catch (Exception) { }

            try
            {
                if (Cmd != null)
                {
                    Cmd.Dispose();
                }
            }
            catch (Exception) { }

            try
            {
                if (loader != null)
                {
                    loader.Close();
                }
            }
            catch (Exception) { }

            try
            {
                if (Conn != null)
                {
                    Conn.Close();
                }
            }
            catch (Exception) { }

            try
            {
                if (Conn != null)
                {
                    Conn.Dispose();
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Returns true only if the file check passes, the server text equals the whole local file,
        /// and key generation and activation succeed. Any exception is shown in a message box and
        /// gives false.
        /// </summary>
        public bool Active(string localLicenseFileName)
        {

            FtpWebResponse response = null;
            StreamReader streamReader = null;

            try
            {
                FileInfo fileInfo = new FileInfo(localLicenseFileName);
                if (!Tool.FileSecurityCheck(localLicenseFileName, fileInfo.Extension))
                {
                    _ = MessageBox.Show("Invalid License");
                    return false;
                }

                string ftpUrl = "ftp://ftp.ipage.com";
                string username = "FTP_USERNAME";
                string password = "FTP_PASSWORD";
                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(ftpUrl);
                request.EnableSsl = true;
                request.Credentials = new NetworkCredential(username, password);
                // ListDirectory returns the server's file-name listing as plain text, and that
                // text is the value compared against the license file.
                request.Method = WebRequestMethods.Ftp.ListDirectory;
                response = (FtpWebResponse)request.GetResponse();
                streamReader = new StreamReader(response.GetResponseStream());

                string serverLicense = streamReader.ReadToEnd();
                string UserLicense = File.ReadAllText(localLicenseFileName);

                // The comparison is ordinal and exact, so a trailing newline or a different line
                // ending in either text is enough to give false.
                if (serverLicense != UserLicense)
                {
                    fx = "Invalid License!";
                    return false;
                }

                // The reader and response are released before key generation. Each release call is
                // wrapped separately so one failure does not block the others.
                try
                {
                    streamReader.Dispose();
                }
                catch (Exception) { }

                try
                {
                    streamReader.Close();
                }
                catch (Exception) { }

                try
                {
                    response.Dispose();
                }
                catch (Exception) { }

                try
                {
                    response.Close();
                }
                catch (Exception) { }

                if (!GenerateNewFisicalKey(serverLicense, localLicenseFileName.Replace(fileInfo.Name, "")))
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                _ = MessageBox.Show(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Returns false after a message box if the server text names no known period or tier, or
        /// if Ativate rejects the key. Other exceptions go to Reset and also give false.
        /// </summary>
        public bool GenerateNewFisicalKey(string serverLicense, string generatedLicenseKeyFileName)
        {
            string folderName = "tmpLicenseKey";
            string dbKeyFileName = "";
            try
            {
                int year = 0;
                int month = 0;
                int day = 0;

                // AddMonths clamps to the last valid day: a Monthly license made on January 31
                // expires on February 28, or February 29 in a leap year.
                if (serverLicense.Contains("Mensal") || serverLicense.Contains("Monthly"))
                {
                    DateTime newDate = DateTime.Today.AddMonths(1);

                    year = newDate.Year;
                    month = newDate.Month;
                    day = newDate.Day;
                }
                else if (serverLicense.Contains("Semestral") || serverLicense.Contains("Biannual") || serverLicense.Contains("Semiannual"))
                {
                    DateTime newDate = DateTime.Today.AddMonths(6);

                    year = newDate.Year;
                    month = newDate.Month;
                    day = newDate.Day;
                }
                else if (serverLicense.Contains("Anual") || serverLicense.Contains("Yearly"))
                {
                    DateTime newDate = DateTime.Today.AddMonths(12);

                    year = newDate.Year;
                    month = newDate.Month;
                    day = newDate.Day;
                }
                else
                {
                    _ = MessageBox.Show("Error");
                    return false;
                }

                string type = "";

                // The tiers are tested in order, so text containing both "Basic" and "Prof" is
                // recorded as Basic.
                if (serverLicense.Contains("Basic"))
                {
                    type = "Basic";

                }
                else if (serverLicense.Contains("Prof"))
                {
                    type = "Professional";
                }
                else if (serverLicense.Contains("Empresa") || serverLicense.Contains("Enterp"))
                {
                    type = "Enterprise";
                }
                else
                {
                    _ = MessageBox.Show("Error");
                    return false;
                }

                _ = Directory.CreateDirectory(folderName);

                // The time parts are not zero-padded: at 09:05:07 the name ends in "957.db".
                dbKeyFileName = "POSWARE-Ativation" + DateTime.Now.Hour.ToString() + DateTime.Now.Minute.ToString() + DateTime.Now.Second.ToString() + ".db";

                // Clears any command or connection left by an earlier call before a new connection
                // replaces them.
                Reset(null, null);
                FileInfo kf = new FileInfo(folderName + "\\" + dbKeyFileName);

                // A non-empty file with the same name already existing stops key generation. An
                // empty one is deleted below.
                if (kf.Exists)
                {
                    if (kf.Length > 0)
                    {
                        kf.Delete();
                        _ = MessageBox.Show("Error");
                        return false;
                    }
                }

                try
                {
                    // When the file does not exist, reading Length throws, and the empty catch
                    // lets execution continue to creation.
                    if (kf.Length == 0)
                    {
                        kf.Delete();
                    }
                }
                catch (Exception) { }

                // New=True asks the provider to create the database file if needed.
                Conn = new SQLiteConnection("Data Source=" + folderName + "\\" + dbKeyFileName + "; Version=3;New=True;Compress=True;");
                Conn.Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "CREATE TABLE Key (Reference VARCHAR, TagNumber VARCHAR, Year INT, Month INT, Day INT, Hour INT, Minut INT, Secund Int, Type VARCHAR);";
                _ = Cmd.ExecuteNonQuery();

                // The expiry date parts are built into the SQL text as numbers. The IP-derived
                // reference, tag number and tier go in as parameters.
                Cmd.CommandText = "INSERT INTO Key (Reference, TagNumber, Year, Month, Day, Hour, Minut, Secund, Type)" +
                                    "VALUES(@reference,@tagNumber," + year.ToString() + "," + month.ToString() + "," + day.ToString() + "," + DateTime.Today.Hour.ToString() + "," + DateTime.Today.Minute.ToString() + "," + DateTime.Today.Second.ToString() + ",@type);";
                _ = Cmd.Parameters.AddWithValue("@reference", Tool.EncriptIP());
                _ = Cmd.Parameters.AddWithValue("@tagNumber", Tool.TagNumber());
                _ = Cmd.Parameters.AddWithValue("@type", type);
                _ = Cmd.ExecuteNonQuery();
                // Closes the command and connection so the database file is released before the
                // folder is archived.
                Reset(null, null);
                try
                {
                    ZipFile.CreateFromDirectory(folderName, dbKeyFileName.Replace(".db", ".key"), CompressionLevel.Optimal, false);
                }
                catch (Exception) { }
                File.Copy(folderName + "\\" + dbKeyFileName.Replace(".db", ".key"), generatedLicenseKeyFileName + "\\" + dbKeyFileName.Replace(".db", ".key"), true);
                string licFile = folderName + "\\" + dbKeyFileName.Replace(".db", ".key");
                // The temporary folder is deleted whether Ativate accepts or rejects the key. The
                // copy beside the license file stays.
                if (!License.Ativate(licFile))
                {
                    Directory.Delete(folderName, true);
                    _ = MessageBox.Show("Error");
                    return false;
                }
                else
                {
                    Directory.Delete(folderName, true);
                    return true;
                }
            }
            catch (Exception error)
            {
                // Records the failure in fx and sx and closes any open database objects before
                // returning false.
                Reset(error.Message, error.ToString());
                File.Delete(dbKeyFileName);
                return false;
            }
        }
    }
}
