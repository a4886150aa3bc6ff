/*
 * Keeps a product catalogue in the SQLite file pdt.db. StartUP creates the Items, Sales and
 * Cotactios tables when the file is missing or empty, and the other methods add, update, list,
 * look up and delete rows of Items. Each method that touches rows, apart from StartUP, calls Open
 * to close whatever the previous call left and open a fresh connection into Conn, then builds Cmd,
 * leaves any reader in loader, and ends with Reset, which closes them all and stores error text in
 * sx and fx. Conn, Cmd and loader are shared fields, so one instance must not run two of these
 * calls at once. Readers address Items columns by position, so the column order set in StartUP is
 * part of the contract.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SQLite;
using System.Data.SqlClient;
using System.IO;
using System.IO.Compression;
using System.Linq;
using generalTools;

namespace GeneralLibrary
{
    public class Itens
    {
        /// <summary>
        /// Full exception text from the last failure. Open sets it to an empty string and a
        /// successful Reset(null, null) sets it to null. SubtractItemsQuantit also puts its
        /// out-of-stock message here.
        /// </summary>
        public string fx;
        /// <summary>
        /// Short exception message from the last failure; Reset sets it together with fx.
        /// </summary>
        public string sx;
        /// <summary>
        /// Filled by ItenDetails with code, category, name, unit and formatted sale price, in that
        /// order. Each call replaces it with a new five-slot array.
        /// </summary>
        public string[] data;
        Tools Tool = new Tools();
        LocalTools LTool = new LocalTools();
        /// <summary>
        /// Reader left open by Load and the lookup methods. It reads through Conn, so it cannot be
        /// used once Reset or the next Open closes the connection.
        /// </summary>
        public SQLiteDataReader loader;

        /// <summary>
        /// Command and connection of the call in progress, shared by all methods. Reset closes and
        /// disposes them but never sets them back to null.
        /// </summary>
        SQLiteCommand Cmd;
        SQLiteConnection Conn;

        #region Private
        /// <summary>
        /// Opens a new connection to pdt.db in the working directory, after Reset has torn down
        /// anything left from an earlier call. On failure the error goes to Data_Error.txt and
        /// false is returned. The callers here ignore the result and rely on their own catch
        /// blocks.
        /// </summary>
        private bool Open()
        {
            try
            {
                Reset("", "");
                Conn = new SQLiteConnection("Data Source=pdt.db");
                Conn.Open();
                return true;
            }
            catch (Exception e)
            {
                Reset(e.Message, e.ToString());
                System.IO.File.WriteAllText("Data_Error.txt", fx);
                return false;
            }
        }
        /// <summary>
        /// Records the two error texts, then releases the command, the reader and the connection.
        /// Each step has its own empty catch, so a failure in one, such as a reader that is already
        /// closed, does not stop the later steps from running. The fields keep their references, so
        /// a second Reset only repeats the close and dispose calls.
        /// </summary>
        private void Reset(string xshort, string xfull)
        {
            fx = xfull;
            sx = xshort;

            try
            {
                if (Cmd != null) { Cmd.Reset(); }
            }
            catch (Exception) { }

            try
            {
                if (Cmd != null) { Cmd.Dispose(); }
            }
            catch (Exception) { }

            try
            {
                if (loader != null) { loader.Close(); }
            }
            catch (Exception) { }

            try
            {
                if (Conn != null) { Conn.Close(); }
            }
            catch (Exception) { }

            try
            {
                if (Conn != null) { Conn.Dispose(); }
            }
            catch (Exception) { }
        }
        #endregion

        #region Business
        public bool StartUP()
        {
            try
            {
                // An existing file with content counts as an initialised database, and no table is
                // checked or created.
                FileInfo Pdt__File_ = new FileInfo(@"pdt.db");
                if (Pdt__File_.Exists && Pdt__File_.Length > 0)
                { return true; }

                // A zero-length pdt.db is deleted so SQLite can create it anew. When the file does
                // not exist, FileInfo.Length throws, and the empty catch lets creation go on.
                try
                {
                    if (Pdt__File_.Length <= 0)
                    { Pdt__File_.Delete(); }
                }
                catch (Exception) { }
                // New=True has the provider create the database file. This connection is opened
                // directly, not through Open, and the Reset(null, null) below closes it.
                Conn = new SQLiteConnection("Data Source=pdt.db;Version=3;New=True;Compress=True;");
                Conn.Open();
                Cmd = Conn.CreateCommand();

                // Ordinal reads elsewhere rely on this column order: 1 Code, 2 Category, 3 Name, 4
                // Unit, 5 Cust, 6 SelPrice, 7 Quantit, 8 Supliyer, 9 Date, 13 BuyMethod, 14
                // LotesQuantit, 15 ItemsPerLote, 16 SoldItems. Inserting or reordering columns
                // shifts those indices. Code and Name are UNIQUE, so a repeated code or name makes
                // the insert or update fail.
                Cmd.CommandText = @"CREATE TABLE Items (Id INTEGER UNIQUE ON CONFLICT FAIL PRIMARY KEY NOT NULL, 
                                                                    Code VARCHAR UNIQUE,
                                                                    Category VARCHAR, 
                                                                    Name VARCHAR UNIQUE NOT NULL, 
                                                                    Unit VARCHAR, 
                                                                    Cust VARCHAR, 
                                                                    SelPrice VARCHAR, 
                                                                    Quantit INT, 
                                                                    Supliyer VARCHAR, 
                                                                    Date VARCHAR,
                                                                    AddDateTime VARCHAR,
                                                                    UpdateDateTime VARCHAR,
                                                                    image BLOB,
                                                                    BuyMethod VARCHAR,
                                                                    LotesQuantit VARCHAR,
                                                                    ItemsPerLote VARCHAR,
                                                                    SoldItems VARCHAR,
                                                                    A VARCHAR, 
                                                                    B VARCHAR, 
                                                                    C VARCHAR, 
                                                                    D VARCHAR, 
                                                                    E VARCHAR, 
                                                                    F VARCHAR, 
                                                                    G VARCHAR, 
                                                                    H VARCHAR,
                                                                    I VARCHAR);";
                Cmd.ExecuteNonQuery();

                // Sales and Cotactios share one column layout; nothing in this class reads or
                // writes them.
                Cmd.CommandText = @"CREATE TABLE Sales (Id INTEGER UNIQUE ON CONFLICT FAIL PRIMARY KEY NOT NULL, 
                                                            Code VARCHAR, 
                                                            Category VARCHAR, 
                                                            Name VARCHAR NOT NULL, 
                                                            Unit VARCHAR, 
                                                            Price VARCHAR, 
                                                            Quantit INT, 
                                                            Client VARCHAR, 
                                                            Supliyer VARCHAR,
                                                            SaleDate VARCHAR,
                                                            AddDateTime VARCHAR,
                                                            UpdateDateTime VARCHAR,
                                                            SelCode VARCHAR,
                                                            A VARCHAR, 
                                                            B VARCHAR, 
                                                            C VARCHAR, 
                                                            D VARCHAR, 
                                                            E VARCHAR, 
                                                            F VARCHAR, 
                                                            G VARCHAR, 
                                                            H VARCHAR,
                                                            I VARCHAR);";
                Cmd.ExecuteNonQuery();

                Cmd.CommandText = @"CREATE TABLE Cotactios (Id INTEGER UNIQUE ON CONFLICT FAIL PRIMARY KEY NOT NULL, 
                                                            Code VARCHAR, 
                                                            Category VARCHAR, 
                                                            Name VARCHAR NOT NULL, 
                                                            Unit VARCHAR, 
                                                            Price VARCHAR, 
                                                            Quantit INT, 
                                                            Client VARCHAR, 
                                                            Supliyer VARCHAR,
                                                            SaleDate VARCHAR,
                                                            AddDateTime VARCHAR,
                                                            UpdateDateTime VARCHAR,
                                                            SelCode VARCHAR,
                                                            A VARCHAR, 
                                                            B VARCHAR, 
                                                            C VARCHAR, 
                                                            D VARCHAR, 
                                                            E VARCHAR, 
                                                            F VARCHAR, 
                                                            G VARCHAR, 
                                                            H VARCHAR,
                                                            I VARCHAR);";
                Cmd.ExecuteNonQuery();

                // Closes the creation connection and clears fx and sx to null.
                Reset(null, null);
                return true;
            }
            catch (Exception e)
            {
                // Creation errors are written to their own file, not to Data_Error.txt.
                File.WriteAllText("ItensStartUP().tx", e.ToString());
                Reset(e.Message, e.ToString());
                return false;
            }
        }
        /// <summary>
        /// Inserts one item. Cost and sale price lose the configured currency text and any LTool.o,
        /// then go through double.Parse and back to text; if parsing fails, the text is stored as
        /// given. When lotesQuantit is set, itensQuantit is read as items per lot and Quantit
        /// stores the total: itensQuantit "12" with lotesQuantit "5" stores ItemsPerLote "12",
        /// LotesQuantit "5" and Quantit 60. Any failure, including a duplicate Code or Name, writes
        /// to aaa.tx, sets fx and sx, and returns false.
        /// </summary>
        public bool Add(string code, string category, string name, string unit, string cust, string selPrice, string itensQuantit, string supliyer, string date, string buyMethod, string lotesQuantit)
        {
            try
            {
                Property pro = new Property();

                try { cust = double.Parse(cust.Replace(pro.Get_String("Currency"), null).Replace(LTool.o, "")).ToString(); } catch (Exception) { }
                try { selPrice = double.Parse(selPrice.Replace(pro.Get_String("Currency"), "").Replace(LTool.o, "")).ToString(); } catch (Exception) { }
                string itensPorLote = "-";

                // Only this branch reads lotesQuantit as a number. Both quantities must parse as
                // integers after LTool.o is stripped, or the insert is abandoned through the
                // catch.
                if (!String.IsNullOrWhiteSpace(lotesQuantit))
                {
                    itensPorLote = itensQuantit.ToString();
                    itensQuantit = (int.Parse(itensQuantit.Replace(LTool.o,"").Replace(LTool.o, "")) * int.Parse(lotesQuantit.Replace(LTool.o, "").Replace(LTool.o, ""))).ToString();
                }

                // A blank buy method or lot count is stored as "-", so these columns are never
                // empty after Add.
                if (String.IsNullOrWhiteSpace(buyMethod))
                { buyMethod = "-"; }

                if (String.IsNullOrWhiteSpace(lotesQuantit))
                { lotesQuantit = "-"; }


                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = @"INSERT INTO Items (Id,Code,Category,Name,Unit,Cust,SelPrice,Quantit,
                            Supliyer,Date,AddDateTime,UpdateDateTime,image,BuyMethod,LotesQuantit,ItemsPerLote,SoldItems,A,B,C,D,E,F,G,H,I)
                            VALUES(null,@code,@category,@name,@unit,@cust,@selPrice," +
                        int.Parse(itensQuantit.Replace(LTool.o, "")).ToString() + @",@supliyer,@date,'" + Tool.CurrentDate() + @"','-',null,@buyMethod,@lotesQuantit,@itensPorLote,'0','-','-','-','-','-','-','-','-','-');";
                // A null text argument is stored as an empty string. buyMethod and lotesQuantit
                // were already defaulted to "-" above.
                Cmd.Parameters.AddWithValue("@code", code ?? "");
                Cmd.Parameters.AddWithValue("@category", category ?? "");
                Cmd.Parameters.AddWithValue("@name", name ?? "");
                Cmd.Parameters.AddWithValue("@unit", unit ?? "");
                Cmd.Parameters.AddWithValue("@cust", cust ?? "");
                Cmd.Parameters.AddWithValue("@selPrice", selPrice ?? "");
                Cmd.Parameters.AddWithValue("@supliyer", supliyer ?? "");
                Cmd.Parameters.AddWithValue("@date", date ?? "");
                Cmd.Parameters.AddWithValue("@buyMethod", buyMethod);
                Cmd.Parameters.AddWithValue("@lotesQuantit", lotesQuantit);
                Cmd.Parameters.AddWithValue("@itensPorLote", itensPorLote ?? "");
                Cmd.ExecuteNonQuery();

                Reset(null, null);
                return true;
            }
            catch (Exception e)
            {
                File.WriteAllText("aaa.tx", e.ToString());
                Reset(e.Message, e.ToString());
                return false;
            }
        }
        /// <summary>
        /// Rewrites the editable columns of the row whose Id is target, leaving AddDateTime and
        /// SoldItems as they are. Prices lose only the currency text here, not LTool.o. When
        /// lotesQuantit holds a number, quantit is items per lot: quantit 12 with lotesQuantit " 5
        /// " stores ItemsPerLote "12" and Quantit 60. A null lotesQuantit throws on Replace, so the
        /// error is logged to Data_Error.txt and false is returned.
        /// </summary>
        public bool Update(int target, string code, string category, string name, string unit, string cust, string selPrice, int quantit, string supliyer, string date, string buyMethod, string lotesQuantit)
        {
            try
            {
                Property pro = new Property();

                try { cust = double.Parse(cust.Replace(pro.Get_String("Currency"), null)).ToString(); } catch (Exception) { }
                try { selPrice = double.Parse(selPrice.Replace(pro.Get_String("Currency"), null)).ToString(); } catch (Exception) { }
                string itensPorLote = "-";

                // Spaces are removed before both the test and the parse. An empty lotesQuantit
                // leaves ItemsPerLote as "-" and stores the lot count exactly as passed, whereas
                // Add writes "-".
                if (!String.IsNullOrWhiteSpace(lotesQuantit.Replace(" ","")))
                {
                    itensPorLote = quantit.ToString();
                    quantit = quantit * int.Parse(lotesQuantit.Replace(" ",""));
                }

                Open();
                Cmd = Conn.CreateCommand();
                // quantit and target are ints, so concatenating them adds only digits and a sign
                // to the SQL. UpdateDateTime is refreshed from Tool.CurrentDate().
                Cmd.CommandText = @"UPDATE Items SET Code = @code,Category = @category,Name = @name,Unit = @unit,Cust = @cust,SelPrice = @selPrice,
                                                                            Quantit = " + quantit.ToString() + @",Supliyer = @supliyer,Date = @date,BuyMethod = @buyMethod,LotesQuantit = @lotesQuantit,
                                                                            ItemsPerLote = @itensPorLote,UpdateDateTime = '" + Tool.CurrentDate() + @"' WHERE Id = " + target.ToString();
                Cmd.Parameters.AddWithValue("@code", code ?? "");
                Cmd.Parameters.AddWithValue("@category", category ?? "");
                Cmd.Parameters.AddWithValue("@name", name ?? "");
                Cmd.Parameters.AddWithValue("@unit", unit ?? "");
                Cmd.Parameters.AddWithValue("@cust", cust ?? "");
                Cmd.Parameters.AddWithValue("@selPrice", selPrice ?? "");
                Cmd.Parameters.AddWithValue("@supliyer", supliyer ?? "");
                Cmd.Parameters.AddWithValue("@date", date ?? "");
                Cmd.Parameters.AddWithValue("@buyMethod", buyMethod ?? "");
                Cmd.Parameters.AddWithValue("@lotesQuantit", lotesQuantit);
                Cmd.Parameters.AddWithValue("@itensPorLote", itensPorLote);
                Cmd.ExecuteNonQuery();


                Reset(null, null);
                return true;
            }
            catch (Exception e)
            {
                Reset(e.Message, e.ToString());
                System.IO.File.WriteAllText("Data_Error.txt", fx);
                return false;
            }
        }
        /// <summary>
        /// Runs a query and leaves its reader in loader with the connection still open. The reader
        /// stays usable until Reset runs, which happens at the start of the next call that opens a
        /// connection. Object "nome" matches a substring of Name and "codigo" a substring of Code.
        /// If either argument is blank, every row is returned.
        /// </summary>
        public void Load(string Object, string text)
        {
            try
            {
                Open();
                Cmd = Conn.CreateCommand();
                if (!String.IsNullOrWhiteSpace(Object) && !String.IsNullOrWhiteSpace(text))
                {
                    if (Object == "nome")
                    { Cmd.CommandText = "SELECT * FROM Items WHERE Name LIKE '%' || @text || '%'"; }
                    if (Object == "codigo")
                    { Cmd.CommandText = "SELECT * FROM Items WHERE Code LIKE '%' || @text || '%'"; }
                    Cmd.Parameters.AddWithValue("@text", text);
                }
                else
                {
                    Cmd.CommandText = "SELECT * FROM Items";
                }
                loader = Cmd.ExecuteReader();
            }
            catch (Exception e)
            {
                // Reset also closes the connection, so after a failure loader is closed.
                Reset(e.Message, e.ToString());
                System.IO.File.WriteAllText("Data_Error.txt", fx);
            }
        }
        /// <summary>
        /// Builds one display row per item, turning stored text into numbers and formatting them
        /// with LTool's formats. Rows whose BuyMethod equals BuyMode()[0] are treated as lots:
        /// LotesQuantit 5 and ItemsPerLote 12 with unit "KG" give Lotes "5 KG" (in LTool.Quantit
        /// format) and Quantidade "60 KG". Other rows use the Quantit column. A row whose numeric
        /// columns fail to parse aborts the whole list, and the method returns null.
        /// </summary>
        public List<Product_> Product()
        {
            try
            {
                List<Product_> lista = new List<Product_>();
                Tools tool = new Tools();
                Property pro = new Property();

                LTool.decimalSeparator();
                // Blank arguments make Load select every row into loader. The Reset after the loop
                // closes that reader.
                Load("","");


                while (loader.Read())
                {
                    // BuyMethod must equal the first BuyMode entry exactly, including case, to
                    // take the lot branch.
                    if (loader.GetString(13) == BuyMode()[0])
                    {
                        // The Tools helpers receive the sale price (6), items per lot (15) and lot
                        // count (14) for the margin. The cost total receives the unit cost (5) and
                        // the lot count, with the flag set to true.
                        decimal margem = tool.Business_Margem(decimal.Parse(loader.GetString(6)), int.Parse(loader.GetString(15)), int.Parse(loader.GetString(14)));
                        decimal CustTotal = tool.Business_TotalCust(decimal.Parse(loader.GetString(5).ToString()), int.Parse(loader.GetString(14)), true);

                        // Lotes and ItensPor_Lote are filled only in this branch. Estoque calls
                        // Business_Subtract_StockLotesAndItems twice with SoldItems (16) and joins
                        // element 0 as lots and element 1 as items.
                        lista.Add(new Product_
                        {
                            NR = loader.GetInt32(0)
                            ,
                            Codigo = loader.GetString(1)
                            ,
                            Categoria = loader.GetString(2)
                            ,
                            Nome = loader.GetString(3)
                            ,
                            Unidade = loader.GetString(4)
                            ,
                            Compra = loader.GetString(13)
                            ,
                            Lotes = int.Parse(loader.GetString(14)).ToString(LTool.Quantit) + " " + loader.GetString(4)
                            ,
                            ItensPor_Lote = loader.GetString(15) + " " + loader.GetString(4)
                            ,
                            Custo_Unitario = decimal.Parse(loader.GetString(5).Replace(pro.Get_String("Currency"), null)).ToString(LTool.Querency)
                            ,
                            Quantidade = (int.Parse(loader.GetString(14)) * int.Parse(loader.GetString(15))).ToString(LTool.Quantit) + " " + loader.GetString(4)
                            ,
                            Custo___Total = CustTotal.ToString(LTool.Querency)
                            ,
                            Venda = decimal.Parse(loader.GetString(6).Replace(pro.Get_String("Currency"), null)).ToString(LTool.Querency)
                            ,
                            Margem = margem.ToString(LTool.Querency)
                            ,
                            Lucro = tool.Business_Profit(margem, CustTotal).ToString(LTool.Querency)
                            ,
                            Estoque = tool.Business_Subtract_StockLotesAndItems(int.Parse(loader.GetString(14)), int.Parse(loader.GetString(15)), int.Parse(loader.GetString(16)))[0] + " Lotes e " + tool.Business_Subtract_StockLotesAndItems(int.Parse(loader.GetString(14)), int.Parse(loader.GetString(15)), int.Parse(loader.GetString(16)))[1] + " Itens"

                            ,
                            Fornecedor = loader.GetString(8),
                            Data = loader.GetString(9)
                        });
                    }
                    else
                    {
                        // Single-unit rows take margin and cost total from the sale price, the
                        // unit cost and the integer Quantit column (7).
                        decimal margem = tool.Business_Margem(decimal.Parse(loader.GetString(6)), loader.GetInt32(7));
                        decimal CustTotal = tool.Business_TotalCust(decimal.Parse(loader.GetString(5).ToString()), loader.GetInt32(7));

                        // Lotes and ItensPor_Lote stay null for these rows. Estoque passes Quantit
                        // and SoldItems to Business_Subtract_StockItems and appends the unit.
                        lista.Add(new Product_
                        {
                            NR = loader.GetInt32(0)
                            ,
                            Codigo = loader.GetString(1)
                            ,
                            Categoria = loader.GetString(2)
                            ,
                            Nome = loader.GetString(3)
                            ,
                            Unidade = loader.GetString(4)
                            ,
                            Compra = loader.GetString(13)
                            ,
                            Custo_Unitario = decimal.Parse(loader.GetString(5).Replace(pro.Get_String("Currency"), null)).ToString(LTool.Querency)
                            ,
                            Quantidade = loader.GetInt32(7).ToString(LTool.Quantit) + " "+ loader.GetString(4)
                            ,
                            Custo___Total = CustTotal.ToString(LTool.Querency)
                            ,
                            Venda = decimal.Parse(loader.GetString(6).Replace(pro.Get_String("Currency"), null)).ToString(LTool.Querency)
                            ,
                            Margem = margem.ToString(LTool.Querency)
                            ,
                            Lucro = tool.Business_Profit(margem, CustTotal).ToString(LTool.Querency)
                            ,
                            Estoque = tool.Business_Subtract_StockItems(loader.GetInt32(7), int.Parse(loader.GetString(16)))+" "+ loader.GetString(4)

                            ,
                            Fornecedor = loader.GetString(8),
                            Data = loader.GetString(9)
                        });
                    }                    
                }
                Reset(null, null);
                return lista;
            }
            catch (Exception e)
            {
                Reset(e.Message, e.ToString());
                System.IO.File.WriteAllText("Data_Error.txt", fx);
                return null;
            }
        }
        /// <summary>
        /// Finds one item by exact code or exact name and copies its fields into data. When both
        /// are given, the name query replaces the code query, because CommandText is set twice.
        /// Code and Name are UNIQUE, so at most one row matches a non-empty value. With no match,
        /// data keeps five null slots and false is returned.
        /// </summary>
        public bool ItenDetails(string itenCode, string itenName)
        {
            try
            {
                Property pro = new Property();

                Tools tl = new Tools();
                data = new string[5];
                Open();
                Cmd = Conn.CreateCommand();

                if (!string.IsNullOrWhiteSpace(itenCode) )
                {
                    Cmd.CommandText = "SELECT * FROM Items WHERE Code = @itenCode";
                    Cmd.Parameters.AddWithValue("@itenCode", itenCode);
                }

                if (!string.IsNullOrWhiteSpace(itenName))
                {
                    Cmd.CommandText = "SELECT * FROM Items WHERE Name = @itenName";
                    Cmd.Parameters.AddWithValue("@itenName", itenName);
                }

                loader = Cmd.ExecuteReader();
                while (loader.Read())
                {
                    data[0] = loader.GetString(1);
                    data[1] = loader.GetString(2);
                    data[2] = loader.GetString(3);
                    data[3] = loader.GetString(4);
                    data[4] = decimal.Parse(loader.GetString(6).Replace(pro.Get_String("Currency"), null)).ToString(LTool.Querency);
                }
                // StepCount, the number of rows read so far, must be taken before Reset closes the
                // reader.
                int r = loader.StepCount;
                Reset(null, null);
                if (r > 0) { return true; }
                else { return false; }
            }
            catch (Exception e)
            {
                Reset(e.Message, e.ToString());
                System.IO.File.WriteAllText("Data_Error.txt", fx);
                return false;
            }
        }
        /// <summary>
        /// Returns the Supliyer column of the first item with this code. If no item has it, reading
        /// the empty reader throws, the error goes to Data_Error.txt and null is returned.
        /// </summary>
        public string SupliyerName(string itenCode)
        {
            try
            {
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Items WHERE Code = @itenCode";
                Cmd.Parameters.AddWithValue("@itenCode", itenCode ?? "");

                loader = Cmd.ExecuteReader();
                loader.Read();

                string supliyerName = loader.GetString(8);

                Reset(null, null);
                return supliyerName;
            }
            catch (Exception e)
            {
                Reset(e.Message, e.ToString());
                System.IO.File.WriteAllText("Data_Error.txt", fx);
                return null;
            }
        }
        /// <summary>
        /// Returns the distinct, non-blank item names (column 3) of items whose AddDateTime text
        /// exactly equals date. date must therefore match the Tool.CurrentDate() text that Add
        /// writes.
        /// </summary>
        public string[] SupliyersNames(string date)
        {
            try
            {
                // The query runs twice. The first pass counts distinct values in a 99,999-slot
                // buffer. An array of exactly that size is then allocated and the query re-run to
                // fill it, so the result has no empty slots. More than 99,999 distinct values
                // overflow the buffer and the method returns null.
                string[] items_names = new string[99999];
                int indice = 0;

                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Items WHERE AddDateTime = @date";
                Cmd.Parameters.AddWithValue("@date", date ?? "");
                loader = Cmd.ExecuteReader();

                while (loader.Read())
                {
                    // Contains scans the whole array for each row. Blank names and names already
                    // held are skipped.
                    if (!items_names.Contains(loader.GetString(3)) && !String.IsNullOrWhiteSpace(loader.GetString(3)))
                    {
                        items_names[indice] = loader.GetString(3);
                        indice++;
                    }
                }
                // In the second pass, Contains against the new array keeps each name to one slot.
                // indice ends equal to the array length as long as the rows have not changed
                // between the two queries.
                items_names = new string[indice];
                indice = 0;

                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Items WHERE AddDateTime = @date";
                Cmd.Parameters.AddWithValue("@date", date ?? "");
                loader = Cmd.ExecuteReader();

                while (loader.Read())
                {
                    if (!items_names.Contains(loader.GetString(3)) && !String.IsNullOrWhiteSpace(loader.GetString(3)))
                    {
                        items_names[indice] = loader.GetString(3);
                        indice++;
                    }
                }


                Reset(null, null);
                return items_names;
            }
            catch (Exception e)
            {
                Reset(e.Message, e.ToString());
                System.IO.File.WriteAllText("Data_Error.txt", fx);
                return null;
            }
        }
        /// <summary>
        /// Returns the distinct non-blank Category values with "Consumivel" first, whether or not
        /// any item uses it. It follows the same count-then-fill passes.
        /// </summary>
        public string[] Categories()
        {
            try
            {
                string[] items_category = new string[99999];
                int indice = 0;

                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Items";
                loader = Cmd.ExecuteReader();

                while (loader.Read())
                {
                    if (!items_category.Contains(loader.GetString(2)) && !String.IsNullOrWhiteSpace(loader.GetString(2)))
                    {
                        items_category[indice] = loader.GetString(2);
                        indice++;
                    }
                }


                // The Contains test still sees the first-pass buffer, because the right side is
                // evaluated before the assignment. Stored categories {"Bebidas","Consumivel"} give
                // indice 2 and size 2. {"Bebidas"} alone also gives size 2, with one extra slot
                // for "Consumivel". In both cases slot 0 holds "Consumivel" and the second pass
                // skips it.
                items_category = new string[indice + (items_category.Contains("Consumivel") ? 0 : 1)];
                indice = 1;
                items_category[0] = "Consumivel";

                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Items";
                loader = Cmd.ExecuteReader();

                while (loader.Read())
                {
                    if (!items_category.Contains(loader.GetString(2)) && !String.IsNullOrWhiteSpace(loader.GetString(2)))
                    {
                        items_category[indice] = loader.GetString(2);
                        indice++;
                    }
                }

                Reset(null, null);
                return items_category;
            }
            catch (Exception e)
            {
                Reset(e.Message, e.ToString());
                System.IO.File.WriteAllText("Data_Error.txt", fx);
                return null;
            }
        }
        /// <summary>
        /// Fixed list of purchase modes. Element 0 marks lot-based items in Product and
        /// SubtractItemsQuantit, so the order matters. Each call returns a new array.
        /// </summary>
        public string[] BuyMode()
        {
            string[] items_buyMode = { "Grossista", "Retalhista" };


            return items_buyMode;
        }
        /// <summary>
        /// Returns the distinct non-blank stored units, with five fixed units placed first.
        /// </summary>
        public string[] Units()
        {
            try
            {
                string[] items_units = new string[99999];
                int indice = 0;

                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Items";
                loader = Cmd.ExecuteReader();

                while (loader.Read())
                {
                    if (!items_units.Contains(loader.GetString(4)) && !String.IsNullOrWhiteSpace(loader.GetString(4)))
                    {
                        items_units[indice] = loader.GetString(4);
                        indice++;
                    }
                }


                // The size is the number of distinct stored units plus five. A stored unit equal
                // to a fixed one is counted but skipped in the second pass. Stored {"KG","Un"}
                // give length 7, with slot 5 "Un" and slot 6 left null.
                items_units = new string[indice + 5];
                indice = 5;

                items_units[0] = "KG";
                items_units[1] = "Metros";
                items_units[2] = "Litros";
                items_units[3] = "Caixa";
                items_units[4] = "Pacote";

                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Items";
                loader = Cmd.ExecuteReader();

                while (loader.Read())
                {
                    if (!items_units.Contains(loader.GetString(4)) && !String.IsNullOrWhiteSpace(loader.GetString(4)))
                    {
                        items_units[indice] = loader.GetString(4);
                        indice++;
                    }
                }

                Reset(null, null);
                return items_units;
            }
            catch (Exception e)
            {
                Reset(e.Message, e.ToString());
                System.IO.File.WriteAllText("Data_Error.txt", fx);
                return null;
            }
        }
        /// <summary>
        /// Returns the distinct non-blank item codes, using the same two-pass count-then-fill
        /// scheme.
        /// </summary>
        public string[] Codes()
        {
            try
            {
                string[] items_codes = new string[99999];
                int indice = 0;

                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Items";
                loader = Cmd.ExecuteReader();

                while (loader.Read())
                {
                    if (!items_codes.Contains(loader.GetString(1)) && !String.IsNullOrWhiteSpace(loader.GetString(1)))
                    {
                        items_codes[indice] = loader.GetString(1);
                        indice++;
                    }
                }


                items_codes = new string[indice];
                indice = 0;

                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Items";
                loader = Cmd.ExecuteReader();

                while (loader.Read())
                {
                    if (!items_codes.Contains(loader.GetString(1)) && !String.IsNullOrWhiteSpace(loader.GetString(1)))
                    {
                        items_codes[indice] = loader.GetString(1);
                        indice++;
                    }
                }



                Reset(null, null);
                return items_codes;
            }
            catch (Exception e)
            {
                Reset(e.Message, e.ToString());
                System.IO.File.WriteAllText("Data_Error.txt", fx);
                return null;
            }
        }
        /// <summary>
        /// Returns the distinct non-blank names of all items, using the same two passes. Errors go
        /// to LIST.txt instead of Data_Error.txt.
        /// </summary>
        public string[] List()
        {
            try
            {
                string[] items_names = new string[99999];
                int indice = 0;

                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Items";
                loader = Cmd.ExecuteReader();

                while (loader.Read())
                {
                    if (!items_names.Contains(loader.GetString(3)) && !String.IsNullOrWhiteSpace(loader.GetString(3)))
                    {
                        items_names[indice] = loader.GetString(3);
                        indice++;
                    }
                }
                items_names = new string[indice];
                indice = 0;

                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Items";
                loader = Cmd.ExecuteReader();

                while (loader.Read())
                {
                    if (!items_names.Contains(loader.GetString(3)) && !String.IsNullOrWhiteSpace(loader.GetString(3)))
                    {
                        items_names[indice] = loader.GetString(3);
                        indice++;
                    }
                }


                Reset(null, null);
                return items_names;
            }
            catch (Exception e)
            {
                Reset(e.Message, e.ToString());
                System.IO.File.WriteAllText("LIST.txt", fx);
                return null;
            }
        }
        /// <summary>
        /// Deletes the item with this Id, then sets the "Target" property to 0 through Property. An
        /// Id that matches nothing deletes nothing and still returns true. Because target is an
        /// int, only digits reach the SQL. Failures set fx and sx without writing a file.
        /// </summary>
        public bool Remove(int target)
        {
            try
            {
                Property pro = new Property();
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "DELETE FROM Items WHERE Id = " + target.ToString();
                Cmd.ExecuteNonQuery();
                pro.Set_Int("Target", 0);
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
        /// Empties Items only; Sales and Cotactios keep their rows. Like Remove, it writes no error
        /// file.
        /// </summary>
        public bool Erase()
        {
            try
            {
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "DELETE FROM Items";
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
        /// One display row built by Product. Every value except NR, the Id, is preformatted text,
        /// often with the unit appended.
        /// </summary>
        public class Product_
        {
            public int NR { get; set; }
            public string Codigo { get; set; }
            public string Categoria { get; set; }
            public string Nome { get; set; }
            public string Unidade { get; set; }
            public string Compra { get; set; }
            public string Lotes { get; set; }
            public string ItensPor_Lote { get; set; }
            public string Custo_Unitario { get; set; }
            public string Quantidade { get; set; }
            public string Custo___Total { get; set; }
            public string Venda { get; set; }
            public string Margem { get; set; }
            public string Lucro { get; set; }
            public string Estoque { get; set; }
            public string Fornecedor { get; set; }
            public string Data { get; set; }

        }
        /// <summary>
        /// Records a sale by adding soldItemsQuantit to the SoldItems of the item with this code,
        /// and refuses if the new total would exceed the stock. Stock is lots × items per lot for
        /// BuyMode()[0] items and Quantit for the rest. For example, SoldItems 40 plus 25 sold on 5
        /// lots of 12 gives 65 &gt; 60, so nothing is written and false is returned.
        /// </summary>
        public bool SubtractItemsQuantit(string selCode, int soldItemsQuantit)
        {
            try
            {
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Items WHERE Code = @selCode";
                Cmd.Parameters.AddWithValue("@selCode", selCode ?? "");

                loader = Cmd.ExecuteReader();
                loader.Read();
                // If the code matches nothing, Read returns false and GetString throws, so the
                // method returns false through the catch.
                int seldItems = soldItemsQuantit + int.Parse(loader.GetString(16));

                // A refusal sets only fx and returns before Reset. The reader and connection stay
                // open until the next call's Open closes them, and sx keeps its previous value.
                if (loader.GetString(13) == BuyMode()[0])
                {
                    if (seldItems > int.Parse(loader.GetString(14)) * int.Parse(loader.GetString(15)))
                    { fx = "Nao tem " + loader.GetString(3) + " suficiente"; return false; }
                }
                else
                {
                    if (seldItems > loader.GetInt32(7))
                    { fx = "Nao tem " + loader.GetString(3) + " suficiente"; return false; }
                }

                Cmd = Conn.CreateCommand();
                // seldItems is an int, so only digits enter the SQL. The total is stored as text
                // because SoldItems is VARCHAR, and Product parses it back with int.Parse.
                Cmd.CommandText = "UPDATE Items SET SoldItems = '" + seldItems.ToString() + "' WHERE Code = @selCode";
                Cmd.Parameters.AddWithValue("@selCode", selCode ?? "");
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
        #endregion
    }
}
