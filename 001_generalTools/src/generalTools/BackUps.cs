/*
 * Creates and restores zip backups of a folder. RunAutoBackUp and SetBackUp zip the source into a
 * temporary folder under the working directory, then copy the zip to root/name Backups/year/month
 * name/Day day. They differ only in whether the root is passed in or picked in a dialog. GetBackUp
 * extracts a chosen zip into the same temporary folder and copies its files back to matching paths
 * relative to the working directory. Results come back as status strings, with exception text kept
 * in fx and sx.
 */
using System;
using System.IO.Compression;
using System.Windows.Forms;
using Microsoft.Win32;
using System.IO;
using generalTools;


namespace generalTools
{
    public class BackUps
    {
        public string fx;
        public string sx;

        /// <summary>
        /// Returns the chosen folder, or null when the dialog is not confirmed or throws; the
        /// enum's name goes into the dialog text.
        /// </summary>
        public string AutoBackupDestinyFolder(Enum softwareName)
        {
            try {
                FolderBrowserDialog fbd = new FolderBrowserDialog();
                fbd.Description = softwareName.ToString() + " - AUTO BACKUP DESTINY FOLDER";
                fbd.RootFolder = Environment.SpecialFolder.Desktop;
                fbd.ShowNewFolderButton = true;
                if (fbd.ShowDialog() != DialogResult.OK) return null;
                return fbd.SelectedPath;
            }
            catch (Exception zzx) {  return null; }
        }

        public string RunAutoBackUp(string sourceDirectory, string destinyDirectory, Enum softwareName, string backupFileName)
        {
            try {
                Tools tool = new Tools();
                string tmpFolder = "tmpBackup148w9qy32gf/";

                // The month name comes from Tools.MonthNames(true) indexed by Today.Month, which
                // runs from 1 to 12. For the 7th of the month the last path part is "Day 7".
                destinyDirectory += "/" + softwareName.ToString() + " Backups/" + DateTime.Today.Year.ToString() + "/" + tool.MonthNames(true)[DateTime.Today.Month] + "/Day " + DateTime.Today.Day.ToString();
                Directory.CreateDirectory(destinyDirectory);
                // The temporary folder is removed first so that a leftover zip from an earlier run
                // does not make CreateFromDirectory fail on an existing file.
                try { Directory.Delete(tmpFolder, true); }
                catch (Exception z) { }
                Directory.CreateDirectory(tmpFolder);

                string tmpSavingPath = destinyDirectory + "/" + backupFileName;
                string savingPath = tmpFolder + backupFileName;

                // includeBaseDirectory is true, so every entry starts with the source folder's
                // name. GetBackUp relies on that folder level when it restores.
                ZipFile.CreateFromDirectory(sourceDirectory, savingPath, CompressionLevel.Fastest, true);

                // The zip is built outside the destination and then copied over any same-named
                // backup from the same day.
                File.Copy(savingPath, tmpSavingPath, true);

                try { Directory.Delete(tmpFolder, true); }
                catch (Exception z) { }

                // Callers can tell success from failure only by this text versus the "Fail. "
                // prefix.
                return "BackUp terminado com sucessos";
            }
            catch(Exception x) { 
                fx = x.ToString();
                sx = x.Message;
                return "Fail. " + sx; 
            }
        }

        /// <summary>
        /// Runs the same steps as RunAutoBackUp, but the root folder is picked in a dialog.
        /// Cancelling returns null rather than a status string.
        /// </summary>
        public string SetBackUp(string sourceDirectory, Enum softwareName, string backupFileName)
        {
            try {
                Tools tool = new Tools();

                FolderBrowserDialog fbd = new FolderBrowserDialog();
                fbd.Description = softwareName.ToString() + " - GET BACKUP";
                fbd.RootFolder = Environment.SpecialFolder.Desktop;
                fbd.ShowNewFolderButton = true;
                if (fbd.ShowDialog() != DialogResult.OK) return null;
                string tmpFolder = "tmpBackup148w9qy32gf/";

                string destinyDirectory = fbd.SelectedPath + "/" + softwareName.ToString() + " Backups/" + DateTime.Today.Year.ToString() + "/" + tool.MonthNames(true)[DateTime.Today.Month] + "/Day " + DateTime.Today.Day.ToString();
                Directory.CreateDirectory(destinyDirectory);
                try { Directory.Delete(tmpFolder, true); }
                catch (Exception z) { }
                Directory.CreateDirectory(tmpFolder);

                string tmpSavingPath = destinyDirectory + "/" + backupFileName;
                string savingPath = tmpFolder + backupFileName;

                ZipFile.CreateFromDirectory(sourceDirectory, savingPath, CompressionLevel.Fastest, true);

                File.Copy(savingPath, tmpSavingPath, true);

                try { Directory.Delete(tmpFolder, true); }
                catch (Exception z) { }

                return "BackUp terminado com sucessos";
            }
            catch (Exception x) {
                fx = x.ToString();
                sx = x.Message;
                return "Fail. " + sx; 
            }
        }

        /// <summary>
        /// Restores a backup into the working directory: the archive's folder layout is recreated
        /// there, and every extracted file overwrites the file at the same relative path. Returns
        /// null when the file dialog is cancelled.
        /// </summary>
        public string GetBackUp(Enum softwareName, string backupFileExtension)
        {
            try {
                Microsoft.Win32.OpenFileDialog ofd = new Microsoft.Win32.OpenFileDialog();
                ofd.Filter = softwareName.ToString() + " Backup file|*" + backupFileExtension;
                ofd.Title = softwareName.ToString() + " - GET BACKUP";
                ofd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                if (ofd.ShowDialog() == false)
                    return null; //Cancelled hit by user

                string tmpFolder = "tmpBackup148w9qy32gf/";
                string name = "tmpBackup148w9qy32gf\\";

                try { Directory.Delete(tmpFolder, true); }
                catch (Exception x) {  }
                Directory.CreateDirectory(tmpFolder);
                ZipFile.ExtractToDirectory(ofd.FileName, tmpFolder);
                // Takes the first folder found in the extracted tree and strips the temporary
                // prefix, in either separator form, to get its relative path. An archive with no
                // folders makes index 0 throw, and the call then reports failure.
                string path = Directory.GetDirectories(tmpFolder, "*", SearchOption.AllDirectories)[0].Replace(name, null).Replace(tmpFolder, null) + "/";
                Directory.CreateDirectory(path);

                foreach (string file in Directory.GetFiles(tmpFolder, "*", SearchOption.AllDirectories))
                {
                    FileInfo fileInfo = new FileInfo(file);
                    // For example, an entry Data/x.db extracted under the temporary folder loses
                    // the prefix and is copied to Data/x.db relative to the working directory.
                    string target = file.Replace(name, null).Replace(tmpFolder, null);
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    fileInfo.CopyTo(target, true);
                }

                try { Directory.Delete(tmpFolder, true); }
                catch (Exception zz) {  }

                return "Backup terminado com sucessos";
            }
            catch(Exception zx) { 
                // Unlike the other methods, this one appends to fx rather than replacing it.
                fx += "\n\n" + zx.ToString();
                sx = zx.Message;
                return "Fail. " + sx; 
            }
        }
    }
}
