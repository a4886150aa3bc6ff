/*
 * Keeps an action log in a SQLite file, systemarchive.db, inside a folder named by the
 * financial-year string. StartUP builds the file and its History table only when the file is
 * missing or empty, then switches it to WAL journaling. Add inserts one row for each action and
 * retries when the insert fails. Add builds its path from its own financialYear argument, so that
 * year needs a database that StartUP has already created.
 */
using generalTools;
using System;
using System.Data.SQLite;
using System.IO;
using System.Windows;

namespace LocalLibrary
{
    public class History
    {
        public string root, fx, sx;

        /// <summary>
        /// Function for opening connection
        /// </summary>
        /// <param name="year">Requested financial Year</param>
        /// <returns>Return Connection string</returns>
        private static string OpenConnection(string year) { return "Data Source=" + year + "/systemarchive.db"; }

        /// <summary>
        /// Create Database and table
        /// </summary>
        /// <returns>returns true if operation is successful</returns>
        public static bool StartUP()
        {
            try
            {
                Properts SystemProperties = new Properts();
                // Nothing is created without a financial year, because the folder name comes from
                // it.
                if(string.IsNullOrWhiteSpace(SystemProperties.Get_String(key.FinancialYear))) { return false; }

                // Creating Database if not exist
                FileInfo database = new FileInfo("" + SystemProperties.Get_String(key.FinancialYear) + "/systemarchive.db");
                // Any non-empty file counts as initialised; the table is not checked. For a
                // missing file, reading Length throws, and the inner catch absorbs it.
                if (database.Exists == true && database.Length > 0) { return true; }
                else { try { if (database.Length <= 0) { database.Delete(); } } catch (Exception) { } }

                // Creating Database Connection
                string connectionstring = "Data Source=" + SystemProperties.Get_String(key.FinancialYear) + "/systemarchive.db";

                // The table is created without IF NOT EXISTS. That is only correct because this
                // point is reached only for a missing or empty file.
                using (SQLiteConnection sqlitecon = new SQLiteConnection(connectionstring + ";Version=3;New=True;Compress=True;"))
                {
                    sqlitecon.Open();
                    string sqlstatment = "CREATE TABLE History (Id INTEGER PRIMARY KEY AUTOINCREMENT, Timestamp DATETIME, User VARCHAR, Action VARCHAR, ComputerName VARCHAR, A VARCHAR, B VARCHAR, C VARCHAR, D VARCHAR, E VARCHAR);";
                    using (SQLiteCommand insert = new SQLiteCommand(sqlstatment, sqlitecon))
                    {
                        insert.ExecuteNonQuery();
                    }
                }

                // Setting a PRAGMA to Reduce Locking Conflicts
                using (SQLiteConnection sqlitecon = new SQLiteConnection(connectionstring))
                {
                    sqlitecon.Open();
                    // WAL mode is stored in the database file itself, so later connections,
                    // including Add's, use it and readers do not block the writer.
                    using (SQLiteCommand pragmaCommand = new SQLiteCommand("PRAGMA journal_mode=WAL;", sqlitecon))
                    {
                        pragmaCommand.ExecuteScalar();
                    }
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Function to Add records on History table
        /// </summary>
        /// <param name="action">Action of history</param>
        /// <param name="financialYear">Required financial Year</param>
        /// <param name="userName">User of currently logged on</param>
        /// <returns>returns true if operation is successful</returns>
        public static bool Add(string action, string financialYear, string userName)
        {
            try
            {
                // There are up to six attempts, each on a fresh connection and transaction, with a
                // 500 ms pause after each of the first five failures. That adds up to about 2.5 s
                // of waiting at most. Only failures inside the inner try are retried. If Open or
                // BeginTransaction throws, the outer catch returns false at once.
                for (int i = 1; i <= 6; i++)
                {
                    using (SQLiteConnection conn = new SQLiteConnection(OpenConnection(financialYear)))
                    {
                        conn.Open();
                        string sqlstatment = "INSERT INTO History (Timestamp, User, Action, ComputerName) VALUES(@timestamp, @user, @action, @computer);";
                        using (var transaction = conn.BeginTransaction())
                        {
                            try
                            {
                                using (SQLiteCommand sqlcmd = new SQLiteCommand(sqlstatment, conn))
                                {
                                    // Today's date plus the current time of day gives the local
                                    // time now. It is stored as text in the current culture's
                                    // format.
                                    sqlcmd.Parameters.AddWithValue("@timestamp", DateTime.Today.Date.Add(DateTime.Now.TimeOfDay).ToString());
                                    // A null user or action is stored as an empty string. Columns
                                    // A–E are left null.
                                    sqlcmd.Parameters.AddWithValue("@user", userName ?? string.Empty);
                                    sqlcmd.Parameters.AddWithValue("@action", action ?? string.Empty);
                                    sqlcmd.Parameters.AddWithValue("@computer", Environment.MachineName);
                                    sqlcmd.ExecuteNonQuery();
                                    transaction.Commit();
                                    return true;
                                }
                            }
                            catch (Exception)
                            {
                                if (i >= 6)
                                {
                                    // Rollback happens only on the sixth failure. Earlier failed
                                    // transactions are disposed when their using block ends.
                                    transaction.Rollback();
                                    return false;
                                }
                                System.Threading.Thread.Sleep(500);
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception) { return false; }
        }
    }
}
