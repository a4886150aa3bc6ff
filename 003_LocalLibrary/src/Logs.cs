/*
 * Keeps system log entries in an SQLite file named systemlgs.db, inside a folder named by the
 * FinancialYear property. StartUP creates the file, the Logs table and WAL mode when the file is
 * missing or empty. Add inserts one row, and LoadLoags reads the rows, optionally filtered by
 * level. The static methods each open their own connection and close it through the static Reset
 * overloads. The instance members keep a connection, command and reader, and record error text in
 * sx and fx.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;

namespace LocalLibrary
{
    public class Logs
    {
        /// <summary>
        /// fx holds the full exception text and sx the short message. Both are set by Reset and
        /// cleared at the start of Open.
        /// </summary>
        public string fx;
        public string sx;
        private generalTools.Properts Prt2 = new generalTools.Properts();

        /// <summary>
        ///  This class represents a log entry stored in a SQLite database
        /// </summary>
        public class Log
        {
            /// <summary>
            /// LoadLoags fills only these three fields. The Exception and Details columns are not
            /// loaded.
            /// </summary>
            public DateTime TimeStamp { get; set; }
            public string Level { get; set; }
            public string Message { get; set; }
        }

        /// <summary>
        /// Closed by the instance Reset along with the command and connection.
        /// </summary>
        public SQLiteDataReader loader;
        private SQLiteCommand Cmd;
        private SQLiteConnection Conn;

        //
        // CORE
        //

        private bool Open()
        {
            // Reset runs first, so any earlier command, reader and connection are closed before a
            // new connection replaces them.
            try
            {
                Reset("", "");
                // The path is relative: the FinancialYear property value followed by
                // /systemlgs.db.
                Conn = new SQLiteConnection("Data Source=" + Prt2.Get_String(key.FinancialYear) + "/systemlgs.db");
                Conn.Open();
                return true;
            }
            catch (Exception d)
            {
                Reset(d.Message, d.ToString());
                return false;
            }
        }

        /// <summary>
        /// Each close or dispose is in its own try, so a failure in one step does not stop the
        /// steps after it.
        /// </summary>
        private void Reset(string xshort, string xfull)
        {
            fx = xfull;
            sx = xshort;

            try
            {
                Cmd?.Reset();
            }
            catch (Exception a)
            {
            }

            try
            {
                Cmd?.Dispose();
            }
            catch (Exception a)
            {
            }

            try
            {
                loader?.Close();
            }
            catch (Exception a)
            {
            }

            try
            {
                Conn?.Close();
            }
            catch (Exception a)
            {
            }

            try
            {
                Conn?.Dispose();
            }
            catch (Exception a)
            {
            }
        }

        //
        // STATIC METHODS
        //

        /// <summary>
        /// Instancies system logs database
        /// </summary>
        /// <returns></returns>
        public static bool StartUP()
        {
            try
            {
                generalTools.Properts Prt2 = new generalTools.Properts();
                FileInfo info = new FileInfo(Prt2.Get_String(key.FinancialYear) + "/systemlgs.db");
                // An existing non-empty file is accepted without checking that the Logs table
                // exists.
                if (info.Exists == true)
                {
                    if (info.Length > 0)
                    {
                        return true;
                    }
                }

                try
                {
                    // This is reached when the file is missing or empty. For a missing file,
                    // FileInfo.Length throws, the catch swallows it and the delete is skipped.
                    if ((info.Length > 0) == false)
                    {
                        info.Delete();
                    }
                }
                catch (Exception a)
                {
                }

                string connectionString = "Data Source=" + Prt2.Get_String(key.FinancialYear) + "/systemlgs.db";
                // Create database and table if not exists
                using (var connection = new SQLiteConnection(connectionString + ";Version=3;New=True;Compress=True;"))
                {
                    connection.Open();
                    // IF NOT EXISTS makes a rerun harmless. The column order sets the positions
                    // that LoadLoags reads: Timestamp is 1, LogLevel 2 and Message 3.
                    string created = "CREATE TABLE IF NOT EXISTS Logs (Id INTEGER PRIMARY KEY AUTOINCREMENT, Timestamp DATETIME DEFAULT CURRENT_TIMESTAMP, LogLevel TEXT, Message TEXT, Exception TEXT, Details TEXT);";
                    using (var command = new SQLiteCommand(created, connection))
                    {
                        command.ExecuteNonQuery();
                    }

                }

                using (var connection = new SQLiteConnection(connectionString))
                {
                    connection.Open();
                    // SQLite keeps WAL mode in the database file, so setting it once when the file
                    // is created is enough.
                    using (var command = new SQLiteCommand("PRAGMA journal_mode=WAL;", connection))
                    {
                        command.ExecuteScalar();
                    }

                }

                return true;
            }
            catch (Exception d)
            {
                // The exception is dropped, and the caller sees only false.
                return false;
            }
        }

        /// <summary>
        /// Adds  system logs at the log file
        /// </summary>
        /// <returns></returns>
        public static bool Add(string logLevel, string message, string exception, string details)
        {
            // A new connection is opened for every entry. Timestamp and Id are not supplied and
            // come from the column defaults.
            generalTools.Properts Prt2 = new generalTools.Properts();
            SQLiteConnection Conn = new SQLiteConnection("Data Source=" + Prt2.Get_String(key.FinancialYear) + "/systemlgs.db");
            SQLiteCommand Cmd = null;
            try
            {
                Conn.Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "INSERT INTO Logs(LogLevel, Message, Exception, Details) VALUES (@logLevel, @message,@exception,  @details)";
                Cmd.Parameters.AddWithValue("@logLevel", logLevel);
                Cmd.Parameters.AddWithValue("@message", message);
                Cmd.Parameters.AddWithValue("@exception", exception);
                Cmd.Parameters.AddWithValue("@details", details);
                Cmd.ExecuteNonQuery();
                // The command and connection are released on both the success and the failure
                // path.
                Reset(ref Cmd, ref Conn);
                return true;
            }
            catch (Exception a)
            {
                Reset(ref Cmd, ref Conn);
                return false;
            }
        }

        /// <summary>
        /// Loads all logs from the.db file
        /// </summary>
        /// <returns></returns>
        public static List<Log> LoadLoags(string logLevel)
        {
            generalTools.Properts Prt2 = new generalTools.Properts();
            // A null or blank logLevel leaves the filter empty, so every row is returned.
            string filter = "";
            if (string.IsNullOrWhiteSpace(logLevel) == false)
            {
                filter = " WHERE LogLevel = @logLevel";
            }

            SQLiteConnection Conn = new SQLiteConnection("Data Source=" + Prt2.Get_String(key.FinancialYear) + "/systemlgs.db");
            // Open runs outside the try, so a failure to open throws to the caller instead of
            // returning null.
            Conn.Open();
            SQLiteCommand Cmd = Conn.CreateCommand();
            Cmd.CommandText = "SELECT * FROM Logs" + filter;
            if (filter.Length > 0)
            {
                Cmd.Parameters.AddWithValue("@logLevel", logLevel);
            }
            SQLiteDataReader Reader = null;
            try
            {
                List<Log> logs = new List<Log>();
                Reader = Cmd.ExecuteReader();
                while (Reader.Read())
                {
                    logs.Add(new Log()
                    {
                        TimeStamp = Reader.GetDateTime(1),
                        Level = Reader.GetString(2),
                        Message = Reader.GetString(3)
                    });
                }

                Reset(ref Cmd, ref Conn, ref Reader);
                return logs;
            }
            catch (Exception a)
            {
                Reset(ref Cmd, ref Conn, ref Reader);
                // A failed load returns null, while a load that finds no rows returns an empty
                // list.
                return null;
            }
        }

        private static void Reset(ref SQLiteCommand Cmd, ref SQLiteConnection Conn)
        {
            try
            {

                Cmd?.Reset();
            }
            catch (Exception a)
            {
            }

            try
            {
                Cmd?.Dispose();
            }
            catch (Exception a)
            {
            }

            try
            {
                Conn?.Close();
            }
            catch (Exception a)
            {
            }

            try
            {
                Conn?.Dispose();
            }
            catch (Exception a)
            {
            }
        }

        /// <summary>
        /// The connection is closed before the reader. Each step is guarded, so a failure in one
        /// does not skip the rest.
        /// </summary>
        private static void Reset(ref SQLiteCommand Cmd, ref SQLiteConnection Conn, ref SQLiteDataReader Reader)
        {
            try
            {

                Cmd?.Reset();
            }
            catch (Exception a)
            {
            }

            try
            {
                Cmd?.Dispose();
            }
            catch (Exception a)
            {
            }

            try
            {
                Conn?.Close();
            }
            catch (Exception a)
            {
            }

            try
            {
                Reader?.Close();
            }
            catch (Exception a)
            {
            }

            try
            {
                Conn?.Dispose();
            }
            catch (Exception a)
            {
            }
        }
    }
}
