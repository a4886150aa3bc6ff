/*
 * Stores, edits and queries rows of the Cotactios table in the SQLite file pdt.db, and turns them
 * into display rows with running totals. Each public method follows the same path: Open releases
 * anything left from an earlier call and opens a new connection, the method builds a command on
 * the shared Cmd field and reads through the shared loader reader, then Reset releases them again.
 * Because Conn, Cmd and loader are instance fields, one instance can carry out only one operation
 * at a time. Errors are caught, not thrown: Reset keeps the exception text in sx and fx, most
 * methods also write fx to an error file, and the caller gets false or null.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;

namespace GeneralLibrary {
    /// <summary>
    /// Open, Reset and every query act on the same connection, command and reader fields, so a call
    /// started while another is still using them would have those objects released by its own Open.
    /// </summary>
    public class Cotaction {
        /// <summary>
        /// Full text of the last caught exception, from Exception.ToString, set by Reset; the
        /// closing Reset of a successful call sets it back to null.
        /// </summary>
        public string fx;
        /// <summary>
        /// Short message of the last caught exception; it is cleared to null in the same way as fx.
        /// </summary>
        public string sx;
        /// <summary>
        /// Filled by Cotactios(): slot 0 holds the formatted total quantity and slot 1 the
        /// formatted total price of the loaded rows, while slots 2 to 4 stay null.
        /// </summary>
        public string[] data;
        /// <summary>
        /// Supplies the string o that is stripped before quantities and totals are parsed, and the
        /// Querency and Quantit format strings used for output.
        /// </summary>
        private LocalTools LTool = new LocalTools();
        /// <summary>
        /// Shared reader; Load leaves it open for Cotactios to walk, and Reset closes it.
        /// </summary>
        public SQLiteDataReader loader;
        /// <summary>
        /// Rebuilt by every operation and disposed by Reset.
        /// </summary>
        private SQLiteCommand Cmd;
        /// <summary>
        /// The data source pdt.db is a relative path, so the file is looked up relative to the
        /// process's current directory.
        /// </summary>
        private SQLiteConnection Conn;
        /// <summary>
        /// One display row per table record; price, quantity and total are held as preformatted
        /// strings, and the quantity text carries the unit after the number.
        /// </summary>
        public class Product_ {

            /// <summary>
            /// The Id column, ordinal 0, which is the value Update and Remove match their target
            /// against.
            /// </summary>
            public int NR {
                get; set;
            }
            public string Codigo {
                get; set;
            }
            public string Categoria {
                get; set;
            }
            public string Item {
                get; set;
            }
            public string Unidade {
                get; set;
            }
            public string Preco {
                get; set;
            }
            public string Quantidade {
                get; set;
            }
            /// <summary>
            /// Result of GT.Business_Margem for the row's price and quantity, formatted with
            /// LTool.Querency.
            /// </summary>
            public string Preco__Total {
                get; set;
            }
            public string Cliente {
                get; set;
            }
            public string Fornecedor {
                get; set;
            }
            /// <summary>
            /// SaleDate text exactly as stored, with no reformatting.
            /// </summary>
            public string Data {
                get; set;
            }
        }
        /// <summary>
        /// Resets first, so the reader, command and connection left by an earlier call are closed
        /// before Conn is replaced; returns false after recording the error when the connection
        /// cannot be opened.
        /// </summary>
        private bool Open() {
            try {
                Reset(null, null);
                Conn = new SQLiteConnection(@"Data Source=pdt.db");
                Conn.Open();
                return true;
            } catch (Exception ex) {
                Reset(ex.Message, ex.ToString());
               // Only the full text in fx is written, and each failure overwrites any earlier
               // Data_Error.txt.
               System.IO.File.WriteAllText("Data_Error.txt", fx);
            }
            return false;
        }
        /// <summary>
        /// Stores the error texts first, then resets and disposes the command, closes the reader
        /// and closes and disposes the connection, each step in its own try so one failure does not
        /// stop the rest; passing null, null marks success and clears both texts.
        /// </summary>
        private void Reset(string xshort, string xfull) {
            fx = xfull; sx = xshort;
            try { if (Cmd != null) { Cmd.Reset(); } } catch (Exception ex) {; }
            try { if (Cmd != null) { Cmd.Dispose(); } } catch (Exception ex) {; }
            try { if (loader != null) { loader.Close(); } } catch (Exception ex) {; }
            try { if (Conn != null) { Conn.Close(); } } catch (Exception ex) {; }
            try { if (Conn != null) { Conn.Dispose(); } } catch (Exception ex) {; }
        }
        /// <summary>
        /// Inserts one row and returns true, or false on any error. The price has the Currency
        /// property removed and goes through double, so with Currency set to "R$" the text "R$12"
        /// is stored as "12"; the quantity must parse as an int once LTool.o is removed, and
        /// otherwise the method returns false.
        /// </summary>
        public bool Add(string code, string category, string name, string unit, string price, string quantit, string custumer, string date) {
            try {
                generalTools.Tools GT = new generalTools.Tools();
                Itens GI = new Itens();
                Property Pr = new Property();
                price = double.Parse(price.Replace(Pr.Get_String("Currency"), null)).ToString();
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "INSERT INTO Cotactios (Id,Code,Category,Name,Unit,Price,Quantit, Client, Supliyer, SaleDate,AddDateTime,UpdateDateTime,SelCode,A,B,C,D,E,F,G,H,I) " +
                "VALUES (null,@code,@category,@name,@unit,@price,@quantit,@custumer,@supliyer,@date,@addDate,'-',@selCode,'-','-','-','-','-','-','-','-','-');";
                Cmd.Parameters.AddWithValue("@code", code);
                Cmd.Parameters.AddWithValue("@category", category);
                Cmd.Parameters.AddWithValue("@name", name);
                Cmd.Parameters.AddWithValue("@unit", unit);
                Cmd.Parameters.AddWithValue("@price", price);
                Cmd.Parameters.AddWithValue("@quantit", int.Parse(quantit.Replace(LTool.o, "")));
                Cmd.Parameters.AddWithValue("@custumer", custumer);
                // The supplier is not taken from the caller; it is looked up from the product code
                // through Itens.SupliyerName.
                Cmd.Parameters.AddWithValue("@supliyer", GI.SupliyerName(code));
                Cmd.Parameters.AddWithValue("@date", date);
                Cmd.Parameters.AddWithValue("@addDate", GT.CurrentDate());
                Cmd.Parameters.AddWithValue("@selCode", Pr.Get_String("SelCode"));
                Cmd.ExecuteNonQuery();
                Reset(null, null);
                return true;
            }
            catch (Exception ex) {
                // This path writes the full exception to aaa.tx rather than Data_Error.txt.
                System.IO.File.WriteAllText("aaa.tx", ex.ToString());
                Reset(ex.Message, ex.ToString());
                return false;
            }
        }
        /// <summary>
        /// Overwrites the editable columns of the row whose Id equals target, with the same price
        /// and quantity parsing as Add; AddDateTime and SelCode keep their values, and an Id that
        /// matches no row changes nothing yet still returns true.
        /// </summary>
        public bool Update(int target, string code, string category, string name, string unit, string price, string quantit, string custumer, string date) {
            try {
                generalTools.Tools GT = new generalTools.Tools();
                Itens GI = new Itens();
                Property Pr = new Property();

                price = double.Parse(price.Replace(Pr.Get_String("Currency"), null)).ToString();
                Open();
                Cmd = Conn.CreateCommand();
                // target is an int, so concatenating it adds only digits and possibly a minus sign
                // to the SQL.
                Cmd.CommandText = "UPDATE Cotactios SET Code = @code,Category = @category,Name = @name,Unit = @unit,Price = @price,Quantit = @quantit,Client = @custumer,Supliyer = @supliyer,SaleDate = @date,UpdateDateTime = @updateDate WHERE Id = " + target.ToString();
                Cmd.Parameters.AddWithValue("@code", code);
                Cmd.Parameters.AddWithValue("@category", category);
                Cmd.Parameters.AddWithValue("@name", name);
                Cmd.Parameters.AddWithValue("@unit", unit);
                Cmd.Parameters.AddWithValue("@price", price);
                Cmd.Parameters.AddWithValue("@quantit", int.Parse(quantit.Replace(LTool.o, "")));
                Cmd.Parameters.AddWithValue("@custumer", custumer);
                Cmd.Parameters.AddWithValue("@supliyer", GI.SupliyerName(code));
                Cmd.Parameters.AddWithValue("@date", date);
                Cmd.Parameters.AddWithValue("@updateDate", GT.CurrentDate());
                Cmd.ExecuteNonQuery();
                Reset(null, null);
                return true;
            } catch (Exception ex) {
                Reset(ex.Message, ex.ToString());
                System.IO.File.WriteAllText("Data_Error.txt", fx);
                return false;
            }
        }
        /// <summary>
        /// Opens a reader over the rows whose SelCode equals the current property value and leaves
        /// it in loader without calling Reset, so the caller must read it and then call Reset
        /// itself. On failure it only records the error, and the caller's next loader.Read then
        /// throws into the caller's own catch.
        /// </summary>
        private void Load() {
            try {

                Property Pr = new Property();
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Cotactios WHERE SelCode = @selCode";
                Cmd.Parameters.AddWithValue("@selCode", Pr.Get_String("SelCode"));
                loader = Cmd.ExecuteReader();
            } catch (Exception ex) {
                Reset(ex.Message, ex.ToString());
                System.IO.File.WriteAllText("Data_Error.txt", fx);
            }
        }
        public string[] Items(string iten, string category, string custumer, string supliyer, string day) {

            try {
                generalTools.Tools GT = new generalTools.Tools();

                // Scratch buffer used only for counting; more than 99999 distinct values run past
                // its end, and the method then returns null.
                string[] vs = new string[99999];
                int cnt = 0;
                Open();
                Cmd = Conn.CreateCommand();
                // Each argument is reused to hold its own clause text, so the second group of
                // checks finds blank only the arguments that were blank on entry.
                if (!string.IsNullOrWhiteSpace(iten)) { Cmd.Parameters.AddWithValue("@iten", iten); iten = "Name = @iten AND "; }
                if (!string.IsNullOrWhiteSpace(category)) { Cmd.Parameters.AddWithValue("@category", category); category = "Category = @category AND "; }
                if (!string.IsNullOrWhiteSpace(custumer)) { Cmd.Parameters.AddWithValue("@custumer", custumer); custumer = "Client = @custumer AND "; }
                if (!string.IsNullOrWhiteSpace(supliyer)) { Cmd.Parameters.AddWithValue("@supliyer", supliyer); supliyer = "Supliyer = @supliyer AND "; }
                // The day text is passed through GT.IntMonthDate, and SaleDate is compared with
                // that result rather than with the raw argument.
                if (!string.IsNullOrWhiteSpace(day)) { Cmd.Parameters.AddWithValue("@day", GT.IntMonthDate(day)); day = "SaleDate = @day"; }

                // These placeholder terms keep the SQL valid, but they also drop rows whose column
                // is exactly '.' or NULL, because a comparison with NULL is not true in SQL.
                if (string.IsNullOrWhiteSpace(iten)) { iten = "Name != '.' AND "; }
                if (string.IsNullOrWhiteSpace(category)) { category = "Category != '.' AND "; }
                if (string.IsNullOrWhiteSpace(custumer)) { custumer = "Client != '.' AND "; }
                if (string.IsNullOrWhiteSpace(supliyer)) { supliyer = "Supliyer != '.' AND "; }
                if (string.IsNullOrWhiteSpace(day)) { day = "SaleDate != '.'"; }


        
                Cmd.CommandText = "SELECT * FROM Cotactios WHERE " + iten + category + custumer + supliyer + day;
                loader = Cmd.ExecuteReader();
                while (loader.Read()) {
                    // Ordinal 3 is Name in Add's INSERT column list; SELECT * returns the table's
                    // own column order, so these ordinals hold only while that order matches.
                    if (!vs.Contains(loader.GetString(3))){
                        vs[cnt] = loader.GetString(3);
                        cnt++;
                    }
                }
                // The first pass only counted; the buffer is replaced by one of exactly cnt slots,
                // and the same query is read again to fill it.
                vs = new string[cnt];
                cnt = 0;
                loader.Close();
                // Same text and same bound parameters as the first pass, so the second read sees
                // the same rows unless the table changed in between.
                Cmd.CommandText = "SELECT * FROM Cotactios WHERE " + iten + category + custumer + supliyer + day;
                loader = Cmd.ExecuteReader();
                while (loader.Read()) {
                    if (!vs.Contains(loader.GetString(3))) {
                        vs[cnt] = loader.GetString(3);
                        cnt++;
                    }
                }
                // Releases the reader, command and connection, and clears fx and sx.
                Reset(null, null);
                return vs;
            } catch (Exception ex) {
                Reset(ex.Message, ex.ToString());
                System.IO.File.WriteAllText("Data_Error.txt", fx);
                return null;
            }
        }
        /// <summary>
        /// Works exactly like Items, with the same filters and two passes, but collects the
        /// distinct Category values at ordinal 2.
        /// </summary>
        public string[] Categories(string iten, string category, string custumer, string supliyer, string day) {


            try {
                generalTools.Tools GT = new generalTools.Tools();

                string[] vs = new string[99999];
                int cnt = 0;
                Open();
                Cmd = Conn.CreateCommand();
                if (!string.IsNullOrWhiteSpace(iten)) { Cmd.Parameters.AddWithValue("@iten", iten); iten = "Name = @iten AND "; }
                if (!string.IsNullOrWhiteSpace(category)) { Cmd.Parameters.AddWithValue("@category", category); category = "Category = @category AND "; }
                if (!string.IsNullOrWhiteSpace(custumer)) { Cmd.Parameters.AddWithValue("@custumer", custumer); custumer = "Client = @custumer AND "; }
                if (!string.IsNullOrWhiteSpace(supliyer)) { Cmd.Parameters.AddWithValue("@supliyer", supliyer); supliyer = "Supliyer = @supliyer AND "; }
                if (!string.IsNullOrWhiteSpace(day)) { Cmd.Parameters.AddWithValue("@day", GT.IntMonthDate(day)); day = "SaleDate = @day"; }

                if (string.IsNullOrWhiteSpace(iten)) { iten = "Name != '.' AND "; }
                if (string.IsNullOrWhiteSpace(category)) { category = "Category != '.' AND "; }
                if (string.IsNullOrWhiteSpace(custumer)) { custumer = "Client != '.' AND "; }
                if (string.IsNullOrWhiteSpace(supliyer)) { supliyer = "Supliyer != '.' AND "; }
                if (string.IsNullOrWhiteSpace(day)) { day = "SaleDate != '.'"; }



                Cmd.CommandText = "SELECT * FROM Cotactios WHERE " + iten + category + custumer + supliyer + day;
                loader = Cmd.ExecuteReader();
                while (loader.Read()) {
                    if (!vs.Contains(loader.GetString(2))) {
                        vs[cnt] = loader.GetString(2);
                        cnt++;
                    }
                }
                vs = new string[cnt];
                cnt = 0;
                loader.Close();
                Cmd.CommandText = "SELECT * FROM Cotactios WHERE " + iten + category + custumer + supliyer + day;
                loader = Cmd.ExecuteReader();
                while (loader.Read()) {
                    if (!vs.Contains(loader.GetString(2))) {
                        vs[cnt] = loader.GetString(2);
                        cnt++;
                    }
                }
                Reset(null, null);
                return vs;
            } catch (Exception ex) {
                Reset(ex.Message, ex.ToString());
                System.IO.File.WriteAllText("Data_Error.txt", fx);
                return null;
            }
        }
        /// <summary>
        /// Works exactly like Items, but collects the distinct Client values at ordinal 7.
        /// </summary>
        public string[] Custumers(string iten, string category, string custumer, string supliyer, string day) {
            try {
                generalTools.Tools GT = new generalTools.Tools();

                string[] vs = new string[99999];
                int cnt = 0;
                Open();
                Cmd = Conn.CreateCommand();
                if (!string.IsNullOrWhiteSpace(iten)) { Cmd.Parameters.AddWithValue("@iten", iten); iten = "Name = @iten AND "; }
                if (!string.IsNullOrWhiteSpace(category)) { Cmd.Parameters.AddWithValue("@category", category); category = "Category = @category AND "; }
                if (!string.IsNullOrWhiteSpace(custumer)) { Cmd.Parameters.AddWithValue("@custumer", custumer); custumer = "Client = @custumer AND "; }
                if (!string.IsNullOrWhiteSpace(supliyer)) { Cmd.Parameters.AddWithValue("@supliyer", supliyer); supliyer = "Supliyer = @supliyer AND "; }
                if (!string.IsNullOrWhiteSpace(day)) { Cmd.Parameters.AddWithValue("@day", GT.IntMonthDate(day)); day = "SaleDate = @day"; }

                if (string.IsNullOrWhiteSpace(iten)) { iten = "Name != '.' AND "; }
                if (string.IsNullOrWhiteSpace(category)) { category = "Category != '.' AND "; }
                if (string.IsNullOrWhiteSpace(custumer)) { custumer = "Client != '.' AND "; }
                if (string.IsNullOrWhiteSpace(supliyer)) { supliyer = "Supliyer != '.' AND "; }
                if (string.IsNullOrWhiteSpace(day)) { day = "SaleDate != '.'"; }



                Cmd.CommandText = "SELECT * FROM Cotactios WHERE " + iten + category + custumer + supliyer + day;
                loader = Cmd.ExecuteReader();
                while (loader.Read()) {
                    if (!vs.Contains(loader.GetString(7))) {
                        vs[cnt] = loader.GetString(7);
                        cnt++;
                    }
                }
                vs = new string[cnt];
                cnt = 0;
                loader.Close();
                Cmd.CommandText = "SELECT * FROM Cotactios WHERE " + iten + category + custumer + supliyer + day;
                loader = Cmd.ExecuteReader();
                while (loader.Read()) {
                    if (!vs.Contains(loader.GetString(7))) {
                        vs[cnt] = loader.GetString(7);
                        cnt++;
                    }
                }
                Reset(null, null);
                return vs;
            } catch (Exception ex) {
                Reset(ex.Message, ex.ToString());
                System.IO.File.WriteAllText("Data_Error.txt", fx);
                return null;
            }
        }
        /// <summary>
        /// Works exactly like Items, but collects the distinct Supliyer values at ordinal 8.
        /// </summary>
        public string[] Supliyers(string iten, string category, string custumer, string supliyer, string day) {
            try {
                generalTools.Tools GT = new generalTools.Tools();

                string[] vs = new string[99999];
                int cnt = 0;
                Open();
                Cmd = Conn.CreateCommand();

                if (!string.IsNullOrWhiteSpace(iten)) { Cmd.Parameters.AddWithValue("@iten", iten); iten = "Name = @iten AND "; }
                if (!string.IsNullOrWhiteSpace(category)) { Cmd.Parameters.AddWithValue("@category", category); category = "Category = @category AND "; }
                if (!string.IsNullOrWhiteSpace(custumer)) { Cmd.Parameters.AddWithValue("@custumer", custumer); custumer = "Client = @custumer AND "; }
                if (!string.IsNullOrWhiteSpace(supliyer)) { Cmd.Parameters.AddWithValue("@supliyer", supliyer); supliyer = "Supliyer = @supliyer AND "; }
                if (!string.IsNullOrWhiteSpace(day)) { Cmd.Parameters.AddWithValue("@day", GT.IntMonthDate(day)); day = "SaleDate = @day"; }

                if (string.IsNullOrWhiteSpace(iten)) { iten = "Name != '.' AND "; }
                if (string.IsNullOrWhiteSpace(category)) { category = "Category != '.' AND "; }
                if (string.IsNullOrWhiteSpace(custumer)) { custumer = "Client != '.' AND "; }
                if (string.IsNullOrWhiteSpace(supliyer)) { supliyer = "Supliyer != '.' AND "; }
                if (string.IsNullOrWhiteSpace(day)) { day = "SaleDate != '.'"; }



                Cmd.CommandText = "SELECT * FROM Cotactios WHERE " + iten + category + custumer + supliyer + day;
                loader = Cmd.ExecuteReader();
                while (loader.Read()) {
                    if (!vs.Contains(loader.GetString(8))) {
                        vs[cnt] = loader.GetString(8);
                        cnt++;
                    }
                }
                vs = new string[cnt];
                cnt = 0;
                loader.Close();
                Cmd.CommandText = "SELECT * FROM Cotactios WHERE " + iten + category + custumer + supliyer + day;
                loader = Cmd.ExecuteReader();
                while (loader.Read()) {
                    if (!vs.Contains(loader.GetString(8))) {
                        vs[cnt] = loader.GetString(8);
                        cnt++;
                    }
                }
                Reset(null, null);
                return vs;
            } catch (Exception ex) {
                Reset(ex.Message, ex.ToString());
                System.IO.File.WriteAllText("Data_Error.txt", fx);
                return null;
            }
        }
        /// <summary>
        /// Returns the distinct SaleDate values at ordinal 9 across all rows, with no SelCode or
        /// other filter; an empty table gives an empty array.
        /// </summary>
        public string[] Dates() {
            try {
                string[] vs = new string[99999];
                int cnt = 0;
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Cotactios";
                loader = Cmd.ExecuteReader();
                while (loader.Read()) {
                    if (!vs.Contains(loader.GetString(9))) {
                        vs[cnt] = loader.GetString(9);
                        cnt++;
                    }
                }
                vs = new string[cnt];
                cnt = 0;
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Cotactios";
                loader = Cmd.ExecuteReader();
                while (loader.Read()) {
                    if (!vs.Contains(loader.GetString(9))) {
                        vs[cnt] = loader.GetString(9);
                        cnt++;
                    }
                }

                Reset(null, null);
                return vs;
            } catch (Exception ex) {
                Reset(ex.Message, ex.ToString());
                System.IO.File.WriteAllText("Data_Error.txt", fx);
                return null;
            }
        }
        /// <summary>
        /// Returns the distinct SelCode values at ordinal 12 across all rows, with the current
        /// SelCode property always placed first.
        /// </summary>
        public string[] Codes() {
           
            try {

                Property Pr = new Property();
                string[] vs = new string[99999];
                int cnt = 0;
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Cotactios";
                loader = Cmd.ExecuteReader();
                while (loader.Read()) {
                    if (!vs.Contains(loader.GetString(12))) {
                        vs[cnt] = loader.GetString(12);
                        cnt++;
                    }
                }
                // One extra slot holds the current code. With stored codes A and B and current C,
                // the result is [C, A, B]; with current B it is [B, A, null], since B is skipped
                // in the second pass and the last slot is never filled.
                vs = new string[cnt+1];
                vs[0] = Pr.Get_String("SelCode"); cnt = 1;
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Cotactios";
                loader = Cmd.ExecuteReader();
                while (loader.Read()) {
                    if (!vs.Contains(loader.GetString(12))) {
                        vs[cnt] = loader.GetString(12);
                        cnt++;
                    }
                }
                Reset(null, null);
                return vs;
            } catch (Exception ex) {
                Reset(ex.Message, ex.ToString());
                // Errors from this method go to SelsCode_Error.txt.
                System.IO.File.WriteAllText("SelsCode_Error.txt", fx);
                return null;
            }
        }

        /// <summary>
        /// The array is sized by the number of distinct raw SaleDate values but filled with
        /// distinct GT.StringMonthDate results. If three raw dates turn into only two distinct
        /// texts, the array still has length 3 and its last slot stays null.
        /// </summary>
        public string[] StringDates() {

            try {
                generalTools.Tools GT = new generalTools.Tools();
                string[] vs = new string[99999];
                int cnt = 0;
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Cotactios";
                loader = Cmd.ExecuteReader();
                while (loader.Read()) {
                    if (!vs.Contains(loader.GetString(9))) {
                        vs[cnt] = loader.GetString(9);
                        cnt++;
                    }
                }
                vs = new string[cnt];
                cnt = 0;
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Cotactios";
                loader = Cmd.ExecuteReader();
                while (loader.Read()) {
                    if (!vs.Contains(GT.StringMonthDate(loader.GetString(9)))) {
                        vs[cnt] = GT.StringMonthDate(loader.GetString(9));
                        cnt++;
                    }
                }

                Reset(null, null);
                return vs;
            } catch (Exception ex) {
                Reset(ex.Message, ex.ToString());
                System.IO.File.WriteAllText("Data_Error.txt", fx);
                return null;
            }
        }
        /// <summary>
        /// Deletes the row whose Id equals target and sets the Target property to 0; an Id with no
        /// row still returns true. Errors are kept only in fx and sx, with no file written.
        /// </summary>
        public bool Remove(int target) {
            try {
                Property Pr = new Property();
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "DELETE FROM Cotactios WHERE Id = " + target.ToString();
                Cmd.ExecuteNonQuery();
                Pr.Set_Int("Target", 0);
                Reset(null, null);
                return true;
            } catch (Exception ex) {
                Reset(ex.Message, ex.ToString());
                return false;
            }

        }
        /// <summary>
        /// Deletes every row in Cotactios, whatever its SelCode, not only the rows of the current
        /// code; errors are kept only in fx and sx.
        /// </summary>
        public bool Erase() {
            try {
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "DELETE FROM Cotactios";
                Cmd.ExecuteNonQuery();
                Reset(null, null);
                return true;
            } catch (Exception ex) {
                Reset(ex.Message, ex.ToString());
                return false;
            }
        }
        /// <summary>
        /// Builds the display list for the rows of the current SelCode and adds up their quantity
        /// and price totals into data; returns null after writing Data_Error.txt on failure.
        /// </summary>
        public List<Product_> Cotactios() {
            try {
                List<Product_> Item = new List<Product_>();
                generalTools.Tools GT = new generalTools.Tools();
                Property Pr = new Property();

                LTool.decimalSeparator();
                // The totals start as "0" and are parsed, updated and written back as plain
                // numbers on each row.
                data = new string[5]; data[0] = "0"; data[1] = "0";
                // On success loader is left open for the loop below; if Load failed, the first
                // Read throws into this method's catch.
                Load();
                while (loader.Read()) {
                    

                    // The price is parsed as decimal once the currency text is removed, then
                    // formatted with Querency. The quantity text joins the int with the unit, so 3
                    // and "kg" give "3 kg", and the total comes from GT.Business_Margem.
                    Item.Add(new Product_() {
                        NR = loader.GetInt32(0),
                        Codigo = loader.GetString(1),
                        Categoria = loader.GetString(2),
                        Item = loader.GetString(3),
                        Unidade = loader.GetString(4),
                        Preco = decimal.Parse(loader.GetString(5).Replace(Pr.Get_String("Currency"),string.Empty)).ToString(LTool.Querency),
                        Quantidade = loader.GetInt32(6).ToString() + " " + loader.GetString(4),                   
                        Preco__Total = GT.Business_Margem(decimal.Parse(loader.GetString(5).Replace(Pr.Get_String("Currency"), string.Empty)), loader.GetInt32(6)).ToString(LTool.Querency),
                        Cliente = loader.GetString(7),
                        Fornecedor = loader.GetString(8),
                        Data = loader.GetString(9),

                    });
                    // Running quantity sum: rows with quantities 2 and 3 leave "5" here, which is
                    // formatted with LTool.Quantit after the loop.
                    data[0] = (int.Parse(data[0]) + loader.GetInt32(6)).ToString();
                   // Running price total adds GT.Business_TotalPrice of each row's price and
                   // quantity; LTool.o is stripped from both the running text and the stored price
                   // before parsing.
                   data[1] = (decimal.Parse(data[1].Replace(LTool.o, "")) + GT.Business_TotalPrice(decimal.Parse(loader.GetString(5).Replace(LTool.o, "").Replace(Pr.Get_String("Currency"), string.Empty)), loader.GetInt32(6))).ToString();
                    
                }
                // Formatting waits until after the loop because the loop parses these strings
                // again on each row and needs them as plain numbers.
                data[0] = int.Parse(data[0]).ToString(LTool.Quantit);
                data[1] = decimal.Parse(data[1]).ToString(LTool.Querency);

                fx = LTool.Querency;
                Reset(null, null);
                return Item;
            } catch (Exception ex) {

                // A failure partway through leaves data with partial, unformatted totals from the
                // rows already read.
                Reset(ex.Message, ex.ToString());
                System.IO.File.WriteAllText("Data_Error.txt", fx);
            }
            return null;

        }

    }
}
