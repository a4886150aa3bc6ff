/*
 * Keeps a list of costs, with their invoices, in a SQLite file named csts.db inside the folder
 * stored under the financial-year setting. StartUP creates that file and its two tables. Open
 * gates every other query on the financial-year setting and the license type. All queries share
 * one connection, one command and one reader held in fields. Each Open starts with Reset, which
 * closes whatever the previous call left open, so a caller must finish reading loader before
 * starting the next query. Edits and removals act on the cost code stored in the "Target"
 * property, and each successful change writes a History line.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Data.SQLite;
using System.Linq;
using System.Collections.Generic;

namespace LocalLibrary
{
    /// <summary>
    /// Tracks one connection and one reader at a time, so an instance must not run two queries at
    /// once. Errors are reported through fx and sx instead of being thrown.
    /// </summary>
    public class Costs
    {
        /// <summary>
        /// Full text of the last error, from Exception.ToString(), as set by Reset(xshort, xfull).
        /// It is null or empty after a success.
        /// </summary>
        public string fx;
        public string sx;
        /// <summary>
        /// Row picked by Data or left by CostsLoad, in the order Code, Department, Name, Value,
        /// Description, formatted date.
        /// </summary>
        public string[] data;
        /// <summary>
        /// Filled by CostsLoad: index 0 holds the count label and index 1 holds the formatted
        /// total.
        /// </summary>
        public string[] Cost;
        /// <summary>
        /// Reader left open by the Load methods for the caller to walk. The next Open or Reset
        /// closes it.
        /// </summary>
        public SQLiteDataReader loader;
        private SQLiteCommand Cmd;
        private SQLiteConnection Conn;
        private Property Prt = new Property();
        private generalTools.Properts Prt2 = new generalTools.Properts();
        private LocalTools LTool;
        private generalTools.Tools Tool;
        private Security Security;
        private generalTools.Actions Action = new generalTools.Actions();
        private generalTools.Licenses License;

        /// <summary>
        /// Passed to History.Add as given. It stays null unless the caller sets it.
        /// </summary>
        public string FINANCIAL_YEAR = null;
        public string CURRENT_USER = null;
        public string CURRENCY = null;
        /// <summary>
        /// Set to true when Open refuses to connect because the license is not Enterprise. Nothing
        /// in this class clears it again.
        /// </summary>
        public bool licenseExpired = false;
        /// <summary>
        /// Returns the four fixed cost names followed by each distinct Name (column 2) stored in
        /// Costs, or null on error.
        /// </summary>
        public string[] Names()
        {
            try
            {
                // This buffer only counts distinct values. More than 99999 of them overflow it,
                // and the catch then returns null.
                string[] tColum = new string[99999];
                long index = 0;

                Load("", "");

                while (loader.Read())
                {
                    string value = loader.GetString(2);
                    if (!tColum.Contains(value))
                    {
                        tColum[index] = value;
                        index += 1;
                    }
                }

                // Sizes the result as 4 fixed slots plus the distinct count from the first pass.
                // For example, 3 stored names give an array of 7, and filling resumes at index 4.
                tColum = new string[index + 4];
                index = 4;

                //Static names
                tColum[0] = "Salary";
                tColum[1] = "Electricity";
                tColum[2] = "Maintnance";
                tColum[3] = "Fuel";

                // Load opens a fresh query, so the rows can be read a second time. Its Open also
                // closes the reader from the first pass.
                Load("", "");

                while (loader.Read())
                {
                    string value = loader.GetString(2);
                    if (!tColum.Contains(value))
                    {
                        tColum[index] = value;
                        index += 1;
                    }
                }

                // Closes the reader and connection left by Load before the array is returned.
                Reset(null, null);
                return tColum;
            }
            catch (Exception e)
            {
                Reset(e.Message, e.ToString());
                return null;
            }
        }

        /// <summary>
        /// Same two-pass method as Names, but with seven fixed departments and the Department
        /// column (index 1).
        /// </summary>
        public string[] Departments()
        {
            try
            {
                string[] tColum = new string[99999];
                long index = 0;

                Load("", "");

                while (loader.Read())
                {
                    string value = loader.GetString(1);
                    if (!tColum.Contains(value))
                    {
                        tColum[index] = value;
                        index += 1;
                    }
                }

                tColum = new string[index + 7];
                index = 7;

                //Static departments
                tColum[0] = "Human Resource";
                tColum[1] = "Accounting";
                tColum[2] = "Workshop";
                tColum[3] = "Sawmill";
                tColum[4] = "Estatistics";
                tColum[5] = "Security";
                tColum[6] = "Marketing";

                Load("", "");

                while (loader.Read())
                {
                    string value = loader.GetString(1);
                    if (!tColum.Contains(value))
                    {
                        tColum[index] = value;
                        index += 1;
                    }
                }

                Reset(null, null);
                return tColum;
            }
            catch (Exception e)
            {
                Reset(e.Message, e.ToString());
                return null;
            }
        }

        /// <summary>
        /// Returns each distinct month produced by Tool.MonthFromIntDate from the Date column
        /// (index 5), with no fixed entries. Tool is only ready after Load, because Reset creates
        /// it.
        /// </summary>
        public string[] Months()
        {
            try
            {
                string[] tColum = new string[99999];
                int index = 0;

                Load("", "");

                while (loader.Read())
                {
                    string value = Tool.MonthFromIntDate(loader.GetString(5));
                    if (!tColum.Contains(value))
                    {
                        tColum[index] = value;
                        index += 1;
                    }
                }

                tColum = new string[index];
                index = 0;

                Load("", "");

                while (loader.Read())
                {
                    string value = Tool.MonthFromIntDate(loader.GetString(5));
                    if (!tColum.Contains(value))
                    {
                        tColum[index] = value;
                        index += 1;
                    }
                }

                Reset(null, null);
                return tColum;
            }
            catch (Exception e)
            {
                Reset(e.Message, e.ToString());
                return null;
            }
        }
        /// <summary>
        /// Returns each distinct Code across all costs. The first pass counts them and the second
        /// fills an array of exactly that size.
        /// </summary>
        public string[] Codes()
        {
            try
            {
                string[] tColum = new string[99999];
                long index = 0;

                Load("", "");

                while (loader.Read())
                {
                    string value = loader["Code"].ToString();
                    if (!tColum.Contains(value))
                    {
                        tColum[index] = value;
                        index += 1;
                    }
                }

                tColum = new string[index];
                index = 0;

                Load("", "");

                while (loader.Read())
                {
                    string value = loader["Code"].ToString();
                    if (!tColum.Contains(value))
                    {
                        tColum[index] = value;
                        index += 1;
                    }
                }

                Reset(null, null);
                return tColum;
            }
            catch (Exception e)
            {
                Reset(e.Message, e.ToString());
                return null;
            }
        }

         /// <summary>
         /// Same as Codes(), but filtered by the date argument under the rules of Load(name, date).
         /// </summary>
         public string[] Codes(string date)
        {
            try
            {
                string[] tColum = new string[99999];
                long index = 0;

                Load("", date);

                while (loader.Read())
                {
                    string value = loader["Code"].ToString();
                    if (!tColum.Contains(value))
                    {
                        tColum[index] = value;
                        index += 1;
                    }
                }

                tColum = new string[index];
                index = 0;

                Load("", date);

                while (loader.Read())
                {
                    string value = loader["Code"].ToString();
                    if (!tColum.Contains(value))
                    {
                        tColum[index] = value;
                        index += 1;
                    }
                }

                Reset(null, null);
                return tColum;
            }
            catch (Exception e)
            {
                Reset(e.Message, e.ToString());
                return null;
            }
        }
        /// <summary>
        /// Returns the distinct Invoice values of CostInvoices matching the date, using the same
        /// rules as Load. Errors are also shown in a message box.
        /// </summary>
        public string[] InvoicesByDate(string date)
        {
            try
            {
                string[] tColum = new string[99999];
                long index = 0;

                LoadInvoices("", date);

                while (loader.Read())
                {
                    string value = loader["Invoice"].ToString();
                    if (!tColum.Contains(value))
                    {
                        tColum[index] = value;
                        index += 1;
                    }
                }

                tColum = new string[index];
                index = 0;

                LoadInvoices("", date);

                while (loader.Read())
                {
                    string value = loader["Invoice"].ToString();
                    if (!tColum.Contains(value))
                    {
                        tColum[index] = value;
                        index += 1;
                    }
                }

                Reset(null, null);
                return tColum;
            }
            catch (Exception e)
            {
                Reset(e.Message, e.ToString());
                MessageBox.Show(fx);
                return null;
            }
        }

        /// <summary>
        /// True when the financial-year setting holds any non-blank text. The database path is
        /// built from that text.
        /// </summary>
        bool IsFinancialYearSet()
        {
            if(string.IsNullOrWhiteSpace(Prt2.Get_String(key.FinancialYear)))
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Opens Conn on the financial-year database. It returns false when the year is not set,
        /// when the license is not Enterprise, or when opening throws.
        /// </summary>
        bool Open()
        {
            try
            {
                // This first Reset closes anything left by an earlier query and creates License.
                // License is null until Reset runs, so it must come before IsEnterprise.
                Reset();
                if (!IsFinancialYearSet())
                {
                    return false;
                }
                if (!License.IsEnterprise())
                {
                    // Reset() with no arguments does not touch sx, so this message survives the
                    // next Reset().
                    sx = "This tool is only allowed for the Enterprise license type";
                    licenseExpired = true;
                    return false;
                }
                Reset();
                // The path is the financial-year value plus "/csts.db". For example, a value of
                // C:/Data/2023 opens C:/Data/2023/csts.db.
                Conn = new SQLiteConnection("Data Source=" + Prt2.Get_String(key.FinancialYear) + "/csts.db");
                Conn.Open();
                return true;
            }
            catch (Exception e)
            {
                Reset(e.Message, e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Ensures the database exists. It returns true at once for a non-empty file. Otherwise it
        /// creates both tables and switches the file to WAL journaling. It returns false on any
        /// error, for example when the tables already exist.
        /// </summary>
        public bool StartUP()
        {
            try
            {
                FileInfo file = new FileInfo(Prt2.Get_String(key.FinancialYear) + "/csts.db");
                if (file.Exists && file.Length > 0)
                {
                    return true;
                }

                // deletes 0 bytes file
                try
                {
                    // For a file that does not exist, reading Length throws FileNotFoundException.
                    // The empty catch swallows it, and creation goes on.
                    if (!(file.Length > 0))
                    {
                        file.Delete();
                    }
                }
                catch (Exception)
                {
                }

                // Creates table if is not created
                string conString = "Data Source=" + Prt2.Get_String(key.FinancialYear) + "/csts.db";
                // New=True lets SQLite create the file when it is absent.
                using (SQLiteConnection con = new SQLiteConnection(conString + ";Version=3;New=True;Compress=True;"))
                {
                    con.Open();
                    // create cost table
                    string createTable = "CREATE TABLE Costs (Id INTEGER UNIQUE ON CONFLICT FAIL PRIMARY KEY  NOT NULL, Department VARCHAR, Name VARCHAR, Value VARCHAR, Description VARCHAR, Date VARCHAR, AddDate VARCHAR, AddTime VARCHAR, Code VARCHAR UNIQUE, UserName VARCHAR, C VARCHAR, D VARCHAR, E VARCHAR, F VARCHAR, G VARCHAR, H VARCHAR, I VARCHAR, K VARCHAR, L VARCHAR, M VARCHAR, N VARCHAR);";
                    using (SQLiteCommand cmd = new SQLiteCommand(createTable, con))
                    {
                        cmd.ExecuteNonQuery();
                    }
                    //create cost invoice table
                    createTable = "CREATE TABLE CostInvoices (Id INTEGER UNIQUE ON CONFLICT FAIL PRIMARY KEY NOT NULL, CostCode VARCHAR UNIQUE, CostDepartment VARCHAR, CostDesignation VARCHAR, CostDescription VARCHAR, CostDate VARCHAR, ItemName VARCHAR, ItemPrice VARCHAR, ItemQuantit INT, ItemSupplier VARCHAR, Invoice VARCHAR, State VARCHAR, InvoiceDate VARCHAR, AddDateTime VARCHAR, UpdateDateTime VARCHAR, " + 
                        "UserName VARCHAR, B VARCHAR, C VARCHAR, D VARCHAR, E VARCHAR, F VARCHAR, G VARCHAR, H VARCHAR, I VARCHAR);";
                    using (SQLiteCommand cmd = new SQLiteCommand(createTable, con))
                    {
                        cmd.ExecuteNonQuery();
                    }
                }
                // Separate connection mode to wal
                using (SQLiteConnection con = new SQLiteConnection(conString))
                {
                    con.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand("PRAGMA journal_mode=WAL;", con))
                    {
                        cmd.ExecuteScalar();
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
        /// Inserts one cost under a new code from Tool.ID(). It returns false when name or date is
        /// blank or when the insert throws. A blank department is stored as "-".
        /// </summary>
        public bool Add(string department, string name, decimal value, string description, string date)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(name) || string.IsNullOrWhiteSpace(date))
                {
                    return false;
                }
                if (string.IsNullOrWhiteSpace(department))
                {
                    department = "-";
                }
                // Open's result is not checked here. When it fails, the next call throws and the
                // catch below reports it.
                Open();
                Cmd = Conn.CreateCommand();
                // Value is written as text in the current culture's number format. CostsLoad
                // parses it back after replacing Tool.o with Tool.r. Columns C to N get fixed
                // letter placeholders.
                Cmd.CommandText = "INSERT INTO Costs (Id,Department,Name,Value, Description,Date,AddDate,AddTime, Code, UserName, C, D, E, F, G, H, I, K, L, M, N) VALUES (null, @department, @name,'" + value.ToString()
                    + "', @description, @date,'" + Tool.CurrentDate() + "','" + Tool.CurrentTime()
                    + "', '" + Tool.ID() + "', @user, 'C', 'D', 'E', 'F', 'G', ' H', 'I', 'K', 'L', 'M','N');";
                Cmd.Parameters.AddWithValue("@department", department);
                Cmd.Parameters.AddWithValue("@name", name);
                Cmd.Parameters.AddWithValue("@description", description);
                // Dates are stored in the form returned by Tool.IntMonthDate. Load, LoadByMonth
                // and Data rely on that form.
                Cmd.Parameters.AddWithValue("@date", Tool.IntMonthDate(date));
                Cmd.Parameters.AddWithValue("@user", Security.CurrentUser());
                Cmd.ExecuteNonQuery();
                Reset("", "");
                History.Add("Operação- [Custo adicionado: " + name + "]", FINANCIAL_YEAR, CURRENT_USER);
                return true;
            }
            catch (Exception e)
            {
                Reset(e.Message, e.ToString());
                MessageBox.Show(fx);
                return false;
            }
        }

        /// <summary>
        /// Rewrites the cost whose Code equals the "Target" property. It needs Target, name and
        /// date to be non-blank, and Action.Update for the software name to return true.
        /// </summary>
        public bool Update(string department, string name, decimal value, string description, string date)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(Prt2.Get_String("Target")) && !string.IsNullOrWhiteSpace(name) && !string.IsNullOrWhiteSpace(date))
                {
                    if (string.IsNullOrWhiteSpace(department))
                    {
                        department = "-";
                    }
                    if (!Action.Update(Prt.Get_String("SoftwareName")))
                    {
                        return false;
                    }
                    Open();
                    Cmd = Conn.CreateCommand();
                    // Id, AddDate, AddTime and Code keep their original values. When no row has
                    // the target code, nothing changes and the method still returns true.
                    Cmd.CommandText = "UPDATE Costs SET Department = @department, Name = @name, Value = '" + value.ToString() + "', Description = @description, Date = @date, UserName = @user WHERE Code = @code";
                    Cmd.Parameters.AddWithValue("@department", department);
                    Cmd.Parameters.AddWithValue("@name", name);
                    Cmd.Parameters.AddWithValue("@description", description);
                    Cmd.Parameters.AddWithValue("@date", Tool.IntMonthDate(date));
                    Cmd.Parameters.AddWithValue("@user", Security.CurrentUser());
                    Cmd.Parameters.AddWithValue("@code", Prt2.Get_String("Target"));
                    Cmd.ExecuteNonQuery();
                    Reset(null, null);

                    // Clearing Target means a further Update or Remove needs a new selection.
                    Prt2.Remove("Target");
                    History.Add("Operação- [Custo atualizado: " + name + "]", FINANCIAL_YEAR, CURRENT_USER);
                    return true;
                }
                    return false;
            }
            catch (Exception e)
            {
                Reset(e.Message, e.ToString());
                MessageBox.Show(fx);
                return false;
            }
        }
        /// <summary>
        /// Loads the row whose Code equals Target into data. When no row matches, data keeps its
        /// earlier value and the method still returns true.
        /// </summary>
        public bool Data()
        {
            try
            {
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Costs WHERE Code = @code";
                Cmd.Parameters.AddWithValue("@code", Prt2.Get_String("Target"));
                loader = Cmd.ExecuteReader();
                while (loader.Read())
                {
                    // The date is shown through Tool.StringMonthDate, which turns the stored form
                    // back into display text.
                    data = new string[] { loader.GetString(8), loader.GetString(1), loader.GetString(2), loader.GetString(3), loader.GetString(4), Tool.StringMonthDate(loader.GetString(5)) };
                }

                Reset(null, null);
                return true;
            }
            catch (Exception ee)
            {
                Reset(ee.Message, ee.ToString());
                return false;
            }
        }
        /// <summary>
        /// Leaves loader open on Costs rows filtered by name and date. The caller reads it and then
        /// calls Reset. It returns false if Open fails or the query throws, and a null date throws
        /// inside the try.
        /// </summary>
        public bool Load(string name, string date)
        {
            try
            {
                if (!Open())
                {
                    return false;
                }
                Cmd = Conn.CreateCommand();
                if (!string.IsNullOrWhiteSpace(name))
                {
                    Cmd.Parameters.AddWithValue("@name", name);
                    name = "Name = @name AND ";
                }

                // A date containing a slash or backslash is treated as a full date and matched
                // exactly after Tool.IntMonthDate. Any other non-blank text is treated as a month
                // name.
                if (date.Contains("/") || date.Contains("\\"))
                {
                    Cmd.Parameters.AddWithValue("@date", Tool.IntMonthDate(date));
                    date = "Date = @date";
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(date))
                    {
                        // The month is matched inside slashes. For example, if Tool.monthNumber
                        // returns "3", rows whose Date contains "/3/" match.
                        date = "Date LIKE '%/" + Tool.monthNumber(date) + "/%'";
                    }
                }

                // Blank filters become conditions that are always met, so the WHERE clause always
                // has two terms joined by AND. Load("", "") runs SELECT * FROM Costs WHERE Name !=
                // '.' AND Date != '.'.
                if (string.IsNullOrWhiteSpace(name))
                {
                    name = "Name != '.' AND ";
                }
                if (string.IsNullOrWhiteSpace(date))
                {
                    date = "Date != '.'";
                }
                Cmd.CommandText = "SELECT * FROM Costs WHERE " + name + date;
                loader = Cmd.ExecuteReader();
                return true;
            }
            catch (Exception e)
            {
                Reset(e.Message, e.ToString());
                MessageBox.Show(fx);
                return false;
            }
        }
        /// <summary>
        /// Same filtering as Load(name, date), but against CostInvoices.Invoice and InvoiceDate.
        /// Failures only show up in fx and a message box, since it returns nothing.
        /// </summary>
        public void LoadInvoices(string invoice, string date)
        {
            try
            {
                Open();

                string invoiceValue = null;
                string dateValue = null;

                if (!string.IsNullOrWhiteSpace(invoice))
                {
                    invoiceValue = invoice;
                    invoice = "Invoice = @invoice AND ";
                }

                if (date.Contains("/") || date.Contains("\\"))
                {
                    dateValue = Tool.IntMonthDate(date);
                    date = "InvoiceDate = @date";
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(date))
                    {
                        date = "InvoiceDate LIKE '%/" + Tool.monthNumber(date) + "/%'";
                    }
                }

                if (string.IsNullOrWhiteSpace(invoice))
                {
                    invoice = "Invoice != '.' AND ";
                }
                if (string.IsNullOrWhiteSpace(date))
                {
                    date = "InvoiceDate != '.'";
                }
                // Parameters are added only for the filters that were given, so the placeholders
                // in CommandText always have matching values.
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM CostInvoices WHERE " + invoice + date;
                if (invoiceValue != null)
                {
                    Cmd.Parameters.AddWithValue("@invoice", invoiceValue);
                }
                if (dateValue != null)
                {
                    Cmd.Parameters.AddWithValue("@date", dateValue);
                }
                loader = Cmd.ExecuteReader();
            }
            catch (Exception e)
            {
                Reset(e.Message, e.ToString());
                MessageBox.Show(fx);
            }
        }

        /// <summary>
        /// Leaves loader open on the single cost with the given code. The caller must read it and
        /// then Reset.
        /// </summary>
        public void Load(string code)
        {
            try
            {
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Costs WHERE Code = @code";
                Cmd.Parameters.AddWithValue("@code", code);
                loader = Cmd.ExecuteReader();
            }
            catch (Exception e)
            {
                Reset(e.Message, e.ToString());
            }
        }

        /// <summary>
        /// Returns the Name for a cost code. When no row matches, GetString throws on the empty
        /// reader, and the catch returns null.
        /// </summary>
        public string Name(string costCcode)
        {
            try
            {
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT Name FROM Costs WHERE Code = @code";
                Cmd.Parameters.AddWithValue("@code", costCcode);

                loader = Cmd.ExecuteReader();

                loader.Read();

                string rt = loader.GetString(0);
                Reset();
                return rt;
            }
            catch (Exception e)
            {
                Reset(e.Message, e.ToString());
                return null;
            }
        }

        /// <summary>
        /// Leaves loader open on costs whose Date contains the month between slashes. For example,
        /// month 11 gives LIKE '%/11/%'.
        /// </summary>
        public void LoadByMonth(int month)
        {
            try
            {
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Costs WHERE Date LIKE '%/" + month.ToString() + "/%'";
                loader = Cmd.ExecuteReader();
            }
            catch (Exception e)
            {
                Reset(e.Message, e.ToString());
            }
        }

        /// <summary>
        /// Deletes the cost whose Code equals Target. It returns false when Target is blank, and
        /// true even when no row had that code.
        /// </summary>
        public bool Remove()
        {
            try
            {
                if (string.IsNullOrWhiteSpace(Prt2.Get_String("Target")))
                {
                    return false;
                }

                string code = Prt2.Get_String("Target");
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "DELETE FROM Costs WHERE Code = @code";
                Cmd.Parameters.AddWithValue("@code", code);

                Cmd.ExecuteNonQuery();
                Reset("", "");

                Prt2.Remove("Target");
                History.Add("Operação- [Custo removido: " + code + "]", FINANCIAL_YEAR, CURRENT_USER);
                return true;
            }
            catch (Exception e)
            {
                Reset(e.Message, e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Frees the command, reader and connection, and then creates every helper anew. Each close
        /// sits in its own try, so a null or already-closed object does not stop the rest. fx and
        /// sx stay untouched.
        /// </summary>
        public void Reset()
        {
            try
            {
                Cmd.Reset();
            }
            catch (Exception)
            {
            }

            try
            {
                Cmd.Dispose();
            }
            catch (Exception)
            {
            }

            try
            {
                loader.Close();
            }
            catch (Exception)
            {
            }

            try
            {
                Conn.Close();
            }
            catch (Exception)
            {
            }

            try
            {
                Conn.Dispose();
            }
            catch (Exception)
            {
            }

            License = new generalTools.Licenses();
            Action = new generalTools.Actions();
            Tool = new generalTools.Tools();
            Prt = new Property();
            LTool = new LocalTools();
            Prt2 = new generalTools.Properts();
            Security = new Security();
            // Tool and LTool are used only after their Library call. Every fresh instance
            // therefore gets it here.
            Tool.Library();
            LTool.Library();
        }
        /// <summary>
        /// Same cleanup and rebuild as Reset(), but it first records the short error text in sx and
        /// the full text in fx. Null or empty arguments mark success.
        /// </summary>
        public void Reset(string xshort, string xfull)
        {

            fx = xfull;
            sx = xshort;

            try
            {
                Cmd.Reset();
            }
            catch (Exception)
            {
            }

            try
            {
                Cmd.Dispose();
            }
            catch (Exception)
            {
            }

            try
            {
                loader.Close();
            }
            catch (Exception)
            {
            }

            try
            {
                Conn.Close();
            }
            catch (Exception)
            {
            }
            try
            {
                Conn.Dispose();
            }
            catch (Exception)
            {
            }
          
            License = new generalTools.Licenses();
            Action = new generalTools.Actions();
            Tool = new generalTools.Tools();
            Prt = new Property();
            LTool = new LocalTools();
            Prt2 = new generalTools.Properts();
            Security = new Security();
            Tool.Library();
            LTool.Library();
        }

        /// <summary>
        /// Returns one Costs_ per row from Load(name, date). It also sets Cost to the row count and
        /// the total value, and leaves data holding the last row. It returns null when Load fails
        /// or a value cannot be parsed.
        /// </summary>
        public List<Costs_> CostsLoad(string name, string date)
        {
            try
            {
                List<Costs_> costs = new List<Costs_>();
                int counter = 0;

                // Cost[1] keeps the running total as text. Each row parses it, adds the row value
                // and stores the sum back.
                Cost = new string[] { "0", "0" };

                if (!Load(name, date))
                {
                    return null;
                }

                while (loader.Read())
                {
                    costs.Add(new Costs_
                    {
                        CODE = loader.GetString(8),
                        DEPARTMENT = loader.GetString(1),
                        NAME = loader.GetString(2),
                        VALUE = decimal.Parse(loader.GetString(3).Replace(" ", "").Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyL),
                        DATE = loader.GetString(5)
                    });

                    data = new string[] { loader.GetString(8), loader.GetString(1), loader.GetString(2), loader.GetString(3), loader.GetString(4), Tool.StringMonthDate(loader.GetString(5)) };

                    counter++;
                    // For example, rows "10.50" and "4.50" take Cost[1] from "0" to "10.50" and
                    // then to "15.00", before the final LTool.QuerencyR format.
                    Cost[1] = (decimal.Parse(Cost[1]) + decimal.Parse(loader.GetString(3).Replace(" ", "").Replace(Tool.o, Tool.r))).ToString();
                }
                // An empty result still yields "0 registed costs" and a formatted zero total.
                Cost[0] = counter.ToString(Tool.Q) + " registed costs";
                Cost[1] = decimal.Parse(Cost[1]).ToString(LTool.QuerencyR);
                Reset(null, null);
                return costs;

            }
            catch (Exception e)
            {
                Reset(e.Message, e.ToString());
                MessageBox.Show(fx);
                return null;
            }
        }
        /// <summary>
        /// One cost row for display. VALUE is formatted with LTool.QuerencyL, while DATE is the
        /// stored form without StringMonthDate.
        /// </summary>
        public class Costs_
        {
            public string CODE { get; set; }
            public string DEPARTMENT { get; set; }
            public string NAME { get; set; }
            public string VALUE { get; set; }
            public string DATE { get; set; }
        }

    }
}
