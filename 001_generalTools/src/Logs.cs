/*
 * Stores application log entries in a SQLite file named systemlgs.db, located in the folder given
 * by the "FinancialYear" property. StartUP must run first: it creates the file and the Logs table
 * when the file is missing or empty. The static Add method then inserts one row per call, and the
 * static LoadLoags method reads the rows back as Log objects. Each static method opens its own
 * connection and closes it before returning, so these methods share no state. The instance members
 * Open and Reset follow the same fx/sx and close-everything pattern as the other tools classes.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;

namespace generalTools
{
    /// <summary>
    /// Static methods keep no open connection, while the instance members hold one in Conn until
    /// Reset is called.
    /// </summary>
    public class Logs
    {
        /// <summary>
        /// Full exception text from the last failed Open, or empty after a successful one.
        /// </summary>
        public string fx;
        /// <summary>
        /// Short exception message paired with fx.
        /// </summary>
        public string sx;
        Properts Prt2;
        public SQLiteDataReader loader;
        SQLiteCommand Cmd;
        SQLiteConnection Conn;

        /// <summary>
        /// Closes any previous objects through Reset, then opens systemlgs.db in the FinancialYear
        /// folder. A failure stores both messages and returns false.
        /// </summary>
        bool Open()
        {
            try
            {
                Reset("", "");
                Conn = new SQLiteConnection("Data Source=" + Prt2.Get_String("FinancialYear") + "/systemlgs.db");
                Conn.Open();
                return true;
            }
            catch (Exception error)
            {
                Reset(error.Message, error.ToString());
                return false;
            }
        }

        /// <summary>
        /// Stores the messages and tears down the command, reader and connection. Each step is
        /// guarded separately so one throwing call does not leave the rest open.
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
        /// Holds only the timestamp, level and message of a row. The Exception and Details columns
        /// are not read into it.
        /// </summary>
        public class Log
        {
            public DateTime TimeStamp { get; set; }
            public string Level { get; set; }
            public string Message { get; set; }

            public Log()
            {
                // Default constructor
            }
        }

        /// <summary>
        /// Returns true straight away if systemlgs.db exists and is non-empty. Otherwise it builds
        /// the table, and it returns false if anything outside the inner guards throws.
        /// </summary>
        public static bool StartUP()
        {
            try
            {
                Properts Prt = new Properts();
                FileInfo DBFile = new FileInfo(Prt.Get_String("FinancialYear") + "/systemlgs.db");

                if (DBFile.Exists)
                {
                    if (DBFile.Length > 0)
                    {
                        return true;
                    }
                }


                try
                {
                    // An existing zero-length file is removed so the database is created fresh.
                    // When no file exists, Length throws and the empty catch skips the delete.
                    if (DBFile.Length == 0)
                    {
                        DBFile.Delete();
                    }
                }
                catch (Exception) { }

                SQLiteConnection conn = new SQLiteConnection("Data Source=" + Prt.Get_String("FinancialYear") + "/systemlgs.db;Version=3;New=True;Compress=True;");
                conn.Open();

                SQLiteCommand Cmd = conn.CreateCommand();
                // Column order matters: LoadLoags reads Timestamp, LogLevel and Message by
                // position 1, 2 and 3. IF NOT EXISTS keeps a second run from failing on an
                // existing table.
                Cmd.CommandText = "CREATE TABLE IF NOT EXISTS Logs (Id INTEGER PRIMARY KEY AUTOINCREMENT, Timestamp DATETIME DEFAULT CURRENT_TIMESTAMP, LogLevel TEXT, Message TEXT, Exception TEXT, Details TEXT);";
                Cmd.ExecuteNonQuery();
                // The command and connection are closed before returning so the file is not left
                // open.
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
                    if (conn != null)
                    {
                        conn.Close();
                    }
                }
                catch (Exception) { }

                try
                {
                    if (conn != null)
                    {
                        conn.Dispose();
                    }
                }
                catch (Exception) { }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        // Method to add a log entry
        public static bool Add(string logLevel, string message, string exception, string details)
        {
            Properts Prt = new Properts();

            SQLiteConnection Conn = new SQLiteConnection("Data Source=" + Prt.Get_String("FinancialYear") + "/systemlgs.db");
            SQLiteCommand Cmd = null;

            try
            {
                Conn.Open();

                Cmd = Conn.CreateCommand();
                // Parameters carry the four values, so quotes or SQL text inside a message are
                // stored as plain data.
                Cmd.CommandText = "INSERT INTO Logs(LogLevel, Message, Exception, Details) VALUES (@logLevel, @message,@exception,  @details)";
                _ = Cmd.Parameters.AddWithValue("@logLevel", logLevel);
                _ = Cmd.Parameters.AddWithValue("@message", message);
                _ = Cmd.Parameters.AddWithValue("@exception", exception);
                _ = Cmd.Parameters.AddWithValue("@details", details);
                _ = Cmd.ExecuteNonQuery();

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


                return true;
            }
            catch (Exception)
            {
                // The failure path repeats the same teardown, so the connection is closed whether
                // the insert succeeds or throws.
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

                return false;
            }
        }

        /// <summary>
        /// A null, empty or whitespace level returns every row; any other value returns only rows
        /// whose LogLevel equals it. A failure while reading returns null instead of a partial
        /// list.
        /// </summary>
        public static List<Log> LoadLoags(string logLevel)
        {
            Properts Prt = new Properts();

            string filter = "";
            if (!string.IsNullOrWhiteSpace(logLevel))
            {
                filter = " WHERE LogLevel = @logLevel";
            }


            SQLiteConnection Conn = new SQLiteConnection("Data Source=" + Prt.Get_String("FinancialYear") + "/systemlgs.db");
            // The connection is opened outside the try, so a failure to open propagates to the
            // caller instead of producing null.
            Conn.Open();

            SQLiteCommand Cmd = Conn.CreateCommand();
            Cmd.CommandText = "SELECT * FROM Logs" + filter;
            if (filter.Length > 0)
            {
                _ = Cmd.Parameters.AddWithValue("@logLevel", logLevel);
            }
            SQLiteDataReader Reader = null;

            try
            {

                List<Log> logs = new List<Log>();

                Reader = Cmd.ExecuteReader();
                // GetString throws on a NULL column, so a single row stored with a null level or
                // message makes the whole call return null.
                while (Reader.Read())
                {
                    Log log1 = new Log
                    {
                        TimeStamp = Reader.GetDateTime(1),
                        Level = Reader.GetString(2),
                        Message = Reader.GetString(3)

                    };
                    logs.Add(log1);
                }

                // On success the command, connection and reader are released in turn before the
                // list is returned.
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
                    if (Conn != null)
                    {
                        Conn.Close();
                    }
                }
                catch (Exception) { }

                try
                {
                    if (Reader != null)
                    {
                        Reader.Close();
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

                return logs;
            }
            catch (Exception)
            {
                // The failure path releases the same objects in the same order, then returns null.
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
                    if (Conn != null)
                    {
                        Conn.Close();
                    }
                }
                catch (Exception) { }

                try
                {
                    if (Reader != null)
                    {
                        Reader.Close();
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

                return null;
            }
        }
    }
}
