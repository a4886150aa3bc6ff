/*
 * Stores named settings in one SQLite table in the file Prt.db, with one row per name and separate
 * columns for a string, an integer and a boolean. StartUP runs first: it creates the file and the
 * Properties table when the file is missing or empty, then writes the default settings. Each
 * setter deletes the existing rows for the name through Remove(string), then inserts a new row on
 * its own connection and fills the unused columns with '-', -999 or NULL. Getters select by name
 * and read one fixed column by its position, turning any failure into null, 0 or false. The Enum
 * overloads use the member's ToString() as the key, so MyEnum.Tel and the string "Tel" read and
 * write the same row.
 */
using System;
using System.IO;
using System.Data.SQLite;

namespace generalTools
{

    /// <summary>
    /// Keeps no connection open between calls: every public method opens its own SQLiteConnection
    /// and disposes it before returning.
    /// </summary>
    public class Properts
    {
        public string fx;
        public string sx;

        public SQLiteDataReader loader;
        SQLiteCommand Cmd;
        SQLiteConnection Conn;

        /// <summary>
        /// Opens nothing; it only returns the connection string. Prt.db is a relative path, so it
        /// resolves against the process's current directory, and StartUP and every accessor must
        /// run with the same working directory to reach the same file.
        /// </summary>
        string OpenConnection()
        {
            try
            {
                return "Data Source=Prt.db";
            }
            catch (Exception e)
            {

                throw;
            }
        }

        /// <summary>
        /// Returns true when the file was already usable or has just been created and seeded, and
        /// false if creating it threw.
        /// </summary>
        public bool StartUP()
        {
            try
            {
                var info = new FileInfo("Prt.db");
                // A non-empty file counts as ready without checking that the Properties table
                // exists in it.
                if (info.Exists && info.Length > 0)
                {
                    return true;
                }
                else
                {
                    // FileInfo.Length throws for a missing file and the empty catch swallows that,
                    // so only a zero-length file is deleted here before it is recreated.
                    try { if (info.Length <= 0) { info.Delete(); } } catch (Exception ee) { }
                    // Unlike the string from OpenConnection, New=True asks the provider to create
                    // the database file.
                    using (SQLiteConnection con = new SQLiteConnection("Data Source=Prt.db;Version=3;New=True;Compress=True;"))
                    {
                        con.Open();
                        // The getters read columns by position, so this column order (name,
                        // string, int, boolean) is a contract. There is no key or unique
                        // constraint, so a name stays single only because each setter deletes
                        // before it inserts.
                        string query = "CREATE TABLE Properties (" +
                                    "PropertyName VARCHAR, " +
                                    "ValueString VARCHAR," +
                                    "ValueInt INT, ValueBoolean BOOLEAN);";

                        using (SQLiteCommand cmd = new SQLiteCommand(query, con))
                        {
                            cmd.ExecuteNonQuery();
                        }
                    }
                    // Defaults are written only when the file is new. An existing file keeps its
                    // values.
                    SetDefaultsProperties();
                    return true;
                }
            }
            catch (Exception e)
            {
                // Any failure while creating the file or the table ends here, and the caller gets
                // only false.
                return false;
            }
        }
        /// <summary>
        /// The nulls reach Set_String(string, string), which stores them as "". Its bool results
        /// are not checked, so a failed default leaves that name with no row.
        /// </summary>
        public void SetDefaultsProperties()
        {
            try
            {
                Set_String("FinancialYear", "");
                Set_String("CompanyName", null);
                Set_String("Nuit", null);
                Set_String("Address", null);
                Set_String("Tel", null);
                Set_String("Email", null);
                // The trailing space is stored and returned exactly as written.
                Set_String("Currency", "MT ");
            }
            catch (Exception e)
            {
            }
        }
        public bool Set_String(Enum name, string value)
        {
            // Runs outside the try, so a null name throws NullReferenceException to the caller.
            // The delete uses its own connection and its result is ignored, so the insert below
            // runs even if the delete failed, and readers briefly see no row in between.
            Remove(name.ToString());
            try
            {
                using (SQLiteConnection con = new SQLiteConnection(OpenConnection()))
                {
                    con.Open();
                    // A string row holds -999 in ValueInt and NULL in ValueBoolean. For example,
                    // after Set_String(x, "abc"), Get_Int(x) returns -999.
                    string query = "INSERT INTO Properties (PropertyName, ValueString, ValueInt, ValueBoolean) VALUES (@name, @value, -999, null);";
                    using (SQLiteCommand cmd = new SQLiteCommand(query, con))
                    {
                        cmd.Parameters.AddWithValue("@name", name.ToString());
                        // A null value is stored as "", so Get_String returns "" for it. A null
                        // from Get_String therefore means a missing row or a failed read.
                        cmd.Parameters.AddWithValue("@value", value ?? "");
                        cmd.ExecuteNonQuery();
                    }
                }
                return true;
            }
            catch (Exception e)
            {

                return false;
            }
        }
        /// <summary>
        /// Stores the enum member's text. A reader gets that text from Get_String and needs
        /// Enum.Parse to turn it back into an enum.
        /// </summary>
        public bool Set_String(Enum name, Enum value)
        {
            Remove(name.ToString());
            try
            {
                using (SQLiteConnection con = new SQLiteConnection(OpenConnection()))
                {
                    con.Open();
                    string query = "INSERT INTO Properties (PropertyName, ValueString, ValueInt, ValueBoolean) VALUES (@name, @value, -999, null);";
                    using (SQLiteCommand cmd = new SQLiteCommand(query, con))
                    {
                        cmd.Parameters.AddWithValue("@name", name.ToString());
                        // A null value throws here inside the try and returns false, but the old
                        // row was already deleted above.
                        cmd.Parameters.AddWithValue("@value", value.ToString());
                        cmd.ExecuteNonQuery();
                    }
                }
                return true;
            }
            catch (Exception e)
            {

                return false;
            }
        }
        /// <summary>
        /// A null name is stored as "", and Remove(null) deletes by "" as well, so both sides agree
        /// on the key.
        /// </summary>
        public bool Set_String(string name, string value)
        {
            Remove(name);
            try
            {
                using (SQLiteConnection con = new SQLiteConnection(OpenConnection()))
                {
                    con.Open();
                    string query = "INSERT INTO Properties (PropertyName, ValueString, ValueInt, ValueBoolean) VALUES (@name, @value, -999, null);";
                    using (SQLiteCommand cmd = new SQLiteCommand(query, con))
                    {
                        cmd.Parameters.AddWithValue("@name", name ?? "");
                        cmd.Parameters.AddWithValue("@value", value ?? "");
                        cmd.ExecuteNonQuery();
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Writes the bool into the ValueInt column and '-' into ValueString. The value is meant to
        /// be read back with Get_Int.
        /// </summary>
        public bool Set_Int(Enum name, bool value)
        {
            Remove(name.ToString());
            try
            {
                using (SQLiteConnection con = new SQLiteConnection(OpenConnection()))
                {
                    con.Open();
                    string query = "INSERT INTO Properties (PropertyName, ValueString, ValueInt, ValueBoolean) VALUES (@name, '-', @value, null);";
                    using (SQLiteCommand cmd = new SQLiteCommand(query, con))
                    {
                        cmd.Parameters.AddWithValue("@name", name.ToString());
                        cmd.Parameters.AddWithValue("@value", value);
                        cmd.ExecuteNonQuery();
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Integer rows hold '-' in ValueString, so Get_String on an integer setting returns "-"
        /// instead of null.
        /// </summary>
        public bool Set_Int(string name, int value)
        {
            Remove(name);
            try
            {
                using (SQLiteConnection con = new SQLiteConnection(OpenConnection()))
                {
                    con.Open();
                    string query = "INSERT INTO Properties (PropertyName, ValueString, ValueInt, ValueBoolean) VALUES (@name, '-', @value, null);";
                    using (SQLiteCommand cmd = new SQLiteCommand(query, con))
                    {
                        cmd.Parameters.AddWithValue("@name", name ?? "");
                        cmd.Parameters.AddWithValue("@value", value);
                        cmd.ExecuteNonQuery();
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Boolean rows leave ValueString NULL and put -999 in ValueInt.
        /// </summary>
        public bool Set_Bool(Enum name, bool value)
        {
            Remove(name.ToString());
            try
            {
                using (SQLiteConnection con = new SQLiteConnection(OpenConnection()))
                {
                    con.Open();
                    string query = "INSERT INTO Properties (PropertyName, ValueString, ValueInt, ValueBoolean) VALUES (@name, null, -999, @value);";
                    using (SQLiteCommand cmd = new SQLiteCommand(query, con))
                    {
                        cmd.Parameters.AddWithValue("@name", name.ToString());
                        cmd.Parameters.AddWithValue("@value", value);
                        cmd.ExecuteNonQuery();
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }
        public bool Set_Bool(string name, bool value)
        {
            Remove(name);
            try
            {
                using (SQLiteConnection con = new SQLiteConnection(OpenConnection()))
                {
                    con.Open();
                    string query = "INSERT INTO Properties (PropertyName, ValueString, ValueInt, ValueBoolean) VALUES (@name, null, -999, @value);";
                    using (SQLiteCommand cmd = new SQLiteCommand(query, con))
                    {
                        cmd.Parameters.AddWithValue("@name", name ?? "");
                        cmd.Parameters.AddWithValue("@value", value);
                        cmd.ExecuteNonQuery();
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// SELECT * returns the columns in the order StartUP created them, so ordinal 1 is
        /// ValueString.
        /// </summary>
        public string Get_String(Enum property)
        {
            try
            {
                using (SQLiteConnection cnn = new SQLiteConnection(OpenConnection()))
                {
                    cnn.Open();
                    string query = "SELECT * FROM Properties WHERE PropertyName = @name";
                    using (SQLiteCommand command = new SQLiteCommand(query, cnn))
                    {
                        command.Parameters.AddWithValue("@name", property.ToString());
                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            // The result of Read is not checked. When no row matches, reading the
                            // column throws and the catch returns null. If several rows share the
                            // name, only the first one is read.
                            reader.Read();
                            return reader.GetString(1);
                        }

                    }
                }

            }
            catch (Exception)
            {

                return null;
            }
        }
        /// <summary>
        /// Same as the Enum overload, except a null name is looked up as "".
        /// </summary>
        public string Get_String(string property)
        {
            try
            {
                using (SQLiteConnection cnn = new SQLiteConnection(OpenConnection()))
                {
                    cnn.Open();
                    string query = "SELECT * FROM Properties WHERE PropertyName = @name";
                    using (SQLiteCommand command = new SQLiteCommand(query, cnn))
                    {
                        command.Parameters.AddWithValue("@name", property ?? "");
                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            reader.Read();
                            return reader.GetString(1);
                        }

                    }
                }

            }
            catch (Exception)
            {

                return null;
            }
        }

        /// <summary>
        /// Ordinal 2 is ValueInt. A missing row returns 0, which is the same as a stored 0, and
        /// string or boolean rows return -999.
        /// </summary>
        public int Get_Int(Enum property)
        {
            try
            {
                using (SQLiteConnection cnn = new SQLiteConnection(OpenConnection()))
                {
                    cnn.Open();
                    string query = "SELECT * FROM Properties WHERE PropertyName = @name";
                    using (SQLiteCommand command = new SQLiteCommand(query, cnn))
                    {
                        command.Parameters.AddWithValue("@name", property.ToString());
                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            reader.Read();
                            return reader.GetInt32(2);
                        }

                    }
                }

            }
            catch (Exception)
            {

                return 0;
            }
        }
        /// <summary>
        /// Same as the Enum overload, except a null name is looked up as "".
        /// </summary>
        public int Get_Int(string property)
        {
            try
            {
                using (SQLiteConnection cnn = new SQLiteConnection(OpenConnection()))
                {
                    cnn.Open();
                    string query = "SELECT * FROM Properties WHERE PropertyName = @name";
                    using (SQLiteCommand command = new SQLiteCommand(query, cnn))
                    {
                        command.Parameters.AddWithValue("@name", property ?? "");
                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            reader.Read();
                            return reader.GetInt32(2);
                        }

                    }
                }

            }
            catch (Exception)
            {

                return 0;
            }
        }

        /// <summary>
        /// Ordinal 3 is ValueBoolean, which string and integer rows leave NULL. A missing row or a
        /// read that throws returns false, the same as a stored false.
        /// </summary>
        public bool Get_Bool(Enum property)
        {
            try
            {
                using (SQLiteConnection cnn = new SQLiteConnection(OpenConnection()))
                {
                    cnn.Open();
                    string query = "SELECT * FROM Properties WHERE PropertyName = @name";
                    using (SQLiteCommand command = new SQLiteCommand(query, cnn))
                    {
                        command.Parameters.AddWithValue("@name", property.ToString());
                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            reader.Read();
                            return reader.GetBoolean(3);
                        }

                    }
                }

            }
            catch (Exception)
            {

                return false;
            }
        }
        /// <summary>
        /// Same as the Enum overload, except a null name is looked up as "".
        /// </summary>
        public bool Get_Bool(string property)
        {
            try
            {
                using (SQLiteConnection cnn = new SQLiteConnection(OpenConnection()))
                {
                    cnn.Open();
                    string query = "SELECT * FROM Properties WHERE PropertyName = @name";
                    using (SQLiteCommand command = new SQLiteCommand(query, cnn))
                    {
                        command.Parameters.AddWithValue("@name", property ?? "");
                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            reader.Read();
                            return reader.GetBoolean(3);
                        }

                    }
                }

            }
            catch (Exception)
            {

                return false;
            }
        }

        /// <summary>
        /// The body returns true after the first delete, so index never advances. There is no
        /// transaction, and any exception goes to the outer catch and returns false without another
        /// try. The setters do not call this overload because they pass name.ToString().
        /// </summary>
        public bool Remove(Enum name)
        {
            try
            {
                int index = 1; int N_tentativas = 6;
                while (index <= N_tentativas)
                {
                    using (SQLiteConnection cnn = new SQLiteConnection(OpenConnection()))
                    {
                        cnn.Open();
                        string query = "DELETE FROM Properties WHERE PropertyName = @name";
                        using (SQLiteCommand command = new SQLiteCommand(query, cnn))
                        {
                            command.Parameters.AddWithValue("@name", name.ToString());
                            command.ExecuteNonQuery();
                            return true;
                        }
                    }
                }
                return false;

            }
            catch (Exception ee)
            {
                return false;
            }
        }
        /// <summary>
        /// Deletes every row with the name and retries failed attempts. All setters call it before
        /// they insert.
        /// </summary>
        public bool Remove(string name)
        {
            try
            {
                int index = 1; int N_tentativas = 6;
                while (index <= N_tentativas)
                {
                    using (SQLiteConnection cnn = new SQLiteConnection(OpenConnection()))
                    {
                        cnn.Open();
                        // Each attempt uses a new connection and a new transaction, and disposing
                        // the transaction without Commit discards the delete.
                        using (SQLiteTransaction transaction = cnn.BeginTransaction())
                        {
                            try
                            {
                                string query = "DELETE FROM Properties WHERE PropertyName = @name";
                                using (SQLiteCommand command = new SQLiteCommand(query, cnn))
                                {
                                    command.Parameters.AddWithValue("@name", name ?? "");
                                    command.ExecuteNonQuery();
                                    // Returns true even when no row matched, because the count
                                    // from ExecuteNonQuery is ignored. Removing an absent name
                                    // therefore succeeds.
                                    transaction.Commit();
                                    return true;
                                }
                            }
                            catch (Exception e2)
                            {
                                // Trace: failures on attempts 1 to 6 each raise index by one and
                                // wait 500 ms. After the sixth failure index is 7, the while loop
                                // ends and the method returns false, after about 3 seconds of
                                // waiting.
                                if (index > N_tentativas)
                                {
                                    transaction.Rollback();
                                    return false;
                                }
                                else
                                {
                                    index++;
                                    // Blocks the calling thread. A caller on a UI thread freezes
                                    // for the length of each wait.
                                    System.Threading.Thread.Sleep(500);
                                }
                            }
                        }
                    }
                }
                return false;
            }
            catch (Exception e)
            {
                // Failures in Open or BeginTransaction happen outside the inner try, so they land
                // here and return false with no retry.
                return false;
            }
        }
    }
}
