/*
 * Manages a single license file kept as an .avn zip under an axtposx folder in local application
 * data. The queries clear the work folders with Recycle, extract that zip into tmp2, open the
 * SQLite file found there and read the first Key row, whose columns 2 to 7 hold year, month, day,
 * hour, minute and second. Ativate reads a new .key zip the same way through tmp before SetLicense
 * replaces the stored file. Command, reader and connection are fields shared by all methods and
 * released together by Reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Net.Http;
using System.Data.SQLite;
using System.IO.Compression;

namespace generalTools
{
    public class Licenses
    {
        public string fx;
        public string sx;
        public string licenseActivationTime = null;

        private SQLiteDataReader loader;

        private SQLiteCommand Cmd;
        private SQLiteConnection Conn;

        /// <summary>
        /// Stores the short and full error text, then releases the command, reader and connection
        /// in that order. Each step has its own try, so a null or already closed field does not
        /// stop the rest. Empty strings mark success, while Recycle passes null.
        /// </summary>
        private void Reset(string xshort, string xfull)
        {
            fx = xfull;
            sx = xshort;
            try { Cmd.Reset(); }
            catch (Exception z) { }
            try { Cmd.Dispose(); }
            catch (Exception z) { }
            try { loader.Close(); }
            catch (Exception z) { }
            try { Conn.Close(); }
            catch (Exception z) { }
            try { Conn.Dispose(); }
            catch (Exception z) { }
        }

        //It verify if the license file exists
        public bool Exists()
        {
            try
            {
                // Only the top level of the folder is searched, and exactly one .avn file counts
                // as a license; none or several both give false. If the folder itself is missing,
                // GetFiles throws and the catch records the error and returns false.
                string _path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create) + "\\axtposx\\";
                string[] files = Directory.GetFiles(_path, "*.avn", SearchOption.TopDirectoryOnly);
                if (files.Length == 1)  //This is the only and correct response of this function
                    return true;
                else    //Zero or more then 1 file.avn was founded 
                    return false;
            }
            catch (Exception z)
            {
                Reset(z.Message, z.ToString());
                return false;
            }
        }

        /// <summary>
        /// Maps the stored license type to a number. It returns -8 when Exists finds no single
        /// license, and 1, 2 or 3 when the Type column contains "Bas", "Pro" or "Ent". Any other
        /// text or any failure gives 0. The checks run in that order, so text containing both "Bas"
        /// and "Pro" gives 1.
        /// </summary>
        public int Type()
        {
            try
            {

                //Get the license information, and compile to string
                Recycle();
                string _path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create) + "\\axtposx\\";
                string _pathTmp2 = _path + "tmp2";
                // tmp2 is emptied and recreated before extraction because ExtractToDirectory
                // throws when a file it writes already exists.
                try { Directory.Delete(_pathTmp2, true); }
                catch (Exception zz) { }
                Directory.CreateDirectory(_pathTmp2);

                if (!Exists())
                    return -8; //No Licensa Found
                string code = Directory.GetFiles(_path, "*.avn", SearchOption.TopDirectoryOnly)[0];
                ZipFile.ExtractToDirectory(code, _pathTmp2);

                // The first .db file at the top of the extracted zip is used, and only the first
                // Key row is read. A missing file or an empty table throws into the catch.
                Conn = new SQLiteConnection("Data Source=" + Directory.GetFiles(_pathTmp2, "*.db", SearchOption.TopDirectoryOnly)[0]);
                Conn.Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT Type FROM Key";
                loader = Cmd.ExecuteReader();
                loader.Read();
                string type = loader.GetString(0);
                // Resources are released and tmp2 is deleted before the string is compared, so
                // nothing stays open after a successful call.
                Reset("", "");
                Recycle();

                if (type.Contains("Bas"))
                    return 1;
                else if (type.Contains("Pro"))
                    return 2;
                else if (type.Contains("Ent"))
                    return 3;
                else
                    return 0;
            }
            catch (Exception z)
            {
                // The full text is appended to whatever fx already holds.
                Reset(z.Message, fx + "\n\n" + z.ToString());
                Recycle();
                return 0;
            }
        }

        /// <summary>
        /// Uses the same extraction and lookup as Type but returns the tier's display name. It
        /// returns null when no single license file exists, and an empty string for unknown text or
        /// any failure.
        /// </summary>
        public string TypeName()
        {
            try
            {

                //Get the license information, and compile to string
                Recycle();
                string _path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create) + "\\axtposx\\";
                string _pathTmp2 = _path + "tmp2";
                try { Directory.Delete(_pathTmp2, true); }
                catch (Exception zz) { }
                Directory.CreateDirectory(_pathTmp2);

                if (!Exists())
                    return null; //No Licensa Found
                string code = Directory.GetFiles(_path, "*.avn", SearchOption.TopDirectoryOnly)[0];
                ZipFile.ExtractToDirectory(code, _pathTmp2);

                Conn = new SQLiteConnection("Data Source=" + Directory.GetFiles(_pathTmp2, "*.db", SearchOption.TopDirectoryOnly)[0]);
                Conn.Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT Type FROM Key";
                loader = Cmd.ExecuteReader();
                loader.Read();
                string type = loader.GetString(0);
                Reset("", "");
                Recycle();

                if (type.Contains("Bas"))
                    return "Basic";
                else if (type.Contains("Pro"))
                    return "Professional";
                else if (type.Contains("Ent"))
                    return "Enterprise";
                else
                    return "";
            }
            catch (Exception z)
            {
                Reset(z.Message, fx + "\n\n" + z.ToString());
                Recycle();
                return "";
            }
        }

        /// <summary>
        /// Relies on TypeName. With no license, TypeName returns null, Contains throws, and the
        /// catch turns that into false; an empty name gives false directly.
        /// </summary>
        public bool IsBasic()
        {
            try
            {
                if (TypeName().Contains("Bas"))
                    return true;
                else
                    return false;
            }
            catch (Exception z)
            {
                Reset(z.Message, fx + "\n\n" + z.ToString());
                Recycle();
                return false;
            }
        }

        public bool IsProfessional()
        {
            try
            {
                if (TypeName().Contains("Pro"))
                    return true;
                else
                    return false;
            }
            catch (Exception z)
            {
                Reset(z.Message, fx + "\n\n" + z.ToString());
                Recycle();
                return false;
            }
        }

        public bool IsEnterprise()
        {
            try
            {
                if (TypeName().Contains("Ent"))
                    return true;
                else
                    return false;
            }
            catch (Exception z)
            {
                Reset(z.Message, fx + "\n\n" + z.ToString());
                Recycle();
                return false;
            }
        }

        /// <summary>
        /// Accepts a .key zip and stores it as the license. With no current license, the key is
        /// saved without further checks. With one present, the key's column 0 must decode through
        /// Tools.DecriptIP to Tools.LocalIP, and its column 1 tag must differ from the stored
        /// license's tag; a matching tag is rejected as reused. Failures put a message in sx and
        /// return false.
        /// </summary>
        public bool Ativate(string keyFile)
        {
            try
            {
                // The extension test runs before the blank check, so an empty or blank string is
                // reported here as an invalid key, and null throws into the catch.
                if (!keyFile.EndsWith(".key"))
                {
                    sx = "invalid key";
                    return false;
                }

                if (string.IsNullOrWhiteSpace(keyFile))
                {
                    sx = "Ativaction key not detected";
                    return false;
                }

                Reset("", "");

                Tools tool = new Tools();
                #region LICENSE ALREDY EXISTED
                if (Exists()) //Licensa alredy exists then validate new key
                {
                    string _path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create) + "\\axtposx\\";
                    string _tmp = _path + "tmp\\";
                    try { Directory.Delete(_tmp, true); }
                    catch (Exception zz) { }
                    Directory.CreateDirectory(_tmp);
                    // The new key is extracted into tmp, kept apart from the tmp2 folder used for
                    // the stored license below, so the two databases can be read one after the
                    // other.
                    ZipFile.ExtractToDirectory(keyFile, _tmp);
                    Reset("", "");

                    Conn = new SQLiteConnection("Data Source=" + Directory.GetFiles(_tmp, "*.db", SearchOption.TopDirectoryOnly)[0]);  //Open the local database
                    Conn.Open();
                    Cmd = Conn.CreateCommand();
                    Cmd.CommandText = "SELECT * FROM Key";
                    loader = Cmd.ExecuteReader();
                    loader.Read();

                    //Udpate time
                    int year = loader.GetInt32(2), month = loader.GetInt32(3), day = loader.GetInt32(4), hour = loader.GetInt32(5), minute = loader.GetInt32(6), second = loader.GetInt32(7);
                    // Building the DateTime makes an out-of-range stored value throw into the
                    // catch. licenseActivationTime keeps the new key's six parts joined by
                    // semicolons.
                    DateTime keyTime = new DateTime(year, month, day, hour, minute, second);
                    licenseActivationTime = year + ";" + month + ";" + day + ";" + hour + ";" + minute + ";" + second;

                    //Logo Tag
                    string newKeyLogTag = loader.GetString(1);

                    //Ip Key
                    if (tool.DecriptIP(loader.GetString(0)) != tool.LocalIP())
                    {
                        sx = "Invalid License";
                        return false;
                    }

                    #region OLD KEY
                    // Reset closes the new key's connection before Conn and loader are reassigned
                    // to the stored license's database.
                    Reset("", "");
                    //USING THE OLD KEY
                    _path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create) + "\\axtposx\\";
                    _tmp = _path + "tmp2\\";
                    try { Directory.Delete(_tmp, true); }
                    catch (Exception zz) { }
                    Directory.CreateDirectory(_tmp);
                    ZipFile.ExtractToDirectory(Directory.GetFiles(_path, "*.avn", SearchOption.TopDirectoryOnly)[0], _tmp);

                    Conn = new SQLiteConnection("Data Source=" + Directory.GetFiles(_tmp, "*.db", SearchOption.TopDirectoryOnly)[0]);
                    Conn.Open();
                    Cmd = Conn.CreateCommand();
                    Cmd.CommandText = "SELECT * FROM Key";
                    loader = Cmd.ExecuteReader();
                    loader.Read();
                    //Udpate time
                    year = loader.GetInt32(2); month = loader.GetInt32(3); day = loader.GetInt32(4); hour = loader.GetInt32(5); minute = loader.GetInt32(6); second = loader.GetInt32(7);
                    DateTime fileTime = new DateTime(year, month, day, hour, minute, second);

                    //Logo Tag
                    string oldKeyLogTag = loader.GetString(1);
                    #endregion

                    //Verifique os logotags das licensas e verifique se nao for a mesma
                    Reset("", "");
                    // Equal tags mean the same key is being applied again. Different tags let
                    // SetLicense replace the stored license.
                    if (newKeyLogTag == oldKeyLogTag)
                    {
                        sx = "This license have been alredy used";
                        return false;   //reject
                    }
                    else
                    {
                        //licensa alredy existe, mas o logo tag e diferente
                        if (!SetLicense(keyFile))
                        {
                            sx = "Fail to activate";
                            return false;
                        }
                        else
                            return true;
                    }
                }
                #endregion

                #region LICENSE NEW - NOT EXISTED
                else //Licensa nao existe, entao save
                {
                    // A first activation skips the IP and tag checks and goes straight to
                    // SetLicense.
                    return SetLicense(keyFile);
                }
                #endregion

            }
            catch (Exception z) 
            { 
                Reset(z.Message, z.ToString()); 
                return false;
            }
        }

        /// <summary>
        /// Returns the stored license's six time columns joined as
        /// year;month;day;hour;minute;second. It returns null when no single license exists or on
        /// failure. On success the reader and connection stay open, and tmp2 remains until the next
        /// Reset or Recycle.
        /// </summary>
        public string LicenseActivationTime()
        {
            try
            {
                Recycle();
                string _path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create) + "\\axtposx\\";
                string _pathTmp2 = _path + "tmp2";
                try { Directory.Delete(_pathTmp2, true); }
                catch (Exception zz) { }
                Directory.CreateDirectory(_pathTmp2);

                if (!Exists())
                    return null; //No Licensa Found
                string code = Directory.GetFiles(_path, "*.avn", SearchOption.TopDirectoryOnly)[0];
                ZipFile.ExtractToDirectory(code, _pathTmp2);

                Conn = new SQLiteConnection("Data Source=" + Directory.GetFiles(_pathTmp2, "*.db", SearchOption.TopDirectoryOnly)[0]);
                Conn.Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Key";
                loader = Cmd.ExecuteReader();
                loader.Read();
                //Udpate time
                int year = loader.GetInt32(2), month = loader.GetInt32(3), day = loader.GetInt32(4), hour = loader.GetInt32(5), minute = loader.GetInt32(6), second = loader.GetInt32(7);
                return year.ToString() + ";" + month.ToString() + ";" + day.ToString() + ";" + hour.ToString() + ";" + minute.ToString() + ";" + second.ToString();
            }
            catch (Exception z)
            {
                Reset(z.Message, fx + "\n\n" + z.ToString());
                Recycle();
                return null;
            }
        }

        /// <summary>
        /// Deletes the whole axtposx folder, including any old .avn and the tmp folders, then
        /// copies the key file in as the only .avn, named by Tools.Tag(). Clearing the folder first
        /// keeps Exists true afterwards, since it requires exactly one .avn.
        /// </summary>
        private bool SetLicense(string keyFile)
        {
            try
            {
                Tools tool = new Tools();
                //Save the new license choice
                string _path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create) + "\\axtposx\\";
                try { Directory.Delete(_path, true); }
                catch (Exception zz) { }
                Directory.CreateDirectory(_path);
                FileInfo fi = new FileInfo(keyFile);
                fi.CopyTo(_path + tool.Tag() + ".avn");
                return true;
            }
            catch (Exception z)
            {
                Reset(z.Message, z.ToString());
                return false;
            }
        }

        /// <summary>
        /// A true IsNetworkDatabase setting makes the status valid without reading the license.
        /// Otherwise the license must exist and RemainingDays must be zero or more. Its -8 and -80
        /// codes for a missing license and a failure are both negative, so both give false.
        /// </summary>
        private bool LicenseStatus()
        {
            try
            {
                Properts properts = new Properts();
                if (properts.Get_Bool("IsNetworkDatabase"))
                    return true;

                int days = RemainingDays();
                if (!Exists())
                    return false;
                else
                    if (days >= 0)
                        return true;
                    else if (days < 0)
                        return false;
                    else
                        return false;
            }
            catch (Exception z) { return false; }
        }

        /// <summary>
        /// Given an existing file, returns its name with the extension text removed, so abc.key
        /// gives abc. Given a folder, returns the name of its only .key file the same way, or a
        /// conflict message when there are several. It returns "Not found!" when the folder has
        /// none, because index 0 then throws, and also when the path is neither a file nor a
        /// folder.
        /// </summary>
        public string LicenseFile(string fileOrPath)
        {
            try
            {
                if (File.Exists(fileOrPath))
                {
                    FileInfo fi1 = new FileInfo(fileOrPath);
                    return fi1.Name.Replace(fi1.Extension, null);
                }
                else if (Directory.GetFiles(fileOrPath, "*.key", SearchOption.TopDirectoryOnly).Length > 1)
                    return "Conflit!  More then one (1) license found";
                else
                {
                    FileInfo fi = new FileInfo(Directory.GetFiles(fileOrPath, "*.key", SearchOption.TopDirectoryOnly)[0]);
                    return fi.Name.Replace(fi.Extension, null);
                }
            }
            catch(Exception wx1)
            {
                return "Not found!";
            }
        }

        /// <summary>
        /// Closes any open database objects and sets fx and sx to null. It then deletes the tmp and
        /// tmp2 work folders, ignoring failures such as a folder that does not exist.
        /// </summary>
        private void Recycle()
        {
            Reset(null, null);
            try
            {
                string _tmp = System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create) + "\\axtposx\\tmp";
                try { Directory.Delete(_tmp, true); }
                catch (Exception) { }
            }
            catch (Exception z) { }
            try
            {
                string _tmp2 = System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create) + "\\axtposx\\tmp2";
                try { Directory.Delete(_tmp2, true); }
                catch (Exception) { }
            }
            catch (Exception z) { }
        }

        /// <summary>
        /// Counts down 31 days from the time stored in the license: the whole days between that
        /// time and today's midnight are subtracted from 31. A license stored 10 days and 3 hours
        /// before today's midnight gives Days 10 and a result of 21. A time later today gives a
        /// negative span of under one day, Days 0 and a result of 31. The method returns -8 with no
        /// single license and -80 on any failure.
        /// </summary>
        public int RemainingDays()
        {
            try
            {
                Recycle();
                string _path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create) + "\\axtposx\\";
                string _pathTmp2 = _path + "tmp2";
                try { Directory.Delete(_pathTmp2, true); }
                catch (Exception zz) { }
                Directory.CreateDirectory(_pathTmp2);

                if (!Exists())
                    return -8; //No Licensa Found

                string code = Directory.GetFiles(_path, "*.avn", SearchOption.TopDirectoryOnly)[0];
                ZipFile.ExtractToDirectory(code, _pathTmp2);

                Conn = new SQLiteConnection("Data Source=" + Directory.GetFiles(_pathTmp2, "*.db", SearchOption.TopDirectoryOnly)[0]);
                Conn.Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Key";
                loader = Cmd.ExecuteReader();
                loader.Read();
                int year = loader.GetInt32(2), month = loader.GetInt32(3), day = loader.GetInt32(4), hour = loader.GetInt32(5), minute = loader.GetInt32(6), second = loader.GetInt32(7);

                DateTime licenseTime, today = DateTime.Today.Date;
                licenseTime = new DateTime(year, month, day, hour, minute, second);
                Reset("", "");
                Recycle();
                return 31 - today.Subtract(licenseTime).Days;
            }
            catch (Exception z)
            {
                Reset(z.Message, fx + "\n\n" + z.ToString());
                Recycle();
                return -80;
            }
        }
    }
}
