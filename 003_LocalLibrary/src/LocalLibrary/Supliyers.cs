/*
 * Stores suppliers and their purchase invoices in a per-financial-year SQLite file named sply.db,
 * and builds summaries of those invoices for display. Every query method calls Open first. Open
 * calls Reset, which closes the previous command, reader and connection and recreates the helper
 * objects, then checks that the license is Enterprise before connecting. The instance fields Conn,
 * Cmd and loader are therefore shared by all methods, and each new call discards whatever the
 * previous one left open. Load, LoadByMonth, InvoiceExist and InvoicesLoad leave loader positioned
 * for the caller to read. The summary methods chain Invoices, InvoicesLoad and loader to total
 * each invoice's lines.
 */
using System;
using System.IO;
using System.Data.SQLite;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace LocalLibrary
{
    /// <summary>
    /// One instance holds a single live connection, command and reader at a time. Call methods one
    /// after another, not interleaved, because each Open closes the reader another method may still
    /// be reading.
    /// </summary>
    public class Supliyers
    {
        /// <summary>
        /// Full exception text from the last failure, from ex.ToString(). Most error dialogs show
        /// this value.
        /// </summary>
        public string fx;
        /// <summary>
        /// Short message from the last failure, or the license-refusal text. Reset(null, null) and
        /// Reset("", "") overwrite it.
        /// </summary>
        public string sx;
        /// <summary>
        /// Reader left open by the loading methods for callers to iterate. The next Reset or Open
        /// closes it.
        /// </summary>
        public SQLiteDataReader loader;
        /// <summary>
        /// Command of the current operation. Reset disposes it, and each method replaces it with
        /// Conn.CreateCommand().
        /// </summary>
        SQLiteCommand Cmd;
        SQLiteConnection Conn;
        /// <summary>
        /// Stays null until Reset first runs. Add and Update read the current user from it, which
        /// works because their Open call runs Reset first.
        /// </summary>
        Security Security;
        generalTools.Tools Tool = new generalTools.Tools();
        /// <summary>
        /// Also created only in Reset, so OpenConnection and Open call Reset before asking
        /// IsEnterprise.
        /// </summary>
        generalTools.Licenses License;
        LocalTools LTool = new LocalTools();
        private Property Prt = new Property();
        private generalTools.Properts Prt2 = new generalTools.Properts();

        /// <summary>
        /// Set to true when the license check fails. No method in this class sets it back to false.
        /// </summary>
        public bool licenseExpired = false;
        /// <summary>
        /// Output buffer filled by Details (six supplier fields) and by SuppliyersInvoicesItens
        /// (totals, dates and payment fields).
        /// </summary>
        public string[] data;

        /// <summary>
        /// Returns the sply.db connection string for callers that manage their own
        /// SQLiteConnection, as Names does. On a non-Enterprise license it returns null and sets sx
        /// and licenseExpired.
        /// </summary>
        string OpenConnection()
        {
            // Must run before the license check, because License is only assigned inside Reset.
            Reset("", "");

            if (!License.IsEnterprise())
            {
                sx = "This tool is only allowed for the Enterprise license type";
                licenseExpired = true;
                return null;
            }


            // The database lives in a folder named by the stored FinancialYear value, so each
            // financial year has its own supplier file.
            return @"Data Source=" + Prt2.Get_String(key.FinancialYear) + "/sply.db";
        }

        /// <summary>
        /// Builds the connection string for pdt.db in the same year folder. Unlike OpenConnection,
        /// it applies no license check.
        /// </summary>
        string OpenProductsConnection()
        {
            Reset("", "");
            return @"Data Source=" + Prt2.Get_String(key.FinancialYear) + "/pdt.db";
        }

        /// <summary>
        /// Closes whatever the previous call left open and opens a fresh connection to sply.db in
        /// Conn. It returns false on a non-Enterprise license or on a connection error, with the
        /// reason stored in sx and fx. Most callers ignore the result and go on to
        /// Conn.CreateCommand(). Months is the only one that checks it.
        /// </summary>
        bool Open()
        {
            try
            {
                // Clears fx and sx and releases the old Cmd, loader and Conn before a new
                // connection replaces them.
                Reset("", "");

                if (!License.IsEnterprise())
                {
                    sx = "This tool is only allowed for the Enterprise license type";
                    licenseExpired = true;
                    return false;
                }

                Conn = new SQLiteConnection(@"Data Source=" + Prt2.Get_String(key.FinancialYear) + "/sply.db");
                Conn.Open();

                return true;
            }
            catch (Exception ex)
            {
                // The message and stack text end up in sx and fx for the caller to show.
                Reset(ex.Message, ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Stores the given short and full messages, then releases the command, reader and
        /// connection, then rebuilds every helper object. Passing null clears both messages to
        /// null, and passing "" clears them to empty strings. Success paths call it to close
        /// resources and catch blocks call it to record the error, so it doubles as cleanup and
        /// error report.
        /// </summary>
        public void Reset(string xshort, string xfull)
        {
            fx = xfull;
            sx = xshort;

            // Each release step has its own try so that one failure, such as resetting an already
            // disposed command, does not stop the rest from running.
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

            // The reader is closed before its connection, so no open reader is left attached to a
            // connection being closed.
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

            // Fresh helpers on every Reset mean any state they read, such as the stored financial
            // year or current user, is reread on the next operation.
            License = new generalTools.Licenses();
            Tool = new generalTools.Tools();
            Security = new Security();
            LTool = new LocalTools();
            Prt = new Property();
            Prt2 = new generalTools.Properts();

            Tool.Library();
            LTool.Library();
        }

        /// <summary>
        /// Makes sure sply.db exists for the current financial year. It returns true at once when a
        /// non-empty file is present. Otherwise it creates the Supliyers and Invoices tables and
        /// switches the file to WAL journaling. Any exception during creation returns false.
        /// </summary>
        public bool StartUP()
        {
            try
            {
                FileInfo TransData = new FileInfo(Prt2.Get_String(key.FinancialYear) + "/sply.db");

                // A zero-length file counts as missing, so an empty file left behind by an earlier
                // failed creation is rebuilt.
                if (TransData.Exists && TransData.Length > 0)
                {
                    return true;
                }
                else
                {
                    try
                    {
                        // FileInfo.Length throws FileNotFoundException for a missing file, and the
                        // empty catch swallows it, so the missing-file case also falls through to
                        // creation.
                        if (!(TransData.Length > 0))
                        {
                            TransData.Delete();
                        }
                    }
                    catch (Exception) { }

                    string ConnString = @"Data Source=" + Prt2.Get_String(key.FinancialYear) + "/sply.db";


                    // New=True tells the provider to create a new database file. The using block
                    // ensures the connection is closed before the second connection below opens.
                    using (SQLiteConnection con = new SQLiteConnection(ConnString + ";Version=3;New=True;Compress=True;"))
                    {
                        string query;

                        con.Open();

                        // Id is an INTEGER PRIMARY KEY, so inserting null lets SQLite assign the
                        // next rowid. Nuit and Name are UNIQUE, so a duplicate of either makes Add
                        // fail with a constraint error.
                        query = @"CREATE TABLE Supliyers" +
                            " (Id INTEGER UNIQUE PRIMARY KEY ON CONFLICT FAIL NOT NULL, " +
                            "Nuit VARCHAR UNIQUE, Name VARCHAR UNIQUE, Cel VARCHAR, Code VARCHAR, Email VARCHAR, " +
                            "Address VARCHAR, AddDateTime VARCHAR, UpdateDateTime VARCHAR, image BLOB, UserName VARCHAR, B VARCHAR, C VARCHAR, D VARCHAR, E VARCHAR, " +
                            "F VARCHAR, G VARCHAR, H VARCHAR, I VARCHAR);";

                        using (SQLiteCommand cmd = new SQLiteCommand(query, con)) { cmd.ExecuteNonQuery(); }

                        // Each Invoices row is one line item. Rows sharing an Invoice value form
                        // one invoice, and Code links them to a supplier. Quantity is stored in
                        // the Quantit column.
                        query = "CREATE TABLE Invoices (Id INTEGER UNIQUE PRIMARY KEY ON CONFLICT FAIL NOT NULL, Code VARCHAR," +
                            "Category VARCHAR,ProductName VARCHAR,Unit VARCHAR,Price VARCHAR,Quantit VARCHAR, Date VARCHAR,AddDateTime VARCHAR," +
                            "UpdateDateTime VARCHAR,Invoice VARCHAR, PaymentMethod VARCHAR, PaymentAmount VARCHAR, PaymentObs VARCHAR, " +
                            "PaymentDate VARCHAR, UserName VARCHAR, B VARCHAR, C VARCHAR, D VARCHAR, E VARCHAR," +
                            "F VARCHAR,G VARCHAR,H VARCHAR, I VARCHAR);";
                        using (SQLiteCommand cmd = new SQLiteCommand(query, con)) { cmd.ExecuteNonQuery(); }
                    }


                    // WAL mode is stored in the database file itself, so setting it once here
                    // applies to every later connection.
                    using (SQLiteConnection conn = new SQLiteConnection(ConnString))
                    {
                        conn.Open();
                        // Activar journaling con WAL

                        using (SQLiteCommand cmd = new SQLiteCommand("PRAGMA journal_mode=WAL;", conn))
                        {
                            cmd.ExecuteScalar();
                        }
                    }

                    return true;
                }
            }
            catch (Exception)
            {
                // Returns false for any failure, including a folder that does not exist, with no
                // message recorded.
                return false;
            }
        }

        public bool Add(string Nuit, string name, string cel, string code, string email, string address)
        {
            try
            {
                Open();

                Cmd = Conn.CreateCommand();

                // Nineteen columns match nineteen values: null Id, six parameters, the add date,
                // null, null, the user, and eight "-" fillers.
                Cmd.CommandText =
                    "INSERT INTO Supliyers (Id," +
                    "Nuit,Name,Cel,Code,Email,Address,AddDateTime,UpdateDateTime,image,UserName,B,C,D,E,F,G,H,I)" +

                    "VALUES(" +

                    "null," +
                    "@Nuit," +
                    "@Name," +
                    "@Cel," +
                    "@Code," +
                    "@Email," +
                    "@Address," +
                    "'" + Tool.CurrentDate() + "'," +
                    "null,null,'" + Security.CurrentUser() + "'," +

                    "'-','-','-','-','-','-','-','-'" +

                    ");";

                // Null arguments are stored as empty strings, never as SQL NULL. Two suppliers
                // with a null Nuit would therefore collide on the UNIQUE constraint.
                Cmd.Parameters.AddWithValue("@Nuit", Nuit ?? "");
                Cmd.Parameters.AddWithValue("@Name", name ?? "");
                Cmd.Parameters.AddWithValue("@Cel", cel ?? "");
                Cmd.Parameters.AddWithValue("@Code", code ?? "");
                Cmd.Parameters.AddWithValue("@Email", email ?? "");
                Cmd.Parameters.AddWithValue("@Address", address ?? "");

                // Reset runs only on success. When zero rows change, the connection stays open
                // until the next Open resets it.
                if (Cmd.ExecuteNonQuery() > 0)
                {
                    Reset("", "");
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                // Both the record in fx and the dialog use the full exception text.
                Reset(ex.Message, ex.ToString());
                MessageBox.Show(fx);
                return false;
            }
        }

        /// <summary>
        /// Overwrites every editable field of the supplier whose Name equals the stored
        /// "TargetName" property, and stamps UpdateDateTime and UserName. Because the match is on
        /// the old name and Name is itself set, this also renames the supplier.
        /// </summary>
        public bool Update(string Nuit, string name, string cel, string Code, string email, string address)
        {
            try
            {
                Open();

                Cmd = Conn.CreateCommand();

                // The date and user are spliced into the SQL text, while the user-entered fields
                // go through parameters.
                Cmd.CommandText =
                    "UPDATE Supliyers SET " +
                    "Nuit = @Nuit," +
                    "Name = @Name," +

                    "Cel = @Cel," +
                    "Code = @Code," +
                    "Email = @Email," +
                    "Address = @Address," +

                    "UpdateDateTime = '" + Tool.CurrentDate() + "', UserName = '" + Security.CurrentUser() + "'" + " " +
                    "WHERE Name = @TargetName";

                Cmd.Parameters.AddWithValue("@Nuit", Nuit ?? "");
                Cmd.Parameters.AddWithValue("@Name", name ?? "");
                Cmd.Parameters.AddWithValue("@Cel", cel ?? "");
                Cmd.Parameters.AddWithValue("@Code", Code ?? "");
                Cmd.Parameters.AddWithValue("@Email", email ?? "");
                Cmd.Parameters.AddWithValue("@Address", address ?? "");
                // A missing TargetName becomes "", which matches no row unless a supplier was
                // saved with an empty name.
                Cmd.Parameters.AddWithValue("@TargetName", Prt2.Get_String("TargetName") ?? "");

                if (Cmd.ExecuteNonQuery() > 0)
                {
                    // TargetName is removed only after a row was changed, so a failed update keeps
                    // the selection for another attempt.
                    Prt2.Remove("TargetName");
                    return true;
                }

                // A zero-row update clears both messages to null rather than recording a reason.
                Reset(null, null);

                return false;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                MessageBox.Show(fx);
                return false;
            }
        }

        /// <summary>
        /// Opens loader over suppliers matched by exact name when Object is "nome", or by a Nuit
        /// substring when Object is "Nuit". When either argument is blank it loads every supplier.
        /// The reader is left open for the caller.
        /// </summary>
        void Load(string Object, string text)
        {
            try
            {
                Open();

                Cmd = Conn.CreateCommand();

                if (!string.IsNullOrWhiteSpace(Object) && !string.IsNullOrWhiteSpace(text))
                {

                    // Exact match, so the text "Acme" finds only a supplier named exactly "Acme".
                    if (Object == "nome")
                    {
                        Cmd.CommandText = "SELECT * FROM Supliyers WHERE Name = @Text";
                        Cmd.Parameters.AddWithValue("@Text", text);
                    }

                    // The pattern wraps the text in % on both sides, so the text "12" matches any
                    // Nuit containing "12", such as "401234".
                    if (Object == "Nuit")
                    {
                        Cmd.CommandText = "SELECT * FROM Supliyers WHERE Nuit LIKE @Text";
                        Cmd.Parameters.AddWithValue("@Text", "%" + text + "%");
                    }
                }
                else
                {
                    // A blank Object or text ignores the other argument and lists every supplier.
                    Cmd.CommandText = "SELECT * FROM Supliyers";
                }


                // No Reset follows, so the reader stays usable until the next method call closes
                // it.
                loader = Cmd.ExecuteReader();
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
            }
        }

        /// <summary>
        /// Opens loader over the invoice lines whose Date contains "/month/". For example, month 3
        /// builds LIKE '%/3/%', which also matches a 3 that appears between two slashes anywhere in
        /// the date.
        /// </summary>
        public void LoadByMonth(int month)
        {
            try
            {
                Open();

                Cmd = Conn.CreateCommand();

                Cmd.CommandText = "SELECT * FROM Invoices " +
                    "WHERE Date LIKE '%/" + month.ToString() + "/%'";

                loader = Cmd.ExecuteReader();
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                MessageBox.Show(fx);
            }
        }

        /// <summary>
        /// Reads the first supplier whose Name equals TargetName into data[0..5] as Nuit, Name,
        /// Cel, Code, Email and Address, which are table columns 1 to 6. data[6] and data[7] stay
        /// null.
        /// </summary>
        public void Details()
        {
            try
            {
                Open();

                Cmd = Conn.CreateCommand();

                Cmd.CommandText = "SELECT * FROM Supliyers WHERE Name = @TargetName";
                Cmd.Parameters.AddWithValue("@TargetName", Prt2.Get_String("TargetName") ?? "");

                loader = Cmd.ExecuteReader();

                // The result of Read is not checked. When no row matches, data is still replaced
                // with an empty array, GetString throws, and the catch records the error.
                loader.Read();

                data = new string[8];

                data[0] = loader.GetString(1); ;
                data[1] = loader.GetString(2);
                data[2] = loader.GetString(3);
                data[3] = loader.GetString(4);
                data[4] = loader.GetString(5);
                data[5] = loader.GetString(6);

                Reset("", "");
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
            }
        }

        /// <summary>
        /// Returns the Email column (index 5) of the first supplier with that exact name. It
        /// returns null when there is no such supplier or any error occurs, with the reason in sx
        /// and fx.
        /// </summary>
        public string Email(string supliyerName)
        {
            try
            {
                Open();

                Cmd = Conn.CreateCommand();

                Cmd.CommandText = "SELECT * FROM Supliyers WHERE Name = @Name";
                Cmd.Parameters.AddWithValue("@Name", supliyerName ?? "");

                loader = Cmd.ExecuteReader();

                loader.Read();

                // Column order follows the CREATE TABLE statement: 0 Id, 1 Nuit, 2 Name, 3 Cel, 4
                // Code, 5 Email, 6 Address.
                string back = loader.GetString(5);

                Reset("", "");

                return back;

            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());

                return null;
            }
        }

        /// <summary>
        /// Same lookup as Email, but returns column 3, Cel.
        /// </summary>
        public string Cel(string supliyerName)
        {
            try
            {
                Open();

                Cmd = Conn.CreateCommand();

                Cmd.CommandText = "SELECT * FROM Supliyers WHERE Name = @Name";
                Cmd.Parameters.AddWithValue("@Name", supliyerName ?? "");

                loader = Cmd.ExecuteReader();

                loader.Read();

                // A NULL Cel cell would make GetString throw, and the catch turns that into a null
                // result.
                string back = loader.GetString(3);

                Reset("", "");

                return back;

            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());

                return null;
            }
        }

        /// <summary>
        /// Same lookup as Email, but returns column 6, Address.
        /// </summary>
        public string Address(string supliyerName)
        {
            try
            {
                Open();

                Cmd = Conn.CreateCommand();

                Cmd.CommandText = "SELECT * FROM Supliyers WHERE Name = @Name";
                Cmd.Parameters.AddWithValue("@Name", supliyerName ?? "");

                loader = Cmd.ExecuteReader();

                loader.Read();

                string back = loader.GetString(6);

                Reset("", "");

                return back;

            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());

                return null;
            }
        }

        /// <summary>
        /// Deletes the supplier whose Name equals TargetName and removes TargetName when a row was
        /// deleted. Invoice lines with that supplier's code stay in the Invoices table.
        /// </summary>
        public bool Remove()
        {
            try
            {
                Open();

                Cmd = Conn.CreateCommand();

                Cmd.CommandText = "DELETE FROM Supliyers WHERE Name = @TargetName";
                Cmd.Parameters.AddWithValue("@TargetName", Prt2.Get_String("TargetName") ?? "");

                if (Cmd.ExecuteNonQuery() > 0)
                {
                    Prt2.Remove("TargetName");
                    return true;
                }

                Reset(null, null);

                return false;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                MessageBox.Show(fx);
                return false;
            }
        }

        /// <summary>
        /// Deletes every supplier row while leaving the Invoices table untouched. It returns true
        /// whenever no exception occurs, including when the table was already empty.
        /// </summary>
        public bool Erase()
        {
            try
            {
                Open();

                Cmd = Conn.CreateCommand();

                Cmd.CommandText = "DELETE FROM Supliyers";

                Cmd.ExecuteNonQuery();

                Reset("", "");

                return true;

            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Returns the names from Items.Supliyers() followed by each distinct supplier name in
        /// sply.db that is not already in that list. The result keeps the first list's order, with
        /// new database names appended.
        /// </summary>
        public string[] Names()
        {
            List<string> lista = new List<string>();

            Items items = new Items();


            // Starts from that list, so an entry present in both sources appears once, in its
            // original position.
            lista = items.Supliyers().ToList();

            string command = @" SELECT DISTINCT Name FROM  Supliyers";
            try
            {
                // This uses its own using-scoped connection and a local Cmd that hides the field,
                // so the shared Conn, Cmd and loader are not touched.
                using (SQLiteConnection conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();

                    using (SQLiteCommand Cmd = new SQLiteCommand(command, conn))
                    {
                        using (SQLiteDataReader reader = Cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // The Contains check stops duplicates across both sources. For
                                // example, ["A","B"] merged with database names B and C gives
                                // ["A","B","C"].
                                if (!lista.Contains(reader.GetString(0)))
                                {
                                    lista.Add(reader.GetString(0));
                                }
                            }
                        }
                    }
                }

                return lista.ToArray();
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                // Unlike the other methods, this dialog shows the short message from sx.
                MessageBox.Show(sx);
                return null;
            }
        }

        /// <summary>
        /// Returns the distinct invoice numbers filtered by the stored "TargetCode" supplier code
        /// and by a time argument. A time with a slash or backslash means one exact date. Any other
        /// non-blank text is a month name. A blank time means no date filter. The query runs twice:
        /// once to count distinct values, and once to fill an array of exactly that size.
        /// </summary>
        public string[] Invoices(string time)
        {
            try
            {
                Reset(null, null);

                /// collentes
                string Code = Prt2.Get_String("TargetCode");

                /// intems
                string[] lista = new string[99999];
                /// variables
                int x = 0;
                string codeValue = null;
                string dateValue = null;

                Open();

                // Code is reused: it starts as the code value and, once the value is saved in
                // codeValue, becomes the SQL clause text.
                if (!String.IsNullOrWhiteSpace(Code))
                {
                    codeValue = Code;
                    Code = "Code = @Code AND ";

                }

                //// data Options

                if (time.Contains("/") || time.Contains("\\"))
                {
                    // A full date is converted by Tool.IntMonthDate into the stored Date form and
                    // then matched exactly.
                    dateValue = Tool.IntMonthDate(time) ?? "";
                    time = "Date = @Date";
                }
                else if (!string.IsNullOrWhiteSpace(time))
                {
                    // A month name becomes its number in a LIKE pattern. For example, a
                    // monthNumber result of 7 gives "%/7/%".
                    dateValue = "%/" + Tool.monthNumber(time).ToString() + "/%";
                    time = "Date LIKE @Date";
                }

                // Without a code, a clause that is true for any Code other than "." keeps the
                // WHERE and AND syntax valid.
                if (string.IsNullOrWhiteSpace(Code))
                {
                    Code = "Code != '.' AND ";
                }

                // Likewise, no date filter becomes a clause that passes any Date other than ".".
                if (string.IsNullOrWhiteSpace(time))
                {
                    time = "Date != '.'";
                }

                Cmd = Conn.CreateCommand();

                // Only the fixed clause text is concatenated. The code and date values are bound
                // as @Code and @Date.
                Cmd.CommandText = "SELECT Invoice FROM Invoices WHERE " + Code + time;
                if (codeValue != null) Cmd.Parameters.AddWithValue("@Code", codeValue);
                if (dateValue != null) Cmd.Parameters.AddWithValue("@Date", dateValue);
                loader = Cmd.ExecuteReader();

                while (loader.Read())
                {
                    /// get itegre
                    string item = loader.GetString(0);

                    // add on list if yet nom
                    if (!lista.Contains(item))
                    {
                        // The first pass only counts distinct values. For example, rows "F1",
                        // "F2", "F1" leave x at 2.
                        lista[x] = item;
                        x++;
                    }
                }

                // The result array is reallocated at the counted size and x restarts at 0, so the
                // second pass fills it exactly.
                lista = new string[x];
                x = 0;

                Cmd = Conn.CreateCommand();

                Cmd.CommandText = "SELECT Invoice FROM Invoices WHERE " + Code + time;
                if (codeValue != null) Cmd.Parameters.AddWithValue("@Code", codeValue);
                if (dateValue != null) Cmd.Parameters.AddWithValue("@Date", dateValue);
                // Assigning a new reader to loader replaces the first reader without closing it.
                // The closing Reset releases the current one.
                loader = Cmd.ExecuteReader();

                while (loader.Read())
                {
                    /// get itegre
                    string item = loader.GetString(0);

                    // add on list if yet nom
                    if (!lista.Contains(item))
                    {
                        lista[x] = item;
                        x++;
                    }

                }

                /// return
                Reset(null, null);

                // The array holds the distinct invoice numbers in first-seen order, and is empty
                // when nothing matches.
                return lista;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                MessageBox.Show(fx);
                return null;
            }
        }

        /// <summary>
        /// Returns eight built-in payment method names, then each distinct stored PaymentMethod not
        /// already in that list. The first pass counts distinct stored values to size the result
        /// array.
        /// </summary>
        public string[] PaymentMethods()
        {
            try
            {
                /// intems
                string[] lista = new string[99999];
                /// variables
                int x = 0;
                Open();


                Cmd = Conn.CreateCommand();

                Cmd.CommandText = "SELECT PaymentMethod FROM Invoices";
                loader = Cmd.ExecuteReader();

                while (loader.Read())
                {

                    // add on list if yet nom
                    string item = loader.GetString(0);

                    if (!lista.Contains(item))
                    {
                        lista[x] = item;
                        x++;
                    }
                }

                // Sized as the distinct stored count plus nine, with slots 0 to 7 reserved for the
                // built-in names.
                lista = new string[x + 9];

                lista[0] = "Multiple";
                lista[1] = "Cheque";
                lista[2] = "Cash";
                lista[3] = "Transfer";
                lista[4] = "POS";
                lista[5] = "E-mola";
                lista[6] = "M-Pesa";
                lista[7] = "M-Kesh";

                // Stored values are appended from slot 8 on. A stored value equal to a built-in
                // name is skipped, so the slots it would have used stay null. For example, stored
                // "Cash" and "Other" give size 11 with "Other" at 8 and nulls at 9 and 10.
                x = 8;

                Cmd = Conn.CreateCommand();

                Cmd.CommandText = "SELECT PaymentMethod FROM Invoices";
                loader = Cmd.ExecuteReader();

                while (loader.Read())
                {

                    // add on list if yet nom
                    string item = loader.GetString(0);

                    if (!lista.Contains(item))
                    {
                        lista[x] = item;
                        x++;
                    }

                }

                /// return

                Reset(null, null);

                // Errors return null without a dialog, unlike most methods here.
                return lista;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());

                return null;
            }
        }

        /// <summary>
        /// Returns the distinct months found in invoice Date values, as converted by
        /// Tool.MonthFromIntDate. Results equal to "-" or blank are skipped. It uses the same
        /// count-then-fill pattern as Invoices.
        /// </summary>
        public string[] Months()
        {
            try
            {
                /// intems
                string[] lista = new string[99999];
                /// variables
                int x = 0;

                // This is the only method that acts on Open's result. It returns null when the
                // license check or connection fails.
                if (!Open())
                {
                    return null;
                }

                Cmd = Conn.CreateCommand();

                Cmd.CommandText = "SELECT Date FROM Invoices";
                loader = Cmd.ExecuteReader();

                while (loader.Read())
                {
                    /// get itegre
                    string item = Tool.MonthFromIntDate(loader.GetString(0));

                    // add on list if yet nom
                    if (!lista.Contains(item) && item != "-" && !String.IsNullOrWhiteSpace(item))
                    {
                        lista[x] = item;
                        x++;
                    }
                }

                // Resized to the number of distinct valid months counted in the first pass.
                lista = new string[x];
                x = 0;

                Cmd = Conn.CreateCommand();

                Cmd.CommandText = "SELECT Date FROM Invoices";
                loader = Cmd.ExecuteReader();

                while (loader.Read())
                {
                    /// get itegre
                    string item = Tool.MonthFromIntDate(loader.GetString(0));

                    // add on list if yet nom
                    if (!lista.Contains(item) && item != "-" && !String.IsNullOrWhiteSpace(item))
                    {
                        lista[x] = item;
                        x++;
                    }

                }

                /// return
                Reset(null, null);

                return lista;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                MessageBox.Show(fx);
                return null;
            }
        }

        /// <summary>
        /// Inserts one line item into the invoice named by the stored key.Invoice, under the
        /// supplier code in "TargetCode". Amounts are normalised to plain decimals and blank
        /// optional fields to "-". The return value reports only whether an exception occurred. A
        /// zero-row insert is reported by the warning box alone.
        /// </summary>
        public bool InvoiceItensAdd(string category, string ProdactName, string unit, string price, string quantit, string date,
            string pMethod, string pAmount, string pObs, string pDate)
        {
            try
            {
                Open();

                /// data

                if (!string.IsNullOrWhiteSpace(pDate))
                {
                    // The payment date is stored in the same converted form as Date, so both can
                    // be matched with the same patterns.
                    pDate = Tool.IntMonthDate(pDate);
                }

                if (string.IsNullOrWhiteSpace(pObs))
                {
                    pObs = "-";
                }

                if (!string.IsNullOrWhiteSpace(pAmount))
                {
                    // Spaces, LTool.o and the currency text are removed before decimal.Parse. For
                    // example, an input of the currency text, a space and "1 250" is stored as
                    // "1250". A non-numeric remainder throws and goes to the catch.
                    pAmount = (decimal.Parse(pAmount.Replace(" ", "").Replace(LTool.o, "").Replace(Prt.Get_String(key.Currency), "").ToString())).ToString();
                }

                if (string.IsNullOrWhiteSpace(pMethod))
                {
                    pMethod = "-";
                }

                if (string.IsNullOrWhiteSpace(category))
                {
                    category = "-";
                }

                if (string.IsNullOrWhiteSpace(unit))
                {
                    unit = "-";
                }


                // formar
                price = (decimal.Parse(price.Replace(" ", "").Replace(LTool.o, "").Replace(Prt.Get_String(key.Currency), "").ToString())).ToString();

                // price has no blank check, so an empty or null price throws during parsing before
                // the insert and the method returns false.
                Cmd = Conn.CreateCommand();

                // Quantity is parsed as long, after removing LTool.o, and written into the SQL
                // text as a number. Twenty-four columns match twenty-four values, including '0'
                // for UpdateDateTime and "-" for UserName and B to I.
                Cmd.CommandText = "INSERT INTO Invoices (Id, Code,Category,ProductName,Unit,Price,Quantit, Date,AddDateTime,UpdateDateTime," +
                    "Invoice,PaymentMethod,PaymentAmount,PaymentObs,PaymentDate,UserName,B,C,D,E,F,G,H,I) VALUES " +
                    "(null,@Code,@Category,@ProductName,@Unit,@Price," + long.Parse(quantit.Replace(LTool.o, "").ToString()) + ",@Date,'" + Tool.CurrentDate() + "'," +
                    "'0',@Invoice,@PaymentMethod,@PaymentAmount,@PaymentObs,@PaymentDate,'-','-','-','-','-','-','-','-','-');";

                // All lines added while TargetCode and key.Invoice hold the same values share Code
                // and Invoice, which is how the summary methods group them.
                Cmd.Parameters.AddWithValue("@Code", Prt2.Get_String("TargetCode") ?? "");
                Cmd.Parameters.AddWithValue("@Category", category);
                Cmd.Parameters.AddWithValue("@ProductName", ProdactName ?? "");
                Cmd.Parameters.AddWithValue("@Unit", unit);
                Cmd.Parameters.AddWithValue("@Price", price);
                Cmd.Parameters.AddWithValue("@Date", Tool.IntMonthDate(date) ?? "");
                Cmd.Parameters.AddWithValue("@Invoice", Prt2.Get_String(key.Invoice) ?? "");
                Cmd.Parameters.AddWithValue("@PaymentMethod", pMethod);
                Cmd.Parameters.AddWithValue("@PaymentAmount", pAmount ?? "");
                Cmd.Parameters.AddWithValue("@PaymentObs", pObs);
                Cmd.Parameters.AddWithValue("@PaymentDate", pDate ?? "");

                // ExecuteNonQuery returns the number of inserted rows, so 0 means nothing was
                // written.
                if (Cmd.ExecuteNonQuery() <= 0)
                {
                    MessageBox.Show("Fail to add invoice.", system.PosWare.ToString(),
                        MessageBoxButton.OK, MessageBoxImage.Warning);
                }

                Reset(null, null);

                return true;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                MessageBox.Show(fx, system.PosWare.ToString(),
                        MessageBoxButton.OK, MessageBoxImage.Stop);
                return false;
            }
        }

        /// <summary>
        /// Reports whether any line exists for the stored key.Invoice. The reader is left open, so
        /// it can only be reused after this check returns.
        /// </summary>
        public bool InvoiceExist()
        {
            try
            {
                Open();

                Cmd = Conn.CreateCommand();

                Cmd.CommandText = "SELECT * FROM Invoices WHERE Invoice = @Invoice";
                Cmd.Parameters.AddWithValue("@Invoice", Prt2.Get_String(key.Invoice) ?? "");

                loader = Cmd.ExecuteReader();

                // One matching row is enough to return true. The remaining rows are not read.
                if (loader.Read())
                {
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                MessageBox.Show(fx);
                return false;
            }
        }

        /// <summary>
        /// Opens loader over every line of the given invoice and returns true when the query runs.
        /// The caller reads loader afterwards, and the next method call closes it.
        /// </summary>
        public bool InvoicesLoad(string invoice)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(invoice))
                {
                    // A blank invoice is replaced with ".", so the query returns nothing unless an
                    // invoice is literally named ".".
                    invoice = ".";
                }

                Open();

                Cmd = Conn.CreateCommand();

                Cmd.CommandText = "SELECT * FROM Invoices WHERE Invoice = @Invoice";
                Cmd.Parameters.AddWithValue("@Invoice", invoice);

                loader = Cmd.ExecuteReader();

                return true;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                MessageBox.Show(fx);
                return false;
            }
        }

        /// <summary>
        /// Deletes every line of the invoice named by key.Invoice. It returns true whenever no
        /// exception occurs, even if no line matched.
        /// </summary>
        public bool InvoiceRemove()
        {
            try
            {
                Open();

                Cmd = Conn.CreateCommand();

                Cmd.CommandText = "DELETE FROM Invoices WHERE Invoice = @Invoice";
                Cmd.Parameters.AddWithValue("@Invoice", Prt2.Get_String(key.Invoice) ?? "");

                Cmd.ExecuteNonQuery();

                Reset(null, null);

                return true;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                MessageBox.Show("Fail to add supplier invoice.\nError: SPLR DLT", system.PosWare.ToString(),
                        MessageBoxButton.OK, MessageBoxImage.Stop);
                return false;
            }
        }

        /// <summary>
        /// One summary row per invoice for the supplier invoice list. NR is a running position and
        /// the money fields are preformatted strings.
        /// </summary>
        public class SupliyerInvoices
        {
            public int NR { get; set; }
            public string Invoice { get; set; }
            public string Itens { get; set; }
            public string TotalPrice { get; set; }
            public string InvoiceDate { get; set; }
            public string PaymentMethod { get; set; }
            public string PayedAmount { get; set; }
            public string PaymentDate { get; set; }
            public string BALANCE { get; set; }
            public string PaymentObs { get; set; }
        }

        /// <summary>
        /// Builds one summary per invoice returned by Invoices(time), reading each invoice's lines
        /// through InvoicesLoad and loader. Item count and total price are sums over the lines. The
        /// payment fields come from the last line read, and BALANCE is the total minus the paid
        /// amount. Any exception returns null after showing fx.
        /// </summary>
        public List<SupliyerInvoices> SuppliyersInvoices(string time)
        {
            try
            {
                List<SupliyerInvoices> SupliyersInvoicesBack = new List<SupliyerInvoices>();

                /// variables
                string PaymentMethod;
                string PayedAmount;
                string PaymentObs;
                string PaymentDate;
                string sum;

                int i = 1;


                // Invoices is evaluated once before the loop starts, so reassigning time inside
                // the loop does not change which invoices are visited.
                foreach (string target in Invoices(time))
                {
                    /// load the target invoice
                    InvoicesLoad(target);

                    // sum
                    int Itens = 0;
                    decimal ToltePrice = 0;

                    // sum all itens
                    PaymentMethod = "";
                    PayedAmount = "";
                    PaymentObs = "";
                    PaymentDate = "";

                    // get arreds
                    while (loader.Read())
                    {
                        // Columns follow the Invoices table: 5 Price, 6 Quantit, 7 Date. Quantity
                        // is parsed as int here even though it was written from a long.
                        Itens += int.Parse(loader.GetString(6));
                        // Each line adds price times quantity. For example, lines (10, 2) and
                        // (5.5, 4) give Itens 6 and ToltePrice 42.
                        ToltePrice += (decimal.Parse(loader.GetString(5).Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), "")) * int.Parse(loader.GetString(6)));

                        // The invoice date shown is the last line's Date. When an invoice has no
                        // lines, InvoiceDate keeps the previous value of time.
                        time = Tool.StringMonthDate(loader.GetString(7));

                        PaymentMethod = loader["PaymentMethod"].ToString();
                        PayedAmount = loader["PaymentAmount"].ToString();
                        PaymentObs = loader["PaymentObs"].ToString();

                        if (!string.IsNullOrWhiteSpace(loader["PaymentDate"].ToString()))
                        {
                            PaymentDate = Tool.StringMonthDate(loader["PaymentDate"].ToString());
                        }
                    }

                    // A blank paid amount stays blank. Otherwise it is reformatted with
                    // LTool.QuerencyL.
                    if (!string.IsNullOrWhiteSpace(PayedAmount))
                    {
                        PayedAmount = (decimal.Parse(PayedAmount.Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), ""))).ToString(LTool.QuerencyL);
                    }

                    sum = "";

                    try
                    {
                        // The paid amount is stripped and parsed again. A blank one throws here,
                        // the empty catch keeps sum as "", and the balance cell stays empty.
                        sum = (ToltePrice - decimal.Parse(PayedAmount.Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), ""))).ToString(LTool.QuerencyL);
                    }
                    catch (Exception) { }

                    // When the formatted balance is only the currency text followed by a space, a
                    // "0" is appended so the cell shows a number.
                    if (sum == Prt.Get_String(key.Currency) + " ")
                    {
                        sum += "0";
                    }

                    // add on list
                    SupliyersInvoicesBack.Add(new SupliyerInvoices
                    {
                        NR = i++,

                        Invoice = target,
                        Itens = Itens.ToString(Tool.Q),
                        TotalPrice = ToltePrice.ToString(LTool.QuerencyL),
                        InvoiceDate = time,

                        PaymentMethod = PaymentMethod,
                        PayedAmount = PayedAmount,
                        PaymentDate = PaymentDate,
                        BALANCE = sum,
                        PaymentObs = PaymentObs
                    });

                }


                // The last invoice's reader stays in loader until this Reset closes it.
                Reset(null, null);

                return SupliyersInvoicesBack;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                MessageBox.Show(fx);
                return null;
            }
        }

        /// <summary>
        /// Same summary as the time-based overload, repeated for each selected calendar date. NR
        /// keeps counting across all dates.
        /// </summary>
        public List<SupliyerInvoices> SuppliyersInvoices(SelectedDatesCollection dates)
        {
            try
            {
                List<SupliyerInvoices> SupliyersInvoicesBack = new List<SupliyerInvoices>();

                /// variables
                string PaymentMethod;
                string PayedAmount;
                string PaymentObs;
                string PaymentDate;
                string time;
                string sum;

                int i = 1;

                foreach (DateTime date in dates)
                {
                    /// data
                    string day = date.Day.ToString();
                    int month = date.Month;
                    string year = date.Year.ToString();


                    // The date is rebuilt as day/month name/year using Tool.MonthNames(true)
                    // indexed by the 1-based month. The slashes make Invoices treat it as an exact
                    // date.
                    time = day + "/" + Tool.MonthNames(true)[month] + "/" + year;

                    // An invoice with lines on two selected dates is still matched only by the
                    // exact date of each line, so it can appear once per matching date.
                    foreach (string target in Invoices(time))
                    {
                        /// load the target invoice
                        InvoicesLoad(target);

                        // sum
                        int Itens = 0;
                        decimal ToltePrice = 0;

                        // sum all itens
                        PaymentMethod = "";
                        PayedAmount = "";
                        PaymentObs = "";
                        PaymentDate = "";

                        // get arreds
                        while (loader.Read())
                        {
                            Itens += int.Parse(loader.GetString(6));
                            ToltePrice += (decimal.Parse(loader.GetString(5).Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), "")) * int.Parse(loader.GetString(6)));

                            // time is reassigned here, but the next date rebuilds it at the top of
                            // the outer loop, so the filter is unaffected.
                            time = Tool.StringMonthDate(loader.GetString(7));

                            PaymentMethod = loader["PaymentMethod"].ToString();
                            PayedAmount = loader["PaymentAmount"].ToString(); ;
                            PaymentObs = loader["PaymentObs"].ToString(); ;

                            if (!string.IsNullOrWhiteSpace(loader["PaymentDate"].ToString()))
                            {
                                PaymentDate = Tool.StringMonthDate(loader["PaymentDate"].ToString());
                            }
                        }

                        if (!string.IsNullOrWhiteSpace(PayedAmount))
                        {
                            PayedAmount = (decimal.Parse(PayedAmount.Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), ""))).ToString(LTool.QuerencyL);
                        }

                        sum = "";

                        try
                        {
                            sum = (ToltePrice - decimal.Parse(PayedAmount.Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), ""))).ToString(LTool.QuerencyL);
                        }
                        catch (Exception) { }

                        if (sum == Prt.Get_String(key.Currency) + " ")
                        {
                            sum += "0";
                        }

                        // add on list
                        SupliyersInvoicesBack.Add(new SupliyerInvoices
                        {
                            NR = i++,

                            Invoice = target,
                            Itens = Itens.ToString(Tool.Q),
                            TotalPrice = ToltePrice.ToString(LTool.QuerencyL),
                            InvoiceDate = time,

                            PaymentMethod = PaymentMethod,
                            PayedAmount = PayedAmount,
                            PaymentDate = PaymentDate,
                            BALANCE = sum,
                            PaymentObs = PaymentObs
                        });
                    }
                }


                Reset(null, null);

                return SupliyersInvoicesBack;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                MessageBox.Show(fx);
                return null;
            }
        }

        /// <summary>
        /// One line-item row of the invoice detail view, with unit and total prices preformatted as
        /// strings.
        /// </summary>
        public class SupliyerItens
        {
            public string Category { get; set; }
            public string Iten { get; set; }
            public string Unit { get; set; }
            public string UnitPrice { get; set; }
            public string Quantit { get; set; }
            public string TotalPrice { get; set; }
        }

        /// <summary>
        /// Lists the lines of the invoice named by key.Invoice and fills data with its totals and
        /// payment details. data[0] is the total price and data[1] the total quantity, each
        /// prefixed with a label. data[2] is the add date and data[3..6] are the payment fields of
        /// the last line. It also stores the converted payment date as "TargetDate".
        /// </summary>
        public List<SupliyerItens> SuppliyersInvoicesItens()
        {
            try
            {
                List<SupliyerItens> SupliyersInvoicesLBack = new List<SupliyerItens>();

                // Reset runs first so earlier messages are cleared before loading. InvoicesLoad
                // then runs Open, which resets again.
                Reset(null, null);

                /// load the target invoice
                InvoicesLoad(Prt2.Get_String(key.Invoice));

                // sum
                data = new string[10];
                // Seeded with "0" so the totals below can parse them even when the invoice has no
                // lines.
                data[0] = "0";
                data[1] = "0";

                /// variables
                int Itens = 0;
                decimal ToltePrice = 0;

                // sum all itens
                string PaymentMethod = "";
                string PayedAmount = "";
                string PaymentObs = "";
                string PaymentDate = "";

                // get arreds
                while (loader.Read())
                {
                    // Column 8 is AddDateTime, so data[2] shows when the last line was entered,
                    // not its invoice Date.
                    data[2] = Tool.StringMonthDate(loader.GetString(8));

                    // Running totals for the footer. For example, a line of price 12.5 and
                    // quantity 3 adds 3 items and 37.5, and its own row shows TotalPrice 37.5.
                    Itens += int.Parse(loader.GetString(6));
                    ToltePrice += (decimal.Parse(loader.GetString(5).Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), "")) * int.Parse(loader.GetString(6)));

                    PaymentMethod = loader["PaymentMethod"].ToString();
                    PayedAmount = loader["PaymentAmount"].ToString();
                    PaymentObs = loader["PaymentObs"].ToString();
                    PaymentDate = loader["PaymentDate"].ToString();

                    // add on list
                    SupliyersInvoicesLBack.Add(new SupliyerItens
                    {

                        Category = loader.GetString(2),
                        Iten = loader.GetString(3),
                        Unit = loader.GetString(4),

                        UnitPrice = (decimal.Parse(loader.GetString(5).Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), ""))).ToString(LTool.QuerencyL),

                        Quantit = (int.Parse(loader.GetString(6))).ToString(Tool.Q),
                        TotalPrice = ((decimal.Parse(loader.GetString(5).Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), "")) * int.Parse(loader.GetString(6)))).ToString(LTool.QuerencyL)
                    });

                    // Each line overwrites these slots, so data ends up with the last line's
                    // payment method, amount, notes and date.
                    data[3] = loader["PaymentMethod"].ToString();
                    data[4] = loader["PaymentAmount"].ToString(); ;
                    data[5] = loader["PaymentObs"].ToString(); ;
                    data[6] = loader["PaymentDate"].ToString();
                }

                // Other screens read TargetDate, so it must be set before this method returns.
                Prt2.Set_String("TargetDate", Tool.StringMonthDate(data[6]));

                // Adds the running total to the seeded "0" and formats it with LTool.QuerencyR,
                // while the row amounts use QuerencyL.
                data[0] = "Total Price: " + ((decimal.Parse(data[0]) + ToltePrice)).ToString(LTool.QuerencyR);
                data[1] = "Total Quantit: " + ((int.Parse(data[1]) + Itens)).ToString(Tool.Q);

                Reset(null, null);

                return SupliyersInvoicesLBack;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                MessageBox.Show(fx);
                return null;
            }
        }
    }
}
