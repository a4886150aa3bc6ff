/*
 * Stores named settings in a SQLite table inside a per-financial-year folder, one row per name
 * with a string, int and boolean slot. StartUP creates the Properties table, switches the file to
 * WAL journaling and seeds defaults through SetDefaultsProperties, which writes via the Set_*
 * methods. Each Set_* first deletes the name with Remove and then inserts a fresh row, retrying
 * the insert up to six times; Get_* read one column of the first matching row. Set_*, Get_* and
 * Remove open a short-lived connection from OpenConnection, which resolves the folder into
 * FINANCIAL_YEAR on first use, and they report failure through return values instead of
 * exceptions.
 */
using System;
using System.Data.SQLite;
using System.Threading;
using System.Windows;
using generalTools;

namespace LocalLibrary
{

    /// <summary>
    /// Instances share no state with each other; two instances whose FINANCIAL_YEAR differs read
    /// and write different Prt.db files.
    /// </summary>
    public class Property
    {
 

        /// <summary>
        /// Folder that holds Prt.db. A caller may assign it before other calls to target another
        /// folder; otherwise OpenConnection fills it from Properts and keeps it for this instance.
        /// Blank or whitespace counts as unset.
        /// </summary>
        public string FINANCIAL_YEAR = null;
        /// <summary>
        /// Source of the default folder, consulted only while FINANCIAL_YEAR is blank.
        /// </summary>
        private Properts Prt2 = new Properts();

        /// <summary>
        /// Builds the connection string for every Set_*, Get_* and Remove call. The lookup is lazy,
        /// so Properts is read once per instance unless FINANCIAL_YEAR is cleared again; a relative
        /// folder value resolves against the process working directory.
        /// </summary>
        private string OpenConnection()
        {
       
          
                if (String.IsNullOrWhiteSpace(FINANCIAL_YEAR))
                {
                    FINANCIAL_YEAR = Prt2.Get_String(key.FinancialYear);
                }
                // Example: with FINANCIAL_YEAR set to Y the result is Data Source=Y/Prt.db.
                return $"Data Source={FINANCIAL_YEAR}/Prt.db";
          
        }


        /// <summary>
        /// Returns true only when the table was created, WAL was set and the defaults step ran; any
        /// exception, including the one raised when the Properties table already exists, gives
        /// false and skips the defaults.
        /// </summary>
        public Boolean StartUP()
        {
            try
            {
                Properts Prt = new Properts();
                // Reads the folder directly instead of through OpenConnection, so FINANCIAL_YEAR
                // is neither filled nor consulted here; a value assigned to it beforehand does not
                // change where the table is created.
                string connectionString = $"Data Source={Prt.Get_String(key.FinancialYear)}/Prt.db";
      


                // The extra connection keywords are passed only to this creating connection; every
                // later connection uses the bare data source.
                using (var conn = new SQLiteConnection(connectionString + ";Version=3;New=True;Compress=True;"))
                {
                    conn.Open();
                    // There is no IF NOT EXISTS and no key or unique constraint, so a second
                    // StartUP fails here and one-row-per-name depends on the setters removing
                    // before inserting. Column order matters because Get_* read by ordinal: 1
                    // string, 2 int, 3 boolean.
                    const string SQL = "CREATE TABLE Properties (" +
                                                "PropertyName    VARCHAR," +
                                                "ValueString     VARCHAR," +
                                                "ValueInt        INT," +
                                                "ValueBoolean    BOOLEAN" +
                                                ");";
                    using (var command = new SQLiteCommand(SQL, conn))
                    {
                        command.ExecuteNonQuery();
                    }
                }

                // Enable WAL mode
                using (var conn2 = new SQLiteConnection(connectionString))
                {
                    conn2.Open();
                    // WAL is stored in the database file itself, so setting it once covers later
                    // connections; it lets readers proceed while another connection writes. The
                    // returned mode from ExecuteScalar is not checked.
                    using (var command = new SQLiteCommand("PRAGMA journal_mode=WAL;", conn2))
                    {
                        command.ExecuteScalar();
                    }
                }

                // Runs only after the table exists; if the user is not an admin it writes nothing,
                // yet StartUP still returns true.
                SetDefaultsProperties();
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
          
        }

        /// <summary>
        /// Seeds the initial settings, overwriting any existing rows with these names because each
        /// setter removes first. A non-admin user gets a message box and no writes; any exception,
        /// including one from the helper constructors, is swallowed, so a caller cannot tell
        /// whether the defaults were written.
        /// </summary>
        public void SetDefaultsProperties()
        {
            try
            {
                Tools tool = new Tools();
                LocalTools lTool = new LocalTools();
                Security security = new Security();

                if (!security.IsAdmin())
                {
                    var msg = "Sory dear user!  Only Admin have permision to make such changes";
                    MessageBox.Show(msg);
                    return;
                }

                // general properties
                Set_String("Token", null);
                // Uses the enum overload, so the stored name is the member name of key.Invoice;
                // the two tag values come from LocalTools.TagNumber with different prefix letters.
                Set_String(key.Invoice, lTool.TagNumber("S"));
                Set_String("CotactionCode", lTool.TagNumber("C"));

                // Token and Customer are passed null, which Set_String stores as an empty string.
                Set_String("Customer", null);
                // Stored through Set_Bool, so this row has a null ValueString and -999 in
                // ValueInt; read it back with Get_Bool.
                Set_Bool("LinkSalesToStok", true);

            }
            catch (Exception ex)
            {
            }

        }

        /// <summary>
        /// Replaces the string value of a property named by an enum member's name. Remove runs
        /// first, outside the retry loop. Up to six insert attempts are made with a 500 ms pause
        /// after each of the first five failures, about 2.5 s of waiting at most; a sixth failure
        /// rolls back and returns false. Errors from opening the connection or beginning the
        /// transaction sit outside the inner try, so they reach the outer catch and return false
        /// without a retry.
        /// </summary>
        public Boolean Set_String(System.Enum name, string value)
        {
            Remove(name.ToString());

            try
            {
                // count is the attempt number from 1 to 6; it advances only after a failed
                // attempt.
                int count = 1;
                while (count <= 6)
                {
                    // Each attempt gets its own connection and transaction. The pause runs inside
                    // the catch, while this attempt's connection is still open; it is disposed
                    // when the using block ends, before the next attempt.
                    using (var conn = new SQLiteConnection(OpenConnection()))
                    {
                        conn.Open();
                        using (var transaction = conn.BeginTransaction())
                        {
                            try
                            {
                                // ValueInt gets -999 and ValueBoolean null, so Get_Int on this
                                // name returns -999 and Get_Bool returns false.
                                const string SQL = "INSERT INTO Properties " +
                                                   "(PropertyName, ValueString, ValueInt, ValueBoolean) " +
                                                   "VALUES (@PropertyName, @ValueString, -999, null);";
                                using (var command = new SQLiteCommand(SQL, conn))
                                {
                                    command.Parameters.AddWithValue("@PropertyName", name.ToString());
                                    // Null is stored as an empty string, so Get_String returns ""
                                    // for it; a null from Get_String means a missing row or a read
                                    // error.
                                    command.Parameters.AddWithValue("@ValueString", value ?? "");
                                    command.ExecuteNonQuery();
                                    // Commit comes before break. The break leaves the while loop,
                                    // the using blocks dispose the command, transaction and
                                    // connection, and the method returns true.
                                    transaction.Commit();
                                    break;
                                }
                            }
                            catch (Exception ex)
                            {
                                // On the sixth failure the transaction is rolled back and the
                                // caller only sees false; the exception itself is discarded.
                                if (count >= 6)
                                {
                                    transaction.Rollback();
                                    return false;
                                }
                                count++;
                                Thread.Sleep(500);
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Same flow as the string overload, but the stored text is value.ToString(). For an enum
        /// that is the member name, or its number when the value matches no named member, so
        /// Get_String returns text that Enum.Parse can turn back into the value.
        /// </summary>
        public Boolean Set_String(System.Enum name, System.Enum value)
        {
            Remove(name.ToString());

            try
            {
                int count = 1;
                while (count <= 6)
                {
                    using (var conn = new SQLiteConnection(OpenConnection()))
                    {
                        conn.Open();
                        using (var transaction = conn.BeginTransaction())
                        {
                            try
                            {
                                const string SQL = "INSERT INTO Properties " +
                                                   "(PropertyName, ValueString, ValueInt, ValueBoolean) " +
                                                   "VALUES (@PropertyName, @ValueString, -999, null);";
                                using (var command = new SQLiteCommand(SQL, conn))
                                {
                                    command.Parameters.AddWithValue("@PropertyName", name.ToString());
                                    command.Parameters.AddWithValue("@ValueString", value.ToString());
                                    command.ExecuteNonQuery();
                                    transaction.Commit();
                                    break;
                                }
                            }
                            catch (Exception ex)
                            {
                                if (count >= 6)
                                {
                                    transaction.Rollback();
                                    return false;
                                }
                                count++;
                                Thread.Sleep(500);
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// String-keyed variant. A null name is stored as the empty string and Remove treats null
        /// the same way, so Set_String(null, x) and Set_String("", x) target the same row.
        /// </summary>
        public Boolean Set_String(string name, string value)
        {
            Remove(name);

            try
            {
                int count = 1;
                while (count <= 6)
                {
                    using (var conn = new SQLiteConnection(OpenConnection()))
                    {
                        conn.Open();
                        using (var transaction = conn.BeginTransaction())
                        {
                            try
                            {
                                const string SQL = "INSERT INTO Properties " +
                                                   "(PropertyName, ValueString, ValueInt, ValueBoolean) " +
                                                   "VALUES (@PropertyName, @ValueString, -999, null);";
                                using (var command = new SQLiteCommand(SQL, conn))
                                {
                                    command.Parameters.AddWithValue("@PropertyName", name ?? "");
                                    command.Parameters.AddWithValue("@ValueString", value ?? "");
                                    command.ExecuteNonQuery();
                                    transaction.Commit();
                                    break;
                                }
                            }
                            catch (Exception ex)
                            {
                                if (count >= 6)
                                {
                                    transaction.Rollback();
                                    return false;
                                }
                                count++;
                                Thread.Sleep(500);
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {

                return false;
            }
        }

        /// <summary>
        /// Enum-keyed setter taking a Boolean, which is bound into the ValueInt column. ValueString
        /// gets '-' and ValueBoolean null, so Get_Bool on this name returns false whatever value
        /// was passed.
        /// </summary>
        public Boolean Set_Int(System.Enum name, Boolean value)
        {
            Remove(name.ToString());

            try
            {
                int count = 1;
                while (count <= 6)
                {
                    using (var conn = new SQLiteConnection(OpenConnection()))
                    {
                        conn.Open();
                        using (var transaction = conn.BeginTransaction())
                        {
                            try
                            {
                                // The '-' placeholder means Get_String on an int row returns "-",
                                // not the number.
                                const string SQL = "INSERT INTO Properties " +
                                                   "(PropertyName, ValueString, ValueInt, ValueBoolean) " +
                                                   "VALUES (@PropertyName, '-', @ValueInt, null);";
                                using (var command = new SQLiteCommand(SQL, conn))
                                {
                                    command.Parameters.AddWithValue("@PropertyName", name.ToString());
                                    command.Parameters.AddWithValue("@ValueInt", value);
                                    command.ExecuteNonQuery();
                                    transaction.Commit();
                                    break;
                                }
                            }
                            catch (Exception ex)
                            {
                                if (count >= 6)
                                {
                                    transaction.Rollback();
                                    return false;
                                }
                                count++;
                                Thread.Sleep(500);
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Example: Set_Int("Count", 5) deletes any Count row and inserts (Count, '-', 5, null), so
        /// Get_Int("Count") then returns 5. Get_Int on a name never set returns 0, because the
        /// failed read is caught.
        /// </summary>
        public Boolean Set_Int(string name, int value)
        {
            Remove(name);

            try
            {
                int count = 1;
                while (count <= 6)
                {
                    using (var conn = new SQLiteConnection(OpenConnection()))
                    {
                        conn.Open();
                        using (var transaction = conn.BeginTransaction())
                        {
                            try
                            {
                                const string SQL = "INSERT INTO Properties " +
                                                   "(PropertyName, ValueString, ValueInt, ValueBoolean) " +
                                                   "VALUES (@PropertyName, '-', @ValueInt, null);";
                                using (var command = new SQLiteCommand(SQL, conn))
                                {
                                    command.Parameters.AddWithValue("@PropertyName", name ?? "");
                                    command.Parameters.AddWithValue("@ValueInt", value);
                                    command.ExecuteNonQuery();
                                    transaction.Commit();
                                    break;
                                }
                            }
                            catch (Exception ex)
                            {
                                if (count >= 6)
                                {
                                    transaction.Rollback();
                                    return false;
                                }
                                count++;
                                Thread.Sleep(500);
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Stores a flag in ValueBoolean with a null ValueString and -999 in ValueInt. Get_String
        /// on such a name fails on the null and returns null, and Get_Int returns -999.
        /// </summary>
        public Boolean Set_Bool(System.Enum name, Boolean value)
        {
            Remove(name.ToString());

            try
            {
                int count = 1;
                while (count <= 6)
                {
                    using (var conn = new SQLiteConnection(OpenConnection()))
                    {
                        conn.Open();
                        using (var transaction = conn.BeginTransaction())
                        {
                            try
                            {
                                const string SQL = "INSERT INTO Properties " +
                                                   "(PropertyName, ValueString, ValueInt, ValueBoolean) " +
                                                   "VALUES (@PropertyName, null, -999, @ValueBoolean);";
                                using (var command = new SQLiteCommand(SQL, conn))
                                {
                                    command.Parameters.AddWithValue("@PropertyName", name.ToString());
                                    command.Parameters.AddWithValue("@ValueBoolean", value);
                                    command.ExecuteNonQuery();
                                    transaction.Commit();
                                    break;
                                }
                            }
                            catch (Exception ex)
                            {
                                if (count >= 6)
                                {
                                    transaction.Rollback();
                                    return false;
                                }
                                count++;
                                Thread.Sleep(500);
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// String-keyed flag setter; a null name maps to the empty string, as in the other string
        /// overloads.
        /// </summary>
        public Boolean Set_Bool(string name, Boolean value)
        {
            Remove(name);

            try
            {
                int count = 1;
                while (count <= 6)
                {
                    using (var conn = new SQLiteConnection(OpenConnection()))
                    {
                        conn.Open();
                        using (var transaction = conn.BeginTransaction())
                        {
                            try
                            {
                                const string SQL = "INSERT INTO Properties " +
                                                   "(PropertyName, ValueString, ValueInt, ValueBoolean) " +
                                                   "VALUES (@PropertyName, null, -999, @ValueBoolean);";
                                using (var command = new SQLiteCommand(SQL, conn))
                                {
                                    command.Parameters.AddWithValue("@PropertyName", name ?? "");
                                    command.Parameters.AddWithValue("@ValueBoolean", value);
                                    command.ExecuteNonQuery();
                                    transaction.Commit();
                                    break;
                                }
                            }
                            catch (Exception ex)
                            {
                                if (count >= 6)
                                {
                                    transaction.Rollback();
                                    return false;
                                }
                                count++;
                                Thread.Sleep(500);
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads ValueString from the first row that matches the enum member's name. SELECT * is
        /// read by ordinal, so the result depends on the column order created in StartUP. Read's
        /// result is not checked: on a missing row GetString throws, and that, a null ValueString
        /// or any connection error all come back as null.
        /// </summary>
        public string Get_String(System.Enum property)
        {
            try
            {
                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    string SQL = "SELECT * FROM Properties WHERE PropertyName = @PropertyName";
                    using (var command = new SQLiteCommand(SQL, conn))
                    {
                        command.Parameters.AddWithValue("@PropertyName", property.ToString());
                        using (var reader = command.ExecuteReader())
                        {
                            reader.Read();
                            return reader.GetString(1);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// String-keyed lookup; null queries the empty-string name, matching how the setters store
        /// null names.
        /// </summary>
        public string Get_String(string property)
        {
            try
            {
                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    string SQL = "SELECT * FROM Properties WHERE PropertyName = @PropertyName";
                    using (var command = new SQLiteCommand(SQL, conn))
                    {
                        command.Parameters.AddWithValue("@PropertyName", property ?? "");
                        using (var reader = command.ExecuteReader())
                        {
                            reader.Read();
                            return reader.GetString(1);
                        }
                    }
                }
            }
            catch (Exception ex)
            {

                return null;
            }
        }

        /// <summary>
        /// Reads ValueInt at ordinal 2. A missing row or any error gives 0, which cannot be told
        /// apart from a stored 0; rows written by the string or bool setters give -999.
        /// </summary>
        public int Get_Int(System.Enum property)
        {
            try
            {
                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    string SQL = "SELECT * FROM Properties WHERE PropertyName = @PropertyName";
                    using (var command = new SQLiteCommand(SQL, conn))
                    {
                        command.Parameters.AddWithValue("@PropertyName", property.ToString());
                        using (var reader = command.ExecuteReader())
                        {
                            reader.Read();
                            return reader.GetInt32(2);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return 0;
            }
        }

        /// <summary>
        /// String-keyed variant of the int lookup; null is looked up as the empty-string name.
        /// </summary>
        public int Get_Int(string property)
        {
            try
            {
                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    string SQL = "SELECT * FROM Properties WHERE PropertyName = @PropertyName";
                    using (var command = new SQLiteCommand(SQL, conn))
                    {
                        command.Parameters.AddWithValue("@PropertyName", property ?? "");
                        using (var reader = command.ExecuteReader())
                        {
                            reader.Read();
                            return reader.GetInt32(2);
                        }
                    }
                }
            }
            catch (Exception ex)
            {

                return 0;
            }
        }

        /// <summary>
        /// Reads ValueBoolean at ordinal 3. False covers a stored false, a missing row, a row
        /// written by a string or int setter (null in that column) and any error.
        /// </summary>
        public Boolean Get_Bool(System.Enum property)
        {
            try
            {
                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    string SQL = "SELECT * FROM Properties WHERE PropertyName = @PropertyName";
                    using (var command = new SQLiteCommand(SQL, conn))
                    {
                        command.Parameters.AddWithValue("@PropertyName", property.ToString());
                        using (var reader = command.ExecuteReader())
                        {
                            reader.Read();
                            return reader.GetBoolean(3);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// String-keyed variant of the flag lookup; null is looked up as the empty-string name.
        /// </summary>
        public Boolean Get_Bool(string property)
        {
            try
            {
                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    string SQL = "SELECT * FROM Properties WHERE PropertyName = @PropertyName";
                    using (var command = new SQLiteCommand(SQL, conn))
                    {
                        command.Parameters.AddWithValue("@PropertyName", property ?? "");
                        using (var reader = command.ExecuteReader())
                        {
                            reader.Read();
                            return reader.GetBoolean(3);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes every row with the enum member's name, using the setters' retry scheme of six
        /// attempts with 500 ms pauses. A name with no rows still commits and returns true, because
        /// the affected row count is not checked. The enum setters do not call this overload; they
        /// pass name.ToString() to the string overload.
        /// </summary>
        public Boolean Remove(System.Enum name)
        {
            try
            {
                int count = 1;
                while (count <= 6)
                {
                    using (var conn = new SQLiteConnection(OpenConnection()))
                    {
                        conn.Open();
                        using (var transaction = conn.BeginTransaction())
                        {
                            try
                            {
                                const string SQL = "DELETE FROM Properties WHERE PropertyName = @PropertyName";
                                using (var command = new SQLiteCommand(SQL, conn))
                                {
                                    command.Parameters.AddWithValue("@PropertyName", name.ToString());
                                    command.ExecuteNonQuery();
                                    transaction.Commit();
                                    break;
                                }
                            }
                            catch (Exception ex)
                            {
                                if (count >= 6)
                                {
                                    transaction.Rollback();
                                    return false;
                                }
                                count++;
                                Thread.Sleep(500);
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Called first by every Set_* overload, with null treated as the empty-string name. The
        /// delete commits in its own transaction, so it stays in effect even when the insert that
        /// follows it fails.
        /// </summary>
        public Boolean Remove(string name)
        {
            try
            {
                int count = 1;
                while (count <= 6)
                {
                    using (var conn = new SQLiteConnection(OpenConnection()))
                    {
                        conn.Open();
                        using (var transaction = conn.BeginTransaction())
                        {
                            try
                            {
                                const string SQL = "DELETE FROM Properties WHERE PropertyName = @PropertyName";
                                using (var command = new SQLiteCommand(SQL, conn))
                                {
                                    command.Parameters.AddWithValue("@PropertyName", name ?? "");
                                    command.ExecuteNonQuery();
                                    transaction.Commit();
                                    break;
                                }
                            }
                            catch (Exception ex)
                            {
                                if (count >= 6)
                                {
                                    transaction.Rollback();
                                    return false;
                                }
                                count++;
                                Thread.Sleep(500);
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
    }
}
