/*
 * Manages customer records in one SQLite database and invoice lines in a second sales database,
 * both kept in the folder stored under the financial-year key. Most methods share one connection,
 * one command and one reader held in fields, and every open goes through Reset, which closes the
 * previous reader, command and connection before a new one is made. Methods that return data
 * through the public loader (Load, InvoicesLoad, InvoiceExist) leave the reader open for the
 * caller, and it stays valid only until the next call that resets. The current customer, product
 * code and invoice are read from the Properts store, and some methods write new targets back into
 * it. Invoice summaries chain these steps: Invoices collects distinct invoice numbers,
 * InvoicesLoad streams each invoice's rows, and the totals are built from them.
 */
using generalTools;
using PdfSharp.Pdf;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Environment = System.Environment;

namespace LocalLibrary
{
    public class Customer
    {
        /// <summary>
        /// Set to true whenever a customer-database open finds a non-Enterprise license; nothing in
        /// this class sets it back to false.
        /// </summary>
        public bool licenseExpired = false;
        private Tools Tool = new Tools();
        private LocalTools LTool = new LocalTools();
        private Property Prt = new Property();
        private Properts Prt2 = new Properts();
        /// <summary>
        /// Full error text (exception ToString) from the last Reset call; empty or null after a
        /// successful step.
        /// </summary>
        public string fx;
        /// <summary>
        /// Short error text from the last Reset call, or the license message written by the open
        /// methods.
        /// </summary>
        public string sx;

        /// <summary>
        /// Row model for one line of an invoice; every price and quantity is already formatted as
        /// display text.
        /// </summary>
        public class CustomerItens
        {
            public string Category { get; set; }
            public string Iten { get; set; }
            public string Unit { get; set; }
            public string UnitPrice { get; set; }
            public string Quantit { get; set; }
            public string TotalPrice { get; set; }
        }
        /// <summary>
        /// Row model for one invoice summary; NR is a 1-based running number and BALANCE is the
        /// total minus the paid amount, both as formatted text.
        /// </summary>
        public class CustomerInvoices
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
        /// Shared reader through which Load, InvoicesLoad and InvoiceExist hand results back; it is
        /// closed by the next Reset.
        /// </summary>
        public SQLiteDataReader loader;
        /// <summary>
        /// Only one command, connection and reader exist at a time, so starting any operation
        /// closes whatever the previous one left open.
        /// </summary>
        private SQLiteCommand Cmd;
        private SQLiteConnection Conn;
        private Security Security;
        private Items Item;
        private Licenses License;

        /// <summary>
        /// Builds the customer-database connection string for the using-block readers; returns null
        /// when the license is not Enterprise, so the caller's Open then fails into its catch.
        /// </summary>
        private string OpenConnection()
        {
            Reset("", "");
            if (!License.IsEnterprise())
            {
                sx = "This tool is only allowed for the Enterprise license type";
                licenseExpired = true;
                return null;
            }
            return "Data Source=" + Prt2.Get_String((Enum)key.FinancialYear) + "/ctmr.db";
        }
        /// <summary>
        /// Same as OpenConnection but for the sales/products database, with no license check.
        /// </summary>
        private string OpenProductsConnection()
        {
            Reset("", "");
            return "Data Source=" + Prt2.Get_String((Enum)key.FinancialYear) + "/pdt.db";
        }
        /// <summary>
        /// Opens the shared Conn on the customer database after the Enterprise check; callers do
        /// not check the result, so a failed open shows up as an exception from their next step and
        /// is handled in their catch.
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
                // The database file path is the financial-year folder plus ctmr.db, so switching
                // the year switches to another customer file.
                Conn = new SQLiteConnection("Data Source=" + Prt2.Get_String((Enum)key.FinancialYear) + "/ctmr.db");
                Conn.Open();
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
        /// Opens the shared Conn on the sales database; failures only set fx and sx, with no
        /// message box.
        /// </summary>
        private bool OpenSalesdb()
        {
            try
            {
                Reset("", "");
                Conn = new SQLiteConnection("Data Source=" + Prt2.Get_String((Enum)key.FinancialYear) + "/pdt.db");
                Conn.Open();
                return true;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                return false;
            }
        }
        /// <summary>
        /// Null values are stored as empty strings, so these columns never receive SQL NULL from
        /// this class.
        /// </summary>
        private void AddParameter(string name, string value)
        {
            Cmd.Parameters.AddWithValue(name, value ?? "");
        }
        /// <summary>
        /// Records the error texts, then closes and disposes the shared command, reader and
        /// connection, ignoring any failure, and rebuilds all helper objects. Passing empty strings
        /// or nulls is how callers clear the error state after success.
        /// </summary>
        public void Reset(string xshort, string xfull)
        {
            fx = xfull;
            sx = xshort;
            try { if (Cmd != null) { Cmd.Reset(); } } catch (Exception) { }
            try { if (Cmd != null) { Cmd.Dispose(); } } catch (Exception) { }
            try { if (loader != null) { loader.Close(); } } catch (Exception) { }
            try { if (Conn != null) { Conn.Close(); } } catch (Exception) { }
            try { if (Conn != null) { Conn.Dispose(); } } catch (Exception) { }
            License = new Licenses();
            Item = new Items();
            Tool = new Tools();
            Security = new Security();
            LTool = new LocalTools();
            Prt = new Property();
            Prt2 = new Properts();
            Tool.Library();
            LTool.Library();
        }
        /// <summary>
        /// Makes sure the customer database exists: returns true at once when the file is present
        /// and non-empty, otherwise creates it with the Customers table and switches it to WAL
        /// journaling. Returns false on any failure.
        /// </summary>
        public bool StartUP()
        {
            try
            {
                FileInfo file = new FileInfo(Prt2.Get_String((Enum)key.FinancialYear) + "/ctmr.db");

                if (file.Exists && file.Length > 0) { return true; }
                try
                {
                    // Removes a zero-length leftover so it is created again; for a missing file,
                    // reading Length throws and the empty catch swallows it.
                    if (file.Length <= 0) { file.Delete(); }
                }
                catch (Exception) { }

                string connString = "Data Source=" + Prt2.Get_String((Enum)key.FinancialYear) + "/ctmr.db";
                using (var conn = new SQLiteConnection(connString + ";Version=3;New=True;Compress=True;"))
                {
                    conn.Open();
                    // Id is INTEGER PRIMARY KEY, so inserting null lets SQLite pick the row id;
                    // Name is UNIQUE, which is why every other method can find a customer by name.
                    string sql = "CREATE TABLE Customers (Id INTEGER UNIQUE PRIMARY KEY ON CONFLICT FAIL NOT NULL, Nuit VARCHAR, Name VARCHAR UNIQUE, Cel VARCHAR, Code VARCHAR, Email VARCHAR, Address VARCHAR, AddDateTime VARCHAR, UpdateDateTime VARCHAR, image BLOB, UserName VARCHAR, B VARCHAR, C VARCHAR, D VARCHAR, E VARCHAR, F VARCHAR, G VARCHAR, H VARCHAR, I VARCHAR);";
                    using (var cmd = new SQLiteCommand(sql, conn))
                    {
                        cmd.ExecuteNonQuery();
                    };
                };
                // WAL is set on a second connection opened without the creation options, once the
                // table exists.
                using (var conn = new SQLiteConnection(connString))
                {
                    conn.Open();
                    using (var cmd = new SQLiteCommand("PRAGMA journal_mode=WAL;", conn))
                    {
                        cmd.ExecuteScalar();
                    }
                };
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// Inserts a new customer and stamps it with the current date and user; a name already
        /// present breaks the UNIQUE constraint, which lands in the catch with a message box and
        /// false.
        /// </summary>
        public bool Add(string Nuit, string name, string cel, string code, string email, string address)
        {
            try
            {
                Open();
                Cmd = Conn.CreateCommand();
                // Unused columns and the image are filled with '-' as placeholders, as
                // UpdateDateTime is until the first Update.
                Cmd.CommandText = "INSERT INTO Customers (Id,Nuit,Name,Cel,Code,Email,Address,AddDateTime,UpdateDateTime,image,UserName,B,C,D,E,F,G,H,I)" +
                    "" + "VALUES(null,@nuit,@name,@cel,@code,@email,@address,@addDate,'-','-',@user,'-','-','-','-','-','-','-','-');";
                AddParameter("@nuit", Nuit);
                AddParameter("@name", name);
                AddParameter("@cel", cel);
                AddParameter("@code", code);
                AddParameter("@email", email);
                AddParameter("@address", address);
                AddParameter("@addDate", Tool.CurrentDate());
                AddParameter("@user", Security.CurrentUser());
                if (Cmd.ExecuteNonQuery() <= 0) { return false; }
                Reset("", "");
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
        /// Updates the customer whose Name equals the stored TargetName, so the name itself can be
        /// changed by passing a new one in name.
        /// </summary>
        public bool Update(string Nuit, string name, string cel, string Code, string email, string address)
        {
            try
            {
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "UPDATE Customers SET Nuit = @nuit,Name = @name," +
                    "Cel = @cel,Code = @code,Email = @email,Address = @address,UpdateDateTime = @updateDate, UserName = @user WHERE Name = @target";
                AddParameter("@nuit", Nuit);
                AddParameter("@name", name);
                AddParameter("@cel", cel);
                AddParameter("@code", Code);
                AddParameter("@email", email);
                AddParameter("@address", address);
                AddParameter("@updateDate", Tool.CurrentDate());
                AddParameter("@user", Security.CurrentUser());
                AddParameter("@target", Prt2.Get_String("TargetName"));
                // Zero affected rows means no customer had TargetName; the key is kept and false
                // is returned.
                if (Cmd.ExecuteNonQuery() <= 0)
                {
                    Reset(null, null);
                    return false;
                }
                // TargetName is removed only after a successful update, so a repeated call without
                // a new target matches nothing; the connection stays open until the next Reset.
                Prt2.Remove("TargetName");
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
        /// Fills the shared data array with the TargetName customer's first six fields (Nuit, Name,
        /// Cel, Code, Email, Address by the table's column order). With no match, Read returns
        /// false, data is already a fresh array of nulls, and GetString throws into the catch.
        /// </summary>
        public void Details()
        {
            try
            {
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Customers WHERE Name = @target";
                AddParameter("@target", Prt2.Get_String("TargetName"));
                loader = Cmd.ExecuteReader();
                loader.Read();
                data = new string[8];
                data[0] = loader.GetString(1);
                data[1] = loader.GetString(2);
                data[2] = loader.GetString(3);
                data[3] = loader.GetString(4);
                data[4] = loader.GetString(5);
                data[5] = loader.GetString(6);
                Reset("", "");
            }
            catch (Exception ex) { Reset(ex.Message, ex.ToString()); ; }
        }
        /// <summary>
        /// Shared output array written by Details() and CustomersInvoicesItens; its layout depends
        /// on which of them ran last.
        /// </summary>
        public string[] data;
        /// <summary>
        /// Returns Id as text at index 0 and columns 1 to 8 (Nuit, Name, Cel, Code, Email, Address,
        /// AddDateTime, UpdateDateTime) at indices 1 to 8; index 9 stays null. An unknown name or
        /// any error returns null.
        /// </summary>
        public string[] Details(string name)
        {
            try
            {
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Customers WHERE Name = @name";
                AddParameter("@name", name);
                loader = Cmd.ExecuteReader();
                loader.Read();
                string[] retorno = new string[10];
                retorno[0] = loader.GetInt32(0).ToString();
                retorno[1] = loader.GetString(1);
                retorno[2] = loader.GetString(2);
                retorno[3] = loader.GetString(3);
                retorno[4] = loader.GetString(4);
                retorno[5] = loader.GetString(5);
                retorno[6] = loader.GetString(6);
                retorno[7] = loader.GetString(7);
                retorno[8] = loader.GetString(8);
                Reset(null, null);
                return retorno;
            }
            catch (Exception ex) { Reset(ex.Message, ex.ToString()); return null; }
        }
        /// <summary>
        /// Prepares the shared loader for the caller to read: with both arguments non-blank, "nome"
        /// matches an exact name and "codigo" matches codes containing text; otherwise every
        /// customer is selected.
        /// </summary>
        public void Load(string Object, string text)
        {
            try
            {
                Open();
                Cmd = Conn.CreateCommand();
                if (!string.IsNullOrWhiteSpace(Object) && !string.IsNullOrWhiteSpace(text))
                {
                    if (Object == "nome") { Cmd.CommandText = "SELECT * FROM Customers WHERE Name = @text"; AddParameter("@text", text); }
                    // Wrapping in % makes a substring match, e.g. text "12" finds codes "A12" and
                    // "120".
                    if (Object == "codigo") { Cmd.CommandText = "SELECT * FROM Customers WHERE Code LIKE @text"; AddParameter("@text", "%" + text + "%"); }
                }
                else { Cmd.CommandText = "SELECT * FROM Customers"; }
                loader = Cmd.ExecuteReader();
            }
            catch (Exception ex) { Reset(ex.Message, ex.ToString()); }
        }
        /// <summary>
        /// Deletes the customer named by TargetName, following the same rules as Update: false and
        /// key kept when nothing matched, key removed on success.
        /// </summary>
        public bool Remove()
        {
            try
            {
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "DELETE FROM Customers WHERE Name = @target";
                AddParameter("@target", Prt2.Get_String("TargetName"));
                if (Cmd.ExecuteNonQuery() <= 0)
                {
                    Reset(null, null);
                    return false;
                }
                Prt2.Remove("TargetName");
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
        /// Deletes every customer row and returns true whether or not any row existed.
        /// </summary>
        public bool Erase()
        {
            try
            {
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "DELETE FROM Customers";
                Cmd.ExecuteNonQuery(); Reset("", "");
                return true;
            }
            catch (Exception ex) { Reset(ex.Message, ex.ToString()); return false; }
        }
        /// <summary>
        /// Returns each distinct customer name, an empty array for an empty table, or null after
        /// showing the short error.
        /// </summary>
        public string[] Names()
        {
            List<string> Data = new List<string>();
            string sql = "SELECT DISTINCT Name FROM Customers";
            try
            {
                // Each of these list readers uses its own connection in a using block, so it does
                // not disturb the shared Conn or loader beyond the Reset inside OpenConnection.
                using (SQLiteConnection conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    using (SQLiteCommand command = new SQLiteCommand(sql, conn))
                    {
                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read()) { Data.Add(reader.GetString(0)); }
                        }
                    }
                }
                return Data.ToArray();
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                MessageBox.Show(sx);
                return null;
            }
        }
        /// <summary>
        /// Returns names containing custumerName anywhere; SQLite's LIKE ignores ASCII case, so
        /// "an" matches both "Ana" and "JOANA".
        /// </summary>
        public string[] Names(string custumerName)
        {
            List<string> Data = new List<string>();
            string sql = "SELECT DISTINCT Name FROM  Customers WHERE Name LIKE @name";
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    using (SQLiteCommand command = new SQLiteCommand(sql, conn))
                    {
                        command.Parameters.AddWithValue("@name", "%" + custumerName + "%");
                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read()) { Data.Add(reader.GetString(0)); }
                        }
                    }
                }
                return Data.ToArray();
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                MessageBox.Show(sx);
                return null;
            }
        }
        /// <summary>
        /// Returns the distinct invoice numbers of sales matching time. Text with a slash or
        /// backslash is one full date compared exactly after IntMonthDate; other non-blank text is
        /// a month name turned by monthNumber into a LIKE on the middle date segment; blank text
        /// selects every sale. A null time throws in Contains and returns null.
        /// </summary>
        public string[] Invoices(string time)
        {
            try
            {
                Reset(null, null);
                // First pass only counts distinct invoices into this large buffer; more than 99999
                // distinct values would overflow it and end in the catch.
                string[] Retorno = new string[99999];
                string code = Prt2.Get_String("TargetCode");
                int c = 0;
                OpenSalesdb();
                string dateValue = null;
                if (time.Contains("/") || time.Contains("\\")) { dateValue = Tool.IntMonthDate(time) ?? ""; time = "SaleDate = @date"; }
                else if (!string.IsNullOrWhiteSpace(time)) { time = "SaleDate LIKE '%/" + Tool.monthNumber(time) + "/%'"; }
                // SaleDate != '.' works as a match-all condition so the WHERE clause always has a
                // predicate.
                if (string.IsNullOrWhiteSpace(time)) { time = "SaleDate != '.'"; }

                Cmd = Conn.CreateCommand();
                Cmd.CommandText = $"SELECT Invoice FROM Sales WHERE {time}";
                // Only the full-date form carries a parameter; the month form is spliced into the
                // SQL text.
                if (dateValue != null) { AddParameter("@date", dateValue); }
                loader = Cmd.ExecuteReader();
                while (loader.Read())
                {
                    string N = loader.GetString(0);
                    if (!Retorno.Contains(N))
                    {
                        Retorno[c] = N;
                        c++;
                    }
                }
                // Second pass re-runs the same query into an array of exactly c slots, e.g. rows
                // A, A, B give c = 2 and the result [A, B].
                Retorno = new string[c];
                c = 0;
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = $"SELECT Invoice FROM Sales WHERE {time}";
                if (dateValue != null) { AddParameter("@date", dateValue); }
                loader = Cmd.ExecuteReader();
                while (loader.Read())
                {
                    string N = loader.GetString(0);
                    if (!Retorno.Contains(N))
                    {
                        Retorno[c] = N;
                        c++;
                    }
                }

                Reset(null, null);
                return Retorno;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                MessageBox.Show(fx);
                return null;
            }
        }
        /// <summary>
        /// Returns eight fixed payment method names first, then any other distinct PaymentMethod
        /// values stored in Sales, in the order read, skipping ones already listed.
        /// </summary>
        public string[] PaymentMethods()
        {
            List<string> Data = new List<string>();
            Data.Add("Multiplos");
            Data.Add("Cheque");
            Data.Add("Cash");
            Data.Add("Transferencia");
            Data.Add("POS");
            Data.Add("M-pesa");
            Data.Add("E-mola");
            Data.Add("M-Kesh");
            string sql = "SELECT DISTINCT PaymentMethod FROM Sales";
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(OpenProductsConnection()))
                {
                    conn.Open();
                    using (SQLiteCommand command = new SQLiteCommand(sql, conn))
                    {
                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                if (Data.Contains(reader.GetString(0)))
                                {
                                    continue;
                                }
                                Data.Add(reader.GetString(0));
                            }
                        }
                    }
                }
                return Data.ToArray();
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                MessageBox.Show(sx);
                return null;
            }
        }
        /// <summary>
        /// Converts each distinct stored SaleDate with MonthFromIntDate; distinctness applies to
        /// the raw dates, so the converted list may repeat a value.
        /// </summary>
        public string[] Months()
        {
            List<string> Data = new List<string>();
            string sql = "SELECT DISTINCT SaleDate FROM Sales";
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(OpenProductsConnection()))
                {
                    conn.Open();
                    using (SQLiteCommand command = new SQLiteCommand(sql, conn))
                    {
                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                string Merge = Tool.MonthFromIntDate(reader.GetString(0));
                                Data.Add(Merge);
                            }
                        }
                    }
                }
                return Data.ToArray();
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                MessageBox.Show(sx);
                return null;
            }
        }
        /// <summary>
        /// Appends one sale line for the product at TargetCode to the current invoice (key.Invoice)
        /// and customer (TargetName). Blank payment method and note become '-'; a non-blank payment
        /// amount is reduced to a plain number. Returns true even when the insert affected no row,
        /// after warning; a parse failure returns false.
        /// </summary>
        public bool InvoiceItensAdd(string productName, string quantit, string date, string pMethod, string pAmount, string pObs, string pDate)
        {
            try
            {
                Reset(null, null);

                if (!string.IsNullOrWhiteSpace(pDate)) { pDate = Tool.IntMonthDate(pDate); }
                if (string.IsNullOrWhiteSpace(pObs)) { pObs = "-"; }
                // Spaces, LTool.o and the currency text are stripped before parsing, so "1 250"
                // becomes "1250" and is stored as 1250; Replace with null deletes the currency
                // text.
                if (!string.IsNullOrWhiteSpace(pAmount)) { pAmount = decimal.Parse(pAmount.Replace(" ", "").Replace(LTool.o, "").Replace(Prt.Get_String((Enum)key.Currency), null)).ToString(); }
                if (string.IsNullOrWhiteSpace(pMethod)) { pMethod = "-"; }
                string code = Prt2.Get_String("TargetCode");
                // Category, unit, sell price and supplier all come from the item catalogue by
                // product code rather than from the arguments; only the product name is taken from
                // the caller.
                string Category = Item.Category(code);
                string Unit = Item.Unit(code);
                string Price = Item.SellPrice(code);
                string Supliyer = Item.Supliyer(code);
                // The catalogue price is cleaned the same way and stored as a plain number, which
                // the invoice readers later parse back with decimal.Parse.
                Price = double.Parse(Price.Replace(" ", "").Replace(LTool.o, "").Replace(Prt.Get_String((Enum)key.Currency), null)).ToString();
                OpenSalesdb();
                Cmd = Conn.CreateCommand();
                // Rows are inserted with State '1'; CustomersInvoicesItens lists only rows in that
                // state. UpdateDateTime starts as '0'.
                Cmd.CommandText = "INSERT INTO Sales (Id,Code,Category,Name,Unit,Price,Quantit, Customer, Supliyer, SaleDate,AddDateTime,UpdateDateTime,Invoice,State,PaymentMethod,PaymentAmount,PaymentObs,PaymentDate,UserName,D,E,F,G,H,I) " +
                    "VALUES (null,@code,@category,@name,@unit,@price,@quantit,@customer,@supliyer,@saleDate,@addDate,'0',@invoice,'1',@pMethod,@pAmount,@pObs,@pDate,@user,'-','-','-','-','-','-');";
                AddParameter("@code", code);
                AddParameter("@category", Category);
                AddParameter("@name", productName);
                AddParameter("@unit", Unit);
                AddParameter("@price", Price);
                // Quantity is stored as an integer, so "1 000" is stored as 1000 and a non-numeric
                // value throws into the catch.
                Cmd.Parameters.AddWithValue("@quantit", long.Parse(quantit.Replace(" ", "").Replace(LTool.o, "")));
                AddParameter("@customer", Prt2.Get_String("TargetName"));
                AddParameter("@supliyer", Supliyer);
                AddParameter("@saleDate", Tool.IntMonthDate(date));
                AddParameter("@addDate", Tool.CurrentDate());
                AddParameter("@invoice", Prt2.Get_String((Enum)key.Invoice));
                AddParameter("@pMethod", pMethod);
                AddParameter("@pAmount", pAmount);
                AddParameter("@pObs", pObs);
                AddParameter("@pDate", pDate);
                AddParameter("@user", Security.CurrentUser());

                if (Cmd.ExecuteNonQuery() <= 0)
                {
                    MessageBox.Show("Fail to add invoice.", system.PosWare.ToString(), MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                Reset(null, null);
                return true;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                MessageBox.Show(fx, system.PosWare.ToString(), MessageBoxButton.OK, MessageBoxImage.Error);
                return false; ;

            }
        }
        /// <summary>
        /// Reports whether any sale row carries the current invoice number; the reader is left open
        /// on that first row.
        /// </summary>
        public bool InvoiceExist()
        {
            try
            {
                OpenSalesdb();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Sales WHERE Invoice = @invoice";
                AddParameter("@invoice", Prt2.Get_String((Enum)key.Invoice));
                loader = Cmd.ExecuteReader();
                return loader.Read();
            }
            catch (Exception ex) { Reset(ex.Message, ex.ToString()); MessageBox.Show(fx); return false; }
        }
        /// <summary>
        /// Points the shared loader at every sale row of the given invoice; a blank number is
        /// queried as "." so it matches no ordinary invoice. Always returns true unless opening or
        /// executing throws.
        /// </summary>
        public bool InvoicesLoad(string invoice)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(invoice)) { invoice = "."; }
                OpenSalesdb();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Sales WHERE Invoice = @invoice";
                AddParameter("@invoice", invoice);
                loader = Cmd.ExecuteReader();
                return true;
            }
            catch (Exception ex) { Reset(ex.Message, ex.ToString()); MessageBox.Show(fx); return false; }
        }
        /// <summary>
        /// Deletes all sale lines of the current invoice and returns true even when none existed.
        /// </summary>
        public bool InvoiceRemove()
        {
            try
            {
                OpenSalesdb();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "DELETE FROM Sales WHERE Invoice = @invoice";
                AddParameter("@invoice", Prt2.Get_String((Enum)key.Invoice));
                Cmd.ExecuteNonQuery(); Reset(null, null);
                return true;
            }
            catch (Exception ex) { Reset(ex.Message, ex.ToString()); MessageBox.Show("Fail to delete invoice.", system.PosWare.ToString(), MessageBoxButton.OK, MessageBoxImage.Error); return false; }
        }
        /// <summary>
        /// Builds one summary row per invoice returned by Invoices(time). Indices 5, 6 and 9 are
        /// read as price, quantity and sale date, matching the column order of the INSERT in
        /// InvoiceItensAdd. A null result from Invoices fails the foreach and returns null.
        /// </summary>
        public List<CustomerInvoices> CustomersInvoices(string time)
        {
            try
            {
                List<CustomerInvoices> lt = new List<CustomerInvoices>();

                int indicator = 1;
                // Invoices(time) is evaluated once before looping, so reusing time below as the
                // display date does not change the query.
                foreach (var Invoice in Invoices(time))
                {
                    int itens = 0;
                    decimal totalprice = 0;
                    string pamethod = "";
                    string pamount = "";
                    string pobs = "";
                    string paDate = "";
                    string Balance = "";
                    InvoicesLoad(Invoice);
                    while (loader.Read())
                    {
                        // Totals add up across all rows, e.g. rows (price 100, qty 2) and (50, 1)
                        // give itens 3 and totalprice 250.
                        itens += loader.GetInt32(6);
                        totalprice += decimal.Parse(loader.GetString(5).Replace(Tool.o, "").Replace(Prt.Get_String((Enum)key.Currency), "")) * loader.GetInt32(6);
                        time = Tool.StringMonthDate(loader.GetString(9));
                        // Payment fields are overwritten on every row, so the summary shows the
                        // values of the last row read for the invoice.
                        pamethod = loader["PaymentMethod"].ToString();
                        pamount = loader["PaymentAmount"].ToString();
                        pobs = loader["PaymentObs"].ToString();
                        // A payment date of '-' or blank means unpaid and leaves PaymentDate
                        // empty.
                        if (!string.IsNullOrWhiteSpace(loader["PaymentDate"].ToString()) && loader["PaymentDate"].ToString() != "-") { paDate = Tool.StringMonthDate(loader["PaymentDate"].ToString()); }
                    }
                    try
                    {
                        if (!string.IsNullOrWhiteSpace(pamount)) { pamount = decimal.Parse(pamount.Replace(Tool.o, "").Replace(Prt.Get_String((Enum)key.Currency), "")).ToString(LTool.QuerencyL); }
                        // Balance is total minus paid, e.g. 250 total and 200 paid gives 50; with
                        // no paid amount the full total is the balance.
                        Balance = (totalprice - (string.IsNullOrWhiteSpace(pamount) ? 0 : decimal.Parse(pamount.Replace(Tool.o, "").Replace(Prt.Get_String((Enum)key.Currency), "")))).ToString(LTool.QuerencyL);
                        if (Balance == Prt.Get_String((Enum)key.Currency) + " ") { Balance += "0"; }
                    }
                    catch (Exception) { }

                    lt.Add(new CustomerInvoices() { NR = indicator++, Invoice = Invoice, Itens = itens.ToString(Tool.Q), TotalPrice = totalprice.ToString(LTool.QuerencyL), InvoiceDate = time, PaymentMethod = pamethod, PayedAmount = pamount, PaymentDate = paDate, BALANCE = Balance, PaymentObs = pobs });
                }
                Reset(null, null);
                return lt;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                MessageBox.Show(fx);
                return null;
            }
        }
        /// <summary>
        /// Same summary as CustomersInvoices(time), run once per date selected in a WPF Calendar;
        /// NR keeps counting across all dates.
        /// </summary>
        public List<CustomerInvoices> CustomersInvoices(SelectedDatesCollection dates)
        {
            try
            {
                List<CustomerInvoices> lt = new List<CustomerInvoices>();
                Reset("", "");
                int indicator = 1;
                foreach (var get in dates)
                {
                    string day = get.Day.ToString();
                    int month = get.Month;
                    string year = get.Year.ToString();
                    // The built text contains slashes, so Invoices takes its exact-date branch,
                    // e.g. the 5th of a month becomes "5/<month name>/<year>".
                    string time = day + "/" + Tool.MonthNames(true)[month] + "/" + year;
                    foreach (var Invoice in Invoices(time))
                    {
                        int itens = 0;
                        decimal totalprice = 0;
                        string pamethod = "";
                        string pamount = "";
                        string pobs = "";
                        string paDate = "";
                        string Balance = "";
                        InvoicesLoad(Invoice);
                        while (loader.Read())
                        {
                            itens += loader.GetInt32(6);
                            totalprice += decimal.Parse(loader.GetString(5).Replace(Tool.o, "").Replace(Prt.Get_String((Enum)key.Currency), "")) * loader.GetInt32(6);
                            time = Tool.StringMonthDate(loader.GetString(9));
                            pamethod = loader["PaymentMethod"].ToString();
                            pamount = loader["PaymentAmount"].ToString();
                            pobs = loader["PaymentObs"].ToString();
                            if (!string.IsNullOrWhiteSpace(loader["PaymentDate"].ToString()) && loader["PaymentDate"].ToString() != "-") { paDate = Tool.StringMonthDate(loader["PaymentDate"].ToString()); }
                        }
                        try
                        {
                            if (!string.IsNullOrWhiteSpace(pamount)) { pamount = decimal.Parse(pamount.Replace(Tool.o, "").Replace(Prt.Get_String((Enum)key.Currency), "")).ToString(LTool.QuerencyL); }
                            Balance = (totalprice - (string.IsNullOrWhiteSpace(pamount) ? 0 : decimal.Parse(pamount.Replace(Tool.o, "").Replace(Prt.Get_String((Enum)key.Currency), "")))).ToString(LTool.QuerencyL);
                            if (Balance == Prt.Get_String((Enum)key.Currency) + " ") { Balance += "0"; }
                        }
                        catch (Exception) { }

                        lt.Add(new CustomerInvoices() { NR = indicator++, Invoice = Invoice, Itens = itens.ToString(Tool.Q), TotalPrice = totalprice.ToString(LTool.QuerencyL), InvoiceDate = time, PaymentMethod = pamethod, PayedAmount = pamount, PaymentDate = paDate, BALANCE = Balance, PaymentObs = pobs });
                    }
                }
                Reset(null, null);
                return lt;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                MessageBox.Show(fx);
                return null;
            }
        }
        /// <summary>
        /// Lists the active (State "1") lines of the current invoice and fills the shared data
        /// array: index 0 total price text, 1 total quantity text, 2 sale date, 3 to 6 payment
        /// method, amount, note and date from the last active line.
        /// </summary>
        public List<CustomerItens> CustomersInvoicesItens()
        {
            try
            {
                List<CustomerItens> lt = new List<CustomerItens>();
                Reset(null, null);
                InvoicesLoad(Prt2.Get_String((Enum)key.Invoice));
                data = new string[10];
                // Seeding both totals with "0" lets the later parses succeed when no active line
                // exists, giving a price total of 0.
                data[0] = "0";
                data[1] = "0";
                string Code = "";
                int itens = 0;
                decimal totalprice = 0;
                string pamethod = "";
                string pamount = "";
                string pobs = "";
                string paDate = "";
                while (loader.Read())
                {
                    // Lines whose State is not "1" are left out of both the list and the totals.
                    if (loader["State"].ToString() != "1") { continue; }
                    data[2] = Tool.StringMonthDate(loader["SaleDate"].ToString());
                    itens += loader.GetInt32(6);
                    totalprice += decimal.Parse(loader.GetString(5).Replace(Tool.o, "").Replace(Prt.Get_String((Enum)key.Currency), "")) * loader.GetInt32(6);
                    pamethod = loader["PaymentMethod"].ToString();
                    pamount = loader["PaymentAmount"].ToString();
                    pobs = loader["PaymentObs"].ToString();
                    paDate = loader["PaymentDate"].ToString();
                    // Each line total is unit price times quantity, e.g. 100 and 3 give 300,
                    // formatted like the invoice totals.
                    lt.Add(new CustomerItens() { Category = loader.GetString(2), Iten = loader.GetString(3), Unit = loader.GetString(4), UnitPrice = decimal.Parse(loader.GetString(5).Replace(Tool.o, "").Replace(Prt.Get_String((Enum)key.Currency), "")).ToString(LTool.QuerencyL), Quantit = loader.GetInt32(6).ToString(Tool.Q), TotalPrice = (decimal.Parse(loader.GetString(5).Replace(Tool.o, "").Replace(Prt.Get_String((Enum)key.Currency), "")) * loader.GetInt32(6)).ToString(LTool.QuerencyL) });
                    Code = loader["Code"].ToString();
                    data[3] = loader["PaymentMethod"].ToString();
                    data[4] = loader["PaymentAmount"].ToString();
                    data[5] = loader["PaymentObs"].ToString();
                    data[6] = Tool.StringMonthDate(loader["PaymentDate"].ToString());
                }
                data[0] = "Total Price: " + (decimal.Parse(data[0]) + totalprice).ToString(LTool.QuerencyR);
                data[1] = "Total Quantit: " + (int.Parse(data[1]) + itens).ToString(Tool.Q);

                // Writes back the last active line's product code and the sale date, so later
                // calls that read TargetCode or TargetDate use this invoice's values.
                Prt2.Set_String("TargetCode", Code);
                Prt2.Set_String("TargetDate", Tool.StringMonthDate(data[2]));

                Reset(null, null);
                return lt;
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
