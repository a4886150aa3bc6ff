/*
 * Stores and reads sale lines, proformas and guias in a SQLite file, pdt.db under the
 * financial-year folder, and turns them into lookups, listings and report totals. Most methods
 * open a short-lived connection from OpenConnection inside using blocks. The Load methods, RLoad
 * and several report methods instead call Open, keep Conn and Cmd in fields, and leave a live
 * reader in the public loader field for the caller to read; the next Open or Reset closes it.
 * Report methods also write formatted totals into the public data array. Failures mostly end in
 * null, false, -999999 or a message box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Documents;
using generalTools;
using System.ComponentModel;
using System.Data.OleDb;
using System.Text;
using System.Data.SQLite;
using System.Windows.Controls.Primitives;
using System.Windows;

namespace LocalLibrary
{
    /// <summary>
    /// One instance carries state between calls: Conn, Cmd and loader from the last Open-based
    /// load, the data array from the last report, and the helper objects. A caller must finish
    /// reading loader or data before calling another method that replaces them.
    /// </summary>
    public class Salles
    {

        /// <summary>
        /// Reset copies its second argument here, so after a failed Open-based call this holds the
        /// full exception text that several error paths show. Add also writes a plain message here
        /// when the quantity is not positive, and copies Item.fx here when stock subtraction fails.
        /// </summary>
        public string fx;
        /// <summary>
        /// Written only by Add, with the same message as fx when the quantity is not positive;
        /// Items shows its current value when its query fails.
        /// </summary>
        public string sx;
        /// <summary>
        /// Replaced by a fresh array at the start of most report and lookup methods and filled with
        /// totals that the caller reads afterwards. The meaning of each index differs per method
        /// and is described at each method.
        /// </summary>
        public string[] data;
        /// <summary>
        /// Set by Open-based methods to an open reader over their result, which callers iterate
        /// after the call. Reset closes it, so it can only be read until the next Open, Reset or
        /// Open-based method on this instance.
        /// </summary>
        public SQLiteDataReader loader;
        /// <summary>
        /// Command behind loader; Reset resets and then disposes it.
        /// </summary>
        private SQLiteCommand Cmd;
        /// <summary>
        /// Connection belonging to Open. Methods that use a short-lived connection declare a local
        /// Conn that hides this field inside their using block, so those methods leave this field
        /// untouched.
        /// </summary>
        private SQLiteConnection Conn;
        /// <summary>
        /// Tool and the other helper objects are rebuilt by CallAllClasses and by both Reset
        /// overloads, which OpenConnection and Open call. As a result, state held inside these
        /// objects does not persist across most calls.
        /// </summary>
        private Tools Tool = new Tools();
        /// <summary>
        /// Supplies the format strings Quantit, QuerencyL and QuerencyR that are passed to ToString
        /// when totals and prices become display text.
        /// </summary>
        private LocalTools LTool;
        private Property Prt;
        /// <summary>
        /// Provides CurrentUser for the UserName column when invoice lines are copied into
        /// Proformas and Guias.
        /// </summary>
        private Security Security;
        /// <summary>
        /// Settings reader. Several methods take their input from it rather than from parameters:
        /// the current invoice under key.Invoice, the report type and date under key.ReportType and
        /// key.ReportDate, the warehouse under key.AllowedWarehouse and the folder under
        /// key.FinancialYear.
        /// </summary>
        private generalTools.Properts Prt2 = new generalTools.Properts();
        /// <summary>
        /// Source of the proforma, guia and customer-invoice number lists that LoadProformas,
        /// LoadGuias and Customers iterate.
        /// </summary>
        private Reporting Report;
        /// <summary>
        /// Item lookups used here: supplier by code, stock subtraction and return, individual cost,
        /// and the item codes of a warehouse that build the Code IN lists.
        /// </summary>
        private Items Item = new Items();
        private generalTools.Licenses License;
        /// <summary>
        /// Written with the full namespace because inside Salles the name Customer resolves to the
        /// nested Customer row class declared below.
        /// </summary>
        private LocalLibrary.Customer Customr = new LocalLibrary.Customer();
        /// <summary>
        /// Filled by SalesTimeInterval with one summary string per distinct sale day, in the order
        /// the days are first met; slots past effectiveDays stay null.
        /// </summary>
        public string[] dailySales;
        /// <summary>
        /// When blank, OpenConnection fills it from the financial-year setting. Once set, it keeps
        /// pointing every short-lived connection at that folder even if the setting changes, while
        /// Open reads the setting afresh each time.
        /// </summary>
        public string FINANCIAL_YEAR = null;
        /// <summary>
        /// Passed with FINANCIAL_YEAR to History.Add when Add and MarkProcessAsInvoice log an
        /// operation.
        /// </summary>
        public string CURRENT_USER = null;
        /// <summary>
        /// Cleared at the start of Bill and set to the invoice only after its rows are read, so it
        /// stays empty when Bill fails.
        /// </summary>
        public string billCode;
        public string CURRENCY = null;
        public bool licenseExpired = false;
        /// <summary>
        /// Set by SalesTimeInterval to the number of distinct SaleDate values it read; during that
        /// loop it also indexes the next free slot of dailySales.
        /// </summary>
        public int effectiveDays = 0;


        /// <summary>
        /// Builds the connection string for the short-lived connections. It calls CallAllClasses
        /// first, so each method that opens a connection this way also gets freshly built helper
        /// objects. With FINANCIAL_YEAR set to a folder FY the result is Data Source=FY/pdt.db,
        /// which SQLite resolves against the working directory unless FY is absolute.
        /// </summary>
        private string OpenConnection()
        {
            CallAllClasses();
            // Filled only when blank, so the first successful read fixes the folder for the rest
            // of this instance's life.
            if (string.IsNullOrWhiteSpace(FINANCIAL_YEAR))
            {
                FINANCIAL_YEAR = Prt2.Get_String(key.FinancialYear);
            }
            return "Data Source=" + FINANCIAL_YEAR + "/pdt.db";
        }
        /// <summary>
        /// Opens the shared Conn used by the Open-based loaders. Reset runs first, so calling any
        /// of them closes the reader and connection left by the previous one. Returns false after
        /// storing the error through Reset. The connection string comes from the setting directly,
        /// not from FINANCIAL_YEAR.
        /// </summary>
        private bool Open()
        {
            try
            {
                // The successful path leaves fx null, because Reset copies its null second
                // argument; callers can test fx after an Open-based call.
                Reset(null, null);
                string connectionString = "Data Source=" + Prt2.Get_String(key.FinancialYear) + "/pdt.db";
                // WAL mode is recorded in the database file, so setting it on this throwaway
                // connection also applies to Conn opened next; the using block closes the
                // throwaway connection before Conn opens.
                using (var journalModeConnection = new SQLiteConnection(connectionString))
                {
                    journalModeConnection.Open();

                    // Alterar a modalidade de bloqueio para WAL
                    using (var cmd = new SQLiteCommand("PRAGMA journal_mode=WAL;", journalModeConnection))
                    {
                        cmd.ExecuteScalar();
                    }
                }

                // Kept open after return so the caller can read loader; the next Reset closes and
                // disposes it.
                Conn = new SQLiteConnection(connectionString);
                Conn.Open();
                return true;
            }
            catch (Exception er)
            {
                // Reset closes whatever was opened and stores the full exception text in fx before
                // false is returned.
                Reset(er.Message, er.ToString());
                return false;
            }
        }
        /// <summary>
        /// Closes the Open-based resources and rebuilds the helpers. Each cleanup call has its own
        /// try, so a failure closing one object does not stop the rest. The fields keep referring
        /// to the disposed objects, so repeated calls reach them again, and these catches absorb
        /// anything that throws.
        /// </summary>
        public void Reset(string xshort, string xfull)
        {
            // Overwrites fx even when xfull is null, so a reset with null arguments clears an
            // earlier error text.
            fx = xfull;
            try { if (Cmd != null) { Cmd.Reset(); } } catch (Exception) { }
            try { if (Cmd != null) { Cmd.Dispose(); } } catch (Exception) { }
            // The reader is closed before the connection it reads from.
            try { if (loader != null) { loader.Close(); } } catch (Exception) { }
            try { if (Conn != null) { Conn.Close(); } } catch (Exception) { }
            try { if (Conn != null) { Conn.Dispose(); } } catch (Exception) { }
            Tool = new Tools();
            Prt = new Property();
            LTool = new LocalTools();
            Report = new Reporting();
            Prt2 = new Properts();
            Security = new Security();
            Item = new Items();
            // Only this overload rebuilds License.
            License = new Licenses();
            Tool.Library(); LTool.Library();
        }
        /// <summary>
        /// Same cleanup and rebuild as the two-argument overload, except that fx keeps its value
        /// and License is not rebuilt. The date-collection report methods call it after a
        /// successful run.
        /// </summary>
        public void Reset()
        {
            try { if (Cmd != null) { Cmd.Reset(); } } catch (Exception) { }
            try { if (Cmd != null) { Cmd.Dispose(); } } catch (Exception) { }
            try { if (loader != null) { loader.Close(); } } catch (Exception) { }
            try { if (Conn != null) { Conn.Close(); } } catch (Exception) { }
            try { if (Conn != null) { Conn.Dispose(); } } catch (Exception) { }
            Tool = new Tools();
            Prt = new Property();
            LTool = new LocalTools();
            Report = new Reporting();
            Prt2 = new Properts();
            Security = new Security();
            Item = new Items();
            Tool.Library(); LTool.Library();
        }
        /// <summary>
        /// Rebuilds the helper objects without closing Conn, Cmd or loader, so a reader opened
        /// earlier survives; CustomersLoad depends on that.
        /// </summary>
        private void CallAllClasses()
        {
            Tool = new Tools();
            Prt = new Property();
            LTool = new LocalTools();
            Report = new Reporting();
            Prt2 = new Properts();
            Security = new Security();
            Item = new Items();
            Tool.Library(); LTool.Library();
        }

        /// <summary>
        /// Returns each distinct item name on the given invoice, in the order SQLite returns them.
        /// An unknown invoice gives an empty array; a query error is shown in a message box and
        /// gives null.
        /// </summary>
        public string[] ItemNamesByInvoice(string invoice)
        {
            try
            {
                List<string> names = new List<string>();

                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    string query = "SELECT DISTINCT Name FROM Sales WHERE Invoice = @invoice";

                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        cmd.Parameters.AddWithValue("@invoice", invoice);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                names.Add(reader.GetString(0));
                            }
                        }
                    }
                }

                return names.ToArray();
            }
            catch (Exception er)
            {
                MessageBox.Show(er.ToString());
                return null;
            }
        }
        /// <summary>
        /// Merges the customer names from Customr.Names() with the distinct Customer values of
        /// Sales, Guias and Proformas, keeping first-seen order and dropping repeats. If Names
        /// gives A and B, Sales gives B and C and Guias gives C and D, the result is A, B, C, D.
        /// List.Contains compares strings case-sensitively, so A and a are both kept.
        /// </summary>
        public string[] CustomersNames()
        {
            List<string> customersNames = new List<string>();
            try
            {
                // Names() is called twice: once for the null test and once more for the loop.
                if (Customr.Names() != null)
                {
                    foreach (string customerName in Customr.Names())
                    {
                        customersNames.Add(customerName);
                    }
                }
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();

                    //Nomes distintos de clientes na tabela de vendas
                    using (SQLiteCommand cmd = new SQLiteCommand("SELECT DISTINCT Customer FROM Sales", Conn))
                    {
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // A NULL Customer in any of the three tables makes GetString
                                // throw, which ends the whole method in the catch with null.
                                if (customersNames.Contains(reader.GetString(0)))
                                {

                                }
                                else customersNames.Add(reader.GetString(0));
                            }
                        }
                    }
                    //Nomes distintos de clientes na tabela de guias
                    using (SQLiteCommand cmd = new SQLiteCommand("SELECT DISTINCT Customer FROM Guias", Conn))
                    {
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                if (customersNames.Contains(reader.GetString(0)))
                                {

                                }
                                else customersNames.Add(reader.GetString(0));
                            }
                        }
                    }
                    //Nomes distintos de clientes na tabela de proformas
                    using (SQLiteCommand cmd = new SQLiteCommand("SELECT DISTINCT Customer FROM Proformas", Conn))
                    {
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                if (customersNames.Contains(reader.GetString(0)))
                                {

                                }
                                else customersNames.Add(reader.GetString(0));
                            }
                        }
                    }

                    return customersNames.ToArray();
                }
            }
            catch (Exception er)
            {
                MessageBox.Show(er.ToString());
                return null;
            }
        }

        /// <summary>
        /// Looks up name, address and Nuit for a customer, trying Sales first, then Guias, then
        /// Proformas. The first table with a matching row wins, and within it the first row SQLite
        /// returns. The result holds three elements in that order, or is null when no table has the
        /// name or a read fails.
        /// </summary>
        public string[] CustomerDetails(string CustomerName)
        {
            try
            {
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    string query = "SELECT Customer, CustomerAddress, CustomerNuit FROM Sales WHERE Customer = @customerName";

                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        cmd.Parameters.AddWithValue("@customerName", CustomerName);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            // Returning inside the using blocks disposes the reader, command and
                            // connection on the way out.
                            if (reader.Read())
                            {
                                return new string[] {
                                    reader.GetString(0), reader.GetString(1), reader.GetString(2)
                                };
                            }
                        }
                    }

                    query = "SELECT  Customer, CustomerAddress, CustomerNuit FROM Guias WHERE Customer = @customerName";

                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        cmd.Parameters.AddWithValue("@customerName", CustomerName);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                return new string[] {
                                    reader.GetString(0), reader.GetString(1), reader.GetString(2)
                                };
                            }
                        }
                    }

                    query = "SELECT  Customer, CustomerAddress, CustomerNuit FROM Proformas WHERE Customer = @customerName";

                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        cmd.Parameters.AddWithValue("@customerName", CustomerName);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                return new string[] {
                                    reader.GetString(0), reader.GetString(1), reader.GetString(2)
                                };
                            }
                        }
                    }

                }
                // Reached only when none of the three tables had a row for the name.
                return null;
            }
            catch (Exception er)
            {
                MessageBox.Show(er.ToString());
                return null;
            }
        }

        /// <summary>
        /// Records one sold line on an invoice. After validating the quantity and defaulting blank
        /// payment fields, it makes up to six attempts, each on a new connection inside one
        /// transaction. Each attempt optionally takes the quantity out of stock, copies the new
        /// customer, payment, tax, discount and user values onto the lines already on the invoice,
        /// then inserts the new line. Returns true after commit and logging, and false on a
        /// non-positive quantity, a refused stock subtraction or six failed attempts.
        /// </summary>
        public bool Add(string code, string category, string name, string unit, decimal price, int quantit, string Customer,
            string date, string pMethod, decimal pAmount, string pObs, string pDate, string CustomerAddress, string CustomerNuit, string iva, string descountMethod,
            string invoiceNumber, string userName, bool linkSalesToStock)
        {

            try
            {
                // Rebuilds Tool and Item before they are used for the date conversion, the
                // supplier lookup and the timestamp below.
                CallAllClasses();

                if (!string.IsNullOrWhiteSpace(pDate))
                {
                    // Only a non-blank payment date is converted with Tool.IntMonthDate; a blank
                    // one is stored as given.
                    pDate = Tool.IntMonthDate(pDate);
                }
                // A blank observation or payment method is stored as a dash, so these two columns
                // get no empty or null value from this method.
                if (string.IsNullOrWhiteSpace(pObs))
                {
                    pObs = "-";
                }
                if (string.IsNullOrWhiteSpace(pMethod))
                {
                    pMethod = "-";
                }

                // Checked before any database work, so a zero or negative quantity leaves the
                // stock and the Sales table untouched.
                if (quantit <= 0)
                {
                    this.fx = "Items Quantity is required";
                    this.sx ="Items Quantity is required";
                    return false;

                }
                // Runs before the insert and targets every existing line with the same Invoice, so
                // all lines of one invoice carry the header values of the latest Add. On the first
                // line of a new invoice it matches nothing.
                string ddd = "UPDATE Sales SET Customer = @customer, PaymentMethod = @pMethod, PaymentAmount = @pAmount, PaymentObs = @pObs" +
                       ", PaymentDate = @pDate, TaxRegime  = @iva, DescountMethod  = @descountMethod, UserName = @userName" +
                       ", CustomerAddress = @customerAddress, CustomerNuit = @customerNuit WHERE Invoice = @invoice";

                // The new line starts with UpdateDateTime '0', State '-', InvoicePrintState
                // 'Original' and dashes in D to I. MarkProcessAsInvoice later sets State to '1',
                // and SetInvoiceAsCopy changes the print state to 'Copy'.
                string insert = "INSERT INTO Sales (Id,Code,Category,Name,Unit,Price,Quantit, Customer, Supliyer, SaleDate,AddDateTime,UpdateDateTime,Invoice,State,PaymentMethod,PaymentAmount,PaymentObs," +
                    "PaymentDate,TaxRegime,DescountMethod,UserName,InvoicePrintState, CustomerAddress, CustomerNuit,D,E,F,G,H,I) VALUES (null,@code,@category," +
                    "@name,@unit,@price,@quantit,@customer,@supliyer,@date,@addDateTime" +
                    ",'0',@invoice,'-',@pMethod,@pAmount,@pObs,@pDate,@iva,@descountMethod,@userName" +
                    ",'Original',@customerAddress,@customerNuit,'-','-','-','-','-','-');";
                // One dictionary feeds both commands, and each command binds every entry. Price
                // and payment amount are bound as the text of decimal.ToString(). The supplier is
                // looked up once here rather than on each attempt.
                Dictionary<string, object> values = new Dictionary<string, object>()
                {
                    { "@code", code },
                    { "@category", category },
                    { "@name", name },
                    { "@unit", unit },
                    { "@price", price.ToString() },
                    { "@quantit", quantit },
                    { "@customer", Customer },
                    { "@supliyer", Item.Supliyer(code) },
                    { "@date", date },
                    { "@addDateTime", Tool.CurrentDate() },
                    { "@invoice", invoiceNumber },
                    { "@pMethod", pMethod },
                    { "@pAmount", pAmount.ToString() },
                    { "@pObs", pObs },
                    { "@pDate", pDate },
                    { "@iva", iva },
                    { "@descountMethod", descountMethod },
                    { "@userName", userName },
                    { "@customerAddress", CustomerAddress },
                    { "@customerNuit", CustomerNuit }
                };
                // Retry counter: attempts run with count 1 to 6. After each failed attempt below
                // the sixth, count grows and the thread sleeps 500 ms, so at worst 2.5 seconds
                // pass before the sixth failure is reported.
                int count = 1;
                int maxTry = 6;
                while (count <= maxTry)
                {
                    using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                    {
                        Conn.Open();
                        // A SQLite transaction covers every statement run on its connection.
                        // Statements on this Conn therefore commit or roll back together,
                        // including any the stock call runs on the Conn and command it receives.
                        using (var transaction = Conn.BeginTransaction())
                        {
                            try
                            {
                                // The quantity is subtracted only when sales are linked to stock.
                                // A false result means the stock call refused it, so the
                                // transaction is rolled back and the method returns at once
                                // without retrying.
                                if (linkSalesToStock)
                                {
                                    string query = "SELECT * FROM Items WHERE Code = '" + code + "'";
                                    // The command handed to the stock call carries a SELECT of the
                                    // item row by code and shares this transaction's connection.
                                    using (SQLiteCommand cm = new SQLiteCommand(query, Conn))
                                    {
                                        if (!Item.SubtractItemsQuantit(code, quantit, Conn, cm))
                                        {
                                            fx = Item.fx;
                                            transaction.Rollback();
                                            return false;
                                        }
                                    }
                                }

                                using (SQLiteCommand cm = new SQLiteCommand(ddd, Conn))
                                {
                                    foreach (KeyValuePair<string, object> value in values) cm.Parameters.AddWithValue(value.Key, value.Value);
                                    cm.ExecuteNonQuery();
                                }
                                using (SQLiteCommand cm = new SQLiteCommand(insert, Conn))
                                {
                                    foreach (KeyValuePair<string, object> value in values) cm.Parameters.AddWithValue(value.Key, value.Value);
                                    cm.ExecuteNonQuery();
                                }
                                // History is written only after the commit, so a refused sale
                                // leaves no log entry.
                                transaction.Commit();
                                History.Add("Operação- Vendas- [Item vendido: " + name + "]", FINANCIAL_YEAR, CURRENT_USER);
                                return true;
                            }
                            catch (Exception er)
                            {
                                // On the sixth failed attempt the error is shown and the
                                // transaction rolled back. Earlier failures fall through to the
                                // retry, and leaving the using block disposes the uncommitted
                                // transaction.
                                if(count >= maxTry)
                                {
                                    MessageBox.Show(er.ToString());
                                    transaction.Rollback();
                                    return false;
                                }
                                count++;
                                System.Threading.Thread.Sleep(500);
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception er)
            {
                MessageBox.Show(er.ToString());
                return false;
            }
        }

        /// <summary>
        /// Copies every line of the invoice named by the invoice setting into Proformas under one
        /// new proforma number, with the given expiry date. The number is taken once before the
        /// loop, so all copied lines share it. Lines are read and inserted on their own Open
        /// connection without a transaction, so an error part-way leaves the copied lines in place.
        /// An invoice with no lines copies nothing and still returns true.
        /// </summary>
        public bool Proforma_Add(string proformaExpireDate)
        {
            try
            {
                string proformaNumber = ProformaNext();
                string[] invoices = InvoicesIds();
                foreach (string invoice in invoices)
                {
                    Open();
                    Cmd = Conn.CreateCommand();
                    // Ids come from InvoicesIds as integer text; parsing them back to int before
                    // concatenating lets only a number reach the SQL text.
                    Cmd.CommandText = "SELECT * FROM Sales WHERE Id = " + int.Parse(invoice).ToString();
                    loader = Cmd.ExecuteReader();
                    loader.Read();
                    // Ordinal reads follow the Sales column order of the insert in Add: 1 Code, 2
                    // Category, 3 Name, 4 Unit, 5 Price as text, 6 Quantit as integer, 7 Customer,
                    // 8 Supliyer, 9 SaleDate and 12 Invoice. Columns further along the insert list
                    // are read by name.
                    string code = loader.GetString(1);
                    string category = loader.GetString(2);
                    string name = loader.GetString(3);
                    string unit = loader.GetString(4);
                    string price = loader.GetString(5);
                    int quantit = loader.GetInt32(6);
                    string Customer = loader["Customer"].ToString();
                    string customerAddress = loader["CustomerAddress"].ToString();
                    string nuit = loader["CustomerNuit"].ToString();
                    string supliyer = loader.GetString(8);
                    string saleDate = loader.GetString(9);
                    string taxRegime = loader["TaxRegime"].ToString();
                    string descountMethod = loader["DescountMethod"].ToString();


                    // The new row keeps the sale's price, quantity, customer fields, tax regime
                    // and discount method. It takes the user from Security.CurrentUser and a fresh
                    // AddDateTime, and starts with State '-' and ProformaPrintState 'Original'.
                    Cmd = Conn.CreateCommand();
                    Cmd.CommandText = "INSERT INTO Proformas (Id,Code,Category,Name,Unit,Price,Quantit, Customer, Supliyer, SaleDate,AddDateTime,UpdateDateTime,ProformaNumber," +
                        "State,TaxRegime,DescountMethod,UserName,ProformaPrintState,CustomerAddress,CustomerNuit,ProformaExpireDate,E,F,G,H,I) VALUES" +
                        " (null,@code,@category,@name,@unit,@price,@quantit,@customer,@supliyer,@saleDate" +
                        ",@addDateTime,'-',@proformaNumber,'-',@taxRegime,@descountMethod,@userName,'Original'" +
                        ",@customerAddress,@nuit,@proformaExpireDate,'-','-','-','-','-');";
                    Cmd.Parameters.AddWithValue("@code", code);
                    Cmd.Parameters.AddWithValue("@category", category);
                    Cmd.Parameters.AddWithValue("@name", name);
                    Cmd.Parameters.AddWithValue("@unit", unit);
                    Cmd.Parameters.AddWithValue("@price", price);
                    Cmd.Parameters.AddWithValue("@quantit", quantit);
                    Cmd.Parameters.AddWithValue("@customer", Customer);
                    Cmd.Parameters.AddWithValue("@supliyer", supliyer);
                    Cmd.Parameters.AddWithValue("@saleDate", saleDate);
                    Cmd.Parameters.AddWithValue("@addDateTime", Tool.CurrentDate());
                    Cmd.Parameters.AddWithValue("@proformaNumber", proformaNumber);
                    Cmd.Parameters.AddWithValue("@taxRegime", taxRegime);
                    Cmd.Parameters.AddWithValue("@descountMethod", descountMethod);
                    Cmd.Parameters.AddWithValue("@userName", Security.CurrentUser());
                    Cmd.Parameters.AddWithValue("@defaultExpireDate", Prt2.Get_String("ProformaExpireDate"));
                    Cmd.Parameters.AddWithValue("@customerAddress", customerAddress);
                    Cmd.Parameters.AddWithValue("@nuit", nuit);
                    Cmd.Parameters.AddWithValue("@proformaExpireDate", proformaExpireDate);
                    Cmd.ExecuteNonQuery();
                    // Closes this iteration's reader and connection before the next line opens a
                    // new one.
                    Reset(null, null);
                }

                return true;
            }
            catch (Exception er)
            {
                // Reset stores the full exception text in fx, which is then shown.
                Reset(er.Message, er.ToString());
                MessageBox.Show(fx);
                return false;
            }
        }
        /// <summary>
        /// Performs the same copy as Proforma_Add, but into Guias under one new number from
        /// GuiaNext and without an expiry date. It uses the same per-line connections, so it has
        /// the same partial result after an error.
        /// </summary>
        public bool Guia_Add()
        {
            try
            {
                string guiaNumber = GuiaNext();
                string[] invoices = InvoicesIds();
                foreach (string invoice in invoices)
                {
                    Open();
                    Cmd = Conn.CreateCommand();
                    Cmd.CommandText = "SELECT * FROM Sales WHERE Id = " + int.Parse(invoice).ToString();
                    loader = Cmd.ExecuteReader();
                    loader.Read();
                    string code = loader.GetString(1);
                    string category = loader.GetString(2);
                    string name = loader.GetString(3);
                    string unit = loader.GetString(4);
                    string price = loader.GetString(5);
                    int quantit = loader.GetInt32(6);
                    string Customer = loader["Customer"].ToString();
                    string customerAddress = loader["CustomerAddress"].ToString();
                    string nuit = loader["CustomerNuit"].ToString();
                    string supliyer = loader.GetString(8);
                    string saleDate = loader.GetString(9);
                    string taxRegime = loader["TaxRegime"].ToString();
                    string descountMethod = loader["DescountMethod"].ToString();


                    Cmd = Conn.CreateCommand();
                    // Starts the guia with GuiaPrintState 'Original' and dashes in State and D to
                    // I.
                    Cmd.CommandText = "INSERT INTO Guias (Id,Code,Category,Name,Unit,Price,Quantit, Customer, Supliyer, SaleDate,AddDateTime,UpdateDateTime,GuiaNumber,State,TaxRegime,DescountMethod,UserName,GuiaPrintState,CustomerAddress,CustomerNuit,D,E,F,G,H,I) VALUES (null," +
                        "@code,@category,@name,@unit,@price,@quantit,@customer,@supliyer,@saleDate" +
                        ",@addDateTime,'-',@guiaNumber,'-',@taxRegime,@descountMethod,@userName,'Original',@customerAddress,@nuit,'-','-','-','-','-','-');";
                    Cmd.Parameters.AddWithValue("@code", code);
                    Cmd.Parameters.AddWithValue("@category", category);
                    Cmd.Parameters.AddWithValue("@name", name);
                    Cmd.Parameters.AddWithValue("@unit", unit);
                    Cmd.Parameters.AddWithValue("@price", price);
                    Cmd.Parameters.AddWithValue("@quantit", quantit);
                    Cmd.Parameters.AddWithValue("@customer", Customer);
                    Cmd.Parameters.AddWithValue("@supliyer", supliyer);
                    Cmd.Parameters.AddWithValue("@saleDate", saleDate);
                    Cmd.Parameters.AddWithValue("@addDateTime", Tool.CurrentDate());
                    Cmd.Parameters.AddWithValue("@guiaNumber", guiaNumber);
                    Cmd.Parameters.AddWithValue("@taxRegime", taxRegime);
                    Cmd.Parameters.AddWithValue("@descountMethod", descountMethod);
                    Cmd.Parameters.AddWithValue("@userName", Security.CurrentUser());
                    Cmd.Parameters.AddWithValue("@customerAddress", customerAddress);
                    Cmd.Parameters.AddWithValue("@nuit", nuit);
                    Cmd.ExecuteNonQuery();
                    Reset(null, null);
                }

                return true;
            }
            catch (Exception er)
            {
                Reset(er.Message, er.ToString());
                MessageBox.Show(fx);
                return false;
            }
        }
        /// <summary>
        /// Marks every line of the invoice as printed once, so InvoicePrintState then returns
        /// 'Copy'. Returns true even when no line matched; errors are shown and give false.
        /// </summary>
        public bool SetInvoiceAsCopy(string invoice)
        {
            try
            {
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();

                    string ddd = "UPDATE Sales SET InvoicePrintState = 'Copy' WHERE Invoice = @invoice;";
                    using (SQLiteCommand cm = new SQLiteCommand(ddd, Conn))
                    {
                        cm.Parameters.AddWithValue("@invoice", invoice);
                        cm.ExecuteNonQuery();
                        return true;
                    }
                }
            }
            catch (Exception er)
            {
                MessageBox.Show(er.ToString());
                return false;
            }
        }
        /// <summary>
        /// Matches the argument against ProformaNumber, whatever the parameter is called; all lines
        /// of that proforma get ProformaPrintState 'Copy'.
        /// </summary>
        public bool SetProformaAsCopy(string invoice)
        {
            try
            {
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();

                    string ddd = "UPDATE Proformas SET ProformaPrintState = 'Copy' WHERE ProformaNumber = @invoice;";
                    using (SQLiteCommand cm = new SQLiteCommand(ddd, Conn))
                    {
                        cm.Parameters.AddWithValue("@invoice", invoice);
                        cm.ExecuteNonQuery();
                        return true;
                    }
                }
            }
            catch (Exception er)
            {
                MessageBox.Show(er.ToString());
                return false;
            }
        }
        /// <summary>
        /// Sets GuiaPrintState to 'Copy' on every line of the guia; a true result does not mean a
        /// row changed.
        /// </summary>
        public bool SetGuiaAsCopy(string guia)
        {
            try
            {
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();

                    string ddd = "UPDATE Guias SET GuiaPrintState = 'Copy' WHERE GuiaNumber = @guia;";
                    using (SQLiteCommand cm = new SQLiteCommand(ddd, Conn))
                    {
                        cm.Parameters.AddWithValue("@guia", guia);
                        cm.ExecuteNonQuery();
                        return true;
                    }
                }
            }
            catch (Exception er)
            {
                MessageBox.Show(er.ToString());
                return false;
            }
        }
        /// <summary>
        /// Sets State to '1' on all lines of the invoice. IsInvoice, Invoices, InvoicesByDate,
        /// IsSaleLineInvoiced, RemoveItem and RemoveNonInvoices test that value, so afterwards
        /// RemoveItem and RemoveNonInvoices no longer delete these lines. Errors are swallowed and
        /// give false.
        /// </summary>
        public bool MarkProcessAsInvoice(string invoiceNumber)
        {
            try
            {
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();

                    //Alterar o Estado de pagamento
                    string ddd = "UPDATE Sales SET State = '1' WHERE Invoice = @invoice";
                    using (SQLiteCommand cm = new SQLiteCommand(ddd, Conn))
                    {
                        cm.Parameters.AddWithValue("@invoice", invoiceNumber);
                        cm.ExecuteNonQuery();
                        // Logged only after the update succeeded.
                        History.Add("Transação- [Venda: Factura " + invoiceNumber + "]", FINANCIAL_YEAR, CURRENT_USER);
                        return true;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// True when at least one line of the invoice has State '1'; an unknown invoice and a query
        /// error both give false.
        /// </summary>
        public bool IsInvoice(string invoiceNumber)
        {
            try
            {
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();

                    string ddd = "SELECT State FROM Sales WHERE Invoice = @invoice AND State = '1'";
                    using (SQLiteCommand cm = new SQLiteCommand(ddd, Conn))
                    {
                        cm.Parameters.AddWithValue("@invoice", invoiceNumber);
                        using (SQLiteDataReader loader = cm.ExecuteReader())
                        {
                            return loader.Read();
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
        /// Builds a Sales query from optional filters and leaves the reader in loader. A non-blank
        /// filter becomes an equality on its bound parameter. A blank one becomes a Column != '.'
        /// placeholder, so every fragment can end in AND; in SQL a NULL fails != '.', so
        /// placeholders also drop rows with NULL there. Errors, including a null time, only set fx
        /// through Reset.
        /// </summary>
        public void Load(string item, string category, string Customer, string supliyer, string invoice, string time)
        {
            try
            {
                this.Open();
                Cmd = Conn.CreateCommand();
                // Parameters are bound before the command text is set; the values are applied when
                // the reader executes.
                Cmd.Parameters.AddWithValue("@item", item);
                Cmd.Parameters.AddWithValue("@category", category);
                Cmd.Parameters.AddWithValue("@customer", Customer);
                Cmd.Parameters.AddWithValue("@supliyer", supliyer);
                Cmd.Parameters.AddWithValue("@invoice", invoice);
                Cmd.Parameters.AddWithValue("@time", time);

                if (!string.IsNullOrWhiteSpace(item))
                {
                    item = "Name = @item AND ";
                }
                if (!string.IsNullOrWhiteSpace(category))
                {
                    category = "Category = @category AND ";
                }
                if (!string.IsNullOrWhiteSpace(Customer))
                {
                    Customer = "Customer = @customer AND ";
                }
                if (!string.IsNullOrWhiteSpace(supliyer))
                {
                    supliyer = "Supliyer = @supliyer AND ";
                }
                if (!string.IsNullOrWhiteSpace(invoice))
                {
                    invoice = "Invoice = @invoice AND ";
                }
                // A time containing a slash or backslash is taken as one exact SaleDate; any other
                // non-blank value goes through Tool.monthNumber and matches every day of that
                // month. For month 3, the pattern '%/3/%' matches day/3/year but not day/13/year,
                // since a slash must sit right before the 3. Only the month and blank branches add
                // ORDER BY Name.
                if (time.Contains("/") || time.Contains(@"\"))
                {
                    time = "SaleDate = @time";
                }
                else if (!string.IsNullOrWhiteSpace(time))
                {
                    time = "SaleDate LIKE '%/" + Tool.monthNumber(time).ToString() + "/%' ORDER BY Name ASC";
                }

                if (string.IsNullOrWhiteSpace(item))
                {
                    item = "Name != '.' AND ";
                }
                if (string.IsNullOrWhiteSpace(category))
                {
                    category = "Category != '.' AND ";
                }
                if (string.IsNullOrWhiteSpace(Customer))
                {
                    Customer = "Customer != '.' AND ";
                }
                if (string.IsNullOrWhiteSpace(supliyer))
                {
                    supliyer = "Supliyer != '.' AND ";
                }
                if (string.IsNullOrWhiteSpace(invoice))
                {
                    invoice = "Invoice != '.' AND ";
                }
                if (string.IsNullOrWhiteSpace(time))
                {
                    time = "SaleDate != '.' ORDER BY Name ASC";
                }

                // time comes last because its fragment has no trailing AND and may carry ORDER BY.
                Cmd.CommandText = "SELECT * FROM Sales WHERE " + item + category + Customer + invoice + supliyer + time;
                loader = Cmd.ExecuteReader();
            }
            catch (Exception er)
            {
                Reset(er.Message, er.ToString());
            }
        }
        /// <summary>
        /// Reads every ProformaNumber, keeps the largest as a long, and returns it plus one, padded
        /// with zeros to seven digits. An empty table gives 0000001, and a largest value of 41
        /// gives 0000042. From 1000000 on no zeros are added. A value that is not a whole number
        /// makes long.Parse throw; the error is stored through Reset and null is returned.
        /// </summary>
        public string ProformaNext()
        {
            try
            {
                long next = 0;
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    string query = "SELECT ProformaNumber FROM Proformas";
                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                long current = long.Parse(reader.GetString(0));
                                if (current > next)
                                {
                                    next = current;
                                }
                            }
                        }
                    }
                }
                next++;


                // For positive values the ladder gives the same text as next.ToString().PadLeft(7,
                // '0').
                if (next < 10)
                {
                    return "000000" + next.ToString();
                }
                else if (next < 100)
                {
                    return "00000" + next.ToString();
                }
                else if (next < 1000)
                {
                    return "0000" + next.ToString();
                }
                else if (next < 10000)
                {
                    return "000" + next.ToString();
                }
                else if (next < 100000)
                {
                    return "00" + next.ToString();
                }
                else if (next < 1000000)
                {
                    return "0" + next.ToString();
                }
                else
                {
                    return next.ToString();
                }
            }
            catch (Exception er)
            {
                Reset(er.Message, er.ToString());
                return null;
            }
        }
        /// <summary>
        /// Applies the same scan, increment and seven-digit padding as ProformaNext to GuiaNumber
        /// in Guias; a non-numeric number gives null after Reset.
        /// </summary>
        public string GuiaNext()
        {
            try
            {
                long next = 0;
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    string query = "SELECT GuiaNumber FROM Guias";
                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                long current = long.Parse(reader.GetString(0));
                                if (current > next)
                                {
                                    next = current;
                                }
                            }
                        }
                    }
                }
                next++;


                if (next < 10)
                {
                    return "000000" + next.ToString();
                }
                else if (next < 100)
                {
                    return "00000" + next.ToString();
                }
                else if (next < 1000)
                {
                    return "0000" + next.ToString();
                }
                else if (next < 10000)
                {
                    return "000" + next.ToString();
                }
                else if (next < 100000)
                {
                    return "00" + next.ToString();
                }
                else if (next < 1000000)
                {
                    return "0" + next.ToString();
                }
                else
                {
                    return next.ToString();
                }
            }
            catch (Exception er)
            {
                Reset(er.Message, er.ToString());
                return null;
            }
        }
        /// <summary>
        /// Asks SQLite for MAX(Invoice) instead of scanning, converts it with Convert.ToInt64, and
        /// adds one. An empty table returns NULL, seen as DBNull, which leaves next at 1 and gives
        /// 0000001. When invoices are stored as seven-digit padded text, text order agrees with
        /// numeric order, so MAX finds the latest. Any error gives null without a message.
        /// </summary>
        public string InvoiceNext()
        {
            try
            {
                long next = 1;
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    string query = "SELECT MAX(Invoice) FROM Sales";
                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        object result = cmd.ExecuteScalar();
                        if (result != DBNull.Value)
                        {
                            next = Convert.ToInt64(result) + 1;
                        }
                    }
                }


                if (next < 10)
                {
                    return "000000" + next.ToString();
                }
                else if (next < 100)
                {
                    return "00000" + next.ToString();
                }
                else if (next < 1000)
                {
                    return "0000" + next.ToString();
                }
                else if (next < 10000)
                {
                    return "000" + next.ToString();
                }
                else if (next < 100000)
                {
                    return "00" + next.ToString();
                }
                else if (next < 1000000)
                {
                    return "0" + next.ToString();
                }
                else
                {
                    return next.ToString();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// True as soon as one Sales line carries the invoice number; an error is stored through
        /// Reset and gives false.
        /// </summary>
        public bool InvoiceExist(string invoice)
        {
            try
            {
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    string query = "SELECT * FROM Sales WHERE Invoice = @invoice";
                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        cmd.Parameters.AddWithValue("@invoice", invoice);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            return reader.Read();
                        }
                    }
                }
            }
            catch (Exception er)
            {
                Reset(er.Message, er.ToString());
                return false;
            }
        }
        /// <summary>
        /// Reads the expiry date of the first row of the proforma. With no row, GetString fails,
        /// the error is shown and null is returned.
        /// </summary>
        public string ProformaExpireDate(string proformaNumber)
        {
            try
            {
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    string query = "SELECT ProformaExpireDate FROM Proformas WHERE ProformaNumber = @proformaNumber";
                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        cmd.Parameters.AddWithValue("@proformaNumber", proformaNumber);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            reader.Read();
                            return reader.GetString(0);
                        }
                    }
                }
            }
            catch (Exception er)
            {
                MessageBox.Show(er.ToString());
                return null;
            }
        }
        /// <summary>
        /// Open-based: on return, loader holds every Guias row with exactly this SaleDate. The
        /// caller must read it before the next load; an error only sets fx.
        /// </summary>
        public void LoadGuiasByDate(string date)
        {
            try
            {
                this.Open();
                Cmd = Conn.CreateCommand();

                Cmd.CommandText = "SELECT * FROM Guias WHERE SaleDate = @date";
                Cmd.Parameters.AddWithValue("@date", date);
                loader = Cmd.ExecuteReader();

            }
            catch (Exception er)
            {
                Reset(er.Message, er.ToString());
            }
        }
        /// <summary>
        /// The month is an int concatenated into LIKE '%/month/%', so month 3 matches day/3/year
        /// dates of any year in the file; LoadGuias uses this for MontlyGuias.
        /// </summary>
        public void LoadGuiasByMonth(int month)
        {
            try
            {
                this.Open();
                Cmd = Conn.CreateCommand();

                Cmd.CommandText = "SELECT * FROM Guias WHERE SaleDate LIKE '%/" + month.ToString() + "/%'";
                loader = Cmd.ExecuteReader();

            }
            catch (Exception er)
            {
                Reset(er.Message, er.ToString());
            }
        }
        /// <summary>
        /// Loads every Proformas row of one exact date into loader; used by LoadProformas for the
        /// DailyProformas type.
        /// </summary>
        public void LoadProformasByDate(string date)
        {
            try
            {
                this.Open();
                Cmd = Conn.CreateCommand();

                Cmd.CommandText = "SELECT * FROM Proformas WHERE SaleDate = @date";
                Cmd.Parameters.AddWithValue("@date", date);
                loader = Cmd.ExecuteReader();

            }
            catch (Exception er)
            {
                Reset(er.Message, er.ToString());
            }
        }
        /// <summary>
        /// Loads every Proformas row whose SaleDate has this month number into loader; used by
        /// LoadProformas for MontlyProformas.
        /// </summary>
        public void LoadProformasByMonth(int month)
        {
            try
            {
                this.Open();
                Cmd = Conn.CreateCommand();

                Cmd.CommandText = "SELECT * FROM Proformas WHERE SaleDate LIKE '%/" + month.ToString() + "/%'";
                loader = Cmd.ExecuteReader();

            }
            catch (Exception er)
            {
                Reset(er.Message, er.ToString());
            }
        }
        /// <summary>
        /// Works like the guia and proforma date loaders but on Sales. It is also the per-date
        /// source for Costs over a date collection, and unlike those loaders it shows fx when it
        /// fails.
        /// </summary>
        public void LoadByDate(string date)
        {
            try
            {
                this.Open();
                Cmd = Conn.CreateCommand();

                Cmd.CommandText = "SELECT * FROM Sales WHERE SaleDate = @date";
                Cmd.Parameters.AddWithValue("@date", date);
                loader = Cmd.ExecuteReader();

            }
            catch (Exception er)
            {
                Reset(er.Message, er.ToString());
                MessageBox.Show(fx);
            }
        }
        /// <summary>
        /// Loads every Sales line of the month number into loader, with no ordering.
        /// </summary>
        public void LoadByMonth(int month)
        {
            try
            {
                this.Open();
                Cmd = Conn.CreateCommand();

                Cmd.CommandText = "SELECT * FROM Sales WHERE SaleDate LIKE '%/" + month.ToString() + "/%'";
                loader = Cmd.ExecuteReader();

            }
            catch (Exception er)
            {
                Reset(er.Message, er.ToString());
            }
        }
        /// <summary>
        /// Loads the Sales lines of one customer on one exact date into loader; CustomersReport
        /// uses it for the DailyCustomers report type.
        /// </summary>
        public void LoadCustomersByDate(string CustomerName, string date)
        {
            try
            {
                this.Open();
                Cmd = Conn.CreateCommand();

                Cmd.CommandText = "SELECT * FROM Sales WHERE Customer = @customerName AND SaleDate = @date";
                Cmd.Parameters.AddWithValue("@customerName", CustomerName);
                Cmd.Parameters.AddWithValue("@date", date);
                loader = Cmd.ExecuteReader();

            }
            catch (Exception er)
            {
                Reset(er.Message, er.ToString());
            }
        }
        /// <summary>
        /// Applies the customer filter plus the month pattern; CustomersReport uses it for
        /// MontlyCustomers.
        /// </summary>
        public void LoadCustomersByMonth(string CustomerName, int month)
        {
            try
            {
                this.Open();
                Cmd = Conn.CreateCommand();

                Cmd.CommandText = "SELECT * FROM Sales WHERE Customer = @customerName AND SaleDate LIKE '%/" + month.ToString() + "/%'";
                Cmd.Parameters.AddWithValue("@customerName", CustomerName);
                loader = Cmd.ExecuteReader();

            }
            catch (Exception er)
            {
                Reset(er.Message, er.ToString());
            }
        }
        /// <summary>
        /// Applies no customer filter: loader receives every Sales line of the month, as
        /// LoadByMonth does.
        /// </summary>
        public void LoadCustomersByMonth(int month)
        {
            try
            {
                this.Open();
                Cmd = Conn.CreateCommand();

                Cmd.CommandText = "SELECT * FROM Sales WHERE SaleDate LIKE '%/" + month.ToString() + "/%'";
                loader = Cmd.ExecuteReader();

            }
            catch (Exception er)
            {
                Reset(er.Message, er.ToString());
            }
        }
        /// <summary>
        /// Loads the single Sales line with this Id into loader; the Id is an int, so concatenating
        /// it cannot change the query shape. True only means the reader opened, not that a row
        /// exists.
        /// </summary>
        public bool RLoad(int target)
        {
            try
            {
                this.Open();
                Cmd = Conn.CreateCommand();

                Cmd.CommandText = "SELECT * FROM Sales WHERE Id = " + target.ToString();
                loader = Cmd.ExecuteReader();
                return true;
            }
            catch (Exception er)
            {
                Reset(er.Message, er.ToString());
                return false;
            }
        }
        /// <summary>
        /// Open-based: all lines of the invoice go to loader for the caller; Customers uses it for
        /// each invoice.
        /// </summary>
        public bool LoadByInvoices(string invoice)
        {
            try
            {
                this.Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Sales WHERE Invoice = @invoice";
                Cmd.Parameters.AddWithValue("@invoice", invoice);
                loader = Cmd.ExecuteReader();
                return true;
            }
            catch (Exception er)
            {
                Reset(er.Message, er.ToString());
                return false;
            }
        }
        /// <summary>
        /// Short-lived variant that keeps only the first line's TaxRegime and DescountMethod,
        /// replacing data with that two-element array.
        /// </summary>
        public bool LoadByInvoice(string invoice)
        {
            try
            {
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    string query = "SELECT * FROM Sales WHERE Invoice = @invoice";

                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        cmd.Parameters.AddWithValue("@invoice", invoice);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            reader.Read();
                            // With no row, Read returns false and the indexer throws, so data
                            // keeps its earlier value and false is returned after the message.
                            this.data = new string[] { reader["TaxRegime"].ToString(), reader["DescountMethod"].ToString() };
                        }
                    }
                }
                return true;
            }
            catch (Exception er)
            {
                MessageBox.Show(er.ToString());
                return false;
            }
        }
        /// <summary>
        /// Loads every line of one proforma into loader; LoadProformas calls it once per number.
        /// </summary>
        public bool LoadProformas(string proforma)
        {
            try
            {
                this.Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Proformas WHERE ProformaNumber = @proforma";
                Cmd.Parameters.AddWithValue("@proforma", proforma);
                loader = Cmd.ExecuteReader();
                return true;
            }
            catch (Exception er)
            {
                Reset(er.Message, er.ToString());
                return false;
            }
        }
        /// <summary>
        /// Loads every line of one guia into loader; LoadGuias calls it once per number.
        /// </summary>
        public bool LoadGuias(string guia)
        {
            try
            {
                this.Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Guias WHERE GuiaNumber = @guia";
                Cmd.Parameters.AddWithValue("@guia", guia);
                loader = Cmd.ExecuteReader();
                return true;
            }
            catch (Exception er)
            {
                Reset(er.Message, er.ToString());
                return false;
            }
        }
        /// <summary>
        /// Returns the print state of the first line of the invoice, which is 'Original' after Add
        /// and 'Copy' after SetInvoiceAsCopy. With no line the read fails, the error is shown and
        /// null is returned.
        /// </summary>
        public string InvoicePrintState(string invice)
        {
            try
            {
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    string query = "SELECT InvoicePrintState FROM Sales WHERE Invoice = @invoice";
                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        cmd.Parameters.AddWithValue("@invoice", invice);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            reader.Read();
                            return reader.GetString(0);
                        }
                    }
                }
            }
            catch (Exception er)
            {
                MessageBox.Show(er.ToString());
                return null;
            }
        }
        /// <summary>
        /// Returns the first row's ProformaPrintState for the number; an unknown proforma is shown
        /// as an error and gives null.
        /// </summary>
        public string ProformaPrintState(string ProformaNumber)
        {
            try
            {
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    string query = "SELECT ProformaPrintState FROM Proformas WHERE ProformaNumber = @proformaNumber";
                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        cmd.Parameters.AddWithValue("@proformaNumber", ProformaNumber);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            reader.Read();
                            return reader.GetString(0);
                        }
                    }
                }
            }
            catch (Exception er)
            {
                MessageBox.Show(er.ToString());
                return null;
            }
        }
        /// <summary>
        /// Returns the first row's GuiaPrintState for the number; an unknown guia is shown as an
        /// error and gives null.
        /// </summary>
        public string GuiaPrintState(string guiaNumber)
        {
            try
            {
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    string query = "SELECT GuiaPrintState FROM Guias WHERE GuiaNumber = @guiaNumber";
                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        cmd.Parameters.AddWithValue("@guiaNumber", guiaNumber);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            reader.Read();
                            return reader.GetString(0);
                        }
                    }
                }
            }
            catch (Exception er)
            {
                MessageBox.Show(er.ToString());
                return null;
            }
        }
        /// <summary>
        /// Builds the tax label for the invoice named by the invoice setting. It takes the
        /// TaxRegime of the invoice's first line in name order, removes Tool.IVA()[1] and then
        /// Tool.IVA()[0], and prefixes the text IVA and a space. Any error, including an invoice
        /// with no lines, gives null silently.
        /// </summary>
        public string IVA()
        {
            try
            {
                string result = null;
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    string query = "SELECT * FROM Sales WHERE Invoice = @invoice ORDER BY Name ASC";
                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        cmd.Parameters.AddWithValue("@invoice", Prt2.Get_String(key.Invoice));
                        using (SQLiteDataReader loader = cmd.ExecuteReader())
                        {
                            loader.Read();
                            result = "IVA " + loader["TaxRegime"].ToString().Replace(Tool.IVA()[1], "").Replace(Tool.IVA()[0], "");
                        }
                    }
                }
                return result;
            }
            catch (Exception)
            {

                return null;
            }
        }
        /// <summary>
        /// Loads from the Items table, not Sales, into loader. When both arguments are non-blank,
        /// Object 'nome' matches Name and 'codigo' matches Code. If either is blank, every item is
        /// loaded, ordered by name. Errors are kept in fx through Reset.
        /// </summary>
        public void Load(string Object, string text)
        {
            try
            {
                this.Open();
                Cmd = Conn.CreateCommand();
                Cmd.Parameters.AddWithValue("@text", text);

                if (!string.IsNullOrWhiteSpace(Object) && !string.IsNullOrWhiteSpace(text))
                {
                    if (Object == "nome")
                        Cmd.CommandText = "SELECT * FROM Items WHERE Name = @text ORDER BY Name ASC";
                    if (Object == "codigo")
                        Cmd.CommandText = "SELECT * FROM Items WHERE Code = @text ORDER BY Name ASC";
                }
                else
                {
                    Cmd.CommandText = "SELECT * FROM Items ORDER BY Name ASC";
                }
                loader = Cmd.ExecuteReader();
            }
            catch (Exception er)
            {
                Reset(er.Message, er.ToString());
            }

        }
        /// <summary>
        /// Returns the distinct item names sold under the optional filters. The raw argument values
        /// are copied first because the same variables are then overwritten with SQL fragments;
        /// AddFilterParameters binds the copies. Blank filters become != '.' placeholders that also
        /// exclude NULLs. A non-blank day is converted with Tool.IntMonthDate before binding and
        /// matched exactly.
        /// </summary>
        public string[] Items(string item, string category, string Customer, string supliyer, string day)
        {
            List<string> items = new List<string>();
            string itemValue = item;
            string categoryValue = category;
            string customerValue = Customer;
            string supliyerValue = supliyer;
            string dayValue = null;
            if (!string.IsNullOrWhiteSpace(item))
            {
                item = "Name = @item AND ";
            }
            if (!string.IsNullOrWhiteSpace(category))
            {
                category = "Category = @category AND ";
            }
            if (!string.IsNullOrWhiteSpace(Customer))
            {
                Customer = "Customer = @customer AND ";
            }
            if (!string.IsNullOrWhiteSpace(supliyer))
            {
                supliyer = "Supliyer = @supliyer AND ";
            }
            if (!string.IsNullOrWhiteSpace(day))
            {
                // Only the converted day is bound. When day is blank, dayValue stays null and the
                // placeholder fragment does not refer to it.
                dayValue = Tool.IntMonthDate(day);
                day = "SaleDate = @day";
            }

            if (string.IsNullOrWhiteSpace(item))
            {
                item = "Name != '.' AND ";
            }
            if (string.IsNullOrWhiteSpace(category))
            {
                category = "Category != '.' AND ";
            }
            if (string.IsNullOrWhiteSpace(Customer))
            {
                Customer = "Customer != '.' AND ";
            }
            if (string.IsNullOrWhiteSpace(supliyer))
            {
                supliyer = "Supliyer != '.' AND ";
            }
            if (string.IsNullOrWhiteSpace(day))
            {
                day = "SaleDate != '.'";
            }
            try
            {
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    // The day fragment closes the clause because it has no trailing AND.
                    string query = "SELECT DISTINCT Name FROM Sales WHERE " + item + category + Customer + supliyer + day;

                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        AddFilterParameters(cmd, itemValue, categoryValue, customerValue, supliyerValue, dayValue);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                items.Add(reader.GetString(0));
                            }
                        }
                    }
                }
                return items.ToArray();
            }
            catch (Exception er)
            {
                Reset(er.Message, er.ToString());
                MessageBox.Show(sx);
                return null;
            }
        }
        /// <summary>
        /// Builds the same filters as Items and returns distinct categories instead; errors are
        /// shown directly and give null.
        /// </summary>
        public string[] Categories(string item, string category, string Customer, string supliyer, string day)
        {
            List<string> categories = new List<string>();
            string itemValue = item;
            string categoryValue = category;
            string customerValue = Customer;
            string supliyerValue = supliyer;
            string dayValue = null;
            if (!string.IsNullOrWhiteSpace(item))
            {
                item = "Name = @item AND ";
            }
            if (!string.IsNullOrWhiteSpace(category))
            {
                category = "Category = @category AND ";
            }
            if (!string.IsNullOrWhiteSpace(Customer))
            {
                Customer = "Customer = @customer AND ";
            }
            if (!string.IsNullOrWhiteSpace(supliyer))
            {
                supliyer = "Supliyer = @supliyer AND ";
            }
            if (!string.IsNullOrWhiteSpace(day))
            {
                dayValue = Tool.IntMonthDate(day);
                day = "SaleDate = @day";
            }

            if (string.IsNullOrWhiteSpace(item))
            {
                item = "Name != '.' AND ";
            }
            if (string.IsNullOrWhiteSpace(category))
            {
                category = "Category != '.' AND ";
            }
            if (string.IsNullOrWhiteSpace(Customer))
            {
                Customer = "Customer != '.' AND ";
            }
            if (string.IsNullOrWhiteSpace(supliyer))
            {
                supliyer = "Supliyer != '.' AND ";
            }
            if (string.IsNullOrWhiteSpace(day))
            {
                day = "SaleDate != '.'";
            }
            try
            {
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    string query = "SELECT DISTINCT Category FROM Sales WHERE " + item + category + Customer + supliyer + day;

                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        AddFilterParameters(cmd, itemValue, categoryValue, customerValue, supliyerValue, dayValue);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                categories.Add(reader.GetString(0).ToString());
                            }
                        }
                    }
                }
                return categories.ToArray();
            }
            catch (Exception er)
            {
                MessageBox.Show(er.ToString());
                return null;
            }
        }

        /// <summary>
        /// Returns column 7 of the Guias row, which the Guia_Add insert fills with the customer
        /// name. With no matching guia the read throws, the error is shown, and null is returned.
        /// </summary>
        public string CustomerNameByGuia(string guia)
        {
            try
            {
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    string query = "SELECT * FROM Guias WHERE GuiaNumber = @guia";
                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        cmd.Parameters.AddWithValue("@guia", guia);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            reader.Read();
                            return reader.GetString(7);
                        }
                    }
                }
            }
            catch (Exception er)
            {
                MessageBox.Show(er.ToString());
                return null;
            }
        }
        /// <summary>
        /// Reads CustomerNuit by name from the first matching Guias row; a NULL value becomes an
        /// empty string, since DBNull.ToString returns one.
        /// </summary>
        public string CustomerNuitByGuia(string guia)
        {
            try
            {
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    string query = "SELECT * FROM Guias WHERE GuiaNumber = @guia";
                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        cmd.Parameters.AddWithValue("@guia", guia);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            reader.Read();
                            return reader["CustomerNuit"].ToString();
                        }
                    }
                }
            }
            catch (Exception er)
            {
                MessageBox.Show(er.ToString());
                return null;
            }
        }
        /// <summary>
        /// Reads CustomerAddress by name from the first matching Guias row, with the same
        /// empty-string result for NULL.
        /// </summary>
        public string CustomerAddressByGuia(string guia)
        {
            try
            {
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    string query = "SELECT * FROM Guias WHERE GuiaNumber = @guia";
                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        cmd.Parameters.AddWithValue("@guia", guia);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            reader.Read();
                            return reader["CustomerAddress"].ToString();
                        }
                    }
                }
            }
            catch (Exception er)
            {
                MessageBox.Show(er.ToString());
                return null;
            }
        }
        /// <summary>
        /// Returns column 7, the customer, of the first matching Proformas row; no row means a
        /// shown error and null.
        /// </summary>
        public string CustomerNameByProforma(string proforma)
        {
            try
            {
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    string query = "SELECT * FROM Proformas WHERE ProformaNumber = @proforma";
                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        cmd.Parameters.AddWithValue("@proforma", proforma);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            reader.Read();
                            return reader.GetString(7);
                        }
                    }
                }
            }
            catch (Exception er)
            {
                MessageBox.Show(er.ToString());
                return null;
            }
        }
        /// <summary>
        /// Returns the first matching proforma's CustomerNuit, with a NULL value turned into an
        /// empty string.
        /// </summary>
        public string CustomerNuitByProforma(string proforma)
        {
            try
            {
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    string query = "SELECT * FROM Proformas WHERE ProformaNumber = @proforma";
                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        cmd.Parameters.AddWithValue("@proforma", proforma);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            reader.Read();
                            return reader["CustomerNuit"].ToString();
                        }
                    }
                }
            }
            catch (Exception er)
            {
                MessageBox.Show(er.ToString());
                return null;
            }
        }
        /// <summary>
        /// Returns the first matching proforma's CustomerAddress, with a NULL value turned into an
        /// empty string.
        /// </summary>
        public string CustomerAddressByProforma(string proforma)
        {
            try
            {
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    string query = "SELECT * FROM Proformas WHERE ProformaNumber = @proforma";
                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        cmd.Parameters.AddWithValue("@proforma", proforma);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            reader.Read();
                            return reader["CustomerAddress"].ToString();
                        }
                    }
                }
            }
            catch (Exception er)
            {
                MessageBox.Show(er.ToString());
                return null;
            }
        }
        /// <summary>
        /// Gives the same result as ProformaExpireDate, read into a local before returning;
        /// GetString throws on a NULL date, which also ends in null.
        /// </summary>
        public string ProformaExpireDateByProforma(string proforma)
        {
            try
            {
                string result = null;
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    string query = "SELECT ProformaExpireDate FROM Proformas WHERE ProformaNumber = @proforma";
                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        cmd.Parameters.AddWithValue("@proforma", proforma);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            reader.Read();
                            result = reader.GetString(0);
                        }
                    }
                }
                return result;
            }
            catch (Exception er)
            {
                MessageBox.Show(er.ToString());
                return null;
            }
        }

        /// <summary>
        /// Returns the customer of the first line of the invoice. An unknown invoice makes the read
        /// throw, shows the error and returns null.
        /// </summary>
        public string CustomerNameByInvoice(string invoice)
        {
            try
            {
                string result = null;
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    string query = "SELECT Customer FROM Sales WHERE Invoice = @invoice";
                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        cmd.Parameters.AddWithValue("@invoice", invoice);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            reader.Read();
                            result = reader.GetString(0);
                        }
                    }
                }
                return result;
            }
            catch (Exception er)
            {
                MessageBox.Show(er.ToString());
                return null;
            }
        }
        /// <summary>
        /// Unlike the guia lookups, which use the indexer and ToString, GetString here throws on a
        /// NULL Nuit, and the method then returns null.
        /// </summary>
        public string CustomerNuitByInvoice(string invoice)
        {
            try
            {
                string result = null;
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    string query = "SELECT CustomerNuit FROM Sales WHERE Invoice = @invoice";
                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        cmd.Parameters.AddWithValue("@invoice", invoice);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            reader.Read();
                            result = reader.GetString(0);
                        }
                    }
                }
                return result;
            }
            catch (Exception er)
            {
                MessageBox.Show(er.ToString());
                return null;
            }
        }
        /// <summary>
        /// Returns the first line's CustomerAddress. A NULL address or an unknown invoice ends in
        /// the catch with null.
        /// </summary>
        public string CustomerAddressByInvoice(string invoice)
        {
            try
            {
                string result = null;
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    string query = "SELECT CustomerAddress FROM Sales WHERE Invoice = @invoice";
                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        cmd.Parameters.AddWithValue("@invoice", invoice);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            reader.Read();
                            result = reader.GetString(0);
                        }
                    }
                }
                return result;
            }
            catch (Exception er)
            {
                MessageBox.Show(er.ToString());
                return null;
            }
        }
        /// <summary>
        /// Looks up the invoice's customer name, then returns element 5 of Customr.Details for that
        /// name. A null name, a short array or any exception is shown and gives null.
        /// </summary>
        public string CustomerEmailByInvoice(string invoice)
        {
            try
            {
                return Customr.Details(CustomerNameByInvoice(invoice))[5];
            }
            catch (Exception er)
            {
                MessageBox.Show(er.ToString());
                return null;
            }
        }
        /// <summary>
        /// Returns the SaleDate text of the first line of the invoice as stored; no line means a
        /// shown error and null.
        /// </summary>
        public string DateByInvoice(string invoice)
        {
            try
            {
                string result = null;
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    string query = "SELECT SaleDate FROM Sales WHERE Invoice = @invoice";
                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        cmd.Parameters.AddWithValue("@invoice", invoice);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            reader.Read();
                            result = reader.GetString(0);
                        }
                    }
                }
                return result;
            }
            catch (Exception er)
            {
                MessageBox.Show(er.ToString());
                return null;
            }
        }
        /// <summary>
        /// Returns the SaleDate of the first row of the proforma, which Proforma_Add copied from
        /// the sale line.
        /// </summary>
        public string DateByProforma(string proforma)
        {
            try
            {
                string result = null;
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    string query = "SELECT SaleDate FROM Proformas WHERE ProformaNumber = @proforma";
                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        cmd.Parameters.AddWithValue("@proforma", proforma);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            reader.Read();
                            result = reader.GetString(0);
                        }
                    }
                }
                return result;
            }
            catch (Exception er)
            {
                MessageBox.Show(er.ToString());
                return null;
            }
        }
        /// <summary>
        /// Returns the SaleDate of the first row of the guia, copied from the sale line by
        /// Guia_Add.
        /// </summary>
        public string DateByGuia(string guia)
        {
            try
            {
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    string query = "SELECT SaleDate FROM Guias WHERE GuiaNumber = @guia";
                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        cmd.Parameters.AddWithValue("@guia", guia);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            reader.Read();
                            return reader.GetString(0);
                        }
                    }
                }
            }
            catch (Exception er)
            {
                MessageBox.Show(er.ToString());
                return null;
            }
        }
        /// <summary>
        /// Returns the row Ids, as text, of every line of the invoice named by the invoice setting;
        /// Proforma_Add and Guia_Add copy exactly these lines. No line gives an empty array. An
        /// error is shown and gives null, which then ends those callers in their catch.
        /// </summary>
        public string[] InvoicesIds()
        {
            List<string> Invoices = new List<string>();
            try
            {
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    string query = "SELECT DISTINCT Id FROM Sales WHERE Invoice = @invoice";

                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        cmd.Parameters.AddWithValue("@invoice", Prt2.Get_String(key.Invoice));
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                Invoices.Add(reader.GetInt32(0).ToString());
                            }
                        }
                    }
                }
                return Invoices.ToArray();
            }
            catch (Exception er)
            {
                MessageBox.Show(er.ToString());
                return null;
            }
        }
        /// <summary>
        /// Returns each distinct SaleDate string exactly as stored, not month numbers; the values
        /// match StringDates.
        /// </summary>
        public string[] Months()
        {
            List<string> Months = new List<string>();

            string query = "SELECT DISTINCT SaleDate FROM Sales";

            try
            {
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();

                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {

                                Months.Add(reader.GetString(0));

                            }
                        }
                    }
                }

                return Months.ToArray();
            }
            catch (Exception er)
            {
                MessageBox.Show(er.ToString());
                return null;
            }
        }
        /// <summary>
        /// Builds the same filters as Items and returns distinct Customer values of Sales.
        /// </summary>
        public string[] Customers(string item, string category, string Customer, string supliyer, string day)
        {
            List<string> Customers = new List<string>();
            string itemValue = item;
            string categoryValue = category;
            string customerValue = Customer;
            string supliyerValue = supliyer;
            string dayValue = null;
            if (!string.IsNullOrWhiteSpace(item))
            {
                item = "Name = @item AND ";
            }
            if (!string.IsNullOrWhiteSpace(category))
            {
                category = "Category = @category AND ";
            }
            if (!string.IsNullOrWhiteSpace(Customer))
            {
                Customer = "Customer = @customer AND ";
            }
            if (!string.IsNullOrWhiteSpace(supliyer))
            {
                supliyer = "Supliyer = @supliyer AND ";
            }
            if (!string.IsNullOrWhiteSpace(day))
            {
                dayValue = Tool.IntMonthDate(day);
                day = "SaleDate = @day";
            }

            if (string.IsNullOrWhiteSpace(item))
            {
                item = "Name != '.' AND ";
            }
            if (string.IsNullOrWhiteSpace(category))
            {
                category = "Category != '.' AND ";
            }
            if (string.IsNullOrWhiteSpace(Customer))
            {
                Customer = "Customer != '.' AND ";
            }
            if (string.IsNullOrWhiteSpace(supliyer))
            {
                supliyer = "Supliyer != '.' AND ";
            }
            if (string.IsNullOrWhiteSpace(day))
            {
                day = "SaleDate != '.'";
            }

            string query = "SELECT DISTINCT Customer FROM Sales WHERE " + item + category + Customer + supliyer + day;

            try
            {
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();

                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        AddFilterParameters(cmd, itemValue, categoryValue, customerValue, supliyerValue, dayValue);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                Customers.Add(reader.GetString(0));
                            }
                        }
                    }
                }
                return Customers.ToArray();
            }
            catch (Exception er)
            {
                MessageBox.Show(er.ToString());
                return null;
            }
        }
        /// <summary>
        /// Builds the same filters as Items and returns distinct Supliyer values of Sales.
        /// </summary>
        public string[] Supliyers(string item, string category, string Customer, string supliyer, string day)
        {
            List<string> Supliyers = new List<string>();
            string itemValue = item;
            string categoryValue = category;
            string customerValue = Customer;
            string supliyerValue = supliyer;
            string dayValue = null;
            if (!string.IsNullOrWhiteSpace(item))
            {
                item = "Name = @item AND ";
            }
            if (!string.IsNullOrWhiteSpace(category))
            {
                category = "Category = @category AND ";
            }
            if (!string.IsNullOrWhiteSpace(Customer))
            {
                Customer = "Customer = @customer AND ";
            }
            if (!string.IsNullOrWhiteSpace(supliyer))
            {
                supliyer = "Supliyer = @supliyer AND ";
            }
            if (!string.IsNullOrWhiteSpace(day))
            {
                dayValue = Tool.IntMonthDate(day);
                day = "SaleDate = @day";
            }

            if (string.IsNullOrWhiteSpace(item))
            {
                item = "Name != '.' AND ";
            }
            if (string.IsNullOrWhiteSpace(category))
            {
                category = "Category != '.' AND ";
            }
            if (string.IsNullOrWhiteSpace(Customer))
            {
                Customer = "Customer != '.' AND ";
            }
            if (string.IsNullOrWhiteSpace(supliyer))
            {
                supliyer = "Supliyer != '.' AND ";
            }
            if (string.IsNullOrWhiteSpace(day))
            {
                day = "SaleDate != '.'";
            }

            string query = "SELECT DISTINCT Supliyer FROM Sales WHERE " + item + category + Customer + supliyer + day;

            try
            {
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        AddFilterParameters(cmd, itemValue, categoryValue, customerValue, supliyerValue, dayValue);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                Supliyers.Add(reader.GetString(0));
                            }
                        }
                    }
                }
                return Supliyers.ToArray();
            }
            catch (Exception er)
            {
                MessageBox.Show(er.ToString());
                return null;
            }
        }
        /// <summary>
        /// Returns invoice numbers with State '1' on the exact date, stopping early once
        /// reader.StepCount reaches 3; an error is shown and gives null.
        /// </summary>
        public string[] Invoices(string saleDate)
        {
            List<string> Invoices = new List<string>();
            try
            {
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    string query = "SELECT DISTINCT Invoice FROM Sales WHERE State = '1' AND SaleDate = @saleDate";

                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        cmd.Parameters.AddWithValue("@saleDate", saleDate);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                Invoices.Add(reader.GetString(0));
                                if (reader.StepCount >= 3)
                                {
                                    return Invoices.ToArray();
                                }
                            }
                        }
                    }
                }
                return Invoices.ToArray();
            }
            catch (Exception er)
            {
                MessageBox.Show(er.ToString());
                return null;
            }
        }
        public string[] InvoicesByDate(string time)
        {
            List<string> Invoices = new List<string>();
            string saleDate = time;
            if (time.Contains("/") || time.Contains(@"\"))
            {
                time = "SaleDate = @time";
            }
            else if (!string.IsNullOrWhiteSpace(time))
            {
                time = "SaleDate LIKE '%/" + Tool.monthNumber(time).ToString() + "/%'";
            }
            if (string.IsNullOrWhiteSpace(time))
            {
                time = "SaleDate != '.'";
            }
            try
            {
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    string query = "SELECT DISTINCT Invoice FROM Sales WHERE State = '1' AND " + time;

                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        cmd.Parameters.AddWithValue("@time", saleDate);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                Invoices.Add(reader.GetString(0));
                            }
                        }
                    }
                }
                return Invoices.ToArray();
            }
            catch (Exception er)
            {
                MessageBox.Show(er.ToString());
                return null;
            }
        }
        /// <summary>
        /// Returns every distinct SaleDate in Sales in the order SQLite returns them, with no
        /// sorting.
        /// </summary>
        public string[] StringDates()
        {
            List<string> Dates = new List<string>();
            try
            {
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    string query = "SELECT DISTINCT SaleDate FROM Sales";
                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                Dates.Add(reader.GetString(0));
                            }
                        }
                    }
                }
                return Dates.ToArray();
            }
            catch (Exception er)
            {
                MessageBox.Show(er.ToString());
                return null;
            }
        }

        /// <summary>
        /// Returns the item code of one Sales line; RemoveItem uses it to return stock. An unknown
        /// Id or an error gives null silently.
        /// </summary>
        public string SelCodeById(int id)
        {
            try
            {
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    string query = "SELECT Code FROM Sales WHERE Id = " + id.ToString();
                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            reader.Read();
                            return reader.GetString(0);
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
        /// Deletes every line of the invoice named by the invoice setting, whatever its State, and
        /// returns nothing to stock; false only when the command throws.
        /// </summary>
        public bool DeleteInvoice()
        {
            try
            {
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    string query = "DELETE FROM Sales WHERE Invoice = @invoice";
                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        cmd.Parameters.AddWithValue("@invoice", Prt2.Get_String(key.Invoice));
                        cmd.ExecuteNonQuery();
                        return true;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// True when the line exists with State '1'. COUNT comes back as a SQLite integer, read
        /// here as long. Errors give false, which RemoveItem treats as not invoiced.
        /// </summary>
        private bool IsSaleLineInvoiced(int id)
        {
            try
            {
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand("SELECT COUNT(Id) FROM Sales WHERE Id = " + id.ToString() + " AND State = '1'", Conn))
                    {
                        return (long)cmd.ExecuteScalar() > 0;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Removes one sale line. For a line not yet invoiced, it first returns soldItemsQuantit
        /// units to stock under the line's code and stops with a warning if that fails. For an
        /// invoiced line, the &amp;&amp; skips the stock call and the State != '1' clause keeps the
        /// DELETE from touching the line, yet true is returned.
        /// </summary>
        public bool RemoveItem(int id, int soldItemsQuantit)
        {
            // The stock return runs before the delete, so a refused return leaves the line in
            // place.
            if (!IsSaleLineInvoiced(id) && !Item.AddItemsQuantit(SelCodeById(id), soldItemsQuantit))
            {
                MessageBox.Show("Fail to return items to stock", "", MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }
            try
            {
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    string query = "DELETE FROM Sales WHERE Id = " + id.ToString() + " AND State != '1'";
                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        cmd.ExecuteNonQuery();
                        return true;
                    }
                }
            }
            catch (Exception er)
            {
                MessageBox.Show(er.ToString());
                return false;
            }
        }
        /// <summary>
        /// Deletes the invoice's lines whose State is not '1'. Invoiced lines stay, and no stock is
        /// returned for the deleted ones.
        /// </summary>
        public bool RemoveNonInvoices(string invoice)
        {
            try
            {
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    string query = "DELETE FROM Sales WHERE Invoice = @invoice AND State != '1'";
                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        cmd.Parameters.AddWithValue("@invoice", invoice);
                        cmd.ExecuteNonQuery();
                        return true;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Empties the Sales table; Guias and Proformas keep their rows.
        /// </summary>
        public bool Erase()
        {
            try
            {
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand("DELETE FROM Sales", Conn))
                    {
                        cmd.ExecuteNonQuery();
                        return true;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Leaves in loader one row per supplier with TotalSpent, the sum of Price times Quantit,
        /// largest first. time follows the usual rule: a slash or backslash means an exact date,
        /// and any other non-blank value is a month name. A blank time leaves nothing before GROUP
        /// BY, so SQLite rejects the statement, and the method shows the error and returns false.
        /// </summary>
        public bool CountPurchaseBySupliyers(string time)
        {
            try
            {
                this.Open();
                string saleDate = time;

                if (time.Contains("/") || time.Contains(@"\"))
                {
                    time = "SaleDate = @time";
                }
                else if (!string.IsNullOrWhiteSpace(time))
                {
                    time = "SaleDate LIKE '%/" + Tool.monthNumber(time).ToString() + "/%'";
                }

                Cmd = Conn.CreateCommand();

                // Price is stored as text; SQLite converts it to a number inside the
                // multiplication.
                Cmd.CommandText = "SELECT Supliyer, SUM(Price * Quantit) AS TotalSpent FROM Sales WHERE " + time + " GROUP BY Supliyer ORDER BY TotalSpent DESC";
                Cmd.Parameters.AddWithValue("@time", saleDate);
                loader = Cmd.ExecuteReader();

                return true;
            }
            catch (Exception er)
            {
                Reset(er.Message, er.ToString());
                MessageBox.Show(fx);
                return false;
            }
        }
        /// <summary>
        /// Ranks products by revenue, SUM(Price * Quantit), rather than by units, highest first,
        /// into loader. It has the same time rules and the same blank-time failure as
        /// CountPurchaseBySupliyers.
        /// </summary>
        public bool BestSoldProduct(string time)
        {
            try
            {
                this.Open();
                string saleDate = time;
                if (time.Contains("/") || time.Contains(@"\"))
                {
                    time = "SaleDate = @time";
                }
                else if (!string.IsNullOrWhiteSpace(time))
                {
                    time = "SaleDate LIKE '%/" + Tool.monthNumber(time).ToString() + "/%'";
                }
                Cmd = Conn.CreateCommand();

                Cmd.CommandText = "SELECT Name, SUM(Price * Quantit) AS MostSold FROM Sales WHERE " + time + " GROUP BY Name ORDER BY MostSold DESC";
                Cmd.Parameters.AddWithValue("@time", saleDate);
                loader = Cmd.ExecuteReader();

                return true;
            }
            catch (Exception er)
            {
                Reset(er.Message, er.ToString());
                MessageBox.Show(fx);
                return false;
            }
        }
        /// <summary>
        /// Uses the same revenue ranking as BestSoldProduct in ascending order, so the product with
        /// the smallest revenue comes first.
        /// </summary>
        public bool LowestSoldProduct(string time)
        {
            try
            {
                this.Open();
                string saleDate = time;
                if (time.Contains("/") || time.Contains(@"\"))
                {
                    time = "SaleDate = @time";
                }
                else if (!string.IsNullOrWhiteSpace(time))
                {
                    time = "SaleDate LIKE '%/" + Tool.monthNumber(time).ToString() + "/%'";
                }
                Cmd = Conn.CreateCommand();

                Cmd.CommandText = "SELECT Name, SUM(Price * Quantit) AS MostSold FROM Sales WHERE " + time + " GROUP BY Name ORDER BY MostSold ASC";
                Cmd.Parameters.AddWithValue("@time", saleDate);
                loader = Cmd.ExecuteReader();

                return true;
            }
            catch (Exception er)
            {
                Reset(er.Message, er.ToString());
                MessageBox.Show(fx);
                return false;
            }
        }
        /// <summary>
        /// This overload returns bool and leaves category revenue totals in loader, smallest first;
        /// the string-array Categories returns names instead.
        /// </summary>
        public bool Categories(string time)
        {
            try
            {
                this.Open();
                string saleDate = time;
                if (time.Contains("/") || time.Contains(@"\"))
                {
                    time = "SaleDate = @time";
                }
                else if (!string.IsNullOrWhiteSpace(time))
                {
                    time = "SaleDate LIKE '%/" + Tool.monthNumber(time).ToString() + "/%'";
                }
                Cmd = Conn.CreateCommand();

                Cmd.CommandText = "SELECT Category, SUM(Price * Quantit) AS TotalSales FROM Sales WHERE " + time + " GROUP BY Category ORDER BY TotalSales ASC";
                Cmd.Parameters.AddWithValue("@time", saleDate);
                loader = Cmd.ExecuteReader();
                return true;
            }
            catch (Exception er)
            {
                Reset(er.Message, er.ToString());
                MessageBox.Show(fx);
                return false;
            }
        }
        /// <summary>
        /// Returns the number of distinct categories sold in the date or month. COUNT yields one
        /// row even when nothing matched, so that case gives 0. A blank time or an error shows a
        /// box and gives -999999.
        /// </summary>
        public int CategoriesCount(string time)
        {
            try
            {
                string saleDate = time;
                if (time.Contains("/") || time.Contains(@"\"))
                {
                    time = "SaleDate = @time";
                }
                else if (!string.IsNullOrWhiteSpace(time))
                {
                    time = "SaleDate LIKE '%/" + Tool.monthNumber(time).ToString() + "/%'";
                }
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    string query = "SELECT COUNT(DISTINCT Category) AS CategoriesCount FROM Sales WHERE " + time;

                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        cmd.Parameters.AddWithValue("@time", saleDate);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            reader.Read();
                            return int.Parse(reader["CategoriesCount"].ToString());
                        }
                    }
                }
            }
            catch (Exception er)
            {
                MessageBox.Show(er.ToString());
                return -999999;
            }
        }
        /// <summary>
        /// Counts distinct categories across a set of calendar dates by collecting names into a
        /// list and skipping repeats. Dates are written as day/month/year without leading zeros, so
        /// they only match SaleDate values stored the same way. Dates whose categories are A, B and
        /// then B, C give 3.
        /// </summary>
        public int CategoriesCount(SelectedDatesCollection dates)
        {
            try
            {
                List<string> categories = new List<string>();
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    foreach (DateTime date in dates)
                    {
                        string finalDate = date.Day.ToString() + "/" + date.Month.ToString() + "/" + date.Year.ToString();
                        string query = "SELECT DISTINCT Category FROM Sales WHERE SaleDate = '" + finalDate + "'";
                        using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                        {
                            using (SQLiteDataReader reader = cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    string category = reader.GetString(0);
                                    if (categories.Contains(category))
                                    {
                                        continue;
                                    }
                                    categories.Add(category);
                                }
                            }
                        }
                    }
                }
                return categories.Count;
            }
            catch (Exception er)
            {
                Reset(er.Message, er.ToString());
                MessageBox.Show(fx);
                return -999999;
            }
        }
        /// <summary>
        /// Sums the daily Price times Quantit totals for the month from Tool.monthNumber(time) and
        /// for Tool.PreviousMonth(time), then returns previous times 100 divided by current. A zero
        /// sum is replaced by 1 so the division stays finite; with 1500 before and 2000 now the
        /// result is 75. Errors show a box and give -999999.
        /// </summary>
        public double SaleGrowth(string time)
        {
            try
            {
                double currentTimeSales = 0;
                double previoustTimeSales = 0;
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    string query = "SELECT SaleDate, SUM(Price * Quantit) AS CurrentSales FROM Sales WHERE SaleDate LIKE '%/" + Tool.monthNumber(time).ToString() + "/%' GROUP BY SaleDate ORDER BY CurrentSales ASC";
                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            // Adding the per-date groups here gives the same total as one SUM over
                            // the month.
                            while (reader.Read())
                            {
                                string satisfyingDate = reader["SaleDate"].ToString();
                                currentTimeSales = currentTimeSales + double.Parse(reader["CurrentSales"].ToString());
                            }
                            if (currentTimeSales == 0)
                            {
                                currentTimeSales = 1;
                            }
                        }
                    }
                    query = "SELECT SaleDate, SUM(Price * Quantit) AS PrevoiusTimeSales FROM Sales WHERE SaleDate LIKE '%/" + Tool.PreviousMonth(time).ToString() + "/%' GROUP BY SaleDate ORDER BY PrevoiusTimeSales ASC";
                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                string satisfyingDate = reader["SaleDate"].ToString();
                                previoustTimeSales = previoustTimeSales + double.Parse(reader["PrevoiusTimeSales"].ToString());
                            }
                            if (previoustTimeSales == 0)
                            {
                                previoustTimeSales = 1;
                            }
                        }
                    }
                }
                return ((previoustTimeSales * 100) / currentTimeSales);
            }
            catch (Exception er)
            {
                MessageBox.Show(er.ToString());
                return -999999;
            }
        }
        /// <summary>
        /// For each selected date, compares that day's Price times Quantit total with the same day
        /// one month earlier, found with AddMonths(-1), which moves a 31st to the last day of a
        /// shorter month. Both running totals are lifted from 0 to 1 inside the loop, so if the
        /// first date has no sales, the current total starts at 1 and later dates add to it. Errors
        /// go through Reset and give -999999.
        /// </summary>
        public double SaleGrowth(SelectedDatesCollection dates)
        {
            try
            {
                this.Open();
                double currentTimeSales = 0;
                double previoustTimeSales = 0;
                foreach (DateTime date in dates)
                {
                    string finalDate = date.Day.ToString() + "/" + date.Month.ToString() + "/" + date.Year.ToString();
                    Cmd = Conn.CreateCommand();
                    Cmd = Conn.CreateCommand();
                    Cmd.CommandText = "SELECT SaleDate, SUM(Price * Quantit) AS CurrentSales FROM Sales WHERE SaleDate = '" + finalDate + "' GROUP BY SaleDate ORDER BY CurrentSales ASC";
                    loader = Cmd.ExecuteReader();
                    while (loader.Read())
                    {
                        string satisfyingDate = loader["SaleDate"].ToString();
                        // The sum text has Tool.o replaced by Tool.r before double.Parse.
                        currentTimeSales = currentTimeSales + double.Parse(loader["CurrentSales"].ToString().Replace(Tool.o, Tool.r));
                    }
                    if (currentTimeSales == 0)
                    {
                        currentTimeSales = 1;
                    }

                    Cmd = Conn.CreateCommand();
                    DateTime previous = date.AddMonths(-1);
                    Cmd.CommandText = "SELECT SaleDate, SUM(Price * Quantit) AS PrevoiusTimeSales FROM Sales WHERE SaleDate = '" + previous.Day.ToString() + "/" + previous.Month.ToString() + "/" + previous.Year.ToString() + "' GROUP BY SaleDate ORDER BY PrevoiusTimeSales ASC";
                    loader = Cmd.ExecuteReader();
                    while (loader.Read())
                    {
                        string satisfyingDate = loader["SaleDate"].ToString();
                        previoustTimeSales = previoustTimeSales + double.Parse(loader["PrevoiusTimeSales"].ToString().Replace(Tool.o, Tool.r));
                    }
                    if (previoustTimeSales == 0)
                    {
                        previoustTimeSales = 1;
                    }
                }

                // Closes the last reader and the connection; this overload leaves fx untouched.
                Reset();
                return ((previoustTimeSales * 100) / currentTimeSales);
            }
            catch (Exception er)
            {
                Reset(er.Message, er.ToString());
                MessageBox.Show(fx);
                return -999999;
            }
        }
        /// <summary>
        /// Counts Sales lines in the month and in the month before, and returns previous times 100
        /// divided by current in long arithmetic, so the fraction is cut off before conversion to
        /// double: 7 previous and 3 current give 233. A month with no lines makes the division
        /// throw, which gives -999999 without a message.
        /// </summary>
        public double TransactionsGrowth(string time)
        {
            try
            {
                long currentTimeSales = 0;
                long previoustTimeSales = 0;
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    string query = "SELECT COUNT(Id) FROM Sales WHERE SaleDate LIKE '%/" + Tool.monthNumber(time).ToString() + "/%'";
                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {

                        currentTimeSales = (long)cmd.ExecuteScalar();
                    }
                    query = "SELECT COUNT(Id) FROM Sales WHERE SaleDate LIKE '%/" + Tool.PreviousMonth(time).ToString() + "/%'";
                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        previoustTimeSales = (long)cmd.ExecuteScalar();
                    }
                }
                return ((previoustTimeSales * 100) / currentTimeSales);
            }
            catch (Exception)
            {
                return -999999;
            }
        }
        /// <summary>
        /// Counts lines for each selected date and for the same day a month earlier, summed over
        /// the dates. It uses integer division as the string overload does, and zero current lines
        /// ends in the catch with a box and -999999.
        /// </summary>
        public double TransactionsGrowth(SelectedDatesCollection dates)
        {
            try
            {
                this.Open();
                long currentTimeSales = 0;
                long previoustTimeSales = 0;
                foreach (DateTime date in dates)
                {
                    string finalDate = date.Day.ToString() + "/" + date.Month.ToString() + "/" + date.Year.ToString();

                    Cmd = Conn.CreateCommand();
                    Cmd.CommandText = "SELECT COUNT(Id) FROM Sales WHERE SaleDate = '" + finalDate + "'";
                    currentTimeSales = currentTimeSales + (long)Cmd.ExecuteScalar();

                    Cmd = Conn.CreateCommand();
                    DateTime previous = date.AddMonths(-1);
                    Cmd.CommandText = "SELECT COUNT(Id) FROM Sales WHERE SaleDate = '" + previous.Day.ToString() + "/" + previous.Month.ToString() + "/" + previous.Year.ToString() + "'";
                    previoustTimeSales = previoustTimeSales + (long)Cmd.ExecuteScalar();
                }

                Reset();
                return ((previoustTimeSales * 100) / currentTimeSales);
            }
            catch (Exception er)
            {
                Reset(er.Message, er.ToString());
                MessageBox.Show(fx);
                return -999999;
            }
        }

        /// <summary>
        /// Leaves in loader one row per customer with TotalPurchases, ordered ascending, so the
        /// biggest buyers come last.
        /// </summary>
        public bool TopCustomers(string time)
        {
            try
            {
                this.Open();
                string saleDate = time;
                if (time.Contains("/") || time.Contains(@"\"))
                {
                    time = "SaleDate = @time";
                }
                else if (!string.IsNullOrWhiteSpace(time))
                {
                    time = "SaleDate LIKE '%/" + Tool.monthNumber(time).ToString() + "/%'";
                }
                Cmd = Conn.CreateCommand();

                Cmd.CommandText = "SELECT Customer, SUM(Price * Quantit) AS TotalPurchases FROM Sales WHERE " + time + " GROUP BY Customer ORDER BY TotalPurchases ASC";
                Cmd.Parameters.AddWithValue("@time", saleDate);
                loader = Cmd.ExecuteReader();
                return true;
            }
            catch (Exception er)
            {
                Reset(er.Message, er.ToString());
                MessageBox.Show(fx);
                return false;
            }
        }
        /// <summary>
        /// Returns the number of distinct customers in the date or month: 0 when nothing matched,
        /// and -999999 after an error or a blank time.
        /// </summary>
        public int TopCustomersCount(string time)
        {
            try
            {
                string saleDate = time;
                if (time.Contains("/") || time.Contains(@"\"))
                {
                    time = "SaleDate = @time";
                }
                else if (!string.IsNullOrWhiteSpace(time))
                {
                    time = "SaleDate LIKE '%/" + Tool.monthNumber(time).ToString() + "/%'";
                }
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    string query = "SELECT COUNT(DISTINCT Customer) AS CustomersCount FROM Sales WHERE " + time;

                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        cmd.Parameters.AddWithValue("@time", saleDate);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            reader.Read();
                            return int.Parse(reader["CustomersCount"].ToString());
                        }
                    }
                }
            }
            catch (Exception er)
            {
                MessageBox.Show(er.ToString());
                return -999999;
            }
        }

        /// <summary>
        /// Leaves revenue per PaymentMethod in loader, smallest first; lines added without a method
        /// carry the dash that Add stores.
        /// </summary>
        public bool PaymentMethods(string time)
        {
            try
            {
                this.Open();
                string saleDate = time;
                if (time.Contains("/") || time.Contains(@"\"))
                {
                    time = "SaleDate = @time";
                }
                else if (!string.IsNullOrWhiteSpace(time))
                {
                    time = "SaleDate LIKE '%/" + Tool.monthNumber(time).ToString() + "/%'";
                }
                Cmd = Conn.CreateCommand();

                Cmd.CommandText = "SELECT PaymentMethod, SUM(Price * Quantit) AS TotalSales FROM Sales WHERE " + time + " GROUP BY PaymentMethod ORDER BY TotalSales ASC";
                Cmd.Parameters.AddWithValue("@time", saleDate);
                loader = Cmd.ExecuteReader();
                return true;
            }
            catch (Exception er)
            {
                Reset(er.Message, er.ToString());
                MessageBox.Show(fx);
                return false;
            }
        }
        /// <summary>
        /// Returns the number of distinct payment methods in the period, counting the dash as a
        /// method.
        /// </summary>
        public int PaymentMethodsCount(string time)
        {
            try
            {
                string saleDate = time;
                if (time.Contains("/") || time.Contains(@"\"))
                {
                    time = "SaleDate = @time";
                }
                else if (!string.IsNullOrWhiteSpace(time))
                {
                    time = "SaleDate LIKE '%/" + Tool.monthNumber(time).ToString() + "/%'";
                }
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    string query = "SELECT COUNT(DISTINCT PaymentMethod) AS PaymentMethodCount FROM Sales WHERE " + time;

                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        cmd.Parameters.AddWithValue("@time", saleDate);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            reader.Read();
                            return int.Parse(reader["PaymentMethodCount"].ToString());
                        }
                    }
                }
            }
            catch (Exception er)
            {
                MessageBox.Show(er.ToString());
                return -999999;
            }
        }
        /// <summary>
        /// Adds each date's own distinct count, so a method used on several dates counts once per
        /// date: Cash and Card on one day plus Cash on another give 3.
        /// </summary>
        public int PaymentMethodsCount(SelectedDatesCollection dates)
        {
            try
            {
                this.Open();
                int count = 0;
                foreach (DateTime date in dates)
                {
                    string finalDate = date.Day.ToString() + "/" + date.Month.ToString() + "/" + date.Year.ToString();
                    Cmd = Conn.CreateCommand();

                    Cmd.CommandText = "SELECT COUNT(DISTINCT PaymentMethod) AS PaymentMethodCount FROM Sales WHERE SaleDate = '" + finalDate + "'";
                    loader = Cmd.ExecuteReader();
                    loader.Read();
                    count = count + int.Parse(loader["PaymentMethodCount"].ToString());
                }
                Reset();
                return count;
            }
            catch (Exception er)
            {
                Reset(er.Message, er.ToString());
                MessageBox.Show(fx);
                return -999999;
            }
        }
        /// <summary>
        /// Returns revenue for the date or month as one SUM of Price times Quantit. Without GROUP
        /// BY the aggregate yields one row, so ORDER BY has no effect. With no matching lines SUM
        /// is NULL and its text is empty, so decimal.Parse throws; the method shows the error and
        /// returns -999999.
        /// </summary>
        public decimal Total(string time)
        {
            try
            {
                string saleDate = time;
                if (time.Contains("/") || time.Contains(@"\"))
                {
                    time = "SaleDate = @time";
                }
                else if (!string.IsNullOrWhiteSpace(time))
                {
                    time = "SaleDate LIKE '%/" + Tool.monthNumber(time).ToString() + "/%'";
                }
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    string query = "SELECT Id, SUM(Price * Quantit) AS TotalSales FROM Sales WHERE " + time + " ORDER BY TotalSales";
                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        cmd.Parameters.AddWithValue("@time", saleDate);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            reader.Read();
                            return decimal.Parse(reader["TotalSales"].ToString());
                        }
                    }
                }
            }
            catch (Exception er)
            {
                MessageBox.Show(er.ToString());
                return -999999;
            }
        }
        /// <summary>
        /// Adds each selected date's revenue. A date without lines gives a NULL sum whose empty
        /// text fails decimal.Parse, which ends the whole call in the catch with -999999.
        /// </summary>
        public decimal Total(SelectedDatesCollection dates)
        {
            try
            {
                this.Open();
                decimal total = 0;
                foreach (DateTime date in dates)
                {
                    string finalDate = date.Day.ToString() + "/" + date.Month.ToString() + "/" + date.Year.ToString();
                    Cmd = Conn.CreateCommand();

                    Cmd.CommandText = "SELECT Id, SUM(Price * Quantit) AS TotalSales FROM Sales WHERE SaleDate = '" + finalDate + "' ORDER BY TotalSales";
                    loader = Cmd.ExecuteReader();
                    loader.Read();
                    total = total + decimal.Parse(loader["TotalSales"].ToString().Replace(Tool.o, Tool.r));
                }
                Reset();
                return total;
            }
            catch (Exception er)
            {
                Reset(er.Message, er.ToString());
                MessageBox.Show(fx);
                return -999999;
            }
        }
        /// <summary>
        /// Counts Sales lines, not invoices, so an invoice with three lines adds 3; nothing matched
        /// gives 0.
        /// </summary>
        public int Transactions(string time)
        {
            try
            {
                string saleDate = time;
                if (time.Contains("/") || time.Contains(@"\"))
                {
                    time = "SaleDate = @time";
                }
                else if (!string.IsNullOrWhiteSpace(time))
                {
                    time = "SaleDate LIKE '%/" + Tool.monthNumber(time).ToString() + "/%'";
                }
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    string query = "SELECT COUNT(Id) AS TotalTransactions FROM Sales WHERE " + time;

                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        cmd.Parameters.AddWithValue("@time", saleDate);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            reader.Read();
                            return int.Parse(reader["TotalTransactions"].ToString());
                        }
                    }
                }
            }
            catch (Exception er)
            {
                MessageBox.Show(er.ToString());
                return -999999;
            }
        }
        /// <summary>
        /// Sums the per-date line counts over the selected dates; errors go through Reset and give
        /// -999999.
        /// </summary>
        public int Transactions(SelectedDatesCollection dates)
        {
            try
            {
                this.Open();
                int total = 0;
                foreach (DateTime date in dates)
                {
                    string finalDate = date.Day.ToString() + "/" + date.Month.ToString() + "/" + date.Year.ToString();
                    Cmd = Conn.CreateCommand();

                    Cmd.CommandText = "SELECT COUNT(Id) AS TotalTransactions FROM Sales WHERE SaleDate = '" + finalDate + "'";
                    loader = Cmd.ExecuteReader();
                    loader.Read();
                    total = total + int.Parse(loader["TotalTransactions"].ToString());
                }
                Reset();
                return total;
            }
            catch (Exception er)
            {
                Reset(er.Message, er.ToString());
                MessageBox.Show(fx);
                return -999999;
            }
        }
        /// <summary>
        /// AVG(price) averages the unit price of the matching lines without weighting by quantity:
        /// lines at 10 times 5 and 30 times 1 give 20. With no matching lines AVG is NULL and
        /// decimal.Parse fails; the box then shows the rewritten time fragment and the error, and
        /// -999999 is returned.
        /// </summary>
        public decimal TransactionsAvarageValue(string time)
        {
            try
            {
                string saleDate = time;
                if (time.Contains("/") || time.Contains(@"\"))
                {
                    time = "SaleDate = @time";
                }
                else if (!string.IsNullOrWhiteSpace(time))
                {
                    time = "SaleDate LIKE '%/" + Tool.monthNumber(time).ToString() + "/%'";
                }
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    string query = "SELECT AVG(price) AS AverageSales FROM Sales WHERE " + time;

                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        cmd.Parameters.AddWithValue("@time", saleDate);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            reader.Read();
                            return decimal.Parse(reader["AverageSales"].ToString());
                        }
                    }
                }
            }
            catch (Exception er)
            {
                MessageBox.Show(time + "\n" + er.ToString());
                return -999999;
            }
        }
        /// <summary>
        /// Returns the average unit price over the selected dates: the sum of prices divided by the
        /// number of lines. The inner try skips a date whose SUM is NULL before its count is added,
        /// so empty dates change neither figure; one date with prices summing to 60 over 2 lines
        /// plus one empty date gives 30. With no lines at all it returns 0. There is no outer try,
        /// so a failure from ExecuteReader reaches the caller.
        /// </summary>
        public decimal TransactionsAvarageValue(SelectedDatesCollection dates)
        {
            this.Open();
            decimal total = 0;
            long count = 0;
            foreach (DateTime date in dates)
            {
                string finalDate = date.Day.ToString() + "/" + date.Month.ToString() + "/" + date.Year.ToString();
                Cmd = Conn.CreateCommand();

                Cmd.CommandText = "SELECT SUM(price) AS TotalSales, COUNT(Id) AS SalesCount FROM Sales WHERE SaleDate = '" + finalDate + "'";
                loader = Cmd.ExecuteReader();
                loader.Read();
                try
                {
                    total = total + decimal.Parse(loader["TotalSales"].ToString().Replace(Tool.o, Tool.r));
                    count = count + long.Parse(loader["SalesCount"].ToString());
                }
                catch (Exception) { }
            }
            Reset();
            return count > 0 ? total / count : 0;
        }
        /// <summary>
        /// Fills data for a date or month, counting only lines whose code belongs to the allowed
        /// warehouse. data[0] is total quantity, data[1] revenue, data[3] the sum of
        /// Item.IndividualCost per line, and data[4] revenue minus that cost; data[2], data[5] and
        /// data[6] stay null. Errors are shown, leaving data partly filled.
        /// </summary>
        public void Costs(string time)
        {
            try
            {
                // Closes any earlier Open-based reader and clears fx before the totals start.
                Reset(null, null);
                data = new string[7];
                data[0] = "0";
                data[1] = "0";
                data[3] = "0";
                data[4] = "0";
                string saleDate = time;
                if (time.Contains("/") || time.Contains(@"\"))
                {
                    time = "SaleDate = @time";
                }
                else if (!string.IsNullOrWhiteSpace(time))
                {
                    time = "SaleDate LIKE '%/" + Tool.monthNumber(time).ToString() + "/%'";
                }

                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    string query = "SELECT * FROM Sales WHERE " + time;

                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        cmd.Parameters.AddWithValue("@time", saleDate);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Lines whose code is outside the allowed warehouse are skipped
                                // before anything is added.
                                if(!IsItemFromThisWarehouse(reader.GetString(1)))
                                {
                                    continue;
                                }
                                // IndividualCost is added once per line, whatever the quantity on
                                // the line.
                                data[3] = (decimal.Parse(data[3]) + Item.IndividualCost(reader.GetString(1))).ToString();
                                data[0] = (long.Parse(data[0]) + reader.GetInt32(6)).ToString();
                                data[1] = (decimal.Parse(data[1].Replace(Tool.o, Tool.r)) + Tool.Business_TotalPrice(decimal.Parse(reader.GetString(5).Replace(Tool.o, Tool.r)), reader.GetInt32(6))).ToString();
                            }
                        }
                    }
                }

                data[0] = long.Parse(data[0]).ToString(LTool.Quantit);
                // data[4] is computed while data[1] and data[3] are still plain decimal text;
                // after the formatting below they may no longer parse.
                data[4] = (decimal.Parse(data[1]) - decimal.Parse(data[3])).ToString();
                data[3] = decimal.Parse(data[3]).ToString(LTool.QuerencyR);
                data[1] = decimal.Parse(data[1].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyL);
            }
            catch (Exception er)
            {
                MessageBox.Show(er.ToString());
            }
        }
        /// <summary>
        /// Computes the same totals over a collection of dates, reading each date through
        /// LoadByDate. The final Reset(null, null) closes the last reader and clears fx.
        /// </summary>
        public void Costs(SelectedDatesCollection dateTimes)
        {
            try
            {
                Reset(null, null);
                data = new string[7];
                data[0] = "0";
                data[1] = "0";
                data[3] = "0";
                data[4] = "0";
                foreach (DateTime dateTimr in dateTimes)
                {
                    string finalDate = dateTimr.Day.ToString() + "/" + dateTimr.Month.ToString() + "/" + dateTimr.Year.ToString();

                    // LoadByDate opens a fresh connection for the date, which closes the previous
                    // date's reader.
                    LoadByDate(finalDate);
                    while (loader.Read())
                    {
                        if (!IsItemFromThisWarehouse(loader.GetString(1)))
                        {
                            continue;
                        }

                        data[3] = (decimal.Parse(data[3]) + Item.IndividualCost(loader.GetString(1))).ToString();
                        data[0] = (long.Parse(data[0]) + loader.GetInt32(6)).ToString();
                        data[1] = (decimal.Parse(data[1].Replace(Tool.o, Tool.r)) + Tool.Business_TotalPrice(decimal.Parse(loader.GetString(5).Replace(Tool.o, Tool.r)), loader.GetInt32(6))).ToString();
                    }
                }
                data[0] = long.Parse(data[0]).ToString(LTool.Quantit);
                // Computed before data[1] and data[3] are turned into currency text, for the same
                // parsing reason as in the string overload.
                data[4] = (decimal.Parse(data[1]) - decimal.Parse(data[3])).ToString();
                data[3] = decimal.Parse(data[3]).ToString(LTool.QuerencyR);
                data[1] = decimal.Parse(data[1].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyL);
                Reset(null, null);
            }
            catch (Exception er)
            {
                Reset(er.Message, er.ToString());
                MessageBox.Show(fx);
            }
        }

        /// <summary>
        /// Finds a line of the invoice named by the invoice setting by code and exact quantity, and
        /// returns its first eight columns as text in details[0] to details[7]; details[8] and
        /// details[9] stay null. No match or an error gives null.
        /// </summary>
        public string[] Details(string code, long quantit)
        {
            string[] details = new string[10];
            try
            {
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    // quantit is a long, so concatenating it keeps the query shape fixed; code and
                    // invoice are bound as parameters.
                    string query = "SELECT * FROM Sales WHERE Code = @code AND Quantit = " + quantit.ToString() + " AND Invoice = @invoice";
                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        cmd.Parameters.AddWithValue("@code", code);
                        cmd.Parameters.AddWithValue("@invoice", Prt2.Get_String(key.Invoice));
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            reader.Read();
                            details[0] = reader.GetInt32(0).ToString();
                            details[1] = reader.GetString(1);
                            details[2] = reader.GetString(2);
                            details[3] = reader.GetString(3);
                            details[4] = reader.GetString(4);
                            details[5] = reader.GetString(5);
                            details[6] = reader.GetInt32(6).ToString();
                            details[7] = reader.GetString(7);
                        }
                    }
                }
                return details;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Returns the display lines of an invoice and fills a 16-slot data array. data[0] is total
        /// quantity formatted with LTool.Quantit, data[1] the total amount as plain decimal text,
        /// data[4] to data[9] the sale date, customer and four payment fields, data[13] the tax
        /// label, data[14] the raw TaxRegime and data[15] the DescountMethod. data[2] and data[3]
        /// stay null. Errors give null silently.
        /// </summary>
        public List<Sale> Sales(string invoiceNumber)
        {
            try
            {
                List<Sale> Sales = new List<Sale>();
                string dTaxRegime = "";
                string dDescountMethod = "";
                data = new string[16];
                data[0] = "0";
                data[1] = "0";
                data[4] = "";
                data[5] = "";
                data[6] = "";
                data[7] = "";
                data[8] = "";
                data[9] = "";
                data[10] = "";
                data[11] = "";
                data[12] = "";
                data[13] = "";
                data[14] = "";
                data[15] = "";

                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    string query = "SELECT * FROM Sales WHERE Invoice = @invoice";
                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        cmd.Parameters.AddWithValue("@invoice", invoiceNumber);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                decimal preparePrice = decimal.Parse(reader.GetString(5).Replace(Tool.o, Tool.r));
                                int quantit = reader.GetInt32(6);
                                Sales.Add(new Sale()
                                {
                                    QUANT = quantit.ToString(Tool.Q),
                                    DESCRICAO = reader.GetString(3),
                                    PREÇO = preparePrice.ToString(LTool.QuerencyL),
                                    PREÇO__TOTAL = Tool.Business_TotalPrice(preparePrice, quantit).ToString(LTool.QuerencyL),
                                    id = reader.GetInt32(0).ToString()
                                });
                                // Overwritten on every line, so after the loop these hold the last
                                // line's values; Add keeps them equal across the lines of an
                                // invoice.
                                data[4] = reader.GetString(9);
                                data[5] = reader.GetString(7);
                                data[6] = reader["PaymentMethod"].ToString();
                                data[7] = reader["PaymentAmount"].ToString();
                                data[8] = reader["PaymentObs"].ToString();
                                data[9] = reader["PaymentDate"].ToString();
                                dTaxRegime = reader["TaxRegime"].ToString();
                                dDescountMethod = reader["DescountMethod"].ToString();
                                data[0] = (long.Parse(data[0]) + quantit).ToString();
                                data[1] = (decimal.Parse(data[1].Replace(Tool.o, Tool.r)) + Tool.Business_TotalPrice(preparePrice, quantit)).ToString();
                            }
                        }
                    }
                }
                // Builds the tax label the same way IVA() does: Tool.IVA()[1] and then [0]
                // removed, prefixed with IVA and a space.
                data[13] = "IVA " + dTaxRegime.Replace(Tool.IVA()[1], "").Replace(Tool.IVA()[0], "");
                data[14] = dTaxRegime;
                data[15] = dDescountMethod;
                data[0] = long.Parse(data[0]).ToString(LTool.Quantit);
                data[1] = decimal.Parse(data[1].Replace(Tool.o, Tool.r)).ToString();
                // When Tool.ContainsNumber finds no number in the total text, the amount is
                // blanked.
                if (!Tool.ContainsNumber(data[1]))
                {
                    data[1] = "";
                }

                return Sales;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Asks a new Items instance whether the code belongs to the warehouse in the
        /// AllowedWarehouse setting. The report loops call it once per line, so each line makes its
        /// own lookup.
        /// </summary>
        private bool IsItemFromThisWarehouse(string itemCode)
        {
            Items items = new Items();
            return items.IsItemFromWarehouse(itemCode, Prt2.Get_String(key.AllowedWarehouse));
        }
        private void AddFilterParameters(SQLiteCommand cmd, string item, string category, string Customer, string supliyer, string day)
        {
            cmd.Parameters.AddWithValue("@item", item);
            cmd.Parameters.AddWithValue("@category", category);
            cmd.Parameters.AddWithValue("@customer", Customer);
            cmd.Parameters.AddWithValue("@supliyer", supliyer);
            cmd.Parameters.AddWithValue("@day", day);
        }
        /// <summary>
        /// Builds the full Sales query for a set of dates under the optional filters, limited to
        /// the allowed warehouse's codes. The caller binds the filter values later. Dates and codes
        /// are written into the text as quoted literals with each single quote doubled, so a code
        /// ab'c becomes 'ab''c'.
        /// </summary>
        private string queryFilterByTimeInterval(string item, string category, string Customer, string supliyer, string invoice, SelectedDatesCollection datesList)
        {
            if (!string.IsNullOrWhiteSpace(item))
            {
                item = "Name = @item AND ";
            }
            if (!string.IsNullOrWhiteSpace(category))
            {
                category = "Category = @category AND ";
            }
            if (!string.IsNullOrWhiteSpace(Customer))
            {
                Customer = "Customer = @customer AND ";
            }
            if (!string.IsNullOrWhiteSpace(supliyer))
            {
                supliyer = "Supliyer = @supliyer AND ";
            }
            if (!string.IsNullOrWhiteSpace(invoice))
            {
                invoice = "Invoice = @invoice AND ";
            }
            if (string.IsNullOrWhiteSpace(item))
            {
                item = "Name != '.' AND ";
            }
            if (string.IsNullOrWhiteSpace(category))
            {
                category = "Category != '.' AND ";
            }
            if (string.IsNullOrWhiteSpace(Customer))
            {
                Customer = "Customer != '.' AND ";
            }
            if (string.IsNullOrWhiteSpace(supliyer))
            {
                supliyer = "Supliyer != '.' AND ";
            }
            if (string.IsNullOrWhiteSpace(invoice))
            {
                invoice = "Invoice != '.' AND ";
            }
            string dates = "";
            // Each date is prepended with a trailing semicolon, so the list comes out in reverse
            // order, which does not matter inside IN. Dates are day/month/year without leading
            // zeros.
            foreach (DateTime date in datesList)
            {
                dates = date.Day.ToString() + "/" + date.Month.ToString() + "/" + date.Year.ToString() + ";" + dates;
            }

            string[] allowedCodes = Item.Codes(Prt2.Get_String(key.AllowedWarehouse));
            string sql = "SELECT * FROM Sales WHERE " + item + category + Customer + invoice + supliyer + "SaleDate IN (" +
                string.Join(", ", Tool.WordsSplit(dates, ';').Select(n => $"'{n?.Replace("'", "''")}'")) + ") AND Code IN (" +
                string.Join(", ", allowedCodes.Select(n => $"'{n?.Replace("'", "''")}'")) + ");";
            return sql;

        }
        private string queryFilterByInvoice()
        {
            string[] allowedCodes = Item.Codes(Prt2.Get_String(key.AllowedWarehouse));
            string sql = "SELECT * FROM Sales WHERE Invoice = @invoice AND Code IN (" +
                string.Join(", ", allowedCodes.Select(n => $"'{n?.Replace("'", "''")}'")) + ");";
            return sql;

        }
        private string queryFilterByDate()
        {
            string[] allowedCodes = Item.Codes(Prt2.Get_String(key.AllowedWarehouse));
            string sql = "SELECT * FROM Sales WHERE SaleDate = @date AND Code IN (" +
                string.Join(", ", allowedCodes.Select(n => $"'{n?.Replace("'", "''")}'")) + ");";
            return sql;

        }
        /// <summary>
        /// Returns a query for the lines of a month, with the int concatenated into the LIKE
        /// pattern, limited to allowed codes.
        /// </summary>
        private string queryFilterByMonth(int monthNumber)
        {
            string[] allowedCodes = Item.Codes(Prt2.Get_String(key.AllowedWarehouse));
            string sql = "SELECT * FROM Sales WHERE SaleDate LIKE '%/" + monthNumber.ToString()
                + "/%' AND Code IN (" +
                string.Join(", ", allowedCodes.Select(n => $"'{n?.Replace("'", "''")}'")) + ");";
            return sql;
        }
        /// <summary>
        /// Takes the dates as one semicolon-separated string, as stored in ReportDate for
        /// TimeIntervalSells, and splits it with Tool.WordsSplit into the quoted IN list.
        /// </summary>
        private string queryFilterByTimeInterval(string datesList)
        {
            string[] allowedCodes = Item.Codes(Prt2.Get_String(key.AllowedWarehouse));
            string sql = "SELECT * FROM Sales WHERE SaleDate IN (" +
                string.Join(", ", Tool.WordsSplit(datesList, ';').Select(n => $"'{n?.Replace("'", "''")}'")) + ") AND Code IN (" +
                string.Join(", ", allowedCodes.Select(n => $"'{n?.Replace("'", "''")}'")) + ");";
            return sql;

        }
        /// <summary>
        /// Builds the same date IN list as the filtered overload but with no item, category,
        /// customer or supplier filters.
        /// </summary>
        private string queryFilterByTimeInterval(SelectedDatesCollection datesList)
        {
            string dates = "";
            foreach (DateTime date in datesList)
            {
                dates = date.Day.ToString() + "/" + date.Month.ToString() + "/" + date.Year.ToString() + ";" + dates;
            }
            string[] allowedCodes = Item.Codes(Prt2.Get_String(key.AllowedWarehouse));
            string sql = "SELECT * FROM Sales WHERE SaleDate IN (" +
                string.Join(", ", Tool.WordsSplit(dates, ';').Select(n => $"'{n?.Replace("'", "''")}'")) + ") AND Code IN (" +
                string.Join(", ", allowedCodes.Select(n => $"'{n?.Replace("'", "''")}'")) + ");";
            return sql;

        }
        /// <summary>
        /// Returns one row per invoice on the date with its total value, total quantity and date.
        /// Through MAX it also returns one customer name even if lines differ. Only
        /// allowed-warehouse codes count.
        /// </summary>
        private string queryFilterInvoicesByDate()
        {
            string[] allowedCodes = Item.Codes(Prt2.Get_String(key.AllowedWarehouse));
            string sql = "SELECT Invoice, MAX(Customer) AS Customer, SUM(Quantit * Price) AS TotalSalesValue, SUM(Quantit) AS Quantity, MAX(SaleDate) AS LatestSaleDate FROM Sales WHERE " +
                "SaleDate = @date AND Code IN (" +
                string.Join(", ", allowedCodes.Select(n => $"'{n?.Replace("'", "''")}'")) + ") GROUP BY Invoice;";
            return sql;

        }
        /// <summary>
        /// Builds the same per-invoice aggregate for every day of a month number.
        /// </summary>
        private string queryFilterInvoicesByMonth(int monthNumber)
        {
            string[] allowedCodes = Item.Codes(Prt2.Get_String(key.AllowedWarehouse));
            string sql = "SELECT Invoice, MAX(Customer) AS Customer, SUM(Quantit * Price) AS TotalSalesValue, SUM(Quantit) AS Quantity, MAX(SaleDate) AS LatestSaleDate FROM Sales WHERE " +
                "SaleDate LIKE '%/" + monthNumber.ToString() + "/%' AND Code IN (" +
                string.Join(", ", allowedCodes.Select(n => $"'{n?.Replace("'", "''")}'")) + ") GROUP BY Invoice;";
            return sql;
        }
        /// <summary>
        /// Builds the same per-invoice aggregate over a semicolon-separated date list.
        /// </summary>
        private string queryFilterInvoicesByTimeInterval(string datesList)
        {
            string[] allowedCodes = Item.Codes(Prt2.Get_String(key.AllowedWarehouse));
            string sql = "SELECT Invoice, MAX(Customer) AS Customer, SUM(Quantit * Price) AS TotalSalesValue, SUM(Quantit) AS Quantity, MAX(SaleDate) AS LatestSaleDate FROM Sales WHERE SaleDate IN (" +
                string.Join(", ", Tool.WordsSplit(datesList, ';').Select(n => $"'{n?.Replace("'", "''")}'")) + ") AND Code IN (" +
                string.Join(", ", allowedCodes.Select(n => $"'{n?.Replace("'", "''")}'")) + ") GROUP BY Invoice;";
            return sql;

        }
        /// <summary>
        /// Builds the sales line report selected by the ReportType setting: DailySells,
        /// TimeIntervalSells or MontlySells, with ReportDate as the date, the date list or the
        /// month number. Any other type leaves sql null, the command fails, and null is returned.
        /// data gets formatted values: [0] quantity, [1] revenue, [2] number of distinct invoices,
        /// [3] summed individual cost and [4] revenue minus cost.
        /// </summary>
        public List<_Product> SalesReport()
        {
            try
            {
                List<_Product> products = new List<_Product>();
                CallAllClasses();
                int lineNumber = 0;
                // Tracks distinct invoice numbers with a Contains scan over the whole array on
                // each line. It holds 999,999 numbers; one more would overflow the index and end
                // in null.
                string[] invoicesReal = new string[999999];
                data = new string[6];
                data[0] = "0";
                data[1] = "0";
                data[3] = "0";
                data[4] = "0";
                string sql = null;
                if (Prt2.Get_String(key.ReportType) == "DailySells")
                {
                    sql = queryFilterByDate();
                }
                if (Prt2.Get_String(key.ReportType) == "TimeIntervalSells")
                {
                    sql = queryFilterByTimeInterval(Prt2.Get_String(key.ReportDate));
                }
                if (Prt2.Get_String(key.ReportType) == "MontlySells")
                {
                    sql = queryFilterByMonth(int.Parse(Prt2.Get_String(key.ReportDate)));
                }
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(sql, Conn))
                    {
                        // @date is bound for every report type, but only the daily query refers to
                        // it.
                        cmd.Parameters.AddWithValue("@date", Prt2.Get_String(key.ReportDate));
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                data[3] = (decimal.Parse(data[3]) + Item.IndividualCost(reader.GetString(1))).ToString();
                              
                                // ORDEM holds the Sales Id here, not a running counter.
                                products.Add(new _Product()
                                {
                                    ORDEM = reader.GetInt32(0),
                                    CÓDIGO = reader.GetString(1),
                                    CATEGORIA = reader.GetString(2),
                                    NOME = reader.GetString(3),
                                    UNIDADE = reader.GetString(4),
                                    PREÇO = decimal.Parse(reader.GetString(5).Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyL),
                                    QUANTIDADE = reader.GetInt32(6).ToString() + " " + reader.GetString(4),
                                    PREÇO__TOTAL = Tool.Business_TotalPrice(decimal.Parse(reader.GetString(5).Replace(Tool.o, Tool.r)), reader.GetInt32(6)).ToString(LTool.QuerencyL),
                                    CLIENTE = reader.GetString(7),
                                    FORNECEDOR = reader.GetString(8),
                                    FACTURA__RECIBO = reader.GetString(12),
                                    DATA = Tool.StringMonthDate(reader.GetString(9)),
                                });
                                if (!invoicesReal.Contains(reader.GetString(12)))
                                {
                                    invoicesReal[lineNumber] = reader.GetString(12);
                                    lineNumber++;
                                }
                                data[0] = (long.Parse(data[0]) + reader.GetInt32(6)).ToString();
                                data[1] = (decimal.Parse(data[1].Replace(Tool.o, Tool.r)) + Tool.Business_TotalPrice(decimal.Parse(reader.GetString(5).Replace(Tool.o, Tool.r)), reader.GetInt32(6))).ToString();
                            }
                        }
                    }
                }
                data[0] = long.Parse(data[0]).ToString(LTool.Quantit);
                data[2] = lineNumber.ToString(LTool.Quantit);
                // data[4] uses data[1] and data[3] while they are still plain decimal text, before
                // the lines below format them.
                data[4] = (decimal.Parse(data[1]) - decimal.Parse(data[3])).ToString(LTool.QuerencyR);
                data[3] = decimal.Parse(data[3]).ToString(LTool.QuerencyR);
                data[1] = decimal.Parse(data[1].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);
                return products;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Runs the same report over a selected date collection without reading the report
        /// settings; Reset(null, null) afterwards clears fx and closes Open-based resources.
        /// </summary>
        public List<_Product> SalesReport(SelectedDatesCollection dateTimes)
        {
            try
            {
                List<_Product> products = new List<_Product>();
                int lineNumber = 0;
                string[] invoicesReal = new string[999999];
                data = new string[6];
                data[0] = "0";
                data[1] = "0";
                data[3] = "0";
                data[4] = "0";
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(queryFilterByTimeInterval(dateTimes), Conn))
                    {
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                data[3] = (decimal.Parse(data[3]) + Item.IndividualCost(reader.GetString(1))).ToString();

                                products.Add(new _Product()
                                {
                                    ORDEM = reader.GetInt32(0),
                                    CÓDIGO = reader.GetString(1),
                                    CATEGORIA = reader.GetString(2),
                                    NOME = reader.GetString(3),
                                    UNIDADE = reader.GetString(4),
                                    PREÇO = decimal.Parse(reader.GetString(5).Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyL),
                                    QUANTIDADE = reader.GetInt32(6).ToString() + " " + reader.GetString(4),
                                    PREÇO__TOTAL = Tool.Business_TotalPrice(decimal.Parse(reader.GetString(5).Replace(Tool.o, Tool.r)), reader.GetInt32(6)).ToString(LTool.QuerencyL),
                                    CLIENTE = reader.GetString(7),
                                    FORNECEDOR = reader.GetString(8),
                                    FACTURA__RECIBO = reader.GetString(12),
                                    DATA = Tool.StringMonthDate(reader.GetString(9)),
                                });
                                if (!invoicesReal.Contains(reader.GetString(12)))
                                {
                                    invoicesReal[lineNumber] = reader.GetString(12);
                                    lineNumber++;
                                }
                                data[0] = (long.Parse(data[0]) + reader.GetInt32(6)).ToString();
                                data[1] = (decimal.Parse(data[1].Replace(Tool.o, Tool.r)) + Tool.Business_TotalPrice(decimal.Parse(reader.GetString(5).Replace(Tool.o, Tool.r)), reader.GetInt32(6))).ToString();
                            }
                        }
                    }
                }
                data[0] = long.Parse(data[0]).ToString(LTool.Quantit);
                data[2] = lineNumber.ToString(LTool.Quantit);
                data[4] = (decimal.Parse(data[1]) - decimal.Parse(data[3])).ToString(LTool.QuerencyR);
                data[3] = decimal.Parse(data[3]).ToString(LTool.QuerencyR);
                data[1] = decimal.Parse(data[1].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);
                Reset(null, null);
                return products;
            }
            catch (Exception er)
            {
                Reset(er.Message, er.ToString());
                return null;
            }
        }
        /// <summary>
        /// Lists the lines for a set of dates under optional item, category, customer and supplier
        /// filters, and fills summary state. data[0] to data[2] are the running quantity, amount
        /// and distinct invoice count, updated on each line, so they stay null when nothing
        /// matches. effectiveDays counts distinct dates, and dailySales gets one entry per date.
        /// Errors give null silently.
        /// </summary>
        public List<_Product> SalesTimeInterval(string item, string category, string Customer, string supliyer, SelectedDatesCollection dateTimes)
        {
            try
            {
                List<_Product> products = new List<_Product>();
                int lineNumber = 0;
                decimal best = 0;
                // dailySales and saleDays hold 400 days, so a 401st distinct date overflows and
                // ends the call with null; saleInvoices allows 9,999,999 invoice numbers.
                dailySales = new string[400];
                string[] saleInvoices = new string[9999999];
                int invoicesNumber = 0;
                string[] saleDays = new string[400];
                double[] dailyAmount = new double[99999];
                data = new string[99999];
                effectiveDays = 0;
                long totalQuantit = 0;
                decimal totalAmount = 0;

                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(queryFilterByTimeInterval(item, category,
                        Customer, supliyer, null, dateTimes), Conn))
                    {
                        // @invoice stays unbound because the invoice filter is passed as null and
                        // becomes a placeholder.
                        AddFilterParameters(cmd, item, category, Customer, supliyer, null);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                int quantit = reader.GetInt32(6);
                                decimal totalPrice = Tool.Business_TotalPrice(decimal.Parse(reader.GetString(5).Replace(Tool.o, Tool.r)), reader.GetInt32(6));
                                products.Add(new _Product()
                                {
                                    ORDEM = reader.GetInt32(0),
                                    CÓDIGO = reader.GetString(1),
                                    CATEGORIA = reader.GetString(2),
                                    NOME = reader.GetString(3),
                                    UNIDADE = reader.GetString(4),
                                    PREÇO = decimal.Parse(reader.GetString(5).Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyL),
                                    QUANTIDADE = reader.GetInt32(6).ToString() + " " + reader.GetString(4),
                                    PREÇO__TOTAL = Tool.Business_TotalPrice(decimal.Parse(reader.GetString(5).Replace(Tool.o, Tool.r)), reader.GetInt32(6)).ToString(LTool.QuerencyL),
                                    CLIENTE = reader.GetString(7),
                                    FORNECEDOR = reader.GetString(8),
                                    FACTURA__RECIBO = reader.GetString(12),
                                    DATA = Tool.StringMonthDate(reader.GetString(9))
                                });

                                if (!saleInvoices.Contains(reader.GetString(12)))
                                {
                                    saleInvoices[invoicesNumber] = reader.GetString(12);
                                    invoicesNumber++;
                                }
                                // A day's summary is written only from the first line read for
                                // that day: that line's quantity and amount, and the invoice count
                                // reached so far, not the day's totals.
                                if (!saleDays.Contains(reader["SaleDate"].ToString()))
                                {
                                    saleDays[effectiveDays] = reader["SaleDate"].ToString();
                                    effectiveDays++;
                                    // best compares only the first line of each new day, so
                                    // data[3] holds the date whose first-read line had the largest
                                    // total; first lines of 80 and 120 on two days pick the second
                                    // day.
                                    if (totalPrice > best)
                                    {
                                        best = totalPrice;
                                        data[3] = Tool.StringMonthDate(reader["SaleDate"].ToString());
                                    }
                                    dailySales[effectiveDays - 1] = Tool.StringMonthDate(reader["SaleDate"].ToString()) + "  -Items: " + quantit.ToString(LTool.Quantit) + ";  -Amount: " + totalPrice.ToString(LTool.QuerencyR) + ";  -Invoices: " + invoicesNumber.ToString(LTool.Quantit);
                                }
                                data[0] = (totalQuantit += quantit).ToString(LTool.Quantit);
                                data[1] = (totalAmount += totalPrice).ToString(LTool.QuerencyR);
                                data[2] = invoicesNumber.ToString(LTool.Quantit);
                                lineNumber++;
                            }
                        }
                    }
                }
                // With no matching lines data[3] is still null, so the text ends right after the
                // colon.
                data[3] = "Highest sales day: " + data[3];
                return products;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Builds a per-customer line report driven by the ReportType setting: DailyCustomers loads
        /// one date and MontlyCustomers one month from ReportDate. For any other type nothing is
        /// loaded, reading loader throws, and null is returned. data[0] and data[1] end as the
        /// formatted total quantity and amount.
        /// </summary>
        public List<CustomerProduct> CustomersReport(string CustomerName)
        {
            try
            {
                List<CustomerProduct> products = new List<CustomerProduct>();
                Reset(null, null);
                data = new string[5];
                data[0] = "0";
                data[1] = "0";
                if (Prt2.Get_String(key.ReportType) == "DailyCustomers")
                {
                    LoadCustomersByDate(CustomerName, Prt2.Get_String(key.ReportDate));
                }
                if (Prt2.Get_String(key.ReportType) == "MontlyCustomers")
                {
                    LoadCustomersByMonth(CustomerName, int.Parse(Prt2.Get_String(key.ReportDate)));
                }
                while (loader.Read())
                {
                    products.Add(new CustomerProduct()
                    {
                        ORDEM = loader.GetInt32(0),
                        CÓDIGO = loader.GetString(1),
                        CATEGORIA = loader.GetString(2),
                        NOME = loader.GetString(3),
                        UNIDADE = loader.GetString(4),
                        PREÇO = decimal.Parse(loader.GetString(5).Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyL),
                        QUANTIDADE = loader.GetInt32(6).ToString() + " " + loader.GetString(4),
                        PREÇO__TOTAL = Tool.Business_TotalPrice(decimal.Parse(loader.GetString(5).Replace(Tool.o, Tool.r)), loader.GetInt32(6)).ToString(LTool.QuerencyL),
                        FACTURA__RECIBO = loader.GetString(12),
                        DATA = Tool.StringMonthDate(loader.GetString(9)),
                    });
                    data[0] = (long.Parse(data[0]) + loader.GetInt32(6)).ToString();
                    data[1] = (decimal.Parse(data[1].Replace(Tool.o, Tool.r)) + Tool.Business_TotalPrice(decimal.Parse(loader.GetString(5).Replace(Tool.o, Tool.r)), loader.GetInt32(6))).ToString();
                }
                data[0] = long.Parse(data[0]).ToString(LTool.Quantit);
                data[1] = decimal.Parse(data[1].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);
                // Closes the reader used for the report and clears fx.
                Reset(null, null);
                return products;
            }
            catch (Exception er)
            {
                Reset(er.Message, er.ToString());
                return null;
            }
        }
        /// <summary>
        /// Builds the invoice summary list for the DailyInvoices, TimeIntervalInvoices or
        /// MontlyInvoices report type, one row per invoice with its warehouse-filtered quantity and
        /// value. ORDEM counts from 1. data[0] is the total quantity, data[1] the total value and
        /// data[2] the invoice count, all formatted at the end. An unknown type leaves sql null,
        /// and the error is shown.
        /// </summary>
        public List<Invoice> LoadInvoices()
        {
            try
            {
                List<Invoice> invoices = new List<Invoice>();
                data = new string[5];
                data[0] = "0";
                data[1] = "0";
                data[2] = "0";
                int lineNumber = 1;
                string sql = null;

                if (Prt2.Get_String(key.ReportType) == "DailyInvoices")
                {
                    sql = queryFilterInvoicesByDate();
                }
                if (Prt2.Get_String(key.ReportType) == "TimeIntervalInvoices")
                {
                    sql = queryFilterInvoicesByTimeInterval(Prt2.Get_String(key.ReportDate));
                }
                if (Prt2.Get_String(key.ReportType) == "MontlyInvoices")
                {
                    sql = queryFilterInvoicesByMonth(int.Parse(Prt2.Get_String(key.ReportDate)));
                }
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(sql, Conn))
                    {
                        cmd.Parameters.AddWithValue("@date", Prt2.Get_String(key.ReportDate));
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // The SUM columns come back as SQLite numbers; going through
                                // ToString and Parse turns them into int and decimal.
                                int quantit = int.Parse(reader["Quantity"].ToString());
                                decimal price = decimal.Parse(reader["TotalSalesValue"].ToString());
                                invoices.Add(new Invoice()
                                {
                                    ORDEM = lineNumber++,
                                    FACTURA__RECIBO = reader["Invoice"].ToString(),
                                    QUANTIDADE__DE__ITEMS = quantit.ToString(Tool.Q),
                                    MARGEN__RECEITA = price.ToString(LTool.QuerencyL),
                                    CLIENTE = reader["Customer"].ToString(),
                                    DATA = Tool.StringMonthDate(reader["LatestSaleDate"].ToString()),
                                });
                                data[0] = (long.Parse(data[0]) + quantit).ToString();
                                data[1] = (decimal.Parse(data[1].Replace(Tool.o, Tool.r)) + price).ToString();
                                // lineNumber was post-incremented above, so subtracting one gives
                                // the rows added so far.
                                data[2] = (lineNumber - 1).ToString();
                            }
                        }
                    }
                }
                data[0] = long.Parse(data[0]).ToString(Tool.Q);
                data[1] = decimal.Parse(data[1].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);
                data[2] = long.Parse(data[2]).ToString(Tool.Q);
                return invoices;
            }
            catch (Exception er)
            {
                MessageBox.Show(er.ToString());
                return null;
            }
        }
        /// <summary>
        /// Builds the proforma summary list. After the load chosen by DailyProformas or
        /// MontlyProformas, it walks the numbers from Report.Proformas() and reloads each with
        /// LoadProformas, which reopens and replaces loader, then sums the warehouse-filtered
        /// lines. Customer and date come from the last line counted. A proforma with no counted
        /// line still gets a row with zero totals and empty customer and date.
        /// </summary>
        public List<Proforma> LoadProformas()
        {
            try
            {
                List<Proforma> Proformas = new List<Proforma>();
                Reset(null, null);
                data = new string[5];
                data[0] = "0";
                data[1] = "0";
                data[2] = "0";
                int lineNumber = 1;
                if (Prt2.Get_String(key.ReportType) == "DailyProformas")
                {
                    LoadProformasByDate(Prt2.Get_String(key.ReportDate));
                }
                if (Prt2.Get_String(key.ReportType) == "MontlyProformas")
                {
                    LoadProformasByMonth(int.Parse(Prt2.Get_String(key.ReportDate)));
                }
                foreach (string proformaNumber in Report.Proformas())
                {
                    decimal actualTotalPrice = 0;
                    int actualTotalQuantit = 0;
                    string saleCustomer = "";
                    string saleDate = "";
                    LoadProformas(proformaNumber);
                    while (loader.Read())
                    {
                        if(!IsItemFromThisWarehouse(loader.GetString(1)))
                        {
                            continue;
                        }
                        actualTotalPrice = actualTotalPrice + Tool.Business_TotalPrice(decimal.Parse(loader.GetString(5).Replace(Tool.o, Tool.r)), loader.GetInt32(6));
                        actualTotalQuantit = actualTotalQuantit + loader.GetInt32(6);
                        saleCustomer = loader.GetString(7);
                        saleDate = loader.GetString(9);
                    }
                    Proformas.Add(new Proforma()
                    {
                        ORDEM = lineNumber++,
                        PROFORMA = proformaNumber,
                        QUANTIDADE__DE__ITEMS = Tool.Num(actualTotalQuantit),
                        MARGEN__RECEITA = actualTotalPrice.ToString(LTool.QuerencyL),
                        CLIENTE = saleCustomer,
                        DATA = Tool.StringMonthDate(saleDate),
                    });
                    data[0] = (long.Parse(data[0]) + actualTotalQuantit).ToString();
                    data[1] = (decimal.Parse(data[1].Replace(Tool.o, Tool.r)) + actualTotalPrice).ToString();
                    data[2] = (lineNumber - 1).ToString();
                    // Closes this proforma's reader before the next number is loaded.
                    Reset(null, null);
                }
                data[0] = long.Parse(data[0]).ToString(Tool.Q);
                data[1] = decimal.Parse(data[1].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);
                data[2] = long.Parse(data[2]).ToString(Tool.Q);
                return Proformas;
            }
            catch (Exception er)
            {
                Reset(er.Message, er.ToString());
                return null;
            }
        }
        /// <summary>
        /// Builds the guia summary list the same way as LoadProformas, from Report.Guias() and
        /// LoadGuias, with the DailyGuias and MontlyGuias types; data[0] to data[2] hold quantity,
        /// value and row count.
        /// </summary>
        public List<Guia> LoadGuias()
        {
            try
            {
                List<Guia> Guias = new List<Guia>();
                Reset(null, null);
                data = new string[5];
                data[0] = "0";
                data[1] = "0";
                data[2] = "0";
                int lineNumber = 1;
                if (Prt2.Get_String(key.ReportType) == "DailyGuias")
                {
                    LoadGuiasByDate(Prt2.Get_String(key.ReportDate));
                }
                if (Prt2.Get_String(key.ReportType) == "MontlyGuias")
                {
                    LoadGuiasByMonth(int.Parse(Prt2.Get_String(key.ReportDate)));
                }
                foreach (string guiaNumber in Report.Guias())
                {
                    decimal actualTotalPrice = 0;
                    int actualTotalQuantit = 0;
                    string saleCustomer = "";
                    string saleDate = "";
                    LoadGuias(guiaNumber);
                    while (loader.Read())
                    {
                        if (!IsItemFromThisWarehouse(loader.GetString(1)))
                        {
                            continue;
                        }
                        actualTotalPrice = actualTotalPrice + Tool.Business_TotalPrice(decimal.Parse(loader.GetString(5).Replace(Tool.o, Tool.r)), loader.GetInt32(6));
                        actualTotalQuantit = actualTotalQuantit + loader.GetInt32(6);
                        saleCustomer = loader.GetString(7);
                        saleDate = loader.GetString(9);
                    }
                    Guias.Add(new Guia()
                    {
                        ORDEM = lineNumber++,
                        GUIA = guiaNumber,
                        QUANTIDADE__DE__ITEMS = Tool.Num(actualTotalQuantit),
                        MARGEN__RECEITA = actualTotalPrice.ToString(LTool.QuerencyL),
                        CLIENTE = saleCustomer,
                        DATA = Tool.StringMonthDate(saleDate)
                    });
                    data[0] = (long.Parse(data[0]) + actualTotalQuantit).ToString();
                    data[1] = (decimal.Parse(data[1].Replace(Tool.o, Tool.r)) + actualTotalPrice).ToString();
                    data[2] = (lineNumber - 1).ToString();
                    // Closes this guia's reader before the next number is loaded.
                    Reset(null, null);
                }
                data[0] = long.Parse(data[0]).ToString(Tool.Q);
                data[1] = decimal.Parse(data[1].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);
                data[2] = long.Parse(data[2]).ToString(Tool.Q);
                return Guias;
            }
            catch (Exception er)
            {
                Reset(er.Message, er.ToString());
                return null;
            }
        }
        /// <summary>
        /// Builds per-invoice rows for the numbers from Report.CustomerInvoices(); each invoice is
        /// reloaded through LoadByInvoices and summed over its allowed-warehouse lines. data[0] to
        /// data[2] hold total quantity, total value and row count.
        /// </summary>
        public List<Customer> Customers()
        {
            try
            {
                List<Customer> Invoices = new List<Customer>();
                data = new string[5];
                data[0] = "0";
                data[1] = "0";
                data[2] = "0";
                Reset(null, null);
                int lineNumber = 1;
                foreach (string invoice in Report.CustomerInvoices())
                {
                    decimal actualTotalPrice = 0;
                    int actualTotalQuantit = 0;
                    string saleDate = "";


                    LoadByInvoices(invoice);
                    while (loader.Read())
                    {
                        if (!IsItemFromThisWarehouse(loader.GetString(1)))
                        {
                            continue;
                        }
                        actualTotalPrice = actualTotalPrice + Tool.Business_TotalPrice(decimal.Parse(loader.GetString(5).Replace(Tool.o, Tool.r)), loader.GetInt32(6));
                        actualTotalQuantit = actualTotalQuantit + loader.GetInt32(6);
                        saleDate = loader.GetString(9);
                    }
                    Invoices.Add(new Customer()
                    {
                        ORDEM = lineNumber++,
                        FACTURA__RECIBO = invoice,
                        QUANTIDADE__DE__ITEMS = Tool.Num(actualTotalQuantit),
                        MARGEN__RECEITA = actualTotalPrice.ToString(LTool.QuerencyL),
                        DATA = Tool.StringMonthDate(saleDate),
                    });
                    data[0] = (long.Parse(data[0]) + actualTotalQuantit).ToString();
                    data[1] = (decimal.Parse(data[1].Replace(Tool.o, Tool.r)) + actualTotalPrice).ToString();
                    data[2] = (lineNumber - 1).ToString();
                }
                data[0] = long.Parse(data[0]).ToString(Tool.Q);
                data[1] = decimal.Parse(data[1].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);
                data[2] = long.Parse(data[2]).ToString(Tool.Q);
                Reset(null, null);
                return Invoices;
            }
            catch (Exception er)
            {
                Reset(er.Message, er.ToString());
                return null;
            }
        }
        /// <summary>
        /// Reads the loader left by an earlier Open-based load and queries nothing itself, so the
        /// caller must run such a load first; CallAllClasses keeps that reader open. Quantity and
        /// amount accumulate across rows, so each row shows the running total up to its line: lines
        /// worth 20 and 5 show 20 on the first row and 25 on the second.
        /// </summary>
        public List<AllCustomers> CustomersLoad()
        {
            try
            {
                List<AllCustomers> Invoices = new List<AllCustomers>();
                CallAllClasses();
                data = new string[5];
                data[0] = "0";
                data[1] = "0";
                int lineNumber = 1;
                decimal actualTotalPrice = 0;
                int actualTotalQuantit = 0;
                string saleDate = "";
                string saleCustomer = "";
                string invoice = "";
                while (loader.Read())
                {
                    if (!IsItemFromThisWarehouse(loader.GetString(1)))
                    {
                        continue;
                    }
                    actualTotalPrice = actualTotalPrice + Tool.Business_TotalPrice(decimal.Parse(loader.GetString(5).Replace(Tool.o, Tool.r)), loader.GetInt32(6));
                    actualTotalQuantit = actualTotalQuantit + loader.GetInt32(6);
                    saleCustomer = loader.GetString(7);
                    saleDate = loader.GetString(9);
                    Invoices.Add(new AllCustomers()
                    {
                        ORDEM = lineNumber++,
                        FACTURA__RECIBO = loader.GetString(12),
                        CLIENTE = saleCustomer,
                        QUANTIDADE__DE__ITEMS = Tool.Num(actualTotalQuantit),
                        MARGEN__RECEITA = actualTotalPrice.ToString(LTool.QuerencyL),
                        DATA = Tool.StringMonthDate(loader.GetString(9)),
                    });
                }
                Reset(null, null);
                return Invoices;
            }
            catch (Exception er)
            {
                Reset(er.Message, er.ToString());
                return null;
            }
        }
        /// <summary>
        /// Sums Business_TotalPrice over allowed-warehouse lines whose Invoice contains target
        /// anywhere, because the value is wrapped in %: target 12 matches 0000012, 0000120 and
        /// 0001234. Returns the formatted sum, or the text Account fail on error.
        /// </summary>
        public string Account(string target)
        {
            decimal result;
            try
            {
                result = 0;
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    string[] allowedCodes = Item.Codes(Prt2.Get_String(key.AllowedWarehouse));
                    string query = "SELECT * FROM Sales WHERE Invoice LIKE @target AND Code IN (" +
                        string.Join(", ", allowedCodes.Select(n => $"'{n?.Replace("'", "''")}'")) + ");";
                    using (SQLiteCommand cmd = new SQLiteCommand(query, Conn))
                    {
                        cmd.Parameters.AddWithValue("@target", "%" + target + "%");
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                result = result + Tool.Business_TotalPrice(decimal.Parse(reader.GetString(5).Replace(Tool.o, Tool.r)), reader.GetInt32(6));
                            }
                        }
                    }
                }
                return result.ToString(LTool.QuerencyR);
            }
            catch (Exception)
            {
                return "Account fail";
            }
        }
        /// <summary>
        /// Returns the lines of one invoice limited to the allowed warehouse, with data[0] and
        /// data[1] set to the formatted total quantity and amount; errors give null silently.
        /// </summary>
        public List<Product_> Bill(string invoice)
        {
            try
            {
                List<Product_> products = new List<Product_>();
                billCode = "";
                data = new string[5];
                data[0] = "0";
                data[1] = "0";
                using (SQLiteConnection Conn = new SQLiteConnection(OpenConnection()))
                {
                    Conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(queryFilterByInvoice(), Conn))
                    {
                        cmd.Parameters.AddWithValue("@invoice", invoice);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                products.Add(new Product_()
                                {
                                    CÓDIGO = reader.GetString(1),
                                    CATEGORIA = reader.GetString(2),
                                    NOME = reader.GetString(3),
                                    UNIDADE = reader.GetString(4),
                                    PREÇO = decimal.Parse(reader.GetString(5).Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyL),
                                    QUANTIDADE = reader.GetInt32(6).ToString() + " " + reader.GetString(4),
                                    PREÇO__TOTAL = Tool.Business_TotalPrice(decimal.Parse(reader.GetString(5).Replace(Tool.o, Tool.r)), reader.GetInt32(6)).ToString(LTool.QuerencyL)
                                });
                                data[0] = (long.Parse(data[0]) + reader.GetInt32(6)).ToString();
                                data[1] = (decimal.Parse(data[1].Replace(Tool.o, Tool.r)) + Tool.Business_TotalPrice(decimal.Parse(reader.GetString(5).Replace(Tool.o, Tool.r)), reader.GetInt32(6))).ToString();
                            }
                        }
                    }
                }
                data[0] = long.Parse(data[0]).ToString(LTool.Quantit);
                data[1] = decimal.Parse(data[1].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);
                billCode = invoice;
                return products;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Row type for SalesReport and SalesTimeInterval. ORDEM carries the Sales Id, and the
        /// other values are preformatted text; DisplayName gives each property its header text.
        /// </summary>
        public class _Product
        {
            [DisplayName("ORDEM")]
            public int ORDEM { get; set; }
            [DisplayName("CÓDIGO")]
            public string CÓDIGO { get; set; }
            [DisplayName("NOME")]
            public string NOME { get; set; }
            [DisplayName("CATEGORIA")]
            public string CATEGORIA { get; set; }
            [DisplayName("UNIDADE")]
            public string UNIDADE { get; set; }
            [DisplayName("PREÇO")]
            public string PREÇO { get; set; }
            [DisplayName("QUANT")]
            public string QUANTIDADE { get; set; }
            [DisplayName("PREÇO TOTAL")]
            public string PREÇO__TOTAL { get; set; }
            [DisplayName("NOME DO CLIENTE")]
            public string CLIENTE { get; set; }
            [DisplayName("FORNECEDOR")]
            public string FORNECEDOR { get; set; }
            [DisplayName("FACTURA / RECIBO ")]
            public string FACTURA__RECIBO { get; internal set; }
            [DisplayName("DATA")]
            public string DATA { get; set; }
        }
        /// <summary>
        /// Row type for LoadGuias: one line per guia with its quantity and amount totals as text.
        /// </summary>
        public class Guia
        {
            [DisplayName("ORDEM")]
            public int ORDEM { get; set; }
            [DisplayName("GUIA")]
            public string GUIA { get; set; }
            [DisplayName("QUANT DE ITENS")]
            public string QUANTIDADE__DE__ITEMS { get; set; }
            [DisplayName("MARGEM / RECEITA")]
            public string MARGEN__RECEITA { get; set; }
            [DisplayName("NOME DO CLIENTE")]
            public string CLIENTE { get; set; }
            [DisplayName("DATA")]
            public string DATA { get; set; }
        }
        /// <summary>
        /// Row type for LoadProformas, holding the same totals as Guia, keyed by proforma number.
        /// </summary>
        public class Proforma
        {
            [DisplayName("ORDEM")]
            public int ORDEM { get; set; }
            [DisplayName("PROFORMA")]
            public string PROFORMA { get; set; }
            [DisplayName("QUANT DE ITENS")]
            public string QUANTIDADE__DE__ITEMS { get; set; }
            [DisplayName("MARGEM / RECEITA")]
            public string MARGEN__RECEITA { get; set; }
            [DisplayName("NOME DO CLIENTE")]
            public string CLIENTE { get; set; }
            [DisplayName("DATA")]
            public string DATA { get; set; }
        }
        /// <summary>
        /// Row type for LoadInvoices; ORDEM here is a running counter starting at 1.
        /// </summary>
        public class Invoice
        {
            [DisplayName("ORDEM")]
            public int ORDEM { get; set; }
            [DisplayName("FACTURA / RECIBO")]
            public string FACTURA__RECIBO { get; set; }
            [DisplayName("QUANT DE ITENS")]
            public string QUANTIDADE__DE__ITEMS { get; set; }
            [DisplayName("MARGEM / RECEITA")]
            public string MARGEN__RECEITA { get; set; }
            [DisplayName("NOME DO CLIENTE")]
            public string CLIENTE { get; set; }
            [DisplayName("DATA")]
            public string DATA { get; set; }
        }
        /// <summary>
        /// Row type for Customers(). Its name hides LocalLibrary.Customer inside Salles, which is
        /// why the Customr field spells out the namespace.
        /// </summary>
        public class Customer
        {
            [DisplayName("ORDEM")]
            public int ORDEM { get; set; }
            [DisplayName("FACTURA / RECIBO")]
            public string FACTURA__RECIBO { get; set; }
            [DisplayName("QUANT DE ITENS")]
            public string QUANTIDADE__DE__ITEMS { get; set; }
            [DisplayName("MARGEM / RECEITA")]
            public string MARGEN__RECEITA { get; set; }
            [DisplayName("DATA")]
            public string DATA { get; set; }
        }
        /// <summary>
        /// Row type for CustomersReport: like _Product without the customer and supplier columns.
        /// </summary>
        public class CustomerProduct
        {
            [DisplayName("ORDEM")]
            public int ORDEM { get; set; }
            [DisplayName("CÓDIGO")]
            public string CÓDIGO { get; set; }
            [DisplayName("NOME")]
            public string NOME { get; set; }
            [DisplayName("CATEGORIA")]
            public string CATEGORIA { get; set; }
            [DisplayName("UNIDADE")]
            public string UNIDADE { get; set; }
            [DisplayName("PREÇO")]
            public string PREÇO { get; set; }
            [DisplayName("QUANT")]
            public string QUANTIDADE { get; set; }
            [DisplayName("PREÇO TOTAL")]
            public string PREÇO__TOTAL { get; set; }
            [DisplayName("FACTURA / RECIBO")]
            public string FACTURA__RECIBO { get; set; }
            [DisplayName("DATA")]
            public string DATA { get; set; }
        }
        /// <summary>
        /// Row type for Bill; ORDEM is declared, but Bill leaves it at 0.
        /// </summary>
        public class Product_
        {
            [DisplayName("ORDEM")]
            public int ORDEM { get; set; }
            [DisplayName("CÓDIGO")]
            public string CÓDIGO { get; set; }
            [DisplayName("NOME")]
            public string NOME { get; set; }
            [DisplayName("CATEGORIA")]
            public string CATEGORIA { get; set; }
            [DisplayName("UNIDADE")]
            public string UNIDADE { get; set; }
            [DisplayName("PREÇO")]
            public string PREÇO { get; set; }
            [DisplayName("QUANT")]
            public string QUANTIDADE { get; set; }
            [DisplayName("PREÇO TOTAL")]
            public string PREÇO__TOTAL { get; set; }
        }
        /// <summary>
        /// Invoice line returned by Sales(invoice), with quantity and prices already formatted.
        /// </summary>
        public class Sale
        {
            [DisplayName("QUANT")]
            public string QUANT { get; set; }
            [DisplayName("DESCRICAO")]
            public string DESCRICAO { get; set; }
            [DisplayName("PREÇO")]
            public string PREÇO { get; set; }
            [DisplayName("PREÇO TOTAL")]
            public string PREÇO__TOTAL { get; set; }
            /// <summary>
            /// Carries the Sales Id as text and has no DisplayName.
            /// </summary>
            public string id { get; set; }
        }
        /// <summary>
        /// Row type for CustomersLoad, whose quantity and amount columns are running totals.
        /// </summary>
        public class AllCustomers
        {
            [DisplayName("QUANT")]
            public int ORDEM { get; set; }
            [DisplayName("FACTURA / RECIBO")]
            public string FACTURA__RECIBO { get; set; }
            [DisplayName("NOME DO CLIENTE")]
            public string CLIENTE { get; set; }
            [DisplayName("QUANT DE ITENS")]
            public string QUANTIDADE__DE__ITEMS { get; set; }
            [DisplayName("MARGEN / RECEITA")]
            public string MARGEN__RECEITA { get; set; }
            [DisplayName("DATA")]
            public string DATA { get; set; }
        }
    }
}
