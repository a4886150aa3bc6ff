/*
 * Stores and reads cost-invoice lines in a SQLite file named csts.db inside the folder given by
 * the financial-year setting. Every database method goes through Open, which first calls Reset to
 * close whatever command, reader and connection the previous call left, and which refuses to
 * connect under a basic license. Read methods leave loader open for the caller to walk, and the
 * caller ends with Reset. The list methods walk Load twice, first counting distinct values, then
 * filling an exactly sized array. Inserts and deletes act on the invoice number held in the
 * Properts settings, and LoadCostInvoices totals that invoice's lines into data.
 */
using generalTools;
using LocalLibrary;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Windows;

namespace LocalLibrary
{
    /// <summary>
    /// Keeps one connection, one command and one reader at a time in fields, so calls on one
    /// instance must run one after another.
    /// </summary>
    public class CostInvoiceMaker
    {
        /// <summary>
        /// fx holds full exception text and sx a short message, both overwritten by every Reset;
        /// Open also puts a license message in sx.
        /// </summary>
        public string fx, sx;
        /// <summary>
        /// Filled by LoadCostInvoices: [0] total price text, [1] total quantity text, and [2] to
        /// [9] the header fields of the last line read.
        /// </summary>
        public string[] data;
        public class CostItens
        {
            public string QUANT { get; set; }
            public string DESCRIPTION { get; set; }
            public string PRICE { get; set; }
            public string TOTAL_PRICE { get; set; }
        }
        /// <summary>
        /// Returns the four fixed names Salary, Electricity, Maintnance and Fuel, followed by the
        /// distinct stored CostDesignation values not already among them; returns null on error.
        /// </summary>
        public string[] CostsList()
        {
            try
            {
                string[] strs = new string[99999];
                long test = 0;
                Load();
                while (loader.Read())
                {
                    string cost = loader["CostDesignation"].ToString();
                    if (!strs.Contains(cost)) { strs[test] = cost; test += 1; }
                }
                // Room for the four fixed names plus every distinct stored name. A stored name
                // equal to a fixed one is skipped in the second pass, so a slot at the end stays
                // null: stored Fuel and Rent give length 6 with index 5 null.
                strs = new string[test + 4];

                test = 4;
                strs[0] = "Salary";
                strs[1] = "Electricity";
                strs[2] = "Maintnance";
                strs[3] = "Fuel";
                // Calling Load again is possible because its Open calls Reset, which closes the
                // first reader before a new one starts.
                Load();
                while (loader.Read())
                {
                    string cost = loader["CostDesignation"].ToString();
                    if (!strs.Contains(cost)) { strs[test] = cost; test += 1; }
                }
                Reset(null, null);
                return strs;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                return null;
            }
        }
        /// <summary>
        /// Distinct month values taken from CostDate through Tool.MonthFromIntDate, using the same
        /// two passes as CostsList but without fixed entries.
        /// </summary>
        public string[] Months()
        {
            try
            {
                string[] strs = new string[99999];
                int test = 0;
                Load();
                while (loader.Read())
                {
                    string cost = Tool.MonthFromIntDate(loader["CostDate"].ToString());
                    if (!strs.Contains(cost)) { strs[test] = cost; test += 1; }
                }
                strs = new string[test];

                test = 0;
                Load();
                while (loader.Read())
                {
                    string cost = Tool.MonthFromIntDate(loader["CostDate"].ToString());
                    if (!strs.Contains(cost)) { strs[test] = cost; test += 1; }
                }
                Reset(null, null);
                return strs;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                return null;
            }
        }
        /// <summary>
        /// Distinct CostCode values, collected with the same two passes.
        /// </summary>
        public string[] Codes()
        {
            try
            {
                string[] strs = new string[99999];
                long test = 0;
                Load();
                while (loader.Read())
                {
                    string cost = loader["CostCode"].ToString();
                    if (!strs.Contains(cost)) { strs[test] = cost; test += 1; }
                }
                strs = new string[test];
                test = 0;
                Load();
                while (loader.Read())
                {
                    string cost = loader["CostCode"].ToString();
                    if (!strs.Contains(cost)) { strs[test] = cost; test += 1; }
                }
                Reset(null, null);
                return strs;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                return null;
            }
        }
        /// <summary>
        /// Open sets this true under a basic license; nothing in this class sets it back to false.
        /// </summary>
        public bool licenseExpired = false;

        Security Security = new Security();
        Items Item = new Items();
        Actions Action = new Actions();

        /// <summary>
        /// Returns false under a basic license without making a connection; callers in this class
        /// do not check the result.
        /// </summary>
        private bool Open()
        {
            try
            {
                // Resetting first closes the previous reader and connection, and it also clears fx
                // and sx.
                Reset(null, null);
                if (License.IsBasic())
                {
                    sx = "Caro Usuario! Active a licensa Profissional";
                    licenseExpired = true;
                    return false;
                }
                // Path built from the FinancialYear setting: a setting of Year1 gives Data
                // Source=Year1/csts.db.
                Conn = new SQLiteConnection("Data Source=" + Prt2.Get_String(key.FinancialYear) + "/csts.db");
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
        /// Connection state shared by every method; Reset closes and disposes it.
        /// </summary>
        System.Data.SQLite.SQLiteCommand Cmd;
        System.Data.SQLite.SQLiteConnection Conn;
        /// <summary>
        /// Left open by the Load methods for callers to iterate; Reset closes it.
        /// </summary>
        public System.Data.SQLite.SQLiteDataReader loader;
        Property Prt = new Property();
        Properts Prt2 = new Properts();
        LocalTools LTool = new LocalTools();
        Tools Tool = new Tools();
        Licenses License = new Licenses();
        /// <summary>
        /// Opens the rows with this CostCode, with a null code treated as an empty string, and
        /// leaves loader open.
        /// </summary>
        public void Load(string code)
        {
            try
            {
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM CostInvoices WHERE CostCode = @code";
                Cmd.Parameters.AddWithValue("@code", code ?? "");
                loader = Cmd.ExecuteReader();
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                MessageBox.Show(fx);
            }
        }
        /// <summary>
        /// Matches CostDate text that holds the month between slashes, so 3 gives LIKE '%/3/%'.
        /// Errors are recorded in fx and sx but not shown.
        /// </summary>
        public void LoadByMonth(int month)
        {
            try
            {
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM CostInvoices WHERE CostDate LIKE '%/" + month + "/%'";
                loader = Cmd.ExecuteReader();
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
            }
        }
        /// <summary>
        /// Each cleanup step has its own try, so a null or already-closed object does not stop the
        /// rest, and the reader closes before the connection. The helper objects are then rebuilt
        /// and Tool.Library and LTool.Library run again.
        /// </summary>
        public void Reset(string xshort, string xfull)
        {
            fx = xfull;
            sx = xshort;
            try { Cmd.Reset(); }
            catch (Exception) { }
            try { Cmd.Dispose(); }
            catch (Exception) { }
            try { loader.Close(); }
            catch (Exception) { }
            try { Conn.Close(); }
            catch (Exception) { }
            try { Conn.Dispose(); }
            catch (Exception) { }
            License = new Licenses();
            Action = new Actions();
            Item = new Items();
            Tool = new Tools();
            Prt = new Property();
            LTool = new LocalTools();
            Prt2 = new Properts();
            Security = new Security();
            Tool.Library();
            LTool.Library();
        }
        /// <summary>
        /// Adds one line to the invoice number currently held in Properts, with State 1 and a dash
        /// in UpdateDateTime and in columns B to I. It returns true whenever no exception occurs; a
        /// zero row count only shows a message.
        /// </summary>
        public bool InvoiceItensAdd(string costCode, string costDepartment, string costDesignation, string costDescription,
            string costDate, string itemName, string itemPrice, string quantit, string itemSupplier, string invoiceDate)
        {
            try
            {
                Open();
                // Spaces, LTool.o and the currency text are removed, and the rest is parsed and
                // written back as a plain decimal string; text that does not parse ends in the
                // catch and returns false.
                itemPrice = decimal.Parse(itemPrice.Replace(" ", "").Replace(LTool.o, "").Replace(Prt.Get_String(key.Currency), "")).ToString();
                Cmd = Conn.CreateCommand();
                // Dates, price and quantity are inserted as literals after conversion and parsing,
                // with quantity parsed as a long once LTool.o is removed; text from the caller
                // goes through parameters.
                Cmd.CommandText = "INSERT INTO CostInvoices (Id, CostCode, CostDepartment, CostDesignation, costDescription, CostDate, ItemName, " +
                    "ItemPrice, ItemQuantit, ItemSupplier, Invoice, State, InvoiceDate, AddDateTime, UpdateDateTime, UserName, B, C, D, E, F, G, H, I) VALUES " +
                    "(null, " +
                    "@costCode, " +
                    "@costDepartment, " +
                    "@costDesignation, " +
                    "@costDescription, " +
                    "'" + Tool.IntMonthDate(costDate) + "', " +
                    "@itemName, " +
                    "'" + itemPrice + "', " +
                    "" + long.Parse(quantit.Replace(LTool.o, "")) + ", " +
                    "@itemSupplier, " +
                    "@invoice, " +
                    "'1', " +
                    "'" + Tool.IntMonthDate(invoiceDate) + "', " +
                    "'" + Tool.DateAndTime() + "', " +
                    "'-', " +
                    "@userName, " +
                    "'-', " +
                    "'-', " +
                    "'-', " +
                    "'-', " +
                    "'-', " +
                    "'-', " +
                    "'-', " +
                    "'-');";
                // Null inputs are stored as empty strings.
                Cmd.Parameters.AddWithValue("@costCode", costCode ?? "");
                Cmd.Parameters.AddWithValue("@costDepartment", costDepartment ?? "");
                Cmd.Parameters.AddWithValue("@costDesignation", costDesignation ?? "");
                Cmd.Parameters.AddWithValue("@costDescription", costDescription ?? "");
                Cmd.Parameters.AddWithValue("@itemName", itemName ?? "");
                Cmd.Parameters.AddWithValue("@itemSupplier", itemSupplier ?? "");
                Cmd.Parameters.AddWithValue("@invoice", Prt2.Get_String(key.Invoice) ?? "");
                Cmd.Parameters.AddWithValue("@userName", Security.CurrentUser() ?? "");
                if (Cmd.ExecuteNonQuery() <= 0)
                {
                    MessageBox.Show("Fail to add invoice.", system.PosWare.ToString(), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
                Reset(null, null);
                return true;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                MessageBox.Show(this.fx, system.PosWare.ToString(), MessageBoxButton.OK, MessageBoxImage.Stop);
                return false;
            }
        }
        /// <summary>
        /// Opens every row and leaves loader open; it returns false only when an exception is
        /// caught.
        /// </summary>
        public bool Load()
        {
            try
            {
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM CostInvoices";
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
        /// A blank invoice is replaced by ".", so the query then finds only rows whose Invoice is
        /// exactly ".".
        /// </summary>
        public bool InvoicesLoad(string invoice)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(invoice)) { invoice = "."; }
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM CostInvoices WHERE Invoice = @invoice";
                Cmd.Parameters.AddWithValue("@invoice", invoice);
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
        /// Deletes every line of the invoice number currently held in Properts; returns true even
        /// when no row matched.
        /// </summary>
        public bool InvoiceRemove()
        {
            try
            {
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "DELETE FROM CostInvoices WHERE Invoice = @invoice";
                Cmd.Parameters.AddWithValue("@invoice", Prt2.Get_String(key.Invoice) ?? "");
                Cmd.ExecuteNonQuery();
                Reset(null, null);
                return true;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                MessageBox.Show("Fail to add cost invoice.\nError: CST DLT", system.PosWare.ToString(), MessageBoxButton.OK, MessageBoxImage.Stop);
                return false;
            }
        }

        /// <summary>
        /// Reads the current invoice's lines into CostItens and fills data. The header fields come
        /// from the last line read; with no lines they stay null and both totals are zero.
        /// </summary>
        public List<CostItens> LoadCostInvoices()
        {
            try
            {
                List<CostItens> costItens = new List<CostItens>();
                Reset(null, null);
                InvoicesLoad(Prt2.Get_String(key.Invoice));
                data = new string[10];
                data[0] = "0";
                data[1] = "0";
                int cont = 0;
                decimal price=0;
                while (loader.Read())
                {
                    data[2] = loader["CostCode"].ToString();
                    data[3] = loader["CostDepartment"].ToString();
                    data[4] = loader["CostDesignation"].ToString();
                    data[5] = loader["costDescription"].ToString();
                    data[6] = Tool.StringMonthDate(loader["CostDate"].ToString());
                    data[7] = loader["ItemSupplier"].ToString();
                    data[8] = Tool.StringMonthDate(loader["InvoiceDate"].ToString());
                    data[9] = loader["State"].ToString();
                    // Columns are read by position: 8 as the quantity, 7 as the price text and 6
                    // as the description. A price of 2.50 with quantity 4 adds 4 to cont and 10.00
                    // to price.
                    cont = cont + loader.GetInt32(8);
                    price = price + decimal.Parse(loader.GetString(7).Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), "") )* loader.GetInt32(8);

                    costItens.Add(new CostItens()
                    {
                        QUANT = loader.GetInt32(8).ToString(Tool.Q),
                        DESCRIPTION = loader.GetString(6),
                        PRICE = decimal.Parse(loader.GetString(7).Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), "")).ToString(LTool.QuerencyL),
                        TOTAL_PRICE = (decimal.Parse(loader.GetString(7).Replace(Tool.o, "").Replace(Prt.Get_String(key.Currency), ""))* loader.GetInt32(8)).ToString(LTool.QuerencyL),
                    });
                }
                // data[0] and data[1] were set to "0", so these parses add nothing; the results
                // are the totals with a label in front.
                data[0] = "Total Price: "+(decimal.Parse(data[0]) + price).ToString(LTool.QuerencyR);
                data[1] = "Total Quantit: "+(int.Parse(data[1]) + cont).ToString(Tool.Q);
                Reset(null, null);
                return costItens;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                MessageBox.Show(this.fx);
                return null;
            }
        }
    }
}
