/*
 * Stores and reads sale rows in the Sales table of the SQLite file pdt.db, and turns them into
 * lists, distinct filter values and money totals. Every public method follows the same cycle: Open
 * clears the last error and builds a fresh connection, one or more commands run through the shared
 * Cmd and loader fields, and Reset closes everything. Reset also stores the error text in fx and
 * sx. Rows are grouped into bills by the SelCode column, and the current code is read from
 * Property. Sales and Bill leave their running quantity and money totals in the public data array
 * for the caller to read afterward.
 */
using generalTools;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;

namespace GeneralLibrary
{
    public class Salles
    {
        /// <summary>
        /// Holds one sale row as display-ready strings. Price and total are already formatted with
        /// the currency format, and Quant has the unit appended.
        /// </summary>
        public class Product_
        {
            public string Codigo { get; set; }
            public string Item { get; set; }
            public string Categoria { get; set; }
            public string Unidade { get; set; }
            public string Preco { get; set; }
            public string Quant { get; set; }
            public string Prc__Total { get; set; }
        }

        /// <summary>
        /// Full text of the last exception, from ToString. It is cleared by every Reset(null,
        /// null), so a method's success wipes any earlier error.
        /// </summary>
        public string fx;
        /// <summary>
        /// Short message of the last exception. It is set and cleared together with fx.
        /// </summary>
        public string sx;
        /// <summary>
        /// Running totals filled by Sales and Bill: slot 0 is the summed quantity and slot 1 the
        /// summed money value, both formatted at the end. The other slots are left null.
        /// </summary>
        public string[] data;

        /// <summary>
        /// Reader shared by the query methods. Load leaves it open so that Sales can read from it,
        /// and Reset closes it.
        /// </summary>
        public SQLiteDataReader loader;
        private SQLiteCommand Cmd;
        private SQLiteConnection Conn;

        public string billCode;
        private LocalTools LTool = new LocalTools();

        /// <summary>
        /// Every call starts from a clean state, because Reset first disposes any command, reader
        /// or connection left from the previous call. The connection string is relative, so pdt.db
        /// is resolved against the process working directory. On failure, fx is written to
        /// Data_Error.txt and false is returned. The callers go on to Conn.CreateCommand anyway, so
        /// the failure surfaces as an exception inside their own try block.
        /// </summary>
        private bool Open()
        {
            try
            {
                Reset(null, null);
                Conn = new SQLiteConnection("Data Source=pdt.db");
                Conn.Open();
                return true;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                File.WriteAllText("Data_Error.txt", fx);
                return false;
            }
        }
        /// <summary>
        /// Each cleanup step sits in its own try, so a throw from one (for example, closing an
        /// already disposed reader) does not skip the rest. The order is command, then reader, then
        /// connection. Passing nulls clears fx and sx; passing exception text records it.
        /// </summary>
        private void Reset(string xshort, string xfull)
        {
            fx = xfull;
            sx = xshort;

            try
            {
                if (Cmd != null)
                {
                    Cmd.Reset();
                }
            }
            catch (Exception e)
            {
            }

            try
            {
                if (Cmd != null)
                {
                    Cmd.Dispose();
                }
            }
            catch (Exception e)
            {
            }

            try
            {
                if (loader != null)
                {
                    loader.Close();
                }
            }
            catch (Exception e)
            {

            }
            try
            {
                if (Conn != null)
                {
                    Conn.Close();
                }
            }
            catch (Exception e)
            {
            }

            try
            {
                if (Conn != null)
                {
                    Conn.Dispose();
                }
            }
            catch(Exception e)
            {
            }
        }
        private void AddFilters(string[] filters)
        {
            if (!string.IsNullOrWhiteSpace(filters[0])) { Cmd.Parameters.AddWithValue("@iten", filters[0]); }
            if (!string.IsNullOrWhiteSpace(filters[1])) { Cmd.Parameters.AddWithValue("@category", filters[1]); }
            if (!string.IsNullOrWhiteSpace(filters[2])) { Cmd.Parameters.AddWithValue("@custumer", filters[2]); }
            if (!string.IsNullOrWhiteSpace(filters[3])) { Cmd.Parameters.AddWithValue("@supliyer", filters[3]); }
            // Only null is tested here, because the day slot is null when no day was given, and
            // otherwise holds the converted date or "" if the conversion returned null. In both of
            // those cases the WHERE clause contains @day, so the parameter must exist.
            if (filters[4] != null) { Cmd.Parameters.AddWithValue("@day", filters[4]); }
        }

        /// <summary>
        /// Stock is reduced first, through Itens.SubtractItemsQuantit. Only if that succeeds is the
        /// sale row written, with the supplier looked up from the item code and SelCode taken from
        /// Property to tie the row to the current bill. Returns false with fx set when either step
        /// fails.
        /// </summary>
        public bool Add(string code, string category, string name, string unit, string price, string quantit, string custumer, string date )
        {
            try
            {
                Tools tools = new Tools();
                Itens iten = new Itens();
                Property P = new Property();

                // Strips the configured currency symbol and re-prints the number, so the stored
                // price is plain. For example, "R$12.50" with Currency "R$" becomes 12.50 printed
                // by double.ToString under the current culture.
                price = double.Parse(price.Replace(P.Get_String("Currency"), "")).ToString();

                // The quantity text has LTool.o removed before int.Parse. A non-numeric quantity
                // throws here, before any stock or row is touched, and the catch returns false.
                if (!iten.SubtractItemsQuantit(code, int.Parse(quantit.Replace(LTool.o, ""))))
                {
                    // The stock failure's text is copied into fx so the caller can read why the
                    // sale was refused.
                    fx = iten.fx;
                    return false;
                }
                

                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "INSERT INTO Sales (Id,Code,Category,Name,Unit,Price,Quantit, Client, Supliyer, SaleDate,AddDateTime,UpdateDateTime,SelCode,A,B,C,D,E,F,G,H,I) VALUES (null,@code,@category,@name,@unit,@price,@quantit,@custumer,@supliyer,@date,@addDate,'-',@selCode,'-','-','-','-','-','-','-','-','-');";
                Cmd.Parameters.AddWithValue("@code", code);
                Cmd.Parameters.AddWithValue("@category", category);
                Cmd.Parameters.AddWithValue("@name", name);
                Cmd.Parameters.AddWithValue("@unit", unit);
                Cmd.Parameters.AddWithValue("@price", price);
                Cmd.Parameters.AddWithValue("@quantit", int.Parse(quantit.Replace(LTool.o, "")));
                Cmd.Parameters.AddWithValue("@custumer", custumer);
                Cmd.Parameters.AddWithValue("@supliyer", iten.SupliyerName(code));
                Cmd.Parameters.AddWithValue("@date", date);
                Cmd.Parameters.AddWithValue("@addDate", tools.CurrentDate());
                Cmd.Parameters.AddWithValue("@selCode", P.Get_String("SelCode"));
                Cmd.ExecuteNonQuery();


                // Closes the command and connection and clears fx/sx on success.
                Reset(null, null);
                return true;
            }
            catch (Exception error)
            {
                // This catch writes the exception to aaa.tx directly, before Reset overwrites fx.
                File.WriteAllText("aaa.tx", error.ToString());
                Reset(error.Message, error.ToString());
                return false;
            }
        }
        /// <summary>
        /// Overwrites every editable column of the row whose Id equals target. SelCode and
        /// AddDateTime are kept, and UpdateDateTime is set to the current date. If no row has that
        /// Id, nothing changes and true is still returned.
        /// </summary>
        public bool Update(int target, string code, string category, string name, string unit, string price, string quantit, string custumer, string date)
        {
            try
            {
                Tools tools = new Tools();
                Itens iten = new Itens();
                Property P = new Property();

                // Same currency stripping as in Add. Unlike Add, quantit is bound below as the raw
                // text, without removing LTool.o.
                price = double.Parse(price.Replace(P.Get_String("Currency"), "")).ToString();

                Open();
                Cmd = Conn.CreateCommand();
                // target is an int, so appending its text gives a plain numeric Id in the WHERE
                // clause.
                Cmd.CommandText = "UPDATE Sales" +
                    " SET Code = @code" +
                    ",Category = @category" +
                    ",Name = @name" +
                    ",Unit = @unit" +
                    ",Price = @price" +
                    ",Quantit = @quantit" +
                    ",Client = @custumer" +
                    ",Supliyer = @supliyer" +
                    ",SaleDate = @date" +
                    ",UpdateDateTime = @updateDate" +
                    " WHERE Id = " + target.ToString();
                Cmd.Parameters.AddWithValue("@code", code);
                Cmd.Parameters.AddWithValue("@category", category);
                Cmd.Parameters.AddWithValue("@name", name);
                Cmd.Parameters.AddWithValue("@unit", unit);
                Cmd.Parameters.AddWithValue("@price", price);
                Cmd.Parameters.AddWithValue("@quantit", quantit);
                Cmd.Parameters.AddWithValue("@custumer", custumer);
                Cmd.Parameters.AddWithValue("@supliyer", iten.SupliyerName(code));
                Cmd.Parameters.AddWithValue("@date", date);
                Cmd.Parameters.AddWithValue("@updateDate", tools.CurrentDate());
                Cmd.ExecuteNonQuery();

                Reset(null, null);
                return true;
            }
            catch (Exception error)
            {
                // Reset runs before the file write, because Reset is what places the exception
                // text into fx.
                Reset(error.Message, error.ToString());
                File.WriteAllText("Data_Error.txt", fx);
                return false;
            }
        }
        /// <summary>
        /// Opens a reader over the rows of the current SelCode and leaves it in loader, still open.
        /// The caller must read it and then call Reset. On failure, Reset closes loader, so the
        /// caller's next Read throws into its own catch.
        /// </summary>
        private void Load()
        {
            try
            {
                Property P = new Property();
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Sales WHERE SelCode = @selCode";
                Cmd.Parameters.AddWithValue("@selCode", P.Get_String("SelCode"));
                loader = Cmd.ExecuteReader();
            }
            catch (Exception error)
            {
                Reset(error.Message, error.ToString());
                File.WriteAllText("Data_Error.txt", fx);
            }
        }

        /// <summary>
        /// Returns the distinct item names among rows matching the optional filters. Blank
        /// arguments do not filter. The rows are scanned twice: the first pass counts the distinct
        /// values into a large buffer, and the second refills an array of exactly that size, so the
        /// result has no trailing nulls. More than 99999 distinct values overflow the buffer, and
        /// the catch then returns null.
        /// </summary>
        public string[] Items(string iten, string category, string custumer, string supliyer, string day)
        {
            try
            {
                Tools tools = new Tools();

                string[] Datas = new string[99999];

                int iter = 0;

                Open();
                Cmd = Conn.CreateCommand();

                // The raw filter values are captured before the lines below reuse the same
                // variables to hold SQL clause text, so this order must stay. A blank day becomes
                // null, which tells AddFilters to skip @day.
                string[] filters = { iten, category, custumer, supliyer, string.IsNullOrWhiteSpace(day) ? null : tools.IntMonthDate(day) ?? "" };

                // A non-blank filter is replaced by its equality clause. After this block, only
                // the still-blank variables get the catch-all clause below.
                if (!string.IsNullOrWhiteSpace(iten)) { iten = "Name = @iten AND "; }
                if (!string.IsNullOrWhiteSpace(category)) { category = "Category = @category AND "; }
                if (!string.IsNullOrWhiteSpace(custumer)) { custumer = "Client = @custumer AND "; }
                if (!string.IsNullOrWhiteSpace(supliyer)) { supliyer = "Supliyer = @supliyer AND "; }
                if (!string.IsNullOrWhiteSpace(day)) { day = "SaleDate = @day"; }

                // A blank filter becomes a "!= '.'" clause, so the AND chain stays valid. For
                // example, iten "Soap" with the rest blank gives: Name = @iten AND Category != '.'
                // AND Client != '.' AND Supliyer != '.' AND SaleDate != '.'. Under SQL rules,
                // these clauses also drop rows whose column is '.' or NULL.
                if (string.IsNullOrWhiteSpace(iten)) { iten = "Name != '.' AND "; }
                if (string.IsNullOrWhiteSpace(category)) { category = "Category != '.' AND "; }
                if (string.IsNullOrWhiteSpace(custumer)) { custumer = "Client != '.' AND "; }
                if (string.IsNullOrWhiteSpace(supliyer)) { supliyer = "Supliyer != '.' AND "; }
                // The day clause is last in the chain, so it carries no trailing AND.
                if (string.IsNullOrWhiteSpace(day)) { day = "SaleDate != '.'"; }

                AddFilters(filters);
                Cmd.CommandText = "SELECT * FROM Sales WHERE " + iten + category + custumer + supliyer + day;
                loader = Cmd.ExecuteReader();
                // First pass. Column 3 is Name in the INSERT's column order, and Contains scans
                // the whole buffer to keep only the first occurrence of each name.
                while (loader.Read())
                {
                    if (!Datas.Contains(loader.GetString(3)))
                    {
                        Datas[iter] = loader.GetString(3);
                        iter++;
                    }
                }
                // iter now holds the number of distinct names, for example 3 for Soap, Rice, Soap,
                // Milk. The buffer is replaced by an array of that exact size.
                Datas = new string[iter];
                iter = 0;
                // A new command is needed because AddFilters and CommandText must be applied again
                // for the second pass over the same query.
                Cmd = Conn.CreateCommand();
                AddFilters(filters);
                Cmd.CommandText = "SELECT * FROM Sales WHERE " + iten + category + custumer + supliyer + day;
                loader = Cmd.ExecuteReader();
                // Second pass. It fills the sized array in the same first-seen order, so it ends
                // with exactly iter entries.
                while (loader.Read())
                {
                    if (!Datas.Contains(loader.GetString(3)))
                    {
                        Datas[iter] = loader.GetString(3);
                        iter++;
                    }
                }


                // Closes the reader, command and connection before returning the names.
                Reset(null, null);
                return Datas;
            }
            catch (Exception e)
            {
                Reset(e.Message, e.ToString());
                File.WriteAllText("Data_Error.txt", fx);
                return null;
            }
        }
        /// <summary>
        /// Same two-pass filtered scan as Items, but collecting the distinct values of column 2,
        /// Category in the INSERT order.
        /// </summary>
        public string[] Categories(string iten, string category, string custumer, string supliyer, string day)
        {
            try
            {
                Tools tools = new Tools();

                string[] Datas = new string[99999];

                int iter = 0;

                Open();
                Cmd = Conn.CreateCommand();

                // The raw filters are captured before the variables below are turned into clause
                // text.
                string[] filters = { iten, category, custumer, supliyer, string.IsNullOrWhiteSpace(day) ? null : tools.IntMonthDate(day) ?? "" };

                if (!string.IsNullOrWhiteSpace(iten)) { iten = "Name = @iten AND "; }
                if (!string.IsNullOrWhiteSpace(category)) { category = "Category = @category AND "; }
                if (!string.IsNullOrWhiteSpace(custumer)) { custumer = "Client = @custumer AND "; }
                if (!string.IsNullOrWhiteSpace(supliyer)) { supliyer = "Supliyer = @supliyer AND "; }
                if (!string.IsNullOrWhiteSpace(day)) { day = "SaleDate = @day"; }

                if (string.IsNullOrWhiteSpace(iten)) { iten = "Name != '.' AND "; }
                if (string.IsNullOrWhiteSpace(category)) { category = "Category != '.' AND "; }
                if (string.IsNullOrWhiteSpace(custumer)) { custumer = "Client != '.' AND "; }
                if (string.IsNullOrWhiteSpace(supliyer)) { supliyer = "Supliyer != '.' AND "; }
                if (string.IsNullOrWhiteSpace(day)) { day = "SaleDate != '.'"; }

                AddFilters(filters);
                Cmd.CommandText = "SELECT * FROM Sales WHERE " + iten + category + custumer + supliyer + day;
                loader = Cmd.ExecuteReader();
                // The first pass counts the distinct categories, and the second, after the array
                // is resized, fills it.
                while (loader.Read())
                {
                    if (!Datas.Contains(loader.GetString(2)))
                    {
                        Datas[iter] = loader.GetString(2);
                        iter++;
                    }
                }
                Datas = new string[iter];
                iter = 0;
                Cmd = Conn.CreateCommand();
                AddFilters(filters);
                Cmd.CommandText = "SELECT * FROM Sales WHERE " + iten + category + custumer + supliyer + day;
                loader = Cmd.ExecuteReader();
                while (loader.Read())
                {
                    if (!Datas.Contains(loader.GetString(2)))
                    {
                        Datas[iter] = loader.GetString(2);
                        iter++;
                    }
                }


                Reset(null, null);
                return Datas;
            }
            catch (Exception e)
            {
                Reset(e.Message, e.ToString());
                File.WriteAllText("Data_Error.txt", fx);
                return null;
            }
        }
        /// <summary>
        /// Same two-pass filtered scan as Items, collecting the distinct values of column 7, Client
        /// in the INSERT order.
        /// </summary>
        public string[] Custumers(string iten, string category, string custumer, string supliyer, string day)
        {
            try
            {
                Tools tools = new Tools();

                string[] Datas = new string[99999];

                int iter = 0;

                Open();
                Cmd = Conn.CreateCommand();

                // The raw filters are captured before the variables below are turned into clause
                // text.
                string[] filters = { iten, category, custumer, supliyer, string.IsNullOrWhiteSpace(day) ? null : tools.IntMonthDate(day) ?? "" };

                if (!string.IsNullOrWhiteSpace(iten)) { iten = "Name = @iten AND "; }
                if (!string.IsNullOrWhiteSpace(category)) { category = "Category = @category AND "; }
                if (!string.IsNullOrWhiteSpace(custumer)) { custumer = "Client = @custumer AND "; }
                if (!string.IsNullOrWhiteSpace(supliyer)) { supliyer = "Supliyer = @supliyer AND "; }
                if (!string.IsNullOrWhiteSpace(day)) { day = "SaleDate = @day"; }

                if (string.IsNullOrWhiteSpace(iten)) { iten = "Name != '.' AND "; }
                if (string.IsNullOrWhiteSpace(category)) { category = "Category != '.' AND "; }
                if (string.IsNullOrWhiteSpace(custumer)) { custumer = "Client != '.' AND "; }
                if (string.IsNullOrWhiteSpace(supliyer)) { supliyer = "Supliyer != '.' AND "; }
                if (string.IsNullOrWhiteSpace(day)) { day = "SaleDate != '.'"; }

                AddFilters(filters);
                Cmd.CommandText = "SELECT * FROM Sales WHERE " + iten + category + custumer + supliyer + day;
                loader = Cmd.ExecuteReader();
                // The first pass counts the distinct clients, and the second, after the array is
                // resized, fills it.
                while (loader.Read())
                {
                    if (!Datas.Contains(loader.GetString(7)))
                    {
                        Datas[iter] = loader.GetString(7);
                        iter++;
                    }
                }
                Datas = new string[iter];
                iter = 0;
                Cmd = Conn.CreateCommand();
                AddFilters(filters);
                Cmd.CommandText = "SELECT * FROM Sales WHERE " + iten + category + custumer + supliyer + day;
                loader = Cmd.ExecuteReader();
                while (loader.Read())
                {
                    if (!Datas.Contains(loader.GetString(7)))
                    {
                        Datas[iter] = loader.GetString(7);
                        iter++;
                    }
                }

                Reset(null, null);
                return Datas;
            }
            catch (Exception e)
            {
                Reset(e.Message, e.ToString());
                File.WriteAllText("Data_Error.txt", fx);
                return null;
            }
        }
        /// <summary>
        /// Same two-pass filtered scan as Items, collecting the distinct values of column 8,
        /// Supliyer in the INSERT order.
        /// </summary>
        public string[] Supliyers(string iten, string category, string custumer, string supliyer, string day)
        {
            try
            {
                Tools tools = new Tools();

                string[] Datas = new string[99999];

                int iter = 0;

                Open();
                Cmd = Conn.CreateCommand();

                // The raw filters are captured before the variables below are turned into clause
                // text.
                string[] filters = { iten, category, custumer, supliyer, string.IsNullOrWhiteSpace(day) ? null : tools.IntMonthDate(day) ?? "" };

                if (!string.IsNullOrWhiteSpace(iten)) { iten = "Name = @iten AND "; }
                if (!string.IsNullOrWhiteSpace(category)) { category = "Category = @category AND "; }
                if (!string.IsNullOrWhiteSpace(custumer)) { custumer = "Client = @custumer AND "; }
                if (!string.IsNullOrWhiteSpace(supliyer)) { supliyer = "Supliyer = @supliyer AND "; }
                if (!string.IsNullOrWhiteSpace(day)) { day = "SaleDate = @day"; }

                if (string.IsNullOrWhiteSpace(iten)) { iten = "Name != '.' AND "; }
                if (string.IsNullOrWhiteSpace(category)) { category = "Category != '.' AND "; }
                if (string.IsNullOrWhiteSpace(custumer)) { custumer = "Client != '.' AND "; }
                if (string.IsNullOrWhiteSpace(supliyer)) { supliyer = "Supliyer != '.' AND "; }
                if (string.IsNullOrWhiteSpace(day)) { day = "SaleDate != '.'"; }

                AddFilters(filters);
                Cmd.CommandText = "SELECT * FROM Sales WHERE " + iten + category + custumer + supliyer + day;
                loader = Cmd.ExecuteReader();
                // The first pass counts the distinct suppliers, and the second, after the array is
                // resized, fills it.
                while (loader.Read())
                {
                    if (!Datas.Contains(loader.GetString(8)))
                    {
                        Datas[iter] = loader.GetString(8);
                        iter++;
                    }
                }
                Datas = new string[iter];
                iter = 0;
                Cmd = Conn.CreateCommand();
                AddFilters(filters);
                Cmd.CommandText = "SELECT * FROM Sales WHERE " + iten + category + custumer + supliyer + day;
                loader = Cmd.ExecuteReader();
                while (loader.Read())
                {
                    if (!Datas.Contains(loader.GetString(8)))
                    {
                        Datas[iter] = loader.GetString(8);
                        iter++;
                    }
                }


                Reset(null, null);
                return Datas;
            }
            catch (Exception e)
            {
                Reset(e.Message, e.ToString());
                File.WriteAllText("Data_Error.txt", fx);
                return null;
            }
        }
        /// <summary>
        /// Lists the distinct SaleDate values (column 9) as stored, across every row of the table
        /// whatever its SelCode. It uses the same count-then-fill pair of passes as Items.
        /// </summary>
        public string[] Dates()
        {
            try
            {
                string[] Datas = new string[99999];
                int iter = 0;

                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Sales";
                loader = Cmd.ExecuteReader();
                while (loader.Read())
                {
                    if (!Datas.Contains(loader.GetString(9)))
                    {
                        Datas[iter] = loader.GetString(9);
                        iter++;
                    }
                }

                Datas = new string[iter];
                iter = 0;

                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Sales";
                loader = Cmd.ExecuteReader();
                while (loader.Read())
                {
                    if (!Datas.Contains(loader.GetString(9)))
                    {
                        Datas[iter] = loader.GetString(9);
                        iter++;
                    }
                }

                Reset(null, null);
                return Datas;
            }
            catch (Exception e)
            {
                Reset(e.Message, e.ToString());
                File.WriteAllText("Data_Error.txt", fx);
                return null;
            }
        }
        /// <summary>
        /// Lists the distinct SelCode values (column 12) that contain target anywhere. Because of
        /// the LIKE pattern %target%, a target of "1" also matches "10" and "21".
        /// </summary>
        public string[] Codes(string target)
        {
            try
            {
                Property P = new Property();
                string[] Datas = new string[99999];
                int iter = 0;

                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Sales WHERE SelCode LIKE @target";
                // The wildcards are added to the bound value, not to the SQL text, so target
                // itself stays a parameter.
                Cmd.Parameters.AddWithValue("@target", "%" + target + "%");
                loader = Cmd.ExecuteReader();
                while (loader.Read())
                {
                    if (!Datas.Contains(loader.GetString(12)))
                    {
                        Datas[iter] = loader.GetString(12);
                        iter++;
                    }
                }

                Datas = new string[iter + 1];
                iter = 0;

                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Sales WHERE SelCode LIKE @target";
                Cmd.Parameters.AddWithValue("@target", "%" + target + "%");
                loader = Cmd.ExecuteReader();
                while (loader.Read())
                {
                    if (!Datas.Contains(loader.GetString(12)))
                    {
                        Datas[iter] = loader.GetString(12);
                        iter++;
                    }
                }

                Reset(null, null);
                return Datas;
            }
            catch (Exception e)
            {
                Reset(e.Message, e.ToString());
                File.WriteAllText("SelsCode_Error.txt", fx);
                return null;
            }
        }
        /// <summary>
        /// Lists every distinct SelCode in the table, with the current one from Property placed
        /// first. For example, with stored codes A and B and a current code C not yet used by any
        /// row, the result is [C, A, B].
        /// </summary>
        public string[] Codes()
        {
            try
            {
                Property P = new Property();
                string[] Datas = new string[99999];
                int iter = 0;

                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Sales";
                loader = Cmd.ExecuteReader();
                while (loader.Read())
                {
                    if(!Datas.Contains(loader.GetString(12)))
                    {
                        Datas[iter] = loader.GetString(12);
                        iter++;
                    }
                }

                // The first pass counted only the stored codes. One slot is added for the current
                // code, which is written at index 0 before the second pass.
                Datas = new string[iter + 1];
                iter = 1;
                Datas[0] = P.Get_String("SelCode");

                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Sales";
                loader = Cmd.ExecuteReader();
                while (loader.Read())
                {
                    // Since slot 0 already holds the current code, the Contains check stops a
                    // stored row with that same code from being added a second time.
                    if(!Datas.Contains(loader.GetString(12)))
                    {
                        Datas[iter] = loader.GetString(12);
                        iter++;
                    }
                }

                Reset(null, null);
                return Datas;
            }
            catch (Exception e)
            {
                Reset(e.Message, e.ToString());
                File.WriteAllText("SelsCode_Error.txt", fx);
                return null;
            }
        }
        /// <summary>
        /// Like Dates, but the returned values are passed through tools.StringMonthDate. The array
        /// size comes from the first pass's count of distinct raw dates, while the second pass
        /// removes duplicates on the converted text.
        /// </summary>
        public string[] StringDates()
        {
            try
            {
                Tools tools = new Tools();

                string[] Datas = new string[99999];
                int iter = 0;

                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Sales";
                loader = Cmd.ExecuteReader();
                while (loader.Read())
                {
                    if (!Datas.Contains(loader.GetString(9)))
                    {
                        Datas[iter] = loader.GetString(9);
                        iter++;
                    }
                }

                Datas = new string[iter];
                iter = 0;

                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Sales";
                loader = Cmd.ExecuteReader();
                while (loader.Read())
                {
                    if (!Datas.Contains(tools.StringMonthDate(loader.GetString(9))))
                    {
                        Datas[iter] = tools.StringMonthDate(loader.GetString(9));
                        iter++;
                    }
                }

                Reset(null, null);
                return Datas;
            }
            catch (Exception e)
            {
                Reset(e.Message, e.ToString());
                File.WriteAllText("Data_Error.txt", fx);
                return null;
            }
        }

        /// <summary>
        /// Deletes the row with Id equal to target and then resets the Property value "Target" to
        /// 0. On failure, only fx/sx are set; no error file is written.
        /// </summary>
        public bool Remove(int target)
        {
            try
            {
                Property P = new Property();
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "DELETE FROM Sales WHERE Id = " + target.ToString();
                Cmd.ExecuteNonQuery();
                P.Set_Int("Target", 0);
                Reset(null, null);
                return true;
            }
            catch (Exception e)
            {
                Reset(e.Message, e.ToString());
                return false;
            }
        }
        /// <summary>
        /// Deletes every row in Sales, whatever its SelCode. It returns true even when the table
        /// was already empty.
        /// </summary>
        public bool Erase()
        {
            try
            {
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "DELETE FROM Sales";
                Cmd.ExecuteNonQuery();
                Reset(null, null);
                return true;
            }
            catch (Exception e)
            {
                Reset(e.Message, e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Builds the display list for the current bill through Load and fills data with its
        /// totals. Load must run before the loop, and Reset after it, because the loop reads the
        /// loader that Load leaves open.
        /// </summary>
        public List<Product_> Sales()
        {
            try
            {
                List<Product_> Products = new List<Product_>();

                Tools tool = new Tools();
                Property propertys = new Property();

                // Runs before any decimal parsing or formatting in the loop.
                LTool.decimalSeparator();

                // The totals start as the text "0" and are re-parsed and re-printed on each row,
                // so they stay strings between iterations.
                data = new string[5];
                data[0] = "0";
                data[1] = "0";


                Load();
                while (loader.Read())
                {
                    // Quant joins the quantity and the unit, for example 5 and "kg" give "5 kg".
                    // The line total comes from tool.Business_TotalPrice using the price without
                    // its currency symbol.
                    Products.Add(new Product_
                    {
                        Codigo = loader.GetString(1),
                        Categoria = loader.GetString(2),
                        Item = loader.GetString(3),
                        Unidade = loader.GetString(4),
                        Preco = decimal.Parse(loader.GetString(5).Replace(propertys.Get_String("Currency"), "")).ToString(LTool.Querency),
                        Quant = loader.GetInt32(6).ToString() + " " + loader.GetString(4),
                        Prc__Total = tool.Business_TotalPrice(decimal.Parse(loader.GetString(5).Replace(propertys.Get_String("Currency"), "")), loader.GetInt32(6)).ToString(LTool.Querency),
                        
                    });

                    data[0] = (int.Parse(data[0]) + loader.GetInt32(6)).ToString();
                    // The money total strips LTool.o and the currency symbol before parsing, then
                    // adds this row's Business_TotalPrice.
                    data[1] = (decimal.Parse(data[1].Replace(LTool.o, "")) + tool.Business_TotalPrice(
                        decimal.Parse(loader.GetString(5).Replace(LTool.o, "").Replace(propertys.Get_String("Currency"), ""))
                        ,loader.GetInt32(6))).ToString();
                }

                // Only after the loop are the sums formatted for display. data[0] uses
                // LTool.Quantit and data[1] uses LTool.Querency2, so they can no longer be
                // re-parsed as running sums.
                data[0] = int.Parse(data[0]).ToString(LTool.Quantit);
                data[1] = decimal.Parse(data[1]).ToString(LTool.Querency2);
                Reset(null,null);
                return Products;
            }
            catch (Exception e)
            {
                Reset(e.Message, e.ToString());
                File.WriteAllText("Data_Error.txt", fx);
                return null;
            }
        }
        /// <summary>
        /// Sums Business_TotalPrice over every row whose SelCode contains target, and returns the
        /// sum formatted with Querency2. It returns the text "Account fail" instead of throwing.
        /// Because the match is LIKE, a short target can also add rows from other bills that
        /// contain it.
        /// </summary>
        public string Account(string target)
        {
            try
            {
                Property P = new Property();
                // This local LocalTools hides the field of the same name, so the separator set-up
                // and formatting below use this fresh instance.
                LocalTools LTool = new LocalTools();
                Salles p = new Salles();
                Tools tool = new Tools();

                LTool.decimalSeparator();

                decimal Account = 0;

                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Sales WHERE SelCode LIKE @target";
                Cmd.Parameters.AddWithValue("@target", "%" + target + "%");
                loader = Cmd.ExecuteReader();

                while(loader.Read())
                {
                    Account += tool.Business_TotalPrice(decimal.Parse(loader.GetString(5).Replace(P.Get_String("Currency"),"")),loader.GetInt32(6));
                }

                Reset(null, null);
                return Account.ToString(LTool.Querency2);
            }
            catch (Exception e)
            {
                Reset(e.Message, e.ToString());
                return "Account fail";
            }
        }
        /// <summary>
        /// Builds the display list and the totals for exactly one bill. Unlike Account, it matches
        /// SelCode with equality rather than LIKE. Each row becomes a Product_ in the same way as
        /// in Sales.
        /// </summary>
        public List<Product_> Bill(string target)
        {
            try
            {
                List<Product_> Products = new List<Product_>();

                Tools tool = new Tools();
                Property P = new Property();
                LocalTools LTool = new LocalTools();
                Salles p = new Salles();
                LTool.decimalSeparator();


                // billCode is cleared first and set to target only after every row has been read,
                // so after a failed call it stays empty.
                billCode = "";
                data = new string[5];
                data[0] = "0";
                data[1] = "0";

                
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Sales WHERE SelCode = @target";
                Cmd.Parameters.AddWithValue("@target", target);
                loader = Cmd.ExecuteReader();

                while (loader.Read())
                {
                    Products.Add(new Product_
                    {
                        Codigo = loader.GetString(1),
                        Categoria = loader.GetString(2),
                        Item = loader.GetString(3),
                        Unidade = loader.GetString(4),
                        Preco = decimal.Parse(loader.GetString(5).Replace(P.Get_String("Currency"), "")).ToString(LTool.Querency),
                        Quant = loader.GetInt32(6).ToString() + " " + loader.GetString(4),
                        Prc__Total = tool.Business_TotalPrice(decimal.Parse(loader.GetString(5).Replace(P.Get_String("Currency"), "")), loader.GetInt32(6)).ToString(LTool.Querency),

                    });

                    // Running sums kept as text, the same as in Sales: quantity in slot 0 and
                    // money in slot 1.
                    data[0] = (int.Parse(data[0]) + loader.GetInt32(6)).ToString();
                    data[1] = (decimal.Parse(data[1].Replace(LTool.o, "")) + tool.Business_TotalPrice(
                        decimal.Parse(loader.GetString(5).Replace(LTool.o, "").Replace(P.Get_String("Currency"), ""))
                        , loader.GetInt32(6))).ToString();
                }

                // The sums are formatted for display only once all rows have been added.
                data[0] = int.Parse(data[0]).ToString(LTool.Quantit);
                data[1] = decimal.Parse(data[1]).ToString(LTool.Querency2);

                // Records which bill the list and the totals in data belong to.
                billCode = target;

                Reset(null, null);
                return Products;
            }
            catch (Exception e)
            {
                Reset(e.Message, e.ToString());
                File.WriteAllText("Data_Error.txt", fx);
                return null;
            }
        }
    }

}
