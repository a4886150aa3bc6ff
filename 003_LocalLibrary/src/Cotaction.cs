/*
 * Stores and reads rows of the SQLite table Cotactios in a pdt.db file whose folder comes from the
 * FinancialYear setting. Every public operation opens a fresh connection through Open, runs its
 * command on the shared Cmd, Conn and loader fields, and ends with Reset, which closes them and
 * records the error text in fx and sx (null after success). Add and Update write one row through
 * named parameters, and Remove and Erase delete rows. The list methods return the distinct values
 * of one column using two passes: one counts the values and the other fills an array of exactly
 * that size. Cotactios maps the rows of the current SelCode into Product_ objects and leaves
 * quantity and price totals in data. All operations share the same fields, so calls on one
 * instance must not overlap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace LocalLibrary
{
    public class Cotaction
    {
        /// <summary>
        /// Holds the full exception text (ex.ToString()) of the last failed operation. Open's
        /// Reset(null, null) clears it, and so does every success, so it only means something right
        /// after a false or null return.
        /// </summary>
        public string fx;
        /// <summary>
        /// Holds the short message of the same failure as fx, and is set and cleared together with
        /// it.
        /// </summary>
        public string sx;
        /// <summary>
        /// Only Cotactios fills this. Slot 0 holds the summed quantity and slot 1 the summed total
        /// price, both formatted for display after the loop; slots 2 to 4 are left null.
        /// </summary>
        public string[] data;

        /// <summary>
        /// Reader of the most recent query. Load leaves it open so Cotactios can walk the rows, and
        /// Reset closes it.
        /// </summary>
        public System.Data.SQLite.SQLiteDataReader loader;
        /// <summary>
        /// Each method replaces this command, and Reset disposes it, so at most one command per
        /// instance is live at a time.
        /// </summary>
        private System.Data.SQLite.SQLiteCommand Cmd;
        /// <summary>
        /// Created by Open and closed and disposed by Reset. It is never set back to null, so
        /// between operations it refers to a closed connection.
        /// </summary>
        private System.Data.SQLite.SQLiteConnection Conn;

        /// <summary>
        /// Closes whatever the previous operation left open, then connects to pdt.db inside the
        /// folder named by the FinancialYear setting. Returns true on success, or false with fx and
        /// sx filled when creating or opening the connection throws.
        /// </summary>
        private bool Open() 
        {
            try
            {
                // Reset runs before the new connection is made. It releases any command, reader or
                // connection left from an earlier call and clears fx and sx, so an old error never
                // outlives a new attempt.
                Reset(null, null);
                Conn = new System.Data.SQLite.SQLiteConnection("Data Source=" + Prt2.Get_String(key.FinancialYear) + "/pdt.db");
                Conn.Open();
                return true;
            }
            catch (Exception ex) 
            {
                // The caller can read the message in sx and the full text in fx; this Reset also
                // closes whatever part of the connection was created.
                Reset(ex.Message, ex.ToString());
                return false;
            }
               
        }

        /// <summary>
        /// Ends an operation: it stores the given error text, then releases the command, the reader
        /// and the connection in that order. Each release sits in its own try block, so one step
        /// that throws cannot stop the later ones. Passing null, null is the success path and wipes
        /// any earlier error.
        /// </summary>
        private void Reset(string xshort, string xfull) 
        {
            fx = xfull;
            sx = xshort;

            try
            {
                if (Cmd != null)
                    Cmd.Reset(); 
            }
            catch (Exception ex) { }

            try
            {
                if (Cmd != null)
                    Cmd.Dispose(); 
            }
            catch (Exception ex) { }

            try
            {
                // The reader is closed before the connection it reads from, which is why this step
                // comes before Conn.Close.
                if (loader != null)
                    loader.Close();
            }
            catch (Exception ex) { }

            try
            {
                // Close and Dispose on the connection are separate steps, and each one's errors
                // are swallowed independently.
                if (Conn != null)
                    Conn.Close();
            }
            catch (Exception ex) { }

            try
            {
                if (Conn != null)
                    Conn.Dispose();
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Copies each filter pair onto Cmd as a named parameter. Cmd must already be the command
        /// about to run, which is why the list methods call this again after creating their second
        /// command.
        /// </summary>
        private void AddParameters(Dictionary<string, object> values)
        {
            foreach (KeyValuePair<string, object> value in values)
                Cmd.Parameters.AddWithValue(value.Key, value.Value);
        }

        /// <summary>
        /// Helper instances shared by the methods below. LTool supplies the format strings and the
        /// text stripped before parsing, Prt supplies the currency text, and Prt2 supplies the
        /// SelCode and FinancialYear settings.
        /// </summary>
        LocalTools LTool = new LocalTools();
        generalTools.Tools Tool = new generalTools.Tools();
        Property Prt = new Property();
        generalTools.Properts Prt2 = new generalTools.Properts();

        /// <summary>
        /// Inserts one row tagged with the current SelCode and returns true. It returns false, with
        /// fx and sx set, when parsing or the insert throws. Price and quantity arrive as display
        /// text and are normalised first, while the supplier, add time and user name are looked up
        /// here rather than passed in.
        /// </summary>
        public bool Add(string code, string category, string name, string unit, string price, string quantit, string custumer, string date) 
        {
            try 
            {
                generalTools.Tools tool = new generalTools.Tools();

                Items Item = new Items();
                Security security = new Security();
                Property prt = new Property();
                generalTools.Properts prt2 = new generalTools.Properts();

                // Removes spaces and the currency text from price, parses the result as a double
                // and writes it back as plain text; for example "1 250" plus the currency text
                // becomes "1250". A price that is still not numeric throws here, so the method
                // returns false before any connection is opened.
                price = double.Parse(price.Replace(" ", "").Replace(prt.Get_String(key.Currency), null)).ToString();

                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "INSERT INTO Cotactios " + 
                    "(" +
                    "Id" + "," +
                    "Code" + "," +
                    "Category" + "," +
                    "Name" + "," +
                    "Unit" + "," +
                    "Price" + "," +
                    "Quantit" + "," +
                    "Client" + "," +
                    "Supliyer" + "," +
                    "SaleDate" + "," +
                    "AddDateTime" + "," +
                    "UpdateDateTime" + "," +
                    "SelCode" + "," +
                    "UserName" + "," +
                    "B" + "," +
                    "C" + "," +
                    "D" + "," +
                    "E" + "," +
                    "F" + "," +
                    "G" + "," +
                    "H" + "," +
                    "I" + ") VALUES (" +
                    "null" + "," +
                    "@code" + "," +
                    "@category" + "," +
                    "@name" + "," +
                    "@unit" + "," +
                    "@price" + "," +
                    "@quantit" + "," +
                    "@custumer" + "," +
                    "@supliyer" + "," +
                    "@date" + "," +
                    "@addDateTime" + "," +
                    "'" + "-" + "'" + "," +
                    "@selCode" + "," +
                    "@userName" + "," +
                    "'" + "-" + "'" + "," +
                    "'" + "-" + "'" + "," +
                    "'" + "-" + "'" + "," +
                    "'" + "-" + "'" + "," +
                    "'" + "-" + "'" + "," +
                    "'" + "-" + "'" + "," +
                    "'" + "-" + "'" + "," +
                    "'" + "-" + "'" + ");";
                // Every value except the literals travels as a named parameter, so quotes inside
                // names, categories or client text need no escaping.
                Cmd.Parameters.AddWithValue("@code", code);
                Cmd.Parameters.AddWithValue("@category", category);
                Cmd.Parameters.AddWithValue("@name", name);
                Cmd.Parameters.AddWithValue("@unit", unit);
                Cmd.Parameters.AddWithValue("@price", price);
                // The quantity text must parse as an integer once LTool.o is removed from it.
                // Anything else throws, the insert is not executed, and the method returns false.
                Cmd.Parameters.AddWithValue("@quantit", int.Parse(quantit.Replace(LTool.o, "")));
                Cmd.Parameters.AddWithValue("@custumer", custumer);
                // The supplier is looked up with Items.Supliyer for the given code instead of
                // being supplied by the caller, so it always follows the item's current record.
                Cmd.Parameters.AddWithValue("@supliyer", Item.Supliyer(code));
                Cmd.Parameters.AddWithValue("@date", date);
                Cmd.Parameters.AddWithValue("@addDateTime", tool.CurrentDate());
                // SelCode ties the row to the current selection. Load and Cotactios show only rows
                // whose SelCode equals the setting at the time they read.
                Cmd.Parameters.AddWithValue("@selCode", prt2.Get_String("SelCode"));
                Cmd.Parameters.AddWithValue("@userName", security.CurrentUser());
                Cmd.ExecuteNonQuery();
                // On success, Reset clears fx and sx and closes the command and connection.
                Reset(null, null);
                return true;
            } 
            catch (Exception ex) 
            {
                Reset(ex.Message, ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Overwrites the editable columns of the row whose Id equals target, leaving AddDateTime
        /// and SelCode as stored. Price and quantity are normalised exactly as in Add. A target
        /// with no matching row still returns true, because ExecuteNonQuery then simply affects no
        /// rows.
        /// </summary>
        public bool Update(int target, string code, string category, string name, string unit, string price, string quantit, string custumer, string date) 
        {
            try 
            {
                generalTools.Tools tool = new generalTools.Tools();

                Items Item = new Items();
                Security security = new Security();
                Property prt = new Property();
                generalTools.Properts prt2 = new generalTools.Properts();

                // Same price normalisation as in Add; a non-numeric price returns false before the
                // database is touched.
                price = double.Parse(price.Replace(" ", "").Replace(prt.Get_String(key.Currency), null)).ToString();

                Open();
                Cmd = Conn.CreateCommand();
                // target is an int joined directly into the WHERE clause, so only a number can
                // reach the SQL text. All the other values are parameters.
                Cmd.CommandText = "UPDATE Cotactios SET " +
                    "Code" + " = " + "@code" + "," +
                    "Category" + " = " + "@category" + "," +
                    "Name" + " = " + "@name" + "," +
                    "Unit" + " = " + "@unit" + "," +
                    "Price" + " = " + "@price" + "," +
                    "Quantit" + " = " + "@quantit" + "," +
                    "Client" + " = " + "@custumer" + "," +
                    "Supliyer" + " = " + "@supliyer" + "," +
                    "SaleDate" + " = " + "@date" + "," +
                    "UpdateDateTime" + " = " + "@updateDateTime" + "," +
                    "UserName" + " = " + "@userName" +
                    " WHERE Id = " + target;
                Cmd.Parameters.AddWithValue("@code", code);
                Cmd.Parameters.AddWithValue("@category", category);
                Cmd.Parameters.AddWithValue("@name", name);
                Cmd.Parameters.AddWithValue("@unit", unit);
                Cmd.Parameters.AddWithValue("@price", price);
                Cmd.Parameters.AddWithValue("@quantit", int.Parse(quantit.Replace(LTool.o, "")));
                Cmd.Parameters.AddWithValue("@custumer", custumer);
                // The supplier is re-derived from the possibly new code, so changing the code can
                // also change Supliyer.
                Cmd.Parameters.AddWithValue("@supliyer", Item.Supliyer(code));
                Cmd.Parameters.AddWithValue("@date", date);
                // Only UpdateDateTime is refreshed here; AddDateTime keeps the value written by
                // Add.
                Cmd.Parameters.AddWithValue("@updateDateTime", tool.CurrentDate());
                Cmd.Parameters.AddWithValue("@userName", security.CurrentUser());
                Cmd.ExecuteNonQuery();
                Reset(null, null);
                return true;
            } 
            catch (Exception ex) 
            {
                Reset(ex.Message, ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Opens a connection and leaves loader positioned before the first row of the current
        /// SelCode. It does not call Reset on success, so the caller must read the rows and then
        /// call Reset itself, as Cotactios does.
        /// </summary>
        private void Load()
        { 
            try 
            {
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Cotactios WHERE SelCode = @selCode";
                Cmd.Parameters.AddWithValue("@selCode", Prt2.Get_String("SelCode"));
                loader = Cmd.ExecuteReader();
            } 
            catch (Exception ex) 
            {
                Reset(ex.Message, ex.ToString());
            }
        }

        /// <summary>
        /// Returns the distinct Name values (ordinal 3, which Cotactios reads as Item) of rows that
        /// match every non-blank filter, in the order first seen. It returns null on failure.
        /// Categories, Custumers and Supliyers repeat these steps for other ordinals.
        /// </summary>
        public string[] Items(string iten, string category, string custumer, string supliyer, string day) 
        {
            try
            {
                generalTools.Tools tool = new generalTools.Tools(); 
                // The counting pass writes into this fixed-size scratch array, which is replaced
                // by an exactly sized one before the results are gathered.
                string[] data = new string[99999];
                Dictionary<string, object> filters = new Dictionary<string, object>();
                int i = 0;
                Open();

                Cmd = Conn.CreateCommand();
                // Each non-blank filter first stores its value as a parameter and only then reuses
                // the variable for its SQL fragment, so the caller's text never enters the SQL
                // string.
                if (!string.IsNullOrWhiteSpace(iten))
                {
                    filters.Add("@iten", iten);
                    iten = "Name = @iten AND ";
                }
                if (!string.IsNullOrWhiteSpace(category))
                {
                    filters.Add("@category", category);
                    category = "Category = @category AND ";
                }
                if (!string.IsNullOrWhiteSpace(custumer))
                {
                    filters.Add("@custumer", custumer);
                    custumer = "Client = @custumer AND ";
                }
                if (!string.IsNullOrWhiteSpace(supliyer))
                {
                    filters.Add("@supliyer", supliyer);
                    supliyer = "Supliyer = @supliyer AND ";
                }
                if (!string.IsNullOrWhiteSpace(day))
                {
                    // The day filter is converted by tool.IntMonthDate before it is matched
                    // against SaleDate.
                    filters.Add("@day", tool.IntMonthDate(day));
                    day = "SaleDate = @day";
                }

                // Blank filters become a column != '.' placeholder so the AND chain always has
                // five terms. For example, iten "Pen" alone gives WHERE Name = @iten AND Category
                // != '.' AND Client != '.' AND Supliyer != '.' AND SaleDate != '.'. The
                // placeholders also drop rows whose value is exactly '.' or NULL, because NULL !=
                // '.' is not true in SQL.
                if (string.IsNullOrWhiteSpace(iten))
                    iten = "Name != " + "'" + "." + "'" + " AND ";
                if (string.IsNullOrWhiteSpace(category))
                    category = "Category != " + "'" + "." + "'" + " AND ";
                if (string.IsNullOrWhiteSpace(custumer))
                    custumer = "Client != " + "'" + "." + "'" + " AND ";
                if (string.IsNullOrWhiteSpace(supliyer))
                    supliyer = "Supliyer != " + "'" + "." + "'" + " AND ";
                if (string.IsNullOrWhiteSpace(day))
                    day = "SaleDate != " + "'" + "." + "'";

                // First pass: each name is checked against the scratch array before it is stored,
                // so i ends as the number of distinct names.
                Cmd.CommandText = "SELECT * FROM Cotactios WHERE " + iten + category + custumer + supliyer + day;
                AddParameters(filters);
                loader = Cmd.ExecuteReader();

                while (loader.Read())
                {
                    if (!data.Contains(loader.GetString(3)))
                    {
                        data[i] = loader.GetString(3);
                        i += 1;
                    }
                }
                // Swaps in an array of exactly i slots. An empty result gives a zero-length array,
                // not null.
                data = new string[i];
                i = 0;

                // A fresh command carries no parameters, so the same filters are added again
                // before the query is rerun.
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Cotactios WHERE " + iten + category + custumer + supliyer + day;
                AddParameters(filters);
                loader = Cmd.ExecuteReader();

                // The second pass repeats the duplicate check, so each distinct name lands once,
                // in the same order the first pass found it.
                while (loader.Read())
                {
                    if (!data.Contains(loader.GetString(3)))
                    {
                        data[i] = loader.GetString(3);
                        i += 1;
                    }
                }


                Reset(null, null);
                return data;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Same two-pass distinct scan and filters as Items, collecting ordinal 2, which Cotactios
        /// reads as Category.
        /// </summary>
        public string[] Categories(string iten, string category, string custumer, string supliyer, string day) 
        {
            try
            {
                generalTools.Tools tool = new generalTools.Tools();
                string[] data = new string[99999];
                Dictionary<string, object> filters = new Dictionary<string, object>();
                int i = 0;
                Open();

                Cmd = Conn.CreateCommand();
                if (!string.IsNullOrWhiteSpace(iten))
                {
                    filters.Add("@iten", iten);
                    iten = "Name = @iten AND ";
                }
                if (!string.IsNullOrWhiteSpace(category))
                {
                    filters.Add("@category", category);
                    category = "Category = @category AND ";
                }
                if (!string.IsNullOrWhiteSpace(custumer))
                {
                    filters.Add("@custumer", custumer);
                    custumer = "Client = @custumer AND ";
                }
                if (!string.IsNullOrWhiteSpace(supliyer))
                {
                    filters.Add("@supliyer", supliyer);
                    supliyer = "Supliyer = @supliyer AND ";
                }
                if (!string.IsNullOrWhiteSpace(day))
                {
                    filters.Add("@day", tool.IntMonthDate(day));
                    day = "SaleDate = @day";
                }

                if (string.IsNullOrWhiteSpace(iten))
                    iten = "Name != " + "'" + "." + "'" + " AND ";
                if (string.IsNullOrWhiteSpace(category))
                    category = "Category != " + "'" + "." + "'" + " AND ";
                if (string.IsNullOrWhiteSpace(custumer))
                    custumer = "Client != " + "'" + "." + "'" + " AND ";
                if (string.IsNullOrWhiteSpace(supliyer))
                    supliyer = "Supliyer != " + "'" + "." + "'" + " AND ";
                if (string.IsNullOrWhiteSpace(day))
                    day = "SaleDate != " + "'" + "." + "'";

                Cmd.CommandText = "SELECT * FROM Cotactios WHERE " + iten + category + custumer + supliyer + day;
                AddParameters(filters);
                loader = Cmd.ExecuteReader();

                while (loader.Read())
                {
                    if (!data.Contains(loader.GetString(2)))
                    {
                        data[i] = loader.GetString(2);
                        i += 1;
                    }
                }
                // Exactly sized for the distinct categories counted above; the rerun query fills
                // it in the same order.
                data = new string[i];
                i = 0;

                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Cotactios WHERE " + iten + category + custumer + supliyer + day;
                AddParameters(filters);
                loader = Cmd.ExecuteReader();

                while (loader.Read())
                {
                    if (!data.Contains(loader.GetString(2)))
                    {
                        data[i] = loader.GetString(2);
                        i += 1;
                    }
                }

                Reset(null, null);
                return data;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Same two-pass distinct scan and filters as Items, collecting ordinal 7, which Cotactios
        /// reads as the client.
        /// </summary>
        public string[] Custumers(string iten, string category, string custumer, string supliyer, string day) 
        {
            try
            {
                generalTools.Tools tool = new generalTools.Tools();
                string[] data = new string[99999];
                Dictionary<string, object> filters = new Dictionary<string, object>();
                int i = 0;
                Open();

                Cmd = Conn.CreateCommand();
                if (!string.IsNullOrWhiteSpace(iten))
                {
                    filters.Add("@iten", iten);
                    iten = "Name = @iten AND ";
                }
                if (!string.IsNullOrWhiteSpace(category))
                {
                    filters.Add("@category", category);
                    category = "Category = @category AND ";
                }
                if (!string.IsNullOrWhiteSpace(custumer))
                {
                    filters.Add("@custumer", custumer);
                    custumer = "Client = @custumer AND ";
                }
                if (!string.IsNullOrWhiteSpace(supliyer))
                {
                    filters.Add("@supliyer", supliyer);
                    supliyer = "Supliyer = @supliyer AND ";
                }
                if (!string.IsNullOrWhiteSpace(day))
                {
                    filters.Add("@day", tool.IntMonthDate(day));
                    day = "SaleDate = @day";
                }

                if (string.IsNullOrWhiteSpace(iten))
                    iten = "Name != " + "'" + "." + "'" + " AND ";
                if (string.IsNullOrWhiteSpace(category))
                    category = "Category != " + "'" + "." + "'" + " AND ";
                if (string.IsNullOrWhiteSpace(custumer))
                    custumer = "Client != " + "'" + "." + "'" + " AND ";
                if (string.IsNullOrWhiteSpace(supliyer))
                    supliyer = "Supliyer != " + "'" + "." + "'" + " AND ";
                if (string.IsNullOrWhiteSpace(day))
                    day = "SaleDate != " + "'" + "." + "'";

                Cmd.CommandText = "SELECT * FROM Cotactios WHERE " + iten + category + custumer + supliyer + day;
                AddParameters(filters);
                loader = Cmd.ExecuteReader();

                while (loader.Read())
                {
                    if (!data.Contains(loader.GetString(7)))
                    {
                        data[i] = loader.GetString(7);
                        i += 1;
                    }
                }
                // Exactly sized for the distinct clients counted in the first pass.
                data = new string[i];
                i = 0;

                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Cotactios WHERE " + iten + category + custumer + supliyer + day;
                AddParameters(filters);
                loader = Cmd.ExecuteReader();

                while (loader.Read())
                {
                    if (!data.Contains(loader.GetString(7)))
                    {
                        data[i] = loader.GetString(7);
                        i += 1;
                    }
                }

                Reset(null, null);
                return data;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Same two-pass distinct scan and filters as Items, collecting ordinal 8, which Cotactios
        /// reads as the supplier.
        /// </summary>
        public string[] Supliyers(string iten, string category, string custumer, string supliyer, string day) 
        {
            try
            {
                generalTools.Tools tool = new generalTools.Tools(); 
                string[] data = new string[99999];
                Dictionary<string, object> filters = new Dictionary<string, object>();
                int i = 0;
                Open();

                Cmd = Conn.CreateCommand();
                if (!string.IsNullOrWhiteSpace(iten))
                {
                    filters.Add("@iten", iten);
                    iten = "Name = @iten AND ";
                }
                if (!string.IsNullOrWhiteSpace(category))
                {
                    filters.Add("@category", category);
                    category = "Category = @category AND ";
                }
                if (!string.IsNullOrWhiteSpace(custumer))
                {
                    filters.Add("@custumer", custumer);
                    custumer = "Client = @custumer AND ";
                }
                if (!string.IsNullOrWhiteSpace(supliyer))
                {
                    filters.Add("@supliyer", supliyer);
                    supliyer = "Supliyer = @supliyer AND ";
                }
                if (!string.IsNullOrWhiteSpace(day))
                {
                    filters.Add("@day", tool.IntMonthDate(day));
                    day = "SaleDate = @day";
                }

                if (string.IsNullOrWhiteSpace(iten))
                    iten = "Name != " + "'" + "." + "'" + " AND ";
                if (string.IsNullOrWhiteSpace(category))
                    category = "Category != " + "'" + "." + "'" + " AND ";
                if (string.IsNullOrWhiteSpace(custumer))
                    custumer = "Client != " + "'" + "." + "'" + " AND ";
                if (string.IsNullOrWhiteSpace(supliyer))
                    supliyer = "Supliyer != " + "'" + "." + "'" + " AND ";
                if (string.IsNullOrWhiteSpace(day))
                    day = "SaleDate != " + "'" + "." + "'";

                Cmd.CommandText = "SELECT * FROM Cotactios WHERE " + iten + category + custumer + supliyer + day;
                AddParameters(filters);
                loader = Cmd.ExecuteReader();

                while (loader.Read())
                {
                    if (!data.Contains(loader.GetString(8)))
                    {
                        data[i] = loader.GetString(8);
                        i += 1;
                    }
                }
                // Exactly sized for the distinct suppliers counted in the first pass.
                data = new string[i];
                i = 0;

                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Cotactios WHERE " + iten + category + custumer + supliyer + day;
                AddParameters(filters);
                loader = Cmd.ExecuteReader();

                while (loader.Read())
                {
                    if (!data.Contains(loader.GetString(8)))
                    {
                        data[i] = loader.GetString(8);
                        i += 1;
                    }
                }

                Reset(null, null);
                return data;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Returns the distinct raw SaleDate values (ordinal 9) across the whole table, ignoring
        /// SelCode and all filters. An empty table gives an empty array, and a failure gives null.
        /// </summary>
        public string[] Dates() 
        {
            try
            {
                string[] data = new string[99999];
                int i = 0;
                Open();

                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Cotactios";
                loader = Cmd.ExecuteReader();

                while (loader.Read())
                {
                    if (!data.Contains(loader.GetString(9)))
                    {
                        data[i] = loader.GetString(9);
                        i += 1;
                    }
                }
                data = new string[i];
                i = 0;

                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Cotactios";
                loader = Cmd.ExecuteReader();

                while (loader.Read())
                {
                    if (!data.Contains(loader.GetString(9)))
                    {
                        data[i] = loader.GetString(9);
                        i += 1;
                    }
                }


                Reset(null, null);
                return data;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Lists the distinct SelCode values (ordinal 12) across the whole table, with the current
        /// SelCode setting always at index 0 whether or not any row uses it.
        /// </summary>
        public string[] Codes() 
        {
            try
            {
                Property prt = new Property();
                string[] data = new string[99999];
                int i = 0;
                Open();

                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Cotactios";
                loader = Cmd.ExecuteReader();

                while (loader.Read())
                {
                    if (!data.Contains(loader.GetString(12)))
                    {
                        data[i] = loader.GetString(12);
                        i += 1;
                    }
                }
                // One extra slot holds the current setting at index 0, and filling starts at 1.
                // For example, with stored codes A and B and setting B: the count gives i = 2 and
                // data = [B, _, _]; the fill pass skips B and adds A, leaving i = 2; Take(2)
                // returns [B, A]. With setting C the result is [C, A, B].
                data = new string[i + 1];
                i = 1;
                data[0] = Prt2.Get_String("SelCode");

                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Cotactios";
                loader = Cmd.ExecuteReader();

                while (loader.Read())
                {
                    if (!data.Contains(loader.GetString(12)))
                    {
                        data[i] = loader.GetString(12);
                        i += 1;
                    }
                }
                // Take(i) drops the spare slot that is left when the current code already appears
                // among the stored rows.
                data = data.Take(i).ToArray();


                Reset(null, null);
                return data;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Like Dates, but returns each SaleDate converted by tool.StringMonthDate. The array is
        /// sized by the number of distinct raw dates, while duplicates are checked on the converted
        /// strings. When two raw dates convert to the same string, the trailing slots stay null.
        /// </summary>
        public string[] StringDates() 
        {
            try
            {
                generalTools.Tools tool = new generalTools.Tools();
                string[] data = new string[99999];
                int i = 0;
                Open();

                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Cotactios";
                loader = Cmd.ExecuteReader();

                while (loader.Read())
                {
                    if (!data.Contains(loader.GetString(9)))
                    {
                        data[i] = loader.GetString(9);
                        i += 1;
                    }
                }
                data = new string[i];
                i = 0;

                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Cotactios";
                loader = Cmd.ExecuteReader();

                while (loader.Read())
                {
                    // The duplicate test compares converted strings, not raw dates, so the count
                    // from the first pass can exceed the number of values stored here.
                    if (!data.Contains(tool.StringMonthDate(loader.GetString(9))))
                    {
                        data[i] = tool.StringMonthDate(loader.GetString(9));
                        i += 1;
                    }
                }

                Reset(null, null);
                return data;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Deletes the row whose Id equals target and then sets the stored Target setting to 0. The
        /// setting changes only after the delete ran without throwing, and a missing row still
        /// returns true.
        /// </summary>
        public bool Remove(int target) 
        {
            try
            {
                Property prt = new Property();
                Open();

                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "DELETE FROM Cotactios WHERE Id = " + target;
                Cmd.ExecuteNonQuery();
                // Runs after ExecuteNonQuery, so a failed delete leaves the Target setting as it
                // was.
                Prt2.Set_Int("Target", 0);

                Reset(null, null);
                return true;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Deletes every row in Cotactios across all SelCode values, unlike Load, which reads only
        /// the current selection.
        /// </summary>
        public bool Erase() 
        {
            try
            {
                Open();

                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "DELETE FROM Cotactios";
                Cmd.ExecuteNonQuery();

                Reset(null, null);
                return true;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// One display row built by Cotactios. Every value except NR is text already formatted for
        /// showing.
        /// </summary>
        public class Product_ 
        {
            /// <summary>
            /// Carries the row's Id (ordinal 0), the value that Update and Remove take as target.
            /// </summary>
            public int NR { get; set; }

            public string Codigo { get; set; }
            public string Categoria { get; set; }
            public string Item { get; set; }
            public string Unidade { get; set; }
            public string Preco { get; set; }
            /// <summary>
            /// Holds the quantity, a space and the unit text from ordinal 4, such as "3 kg".
            /// </summary>
            public string Quantidade { get; set; }
            /// <summary>
            /// Filled from Tool.Business_Margin(price, quantity) and formatted with
            /// LTool.QuerencyL.
            /// </summary>
            public string Preco__Total { get; set; }
            public string Cliente { get; set; }
            public string Fornecedor { get; set; }
            public string Data { get; set; }
        }

        /// <summary>
        /// Returns the rows of the current SelCode as Product_ objects, or null on failure. As a
        /// side result, it leaves the summed quantity in data[0] and the summed
        /// Tool.Business_TotalPrice of each row in data[1].
        /// </summary>
        public List<Product_> Cotactios()
        { 
            try 
            {
                List<Product_> list = new List<Product_>();

                LTool.Library();
                // data is replaced with a new five-slot array whose first two slots start at "0",
                // so the running sums below can parse them from the first row on.
                data = new string[5];
                data[0] = "0";
                data[1] = "0";

                // Load leaves loader open on the current SelCode's rows; the Reset after the loop
                // closes it.
                Load();

                while (loader.Read())
                { 
                    // The stored price text has the currency text removed and is parsed as a
                    // decimal, then formatted with LTool.QuerencyL. The same parsed price feeds
                    // Preco__Total through Tool.Business_Margin.
                    list.Add(new Product_ 
                    {
                        NR = loader.GetInt32(0),

                        Codigo = loader.GetString(1),
                        Categoria = loader.GetString(2),
                        Item = loader.GetString(3),
                        Unidade = loader.GetString(4),
                        Preco = decimal.Parse(loader.GetString(5).Replace(Prt.Get_String(key.Currency), null)).ToString(LTool.QuerencyL),
                        Quantidade = loader.GetInt32(6).ToString() + " " + loader.GetString(4),
                        Preco__Total = Tool.Business_Margin(decimal.Parse(loader.GetString(5).Replace(Prt.Get_String(key.Currency), null)), loader.GetInt32(6)).ToString(LTool.QuerencyL),
                        Cliente = loader.GetString(7),
                        Fornecedor = loader.GetString(8),
                        Data = loader.GetString(9)
                    });

                    // The running sums are kept as strings and parsed again on every row: the
                    // quantity as an int and the total as a decimal. For example, two rows with
                    // quantities 3 and 2 leave data[0] = "5" before formatting.
                    data[0] = (int.Parse(data[0]) + loader.GetInt32(6)).ToString();
                    // The total adds Tool.Business_TotalPrice(price, quantity), not the
                    // Business_Margin value shown in Preco__Total. LTool.o is stripped from both
                    // the running total and the price before parsing.
                    data[1] = (decimal.Parse(data[1].Replace(LTool.o, "")) + Tool.Business_TotalPrice(decimal.Parse(loader.GetString(5).Replace(LTool.o, "").Replace(Prt.Get_String(key.Currency), null)), loader.GetInt32(6))).ToString();
                    
                }

                // After the loop both totals are formatted for display with LTool.Quantit and
                // LTool.QuerencyL; with no rows they are formatted zeros.
                data[0] = int.Parse(data[0]).ToString(LTool.Quantit);
                data[1] = decimal.Parse(data[1]).ToString(LTool.QuerencyL); 

                Reset(null, null);
                return list;
            }
            catch(Exception ex)
            { 
                // On failure the list is discarded, and data may keep partly summed, unformatted
                // values.
                Reset(ex.Message, ex.ToString());
                return null;
            }
        }
    }
}
