/*
 * Keeps a SQLite file, kshflw.db, for each financial year, with one Properties table of entries
 * that have a type, monetary value, period, active flag and date, and offers create, read, update,
 * delete and list operations on it. StartUP creates the file and table when they are missing.
 * Every other operation calls Open, which runs Reset to close what the previous call left, checks
 * the Enterprise license and opens a new connection. Load leaves its reader in loader for the
 * caller to walk. Update, Data and Remove act on the row whose Code equals the Target value in
 * Prt2.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Windows;
using generalTools;
namespace LocalLibrary
{
    public class KeshFlow
    {
        /// <summary>
        /// Set by Open when the license is not Enterprise; nothing in this class clears it again.
        /// </summary>
        public bool licenseExpired = false;
        Tools Tool = new Tools();
        LocalTools LTool = new LocalTools();
        Security Security = new Security();
        Property Prt = new Property();
        Properts Prt2 = new Properts();
        Licenses License = new Licenses();
        /// <summary>
        /// Full exception text of the last failure, set by Reset; it is null or empty after a
        /// successful call.
        /// </summary>
        public string fx;
        /// <summary>
        /// Message text set only when Open refuses a non-Enterprise license.
        /// </summary>
        public string sx;
        /// <summary>
        /// Filled by Data with the fields of the Target row in display form.
        /// </summary>
        public string[] data;
        /// <summary>
        /// Reader left open by Load for the caller to walk; the next Reset closes it, including the
        /// Reset at the start of every Open.
        /// </summary>
        public SQLiteDataReader loader;
        private SQLiteCommand Cmd;
        private SQLiteConnection Conn;
        /// <summary>
        /// Returns the default names from Tool.Assets() followed by stored names whose Type equals
        /// Tool.KeshFlow()[0], with no repeats. A first pass counts distinct matching names in an
        /// oversized buffer. The array is then reallocated to that count plus the default count,
        /// and a second query fills it. Slots left unfilled stay null, for example when a stored
        /// name repeats a default.
        /// </summary>
        public string[] Assets()
        {
            try
            {
                string[] list = new string[99999];
                long Count = 0;
                Load("", "");
                while (loader.Read())
                {
                    string type = loader.GetString(2);
                    string name = loader["Name"].ToString();
                    if (!list.Contains(name))
                        if (type == Tool.KeshFlow()[0])
                        {
                            list[Count] = name;
                            Count++;
                        }
                }
                int defaultList = Tool.Assets().Length;
                list = new string[Count + defaultList];
                // Stored names are appended after the defaults, so writing starts at index
                // defaultList.
                Count = defaultList;
                for (int i = 0; i < defaultList; i++)
                {
                    string name = Tool.Assets()[i];
                    if (!list.Contains(name))
                        list[i] = name;
                }
                // The count pass used up the first reader, so the query is run again.
                Load("", "");
                while (loader.Read())
                {
                    string type = loader.GetString(2);
                    string name = loader["Name"].ToString();
                    if (!list.Contains(name))
                        if (type == Tool.KeshFlow()[0])
                        {
                            list[Count] = name;
                            Count++;
                        }
                }
                Reset(null, null);
                return list;
            }
            catch (Exception x)
            {
                Reset(x.Message, x.ToString());
                MessageBox.Show(fx);
                return null;
            }
        }
        /// <summary>
        /// Uses the same two-pass scheme as Assets, with Tool.Leabilities() as the defaults and
        /// Tool.KeshFlow()[1] as the Type to match.
        /// </summary>
        public string[] Leabilities()
        {
            try
            {
                string[] list = new string[99999];
                long Count = 0;
                Load("", "");
                while (loader.Read())
                {
                    string type = loader.GetString(2);
                    string name = loader["Name"].ToString();
                    if (!list.Contains(name))
                        if (type == Tool.KeshFlow()[1])
                        {
                            list[Count] = name;
                            Count++;
                        }
                }
                int defaultList = Tool.Leabilities().Length;
                list = new string[Count + defaultList];
                Count = defaultList;
                for (int i = 0; i < defaultList; i++)
                {
                    string name = Tool.Leabilities()[i];
                    if (!list.Contains(name))
                        list[i] = name;
                }
                Load("", "");
                while (loader.Read())
                {
                    string type = loader.GetString(2);
                    string name = loader["Name"].ToString();
                    if (!list.Contains(name))
                        if (type == Tool.KeshFlow()[1])
                        {
                            list[Count] = name;
                            Count++;
                        }
                }
                Reset(null, null);
                return list;
            }
            catch (Exception x)
            {
                Reset(x.Message, x.ToString());
                MessageBox.Show(fx);
                return null;
            }
        }
        /// <summary>
        /// Lists the distinct months of the Date column (index 8), as converted by
        /// Tool.MonthFromIntDate, in first-seen order. The first pass only counts them so that the
        /// second can fill an array of exact size. Unlike the other list methods, a failure returns
        /// null without a message box.
        /// </summary>
        public string[] Months()
        {
            try
            {
                string[] list = new string[99999];
                int Count = 0;
                Load("", "");
                while (loader.Read())
                {
                    string month = Tool.MonthFromIntDate(loader.GetString(8));
                    if (!list.Contains(month))
                    {
                        list[Count] = month;
                        Count++;
                    }
                }
                list = new string[Count];
                Count = 0;
                Load("", "");
                while (loader.Read())
                {
                    string month = Tool.MonthFromIntDate(loader.GetString(8));
                    if (!list.Contains(month))
                    {
                        list[Count] = month;
                        Count++;
                    }
                }
                Reset(null, null);
                return list;
            }
            catch (Exception x)
            {
                Reset(x.Message, x.ToString());
                return null;
            }
        }
        /// <summary>
        /// Reset runs first so that any connection or reader held from a previous call is closed
        /// before Conn is replaced. Callers in this class ignore the returned bool.
        /// </summary>
        private bool Open()
        {
            try
            {
                Reset("", "");
                if (!License.IsEnterprise())
                {
                    sx = "This tool is only allowed for the Enterprise license type";
                    licenseExpired = true;
                    return false;
                }
                // The database sits in the folder stored under key.FinancialYear, so each
                // financial year has its own file.
                Conn = new SQLiteConnection("Data Source=" + Prt2.Get_String(key.FinancialYear) + "/kshflw.db");
                Conn.Open();
                return true;
            }
            catch (Exception x)
            {
                Reset(x.Message, x.ToString());
                MessageBox.Show(fx);
                return false;
            }
        }
        /// <summary>
        /// Renews the helpers and makes sure the database file exists. A non-empty file counts as
        /// ready. Otherwise the file is created with the Properties table and switched to WAL
        /// journaling. Returns false on any failure without showing a message.
        /// </summary>
        public bool StartUP()
        {
            try
            {
                Tool = new Tools();
                Prt = new Property();
                LTool = new LocalTools();
                Prt2 = new Properts();
                Security = new Security();
                License = new Licenses();
                Tool.Library();
                LTool.Library();
                FileInfo file = new FileInfo(Prt2.Get_String(key.FinancialYear) + "/kshflw.db");
                if (file.Exists && file.Length > 0)
                {
                    return true;
                }
                // A zero-length file is deleted so it can be created fresh. When the file does not
                // exist, FileInfo.Length throws, and the empty catch lets creation go on.
                try
                {
                    if (!(file.Length > 0))
                        file.Delete();
                }
                catch (Exception) { }
                string myConnectionString = "Data Source=" + Prt2.Get_String(key.FinancialYear) + "/kshflw.db";
                // New=True asks the provider to create the database file.
                using (SQLiteConnection creation = new SQLiteConnection(myConnectionString + ";Version=3;New=True;Compress=True;"))
                {
                    creation.Open();
                    // Id is an INTEGER PRIMARY KEY, so the null that Add passes gets an
                    // automatically assigned row id. Code is UNIQUE, so a second insert with the
                    // same code fails. MonetaryValue and Date are VARCHAR, so they hold text.
                    string t = "CREATE TABLE Properties (Id INTEGER UNIQUE ON CONFLICT FAIL PRIMARY KEY NOT NULL, " +
                    "Code VARCHAR UNIQUE, Type VARCHAR, Name VARCHAR, Description VARCHAR, MonetaryValue VARCHAR, OngoingPeriod VARCHAR, Active BOOLEAN, Date VARCHAR, UpdateDate VARCHAR, AddDateTime VARCHAR, A VARCHAR, B VARCHAR, C VARCHAR, D VARCHAR, E VARCHAR, F VARCHAR, G VARCHAR, H VARCHAR, I VARCHAR);";
                    using (SQLiteCommand creationed = new SQLiteCommand(t, creation))
                        creationed.ExecuteNonQuery();
                }
                // WAL mode is set on a plain connection after the table exists; SQLite stores this
                // mode in the file, so it persists for later connections.
                using (SQLiteConnection mazzvCon = new SQLiteConnection(myConnectionString))
                {
                    mazzvCon.Open();
                    using (SQLiteCommand noEhindsvud = new SQLiteCommand("PRAGMA journal_mode=WAL;", mazzvCon))
                        noEhindsvud.ExecuteScalar();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Ends every operation. It stores xfull in fx and does not use xshort. It then releases
        /// the command, reader and connection, each in its own try so that one failing step does
        /// not skip the rest. Passing null marks success with fx null.
        /// </summary>
        private void Reset(string xshort, string xfull)
        {
            fx = xfull;
            try
            {
                if (Cmd != null)
                    Cmd.Reset();
            }
            catch (Exception) { }
            try
            {
                if (Cmd != null)
                    Cmd.Dispose();
            }
            catch (Exception) { }
            try
            {
                if (loader != null)
                    loader.Close();
            }
            catch (Exception) { }
            try
            {
                if (Conn != null)
                    Conn.Close();
            }
            catch (Exception) { }
            try
            {
                if (Conn != null)
                    Conn.Dispose();
            }
            catch (Exception) { }
            // Helpers are rebuilt and Library runs again so that each operation starts from fresh
            // helper state; License is kept.
            Tool = new Tools();
            Prt = new Property();
            Security = new Security();
            Prt2 = new Properts();
            LTool = new LocalTools();
            Tool.Library();
            LTool.Library();
        }
        /// <summary>
        /// Inserts a new row. The value is written as decimal text in the current culture, and the
        /// date is converted by Tool.IntMonthDate. The active flag and the add timestamp go into
        /// the SQL text itself; the other values go through parameters. A duplicate code makes the
        /// insert fail and returns false.
        /// </summary>
        public bool Add(string code, string type, string name, string description, decimal value, string ongoingPeriod, bool isActive, string date)
        {
            try
            {
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "INSERT INTO Properties (Id, Code, Type, Name, Description, MonetaryValue, OngoingPeriod, Active, Date, UpdateDate, AddDateTime, A, B, C, D, E, F, G, H, I) VALUES " +
                    "(null, @code, @type, @name, @description, @value, @ongoingPeriod," + isActive.ToString() + ", @date, '-', '" + Tool.DateAndTime() + "', '-', '-', '-', '-', '-', '-', '-', '-', '-');";
                Cmd.Parameters.AddWithValue("@code", code ?? "");
                Cmd.Parameters.AddWithValue("@type", type ?? "");
                Cmd.Parameters.AddWithValue("@name", name ?? "");
                Cmd.Parameters.AddWithValue("@description", description ?? "");
                Cmd.Parameters.AddWithValue("@value", value.ToString());
                Cmd.Parameters.AddWithValue("@ongoingPeriod", ongoingPeriod ?? "");
                Cmd.Parameters.AddWithValue("@date", Tool.IntMonthDate(date) ?? "");
                Cmd.ExecuteNonQuery();
                Reset("", "");
                return true;
            }
            catch (Exception x)
            {
                Reset(x.Message, x.ToString());
                MessageBox.Show(fx);
                return false;
            }
        }
        /// <summary>
        /// Overwrites the row whose Code equals the Target value, then removes Target. Returns
        /// false without opening the database when Target, name, value or updateDate is blank. The
        /// Date column is not changed; updateDate is stored as given.
        /// </summary>
        public bool Update(string code, string type, string name, string description, string value, string ongoingPeriod, bool isActive, string updateDate)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(Prt2.Get_String("Target")) || string.IsNullOrWhiteSpace(name) || string.IsNullOrWhiteSpace(value) || string.IsNullOrWhiteSpace(updateDate))
                {
                    return false;
                }
                Open();
                // Strips the currency symbol and LTool.o from the displayed amount before storing
                // it.
                value = value.Replace(Prt.Get_String(key.Currency), "").Replace(LTool.o, "");
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "UPDATE Properties SET Code = @code, Type = @type, Name = @name, Description = @description, " +
                    "MonetaryValue = @value, OngoingPeriod = @ongoingPeriod, Active = " +isActive.ToString()+ ", UpdateDate = @updateDate WHERE Code = @target";
                Cmd.Parameters.AddWithValue("@code", code ?? "");
                Cmd.Parameters.AddWithValue("@type", type ?? "");
                Cmd.Parameters.AddWithValue("@name", name);
                Cmd.Parameters.AddWithValue("@description", description ?? "");
                Cmd.Parameters.AddWithValue("@value", value);
                Cmd.Parameters.AddWithValue("@ongoingPeriod", ongoingPeriod ?? "");
                Cmd.Parameters.AddWithValue("@updateDate", updateDate);
                Cmd.Parameters.AddWithValue("@target", Prt2.Get_String("Target"));
                Cmd.ExecuteNonQuery();
                Reset(null, null);
                Prt2.Remove("Target");
                return true;
            }
            catch (Exception x)
            {
                Reset(x.Message, x.ToString());
                MessageBox.Show(fx);
                return false;
            }
        }
        /// <summary>
        /// Opens a reader over Properties filtered by name and date and leaves it in loader. The
        /// form of date picks the filter. Text with a slash or backslash is an exact date converted
        /// by Tool.IntMonthDate. Other non-blank text is a month, matched with LIKE on
        /// Tool.monthNumber between two slashes. Blank text means no date filter. date must not be
        /// null, because Contains is called on it first.
        /// </summary>
        public void Load(string name, string date)
        {
            try
            {
                Open();
                string nameParam = null;
                string dateParam = null;
                if (!string.IsNullOrWhiteSpace(name))
                {
                    nameParam = name;
                    name = "Name = @name AND ";
                }
                if (date.Contains("/") || date.Contains("\\"))
                {
                    dateParam = Tool.IntMonthDate(date) ?? "";
                    date = "Date = @date";
                }
                else if (!string.IsNullOrWhiteSpace(date))
                {
                    dateParam = "%/" + Tool.monthNumber(date) + "/%";
                    date = "Date LIKE @date";
                }
                // Blank filters become always-true conditions against '.', so the fixed WHERE text
                // stays well formed; Load("", "") selects every row whose Name and Date are not
                // '.'.
                if (string.IsNullOrWhiteSpace(name))
                    name = "Name != '.' AND ";
                if (string.IsNullOrWhiteSpace(date))
                    date = "Date != '.'";
                Cmd = Conn.CreateCommand();
                // Only fixed fragments are joined into the SQL; the caller's values go through
                // @name and @date.
                Cmd.CommandText = "SELECT * FROM Properties WHERE " + name + date;
                if (nameParam != null)
                    Cmd.Parameters.AddWithValue("@name", nameParam);
                if (dateParam != null)
                    Cmd.Parameters.AddWithValue("@date", dateParam);
                loader = Cmd.ExecuteReader();
            }
            catch (Exception x)
            {
                Reset(x.Message, x.ToString());
                MessageBox.Show(fx);
            }
        }
        /// <summary>
        /// Opens a reader over the rows with the given code; there is at most one, because Code is
        /// unique.
        /// </summary>
        public void Load(string code)
        {
            try
            {
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Properties WHERE Code = @code";
                Cmd.Parameters.AddWithValue("@code", code ?? "");
                loader = Cmd.ExecuteReader();
            }
            catch (Exception x)
            {
                Reset(x.Message, x.ToString());
                MessageBox.Show(fx);
            }
        }
        /// <summary>
        /// Copies the Target row into data as eight strings: code, type, name, description, value,
        /// period, the active flag as True or False, and the date in display form. When no row
        /// matches, data keeps its previous content and true is still returned.
        /// </summary>
        public bool Data()
        {
            try
            {
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Properties WHERE Code = @target";
                Cmd.Parameters.AddWithValue("@target", Prt2.Get_String("Target") ?? "");
                loader = Cmd.ExecuteReader();
                while (loader.Read())
                {
                    data = new string[] {loader.GetString(1), loader.GetString(2), loader.GetString(3), loader.GetString(4), loader.GetString(5), loader.GetString(6), loader.GetBoolean(7).ToString(),
                    Tool.StringMonthDate( loader.GetString(8))};
                }
                Reset(null, null);
                return true;
            }
            catch (Exception x)
            {
                Reset(x.Message, x.ToString());
                MessageBox.Show(fx);
                return false;
            }
        }
        /// <summary>
        /// Deletes the Target row, then removes Target; a blank Target returns false without
        /// touching the database.
        /// </summary>
        public bool Remove()
        {
            try
            {
                if (string.IsNullOrWhiteSpace(Prt2.Get_String("Target")))
                {
                    return false;
                }
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "DELETE FROM Properties WHERE Code = @target";
                Cmd.Parameters.AddWithValue("@target", Prt2.Get_String("Target"));
                Cmd.ExecuteNonQuery();
                Reset("", "");
                Prt2.Remove("Target");
                return true;
            }
            catch (Exception x)
            {
                Reset(x.Message, x.ToString());
                MessageBox.Show(fx);
                return false;
            }
        }
        /// <summary>
        /// Runs Load with the same filters and maps each row to a KFlow. The stored value has its
        /// spaces removed and Tool.o replaced by Tool.r before decimal.Parse, and is then formatted
        /// with LTool.QuerencyL. One value that will not parse makes the whole call return null.
        /// </summary>
        public List<KFlow> LoadData(string name, string date)
        {
            try
            {
                List<KFlow> list = new List<KFlow>();
                Load(name, date);
                while (loader.Read())
                {
                    list.Add(new KFlow()
                    {
                        CODE = loader.GetString(1),
                        TYPE = loader.GetString(2),
                        NAME = loader.GetString(3),
                        VALUE = decimal.Parse(loader.GetString(5).Replace(" ", "").Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyL),
                        PERIOD = loader.GetString(6),
                        isActive = loader.GetBoolean(7),
                        DATE = Tool.StringMonthDate(loader.GetString(8))
                    });
                }
                Reset("", "");
                return list;
            }
            catch (Exception x)
            {
                Reset(x.Message, x.ToString());
                MessageBox.Show(fx);
                return null;
            }
        }
        /// <summary>
        /// Display row built by LoadData; the description column is not included.
        /// </summary>
        public class KFlow
        {
            public string CODE { get; set; }
            public string TYPE { get; set; }
            public string NAME { get; set; }
            public string VALUE { get; set; }
            public string PERIOD { get; set; }
            public bool isActive { get; set; }
            public string DATE { get; set; }
        }
    }
}
