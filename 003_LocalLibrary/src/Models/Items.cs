/*
 * Manages the Items inventory table in a SQLite file named pdt.db that sits in a folder named
 * after the financial year. On first start it also creates the Sales, Guias, Proformas and
 * Cotactios tables in that file. Most methods get their connection string from OpenConnection,
 * which takes the year from Prt2 and caches it in FINANCIAL_YEAR. They read columns by ordinal, so
 * they depend on the column order fixed in StartUP. RLoad, Load, SearchByItemName and LoadLowStock
 * instead open the shared Conn and leave their reader in the public loader field for the caller; a
 * later Reset closes Cmd, loader and Conn. Wholesale items keep their lots in LotesQuantit, the
 * items per lot in ItemsPerLote and the loose items in Quantit, while Retail and Production items
 * use Quantit alone; the report methods also rebuild the public summary arrays as they build their
 * row lists.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using generalTools;
using System.IO;
using System.Linq;
using System.Windows;

namespace LocalLibrary
{
    /// <summary>
    /// Each instance has its own Conn, Cmd and loader and its own helper objects. Any call on the
    /// same instance that runs Open or Reset closes a reader that an earlier loader-style call left
    /// open.
    /// </summary>
    public class Items
    {
        /// <summary>
        /// Stays null until OpenConnection fills it from Prt2 while it is blank. After that it is
        /// reused without being read again, so assigning it points the connection strings at
        /// another year's folder. Open and StartUP ignore it and read Prt2 directly.
        /// </summary>
        public string FINANCIAL_YEAR = null;
        /// <summary>
        /// Read only by Remove, as the user written to the history entry. Add and Update take the
        /// user as a parameter instead.
        /// </summary>
        public string CURRENT_USER = null;
        public string CURRENCY = null;
        /// <summary>
        /// Replaced with a new instance by CallAllClasses and by both Reset overloads, each time
        /// followed by Library(). Its members are read when ItemDetails and the reports format
        /// values.
        /// </summary>
        private LocalTools LTool = new LocalTools();
        private Licenses License = new Licenses();   
        public bool licenseExpired = false;
        /// <summary>
        /// Holds the last error or message text. Reset(string, string) stores its second argument
        /// here: the full exception text after a failure, or null after the reports' closing
        /// Reset(null, null). Add stores its quantity message here, and SubtractItemsQuantit its
        /// stock-shortage message.
        /// </summary>
        public string fx;
        /// <summary>
        /// Written only by Add, with the same text as fx, when the quantity is negative.
        /// </summary>
        public string sx;

        /// <summary>
        /// Filled by ItemDetails with five strings in this order: Code, Category, Name, Unit and
        /// the formatted selling price.
        /// </summary>
        public string[] data;
        /// <summary>
        /// Reader left open by RLoad, Load, SearchByItemName and LoadLowStock for the caller to
        /// consume. It stays usable only until the next Open or Reset on this instance closes it.
        /// </summary>
        public SQLiteDataReader loader;

        /// <summary>
        /// The command behind loader. Reset resets and disposes it but keeps the reference.
        /// </summary>
        private SQLiteCommand Cmd;
        /// <summary>
        /// Shared connection opened by Open. Reset disposes it without clearing the reference, so
        /// Open must run again before each loader-style query.
        /// </summary>
        private SQLiteConnection Conn;
        /// <summary>
        /// Never created at declaration, only by CallAllClasses and the Reset overloads. Every
        /// method that uses Tool reaches one of those first, either directly or through
        /// OpenConnection.
        /// </summary>
        private Tools Tool;
        /// <summary>
        /// Created only by the two Reset overloads. checkLowStock sends its report through it, so
        /// the alert path needs a prior Reset.
        /// </summary>
        private Emails Email;
        /// <summary>
        /// Created only by Reset(string, string), not by Reset() or CallAllClasses.
        /// createStockAlertContent reads supplier contact details through it.
        /// </summary>
        private Supliyers Suplier;
        private Security Security;
        private Property Prt;
        /// <summary>
        /// Source of the financial year, the allowed warehouse, the LinkSalesToStok flag and the
        /// SubtractStock entry. A fresh instance is made on every CallAllClasses and Reset.
        /// </summary>
        private Properts Prt2;

        /// <summary>
        /// Summary arrays rebuilt by Product, RamainingStock, LowStock and EmptyStock. While a
        /// report runs they hold plain ToString() numbers, and at its end they are rewritten as
        /// display strings, so callers should read them only after the report returns.
        /// </summary>
        public string[] wholeData;
        public string[] retailData;
        public string[] productionData;
        /// <summary>
        /// Six display strings made at the end of each report: distinct names summed over the three
        /// buy methods, distinct categories, total items, total cost, total selling value and total
        /// profit.
        /// </summary>
        public string[] totalData;
        

        
        /// <summary>
        /// Returns the connection string for the year's pdt.db and, as a side effect, recreates the
        /// helper objects through CallAllClasses. The year is read from Prt2 only while
        /// FINANCIAL_YEAR is blank. For example, a year value Y gives Data Source=Y/pdt.db, a path
        /// relative to the process working directory.
        /// </summary>
        private string OpenConnection()
        {
            // Must run before the year lookup, because it replaces the Prt2 that the lookup reads.
            CallAllClasses();
            if (string.IsNullOrWhiteSpace(FINANCIAL_YEAR))
            {
                FINANCIAL_YEAR = Prt2.Get_String(key.FinancialYear);
            }
            return "Data Source=" + FINANCIAL_YEAR + "/pdt.db";
        }

        /// <summary>
        /// Same as the parameterless overload, but it also hands querency to LTool.Library;
        /// ItemDetails is its only caller.
        /// </summary>
        private string OpenConnection(string querency)
        {
            CallAllClasses();
            // Runs after CallAllClasses, so it acts on the LTool instance that ItemDetails then
            // formats with, not on one about to be replaced.
            LTool.Library(querency);
            if (string.IsNullOrWhiteSpace(FINANCIAL_YEAR))
            {
                FINANCIAL_YEAR = Prt2.Get_String(key.FinancialYear);
            }
            return "Data Source=" + FINANCIAL_YEAR + "/pdt.db";
        }

        /// <summary>
        /// Opens the shared Conn for the loader-style queries. Returns false with the full
        /// exception text in fx when the connection cannot be opened.
        /// </summary>
        private bool Open()
        {
            try
            {
                // Closes any earlier Cmd, loader and Conn before Conn is replaced, so a reader
                // from a previous loader call is closed here.
                Reset("","");
                // Builds the path from Prt2 directly, not from FINANCIAL_YEAR. A FINANCIAL_YEAR
                // assigned by hand therefore does not change which file this shared connection
                // opens.
                Conn = new SQLiteConnection("Data Source=" + Prt2.Get_String(key.FinancialYear) + "/pdt.db");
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
        /// Replaces Tool, Prt, LTool, Prt2 and Security with new instances and runs Library() on
        /// both tool objects. Email and Suplier keep whatever they held before.
        /// </summary>
        private void CallAllClasses()
        {
            Tool = new Tools();
            Prt = new Property();
            LTool = new LocalTools();
            Prt2 = new Properts();
            Security = new Security();
            Tool.Library();
            LTool.Library();
        }

        /// <summary>
        /// Tears down the shared query state and rebuilds the helpers. xfull is kept in fx. Each
        /// teardown step sits in its own try, so a failure in one does not stop the rest.
        /// </summary>
        public void Reset(string xshort, string xfull)
        {
            fx = xfull;

            // The command is reset and disposed before the reader and connection are closed. The
            // references are not cleared, so a later Reset repeats these steps on disposed objects
            // and relies on the empty catches.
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

            // The loader is closed before the connection it was read from.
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

            // Unlike Reset() and CallAllClasses, this overload also creates Suplier, which the
            // low-stock alert text needs.
            Tool = new Tools();
            Prt = new Property();
            Security = new Security();
            Prt2 = new Properts();
            Suplier = new Supliyers();
            Email = new Emails();
            LTool = new LocalTools();
            Tool.Library();
            LTool.Library();
        }

        /// <summary>
        /// Same teardown as Reset(string, string), but it leaves fx untouched and does not create
        /// Suplier. Add, Update, StartUP and Contents call it before their work.
        /// </summary>
        public void Reset()
        {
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

            // Recreates Email as well, so methods reached after Reset() can use it.
            Tool = new Tools();
            Prt = new Property();
            Security = new Security();
            Prt2 = new Properts();
            Email = new Emails();
            LTool = new LocalTools();
            Tool.Library();
            LTool.Library();
        }

        /// <summary>
        /// Returns false when Prt2 has no financial year or only whitespace, which makes StartUP
        /// stop before it touches the disk.
        /// </summary>
        private bool IsFinancialYearSet()
        {
            if (string.IsNullOrWhiteSpace(Prt2.Get_String(key.FinancialYear)))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Makes sure the year's pdt.db exists with its tables. An existing non-empty file is
        /// accepted as it is, without checking its tables. Otherwise the tables are created on one
        /// connection and the database is then switched to WAL journaling. Returns false when no
        /// year is set, or after showing the exception when any step throws.
        /// </summary>
        public bool StartUP()
        {
            try
            {
                Reset();
                if (!IsFinancialYearSet())
                {
                    return false;
                }

                // The same value builds both the file check and the connection string below.
                var financialYear = Prt2.Get_String(key.FinancialYear);
                // The path is relative, so it resolves against the current working directory in
                // the same way the connection strings do.
                var dbFile = new FileInfo(financialYear + "/pdt.db");

                if (dbFile.Exists && dbFile.Length > 0)
                {
                    return true;
                }

                // Deletes a zero-length file so that creation starts clean. When the file does not
                // exist, reading Length throws FileNotFoundException and the empty catch skips the
                // delete.
                try
                {
                    if (dbFile.Length <= 0)
                        dbFile.Delete();
                }
                catch (Exception) {}

                // The plain data source without the creation options; it is reused for the WAL
                // connection after the tables are made.
                string querency = "Data Source=" + financialYear + "/pdt.db";

                // The extra options appear only on this first connection. Each CREATE TABLE runs
                // in autocommit, so a failure partway leaves the earlier tables in the file, and
                // the next StartUP sees a non-empty file and returns true.
                using (var conn = new SQLiteConnection(querency + ";Version=3;New=True;Compress=True;"))
                {
                    conn.Open();
                    // This column order fixes the ordinals every reader in the class uses: 0 Id, 1
                    // Code, 2 Category, 3 Name, 4 Unit, 5 Cost, 6 SelPrice, 7 Quantit, 8 Supliyer,
                    // 9 Date, 13 BuyMethod, 14 LotesQuantit, 15 ItemsPerLote, 16
                    // WasLowStockAlertDone, 17 Barcode. Adding or reordering columns shifts all of
                    // them. Id INTEGER PRIMARY KEY aliases the rowid, so Add's null Id receives
                    // the next number, and Code is UNIQUE.
                    string queryency = "CREATE TABLE Items (" +
                        "Id INTEGER UNIQUE ON CONFLICT FAIL PRIMARY KEY NOT NULL, " +
                        "Code VARCHAR UNIQUE, " +
                        "Category VARCHAR, " +
                        "Name VARCHAR NOT NULL, " +
                        "Unit VARCHAR, " +
                        "Cost VARCHAR, " +
                        "SelPrice VARCHAR, " +
                        "Quantit INT, " +
                        "Supliyer VARCHAR, " +
                        "Date VARCHAR, " +
                        "AddDateTime VARCHAR, " +
                        "UpdateDateTime VARCHAR, " +
                        "image BLOB, " +
                        "BuyMethod VARCHAR, " +
                        "LotesQuantit VARCHAR, " +
                        "ItemsPerLote VARCHAR, " +
                        "WasLowStockAlertDone BOOLEAN, " +
                        "Barcode VARCHAR, " +
                        "UserName VARCHAR, " +
                        "WareHouse VARCHAR NOT NULL, " +
                        "MinimunLevelStock VARCHAR, " +
                        "E VARCHAR, " +
                        "F VARCHAR, " +
                        "G VARCHAR, " +
                        "H VARCHAR, " +
                        "I VARCHAR);";

                    using (var cmd = new SQLiteCommand(queryency, conn))
                    {
                        cmd.ExecuteNonQuery();
                    }

                    // Sales, Guias, Proformas and Cotactios are created here because this is the
                    // only place that creates the year's file; no method in this class reads them.
                    // Sales rows carry the item's code, category, name, unit and supplier, plus
                    // invoice, payment and customer columns.
                    string querency2 = "CREATE TABLE Sales (" +
                        "Id INTEGER UNIQUE ON CONFLICT FAIL PRIMARY KEY NOT NULL, " +
                        "Code VARCHAR, " +
                        "Category VARCHAR, " +
                        "Name VARCHAR  NOT NULL, " +
                        "Unit VARCHAR, " +
                        "Price VARCHAR, " +
                        "Quantit INT, " +
                        "Customer VARCHAR, " +
                        "Supliyer VARCHAR, " +
                        "SaleDate VARCHAR, " +
                        "AddDateTime VARCHAR, " +
                        "UpdateDateTime VARCHAR, " +
                        "Invoice VARCHAR, " +
                        "State VARCHAR, " +
                        "PaymentMethod VARCHAR, " +
                        "PaymentAmount VARCHAR, " +
                        "PaymentObs VARCHAR, " +
                        "PaymentDate VARCHAR, " +
                        "TaxRegime VARCHAR, " +
                        "DescountMethod VARCHAR, " +
                        "UserName VARCHAR, " +
                        "InvoicePrintState VARCHAR, " +
                        "CustomerAddress VARCHAR, " +
                        "CustomerNuit VARCHAR, " +
                        "D VARCHAR, " +
                        "E VARCHAR, " +
                        "F VARCHAR, " +
                        "G VARCHAR, " +
                        "H VARCHAR, " +
                        "I VARCHAR);";

                    using (var cmd2 = new SQLiteCommand(querency2, conn))
                    {
                        cmd2.ExecuteNonQuery();
                    }

                    // Same layout as Sales without the payment columns. GuiaNumber and
                    // GuiaPrintState take the place of the invoice fields.
                    string queryency3 = "CREATE TABLE Guias (" +
                        "Id INTEGER UNIQUE ON CONFLICT FAIL PRIMARY KEY NOT NULL, " +
                        "Code VARCHAR, " +
                        "Category VARCHAR, " +
                        "Name VARCHAR  NOT NULL, " +
                        "Unit VARCHAR, " +
                        "Price VARCHAR, " +
                        "Quantit INT, " +
                        "Customer VARCHAR, " +
                        "Supliyer VARCHAR, " +
                        "SaleDate VARCHAR, " +
                        "AddDateTime VARCHAR, " +
                        "UpdateDateTime VARCHAR, " +
                        "GuiaNumber VARCHAR, " +
                        "State VARCHAR, " +
                        "TaxRegime VARCHAR, " +
                        "DescountMethod VARCHAR, " +
                        "UserName VARCHAR, " +
                        "GuiaPrintState VARCHAR, " +
                         " CustomerAddress VARCHAR, " +
                        "CustomerNuit VARCHAR, " +
                        "D VARCHAR, " +
                        "E VARCHAR, " +
                        "F VARCHAR, " +
                        "G VARCHAR, " +
                        "H VARCHAR, " +
                        "I VARCHAR);";

                    using (var cmd3 = new SQLiteCommand(queryency3, conn))
                    {
                        cmd3.ExecuteNonQuery();
                    }


                    // Like Guias, with ProformaNumber and ProformaPrintState. ProformaExpireDate
                    // takes the slot where Guias has the spare D column.
                    string queryency6 = "CREATE TABLE Proformas (" +
                        "Id INTEGER UNIQUE ON CONFLICT FAIL PRIMARY KEY NOT NULL, " +
                        "Code VARCHAR, " +
                        "Category VARCHAR, " +
                        "Name VARCHAR  NOT NULL, " +
                        "Unit VARCHAR, " +
                        "Price VARCHAR, " +
                        "Quantit INT, " +
                        "Customer VARCHAR, " +
                        "Supliyer VARCHAR, " +
                        "SaleDate VARCHAR, " +
                        "AddDateTime VARCHAR, " +
                        "UpdateDateTime VARCHAR, " +
                        "ProformaNumber VARCHAR, " +
                        "State VARCHAR, " +
                        "TaxRegime VARCHAR, " +
                        "DescountMethod VARCHAR, " +
                        "UserName VARCHAR, " +
                        "ProformaPrintState VARCHAR, " +
                         "CustomerAddress VARCHAR, " +
                        "CustomerNuit VARCHAR, " +
                        "ProformaExpireDate VARCHAR, " +
                        "E VARCHAR, " +
                        "F VARCHAR, " +
                        "G VARCHAR, " +
                        "H VARCHAR, " +
                        "I VARCHAR);";

                    using (var cmd6 = new SQLiteCommand(queryency6, conn))
                    {
                        cmd6.ExecuteNonQuery();
                    }

                    // A narrower layout: Client instead of Customer, a SelCode column and spare
                    // columns B to I, with no state, tax or print fields.
                    string queryency7 = "CREATE TABLE Cotactios (" +
                        "Id INTEGER UNIQUE ON CONFLICT FAIL PRIMARY KEY NOT NULL, " +
                        "Code VARCHAR, " +
                        "Category VARCHAR, " +
                        "Name VARCHAR NOT NULL, " +
                        "Unit VARCHAR, " +
                        "Price VARCHAR, " +
                        "Quantit INT, " +
                        "Client VARCHAR, " +
                        "Supliyer VARCHAR, " +
                        "SaleDate VARCHAR, " +
                        "AddDateTime VARCHAR, " +
                        "UpdateDateTime VARCHAR, " +
                        "SelCode VARCHAR, " +
                        "UserName VARCHAR, " +
                        "B VARCHAR, " +
                        "C VARCHAR, " +
                        "D VARCHAR, " +
                        "E VARCHAR, " +
                        "F VARCHAR, " +
                        "G VARCHAR, " +
                        "H VARCHAR, " +
                        "I VARCHAR);";

                    using (var cmd7 = new SQLiteCommand(queryency7, conn))
                    {
                        cmd7.ExecuteNonQuery();
                    }
                }

            using (var conn = new SQLiteConnection(querency))
            {
                conn.Open();
                using (var cmd = new SQLiteCommand("PRAGMA journal_mode=WAL;", conn))
                    cmd.ExecuteScalar();
            }

            return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), system.PosWare.ToString(), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return false;
            }
        }

        /// <summary>
        /// Inserts one item after RegistrySecurity confirms the code is unused and the name is new
        /// in that warehouse. Returns false when either check fails or the quantity is negative.
        /// Each attempt uses its own connection and transaction; after an exception it waits 500 ms
        /// and tries again, up to six attempts (five waits, 2.5 s in all). It then shows the error,
        /// rolls back and returns false.
        /// </summary>
        public bool Add(string code, string category, string name, string unit, decimal cost, decimal selPrice, int ItemsQuantit, string supliyer, string barcode, string date, string buyMethod, int lotesQuantit, string WareHouse, int minimunLevelStock, string userName)
        {
            try
            {
                // Creates Tool, which supplies the timestamp below.
                Reset();

                // RegistrySecurity shows its own message and returns true to block the insert. It
                // also returns true when its own query throws.
                if (RegistrySecurity(code, name, WareHouse))
                {
                    return false;
                }
                else
                {
                    // Zero is accepted; only a negative count is refused.
                    if (ItemsQuantit < 0)
                    {
                        fx = "Quantity is required";
                        sx = "Quantity is required";
                        return false;
                    }

                    // Portuguese method names are mapped to the English enum names stored in the
                    // table. A value matching none of them is stored unchanged, so English names
                    // may be passed directly and still take the Wholesale branch below.
                    if (buyMethod == BuyMethod_Pt.Grossista.ToString())
                    {
                        buyMethod = BuyMethod.Wholesale.ToString();
                    }
                    else if (buyMethod == BuyMethod_Pt.Retalhista.ToString())
                    {
                        buyMethod = BuyMethod.Retail.ToString();
                    }
                    else if (buyMethod == BuyMethod_Pt.Produção.ToString())
                    {
                        buyMethod = BuyMethod.Production.ToString();
                    }

                    // "-" marks the lot columns of items that are not bought in lots.
                    string itemsPerLote = "-";
                    string lotesQuantitStr = "-";

                    // For Wholesale the quantity argument is the items per lot, lotesQuantit is
                    // the lot count, and no loose items are recorded. For example, ItemsQuantit 12
                    // with lotesQuantit 5 stores ItemsPerLote "12", LotesQuantit "5" and Quantit
                    // 0. Other methods keep "-" in both lot columns and store 12 in Quantit.
                    if (buyMethod == BuyMethod.Wholesale.ToString())
                    {
                        itemsPerLote = ItemsQuantit.ToString();
                        lotesQuantitStr = lotesQuantit.ToString();
                        ItemsQuantit = 0;
                    }

                    // Taken once before the loop, so every retry inserts the same timestamp.
                    string addDateTime = Tool.CurrentDate();
                    string queryency = "INSERT INTO Items (Id,Code,Category,Name,Unit,Cost,SelPrice,Quantit, " +
                        "Supliyer,Date,AddDateTime,UpdateDateTime,image,BuyMethod,LotesQuantit,ItemsPerLote,WasLowStockAlertDone,Barcode,UserName,WareHouse,MinimunLevelStock,E,F,G,H,I)" +
                        "VALUES(" +
                        "null" + ",@code,@category,@name,@unit,@cost,@selPrice," +
                         "@quantit,@supliyer,@date,@addDateTime,'-'," + "null" + ",@buyMethod,@lotesQuantit,@itemsPerLote," + false.ToString() + ",@barcode,@userName,@wareHouse,@minimunLevelStock,'-','-','-','-','-');";

                    // The connection string is rebuilt on every attempt, so OpenConnection also
                    // recreates the helpers each time.
                    for (int i = 1; i <= 6; i++)
                    {
                        using (var conn = new SQLiteConnection(OpenConnection()))
                        {
                            conn.Open();
                            using (var transaction = conn.BeginTransaction())
                            {
                                try
                                {
                                    using (SQLiteCommand command = new SQLiteCommand(queryency, conn))
                                    {
                                        // Null strings become empty strings, so NOT NULL columns
                                        // such as Name and WareHouse receive "" instead of failing
                                        // the insert.
                                        command.Parameters.AddWithValue("@code", code ?? "");
                                        command.Parameters.AddWithValue("@category", category ?? "");
                                        command.Parameters.AddWithValue("@name", name ?? "");
                                        command.Parameters.AddWithValue("@unit", unit ?? "");
                                        // decimal.ToString() uses the current culture. The stored
                                        // text carries that culture's separator, and readers parse
                                        // it after Replace(Tool.o, Tool.r).
                                        command.Parameters.AddWithValue("@cost", cost.ToString());
                                        command.Parameters.AddWithValue("@selPrice", selPrice.ToString());
                                        command.Parameters.AddWithValue("@quantit", ItemsQuantit);
                                        command.Parameters.AddWithValue("@supliyer", supliyer ?? "");
                                        command.Parameters.AddWithValue("@date", date ?? "");
                                        command.Parameters.AddWithValue("@addDateTime", addDateTime ?? "");
                                        command.Parameters.AddWithValue("@buyMethod", buyMethod ?? "");
                                        command.Parameters.AddWithValue("@lotesQuantit", lotesQuantitStr);
                                        command.Parameters.AddWithValue("@itemsPerLote", itemsPerLote);
                                        command.Parameters.AddWithValue("@barcode", barcode ?? "");
                                        command.Parameters.AddWithValue("@userName", userName ?? "");
                                        command.Parameters.AddWithValue("@wareHouse", WareHouse ?? "");
                                        command.Parameters.AddWithValue("@minimunLevelStock", minimunLevelStock.ToString());
                                        command.ExecuteNonQuery();
                                        // History.Add runs only after a successful commit, using
                                        // FINANCIAL_YEAR, which OpenConnection has filled by this
                                        // point.
                                        transaction.Commit();

                                        History.Add("Operação- Inventario- [Item adicionado: " + name + "]", FINANCIAL_YEAR, userName);
                                        return true;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // i counts attempts from 1 to 6. The sixth failure shows the
                                    // exception and rolls back instead of waiting again.
                                    if (i >= 6)
                                    {
                                        MessageBox.Show(ex.ToString());
                                        transaction.Rollback();
                                        return false;
                                    }
                                    else
                                    {
                                        // Only exceptions lead here. The failed attempt's
                                        // transaction and connection are disposed when the using
                                        // blocks end after this wait, before the next attempt
                                        // opens new ones.
                                        System.Threading.Thread.Sleep(500);
                                    }
                                }
                            }
                        }
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, system.PosWare.ToString(), MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }
        }



        /// <summary>
        /// Rewrites every editable column of the row with this id and sets stock relative to what
        /// is already stored. UpdateSecurity only blocks a code used by another row; the name and
        /// warehouse pair is not checked here. SUBTRACT_STOCK decides whether the given amount is
        /// taken from or added to the stock read through RamaingStockQuantit(code). The same
        /// six-attempt retry as Add applies.
        /// </summary>
        public bool Update(int id, string code, string category, string name, string unit, decimal cost, decimal selPrice, int ItemsQuantit, string supliyer, string barcode, string date, string buyMethod, int lotesQuantit, string WareHouse, int minimunStockLevel, bool SUBTRACT_STOCK, string userName)
        {
            try
            {
                // Runs before the checks so that Tool and Prt2 exist for the timestamp and the
                // SubtractStock removal below.
                Reset();

                // UpdateSecurity shows its own message and returns true to stop the update,
                // including when its own query fails.
                if (UpdateSecurity(id, code, name, WareHouse))
                {
                    return false;
                }
                else
                {
                    if (buyMethod == BuyMethod_Pt.Grossista.ToString())
                    {
                        buyMethod = BuyMethod.Wholesale.ToString();
                    }
                    else if (buyMethod == BuyMethod_Pt.Retalhista.ToString())
                    {
                        buyMethod = BuyMethod.Retail.ToString();
                    }
                    else if (buyMethod == BuyMethod_Pt.Produção.ToString())
                    {
                        buyMethod = BuyMethod.Production.ToString();
                    }

                    string itemsPerLote = "-";
                    string lotesQuantitStr = "-";

                    // Example, Wholesale with 10 stored lots: subtracting lotesQuantit 3 stores 7,
                    // and adding it stores 13. ItemsQuantit again becomes the items-per-lot value,
                    // and loose items are written as 0. Example, Retail or Production with 40
                    // stored: subtracting 15 stores 25, and adding it stores 55. The base is
                    // looked up by the new code, so whichever row holds that code supplies it.
                    if (SUBTRACT_STOCK)
                    {
                        if (buyMethod == BuyMethod.Wholesale.ToString())
                        {
                            itemsPerLote = ItemsQuantit.ToString();
                            lotesQuantitStr = (RamaingStockQuantit(code) - lotesQuantit).ToString();
                            ItemsQuantit = 0;
                        }
                        else
                        {
                            // No lower bound is applied. For example, 10 stored minus 15 stores
                            // -5, which OutOfStockList then reports as out of stock.
                            ItemsQuantit = RamaingStockQuantit(code) - ItemsQuantit;
                        }
                    }
                    else
                    {
                        if (buyMethod == BuyMethod.Wholesale.ToString())
                        {
                            itemsPerLote = ItemsQuantit.ToString();
                            lotesQuantitStr = (lotesQuantit + RamaingStockQuantit(code)).ToString();
                            ItemsQuantit = 0;
                        }
                        else
                        {
                            ItemsQuantit = ItemsQuantit + RamaingStockQuantit(code);
                        }
                    }

                    // The update also writes WasLowStockAlertDone = False, so any saved edit lets
                    // checkLowStock alert for this item again. The id is spliced in as digits;
                    // every other value is a parameter.
                    string updateDateTime = Tool.CurrentDate();
                    string queryency = "UPDATE Items SET Code = @code,Category = @category,Name = @name,Unit = @unit,Cost = @cost,SelPrice = @selPrice,Quantit = @quantit" +
                        ",Supliyer = @supliyer,Date = @date,BuyMethod = @buyMethod,LotesQuantit = @lotesQuantit,ItemsPerLote = @itemsPerLote,UpdateDateTime = @updateDateTime,Barcode = @barcode" + 
                        ",UserName = @userName,WasLowStockAlertDone = " + false.ToString() + ", WareHouse = @wareHouse, MinimunLevelStock = @minimunLevelStock WHERE Id = " + id.ToString();

                    // Same retry policy as Add: up to six attempts, 500 ms apart.
                    for (int i = 1; i <= 6; i++)
                    {
                        using (var conn = new SQLiteConnection(OpenConnection()))
                        {
                            conn.Open();
                            using (var transaction = conn.BeginTransaction())
                            {
                                try
                                {
                                    using (SQLiteCommand command = new SQLiteCommand(queryency, conn))
                                    {
                                        command.Parameters.AddWithValue("@code", code ?? "");
                                        command.Parameters.AddWithValue("@category", category ?? "");
                                        command.Parameters.AddWithValue("@name", name ?? "");
                                        command.Parameters.AddWithValue("@unit", unit ?? "");
                                        command.Parameters.AddWithValue("@cost", cost.ToString());
                                        command.Parameters.AddWithValue("@selPrice", selPrice.ToString());
                                        command.Parameters.AddWithValue("@quantit", ItemsQuantit);
                                        command.Parameters.AddWithValue("@supliyer", supliyer ?? "");
                                        command.Parameters.AddWithValue("@date", date ?? "");
                                        command.Parameters.AddWithValue("@buyMethod", buyMethod ?? "");
                                        command.Parameters.AddWithValue("@lotesQuantit", lotesQuantitStr);
                                        command.Parameters.AddWithValue("@itemsPerLote", itemsPerLote);
                                        command.Parameters.AddWithValue("@updateDateTime", updateDateTime ?? "");
                                        command.Parameters.AddWithValue("@barcode", barcode ?? "");
                                        command.Parameters.AddWithValue("@userName", userName ?? "");
                                        command.Parameters.AddWithValue("@wareHouse", WareHouse ?? "");
                                        command.Parameters.AddWithValue("@minimunLevelStock", minimunStockLevel.ToString());
                                        command.ExecuteNonQuery();
                                        transaction.Commit();

                                        // The key.SubtractStock entry is removed from Prt2 only
                                        // after a successful commit. A failed update leaves it in
                                        // place.
                                        Prt2.Remove(key.SubtractStock);
                                        History.Add("Operação- Inventario- [Item modificado: " + name + "]", FINANCIAL_YEAR, userName);
                                        return true;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    if (i >= 6)
                                    {
                                        MessageBox.Show(ex.ToString());
                                        transaction.Rollback();
                                        return false;
                                    }
                                    else
                                    {
                                        System.Threading.Thread.Sleep(500);
                                    }
                                }
                            }
                        }
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, system.PosWare.ToString(), MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }
        }

        
        /// <summary>
        /// Loads the row with Id target into loader through the shared Conn. The caller reads
        /// loader and must finish before anything on this instance runs Open or Reset, since those
        /// close it. Returns false, with fx set, when the query throws.
        /// </summary>
        public bool RLoad(long target)
        {
            try
            {
                Open();
                Cmd = Conn.CreateCommand();
                // target is spliced as its digits. At most one row can match, because Id is the
                // primary key.
                Cmd.CommandText = "SELECT * FROM Items WHERE Id = " + target.ToString() + " ORDER BY Name ASC";
                loader = Cmd.ExecuteReader();
                return true;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Fills loader with every item in name order, or, when both arguments are non-blank, with
        /// the rows whose Name ("nome") or Code ("codigo") equals text exactly. Errors are not
        /// shown; Reset records them in fx.
        /// </summary>
        public void Load(string Object, string text)
        {
            try
            {
                Open();
                Cmd = Conn.CreateCommand();

                // Both arguments must be non-blank to filter. For example, "nome" with a blank
                // text returns every item.
                if (!string.IsNullOrWhiteSpace(Object) && !string.IsNullOrWhiteSpace(text))
                {
                    if (Object == "nome")
                    {
                        Cmd.CommandText = "SELECT * FROM Items WHERE Name = @text ORDER BY Name ASC";
                    }

                    if (Object == "codigo")
                    {
                        Cmd.CommandText = "SELECT * FROM Items WHERE Code = @text ORDER BY Name ASC";
                    }
                    Cmd.Parameters.AddWithValue("@text", text);
                }
                else
                {
                    Cmd.CommandText = "SELECT * FROM Items ORDER BY Name ASC";
                }
                loader = Cmd.ExecuteReader();
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
            }
        }

        /// <summary>
        /// Returns true when at least one item, in any warehouse, has exactly this name. It also
        /// returns false when the query fails, so an error looks the same as a missing item.
        /// </summary>
        public bool Exist(string Item)
        {
            try
            {
                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    string querency = "SELECT * FROM Items WHERE Name = @name";
                    using (var cmd = new SQLiteCommand(querency, conn))
                    {
                        cmd.Parameters.AddWithValue("@name", Item);
                        using (var reader = cmd.ExecuteReader())
                        {
                            return reader.Read();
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
        /// Builds a list of "- Name" lines, one per item that is at or below its minimum but still
        /// has some stock. Returns an empty string when there are none, and also after showing an
        /// exception.
        /// </summary>
        public string LowStockList()
        {
            try
            {
                string stockList = "";

                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    string querency = "SELECT * FROM Items ORDER BY Name ASC";
                    using (var cmd = new SQLiteCommand(querency, conn))
                    {
                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // LotesQuantit and MinimunLevelStock are VARCHAR columns read with
                                // int.Parse. The lot column is parsed only for Wholesale rows,
                                // because other methods store "-" there, which int.Parse rejects.
                                if (reader.GetString(13) == BuyMethod.Wholesale.ToString())
                                {
                                    var minimunStockLevel = int.Parse(reader["MinimunLevelStock"].ToString());
                                    var lotesRamaining = int.Parse(reader["LotesQuantit"].ToString());
                                    var itemsOutsideLotesRamaining = reader.GetInt32(7);

                                    // Wholesale compares the minimum with lots only; loose items
                                    // count just toward "some stock left". For example, minimum 2
                                    // with 2 lots and 0 loose is listed, while 0 lots and 0 loose
                                    // is not.
                                    if (minimunStockLevel >= lotesRamaining && (lotesRamaining > 0 || itemsOutsideLotesRamaining > 0))
                                    {
                                        stockList += "- " + reader["Name"] + "\n";
                                    }

                                }
                                // For Retail and Production the minimum applies to Quantit. For
                                // example, minimum 5 with 5 items is listed, while 0 items belongs
                                // to OutOfStockList instead.
                                if (reader.GetString(13) == BuyMethod.Retail.ToString() || reader.GetString(13) == BuyMethod.Production.ToString())
                                {
                                    var minimunStockLevel = int.Parse(reader["MinimunLevelStock"].ToString());
                                    var itemsOutsideLotesRamaining = reader.GetInt32(7);

                                    if (minimunStockLevel >= itemsOutsideLotesRamaining && itemsOutsideLotesRamaining > 0)
                                    {
                                        stockList += "- " + reader["Name"] + "\n";
                                    }
                                }
                            }
                        }
                    }
                }
                return stockList;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return "";
            }
        }

        /// <summary>
        /// The counterpart of LowStockList: lists the items whose remaining stock is zero or below,
        /// in the same "- Name" line format.
        /// </summary>
        public string OutOfStockList()
        {
            try
            {
                string stockList = "";

                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    string querency = "SELECT * FROM Items ORDER BY Name ASC";
                    using (var cmd = new SQLiteCommand(querency, conn))
                    {
                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                if (reader.GetString(13) == BuyMethod.Wholesale.ToString())
                                {
                                    var lotesRamaining = int.Parse(reader["LotesQuantit"].ToString());

                                    // Both lots and loose items must be at or below zero. For
                                    // example, 0 lots with 2 loose items is not out of stock.
                                    if (lotesRamaining <= 0 && reader.GetInt32(7) <= 0)
                                    {
                                        stockList += "- " + reader["Name"] + "\n";
                                    }
                                }
                                if (reader.GetString(13) == BuyMethod.Retail.ToString() || reader.GetString(13) == BuyMethod.Production.ToString())
                                {
                                    var itemsOutsideLotesRamaining = reader.GetInt32(7);

                                    if (itemsOutsideLotesRamaining <= 0)
                                    {
                                        stockList += "- " + reader["Name"] + "\n";
                                    }
                                }
                            }
                        }
                    }
                }
                return stockList;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return "";
            }
        }

        /// <summary>
        /// Returns the Supliyer of the row with this code, or null when no row matches or the query
        /// fails.
        /// </summary>
        public string Supliyer(string ItemCode)
        {
            try
            {
                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    string querency = "SELECT Supliyer FROM Items WHERE Code = @code";
                    using (var cmd = new SQLiteCommand(querency, conn))
                    {
                        cmd.Parameters.AddWithValue("@code", ItemCode);
                        using (var reader = cmd.ExecuteReader())
                        {
                            // With no matching row there is no current row, so reading column 0
                            // throws and the catch returns null.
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
        /// The same single-value lookup as Supliyer, for Category. Code is UNIQUE, so at most one
        /// row matches.
        /// </summary>
        public string Category(string ItemCode)
        {
            try
            {
                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    string qurency = "SELECT Category FROM Items WHERE Code = @code";
                    using (var cmd = new SQLiteCommand(qurency, conn))
                    {
                        cmd.Parameters.AddWithValue("@code", ItemCode);
                        using (var reader = cmd.ExecuteReader())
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
        /// Name is not unique across warehouses, so this returns the code of whichever matching row
        /// SQLite yields first, or null when none matches.
        /// </summary>
        public string Code(string ItemName)
        {
            try
            {
                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    string querency = "SELECT Code FROM Items WHERE Name = @name";
                    using (var cmd = new SQLiteCommand(querency, conn))
                    {
                        cmd.Parameters.AddWithValue("@name", ItemName);
                        using (var reader = cmd.ExecuteReader())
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
        /// Narrows the lookup to one warehouse; RegistrySecurity refuses to add a second item with
        /// the same name in the same warehouse.
        /// </summary>
        public string Code(string ItemName, string warehouse)
        {
            try
            {
                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    string querency = "SELECT Code FROM Items WHERE Name = @name AND WareHouse = @warehouse";
                    using (var cmd = new SQLiteCommand(querency, conn))
                    {
                        cmd.Parameters.AddWithValue("@name", ItemName);
                        cmd.Parameters.AddWithValue("@warehouse", warehouse);
                        using (var reader = cmd.ExecuteReader())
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
        /// Also used to fill the duplicate-code messages in RegistrySecurity and UpdateSecurity.
        /// Each call opens its own connection.
        /// </summary>
        public string WareHouse(string ItemCode)
        {
            try
            {
                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    string querency = "SELECT WareHouse FROM Items WHERE Code = @code";
                    using (var cmd = new SQLiteCommand(querency, conn))
                    {
                        cmd.Parameters.AddWithValue("@code", ItemCode);
                        using (var reader = cmd.ExecuteReader())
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
        /// Unlike the sibling lookups, returns an empty string rather than null when the code is
        /// missing or the query fails, so the text built from it in the duplicate-code messages
        /// stays printable.
        /// </summary>
        public string Name(string ItemCode)
        {
            try
            {
                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    string querency = "SELECT Name FROM Items WHERE Code = @code";
                    using (var cmd = new SQLiteCommand(querency, conn))
                    {
                        cmd.Parameters.AddWithValue("@code", ItemCode);
                        using (var reader = cmd.ExecuteReader())
                        {
                            reader.Read();
                            return reader.GetString(0);
                        }
                    }
                }
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Looks up by Id, with the integer spliced into the SQL. Returns null when the id is
        /// absent.
        /// </summary>
        public string Name(int itemId)
        {
            try
            {
                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    string querency = "SELECT Name FROM Items WHERE Id = " + itemId.ToString();
                    using (var cmd = new SQLiteCommand(querency, conn))
                    {
                        using (var reader = cmd.ExecuteReader())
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
        /// Returns the Id of the first row with exactly this name, or 0 when there is none. Add's
        /// null-Id inserts start numbering at 1, so 0 serves as "not found".
        /// </summary>
        public int Id(string ItemName)
        {
            try
            {
                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    string querency = "SELECT Id FROM Items WHERE Name = @name";
                    using (var cmd = new SQLiteCommand(querency, conn))
                    {
                        cmd.Parameters.AddWithValue("@name", ItemName);
                        using (var reader = cmd.ExecuteReader())
                        {
                            reader.Read();
                            return reader.GetInt32(0);
                        }
                    }
                }
            }
            catch (Exception)
            {
                return 0;
            }
        }


        /// <summary>
        /// A plain lookup by code; returns null when the code is missing.
        /// </summary>
        public string Unit(string ItemCode)
        {
            try
            {
                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    string querency = "SELECT Unit FROM Items WHERE Code = @code";
                    using (var cmd = new SQLiteCommand(querency , conn))
                    {
                        cmd.Parameters.AddWithValue("@code", ItemCode);
                        using (var reader = cmd.ExecuteReader())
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
        /// Returns the stored Cost text unparsed, in whatever culture format it was saved;
        /// IndividualCost returns the parsed per-item figure.
        /// </summary>
        public string Cost(string ItemCode)
        {
            try
            {
                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    string querency = "SELECT Cost FROM Items WHERE Code = @code";
                    using (var cmd = new SQLiteCommand(querency, conn))
                    {
                        cmd.Parameters.AddWithValue("@code", ItemCode);
                        using (var reader = cmd.ExecuteReader())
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
        /// Per-item cost as a decimal. For Wholesale, the parsed Cost goes to
        /// Tool.Business_OutOfLoteItemsCost with the lot count, the items per lot and 1. For Retail
        /// and Production the parsed Cost is returned as it is. An unknown method, a missing code
        /// and a parse failure all give 0.
        /// </summary>
        public decimal IndividualCost(string ItemCode)
        {
            decimal cost = default(decimal);

            try
            {
                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    string querency = "SELECT * FROM Items WHERE Code = @code";
                    using (var cmd = new SQLiteCommand(querency, conn))
                    {
                        cmd.Parameters.AddWithValue("@code", ItemCode);
                        using (var reader = cmd.ExecuteReader())
                        {
                            reader.Read();
                            // Column 13 is BuyMethod. The string compare is exact, so a method
                            // stored with different casing matches no branch and the result stays
                            // 0.
                            if (reader.GetString(13) == BuyMethod.Wholesale.ToString())
                            {
                                var lotesQuantit = long.Parse(reader.GetString(14));
                                var itemsPerLote = long.Parse(reader.GetString(15));
                                var itemsQuantit = lotesQuantit * itemsPerLote;
                                // Column 5 is Cost, parsed after the same Replace(Tool.o, Tool.r)
                                // applied wherever stored money text is read.
                                var totalCost = decimal.Parse(reader.GetString(5).Replace(Tool.o, Tool.r));
                                cost = Tool.Business_OutOfLoteItemsCost(totalCost, lotesQuantit, itemsPerLote, 1);
                            }
                            else if (reader.GetString(13) == BuyMethod.Retail.ToString() || reader.GetString(13) == BuyMethod.Production.ToString())
                            {
                                // Read by name rather than by ordinal 5; both refer to the Cost
                                // column.
                                cost = decimal.Parse(reader["Cost"].ToString().Replace(Tool.o, Tool.r));
                            }
                        }
                    }
                }
                return cost;
            }
            catch (Exception)
            {
                return 0M;
            }
        }

        /// <summary>
        /// Returns the SelPrice text unparsed, or null when the code is absent.
        /// </summary>
        public string SellPrice(string ItemCode)
        {
            try
            {
                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    string querency = "SELECT SelPrice FROM Items WHERE Code = @code";
                    using (var cmd = new SQLiteCommand(querency, conn))
                    {
                        cmd.Parameters.AddWithValue("@code", ItemCode);
                        using (var reader = cmd.ExecuteReader())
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
        /// Fills loader, as RLoad does, with every item whose name contains the text. Returns false
        /// with fx set on failure.
        /// </summary>
        public bool SearchByItemName(string ItemName)
        {
            try
            {
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Items WHERE Name LIKE @name";
                // Wrapping the text in % makes this a substring match, so "pen" also finds "Open
                // pen". A % or _ inside the name also acts as a LIKE wildcard, and SQLite's LIKE
                // ignores ASCII case by default.
                Cmd.Parameters.AddWithValue("@name", "%" + ItemName + "%");
                loader = Cmd.ExecuteReader();
                return true;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Distinct suppliers across all warehouses, in no fixed order. Returns null after showing
        /// an error, so callers must handle both null and an empty array.
        /// </summary>
        public string[] Supliyers()
        {
            List<string> cList = new List<string>();
            try
            {
                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    string querency = "SELECT DISTINCT Supliyer FROM Items";
                    using (var cmd = new SQLiteCommand(querency, conn))
                    {
                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                cList.Add(reader.GetString(0));
                            }
                        }
                    }
                }
                return cList.ToArray();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Distinct warehouse names found among the items. An empty Items table gives an empty
        /// array.
        /// </summary>
        public string[] Warehouses()
        {
            List<string> cList = new List<string>();
            try
            {
                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    string querency = "SELECT DISTINCT WareHouse FROM Items";
                    using (var cmd = new SQLiteCommand(querency, conn))
                    {
                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                cList.Add(reader.GetString(0));
                            }
                        }
                    }
                }
                return cList.ToArray();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Distinct warehouses other than the given one.
        /// </summary>
        public string[] Warehouses(string exceptionWarehouse)
        {
            List<string> cList = new List<string>();
            string querency = "SELECT DISTINCT WareHouse FROM Items WHERE WareHouse != @warehouse";
            try
            {
                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    using (var cmd = new SQLiteCommand(querency, conn))
                    {
                        // A null argument becomes "". Comparing against NULL with != yields NULL
                        // in SQL, which would return no rows.
                        cmd.Parameters.AddWithValue("@warehouse", exceptionWarehouse ?? "");
                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                cList.Add(reader.GetString(0));
                            }
                        }
                    }
                }
                return cList.ToArray();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Distinct barcodes. Add stores a null barcode as "", so "" may appear as one entry.
        /// </summary>
        public string[] Barcodes()
        {
            List<string> cList = new List<string>();
            try
            {
                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    string querency = "SELECT DISTINCT Barcode FROM Items";
                    using (var cmd = new SQLiteCommand(querency, conn))
                    {
                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                cList.Add(reader.GetString(0));
                            }
                        }
                    }
                }
                return cList.ToArray();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Returns true when any item already carries this barcode, and false also when the query
        /// fails. The Barcode column has no UNIQUE constraint, so this lookup is the only duplicate
        /// check in this class.
        /// </summary>
        public bool BarcodeExist(string barcode)
        {
            try
            {
                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    string querency = "SELECT Barcode FROM Items WHERE Barcode = @barcode";
                    using (var cmd = new SQLiteCommand(querency, conn))
                    {
                        cmd.Parameters.AddWithValue("@barcode", barcode);
                        using (var reader = cmd.ExecuteReader())
                        {
                            return reader.Read();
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
        /// Gathers the search terms for one warehouse, or for all when it is blank: each row's
        /// code, name and barcode, each added once, skipping "-" and blank values. For example, a
        /// row with code A1, name Pen and barcode "-" adds A1 and Pen. Returns null after showing
        /// an error.
        /// </summary>
        public string[] Contents(string warehouse)
        {
            List<string> cList = new List<string>();
            // Creates the Prt2 read on the next line.
            Reset();
            // Decides whether items with no stock left are hidden from the list.
            bool linkSales2Stock = Prt2.Get_Bool(key.LinkSalesToStok);

            // The warehouse parameter is reused to hold the SQL text. Quotes in the name are
            // doubled so it stays a single literal.
            if (string.IsNullOrWhiteSpace(warehouse))
            {
                warehouse = "SELECT * FROM Items";
            }
            else
            {
                warehouse = "SELECT * FROM Items WHERE WareHouse = '" + warehouse.Replace("'", "''") + "'";
            }

            try
            {
                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    using (var cmd = new SQLiteCommand(warehouse, conn))
                    {
                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // With the flag set, Wholesale rows are kept when their lots or
                                // loose items are above zero, and Retail and Production rows when
                                // Quantit is above zero. Rows with any other method are always
                                // kept.
                                if (linkSales2Stock)
                                {
                                    if (reader.GetString(13) == BuyMethod.Wholesale.ToString())
                                    {
                                        var lotesRamaining = long.Parse(reader.GetString(14));
                                        var ItemsRamaining = reader.GetInt32(7);

                                        if (lotesRamaining <= 0 && ItemsRamaining <= 0)
                                        {
                                            continue;
                                        }
                                    }
                                    else if (reader.GetString(13) == BuyMethod.Retail.ToString())
                                    {
                                        var ItemsRamaining = reader.GetInt32(7);

                                        if (ItemsRamaining <= 0)
                                        {
                                            continue;
                                        }
                                    }
                                    else if (reader.GetString(13) == BuyMethod.Production.ToString())
                                    {
                                        var ItemsRamaining = reader.GetInt32(7);

                                        if (ItemsRamaining <= 0)
                                        {
                                            continue;
                                        }
                                    }
                                }

                                // Ordinals 1, 3 and 17 are Code, Name and Barcode. All three share
                                // one list, so a value equal to another item's code, name or
                                // barcode appears only once.
                                var name = reader.GetString(1);
                                if (!cList.Contains(name) && name != "-" && !string.IsNullOrWhiteSpace(name))
                                {
                                    cList.Add(name);
                                }

                                var name2 = reader.GetString(3);
                                if (!cList.Contains(name2) && name2 != "-" && !string.IsNullOrWhiteSpace(name2))
                                {
                                    cList.Add(name2);
                                }

                                var name3 = reader.GetString(17);
                                if (!cList.Contains(name3) && name3 != "-" && !string.IsNullOrWhiteSpace(name3))
                                {
                                    cList.Add(name3);
                                }
                            }
                        }
                    }
                }
                return cList.ToArray();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// A blank warehouse means no restriction, so it returns true without a query. Otherwise it
        /// returns true only when the code exists in exactly that warehouse.
        /// </summary>
        public bool IsItemFromWarehouse(string itemCode, string Warehouse)
        {
            try
            {
                if(string.IsNullOrWhiteSpace(Warehouse))
                {
                    return true;
                }

                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    string querency = "SELECT * FROM Items WHERE Code = @code AND WareHouse = @warehouse";
                    using (var cmd = new SQLiteCommand(querency, conn))
                    {
                        cmd.Parameters.AddWithValue("@code", itemCode);
                        cmd.Parameters.AddWithValue("@warehouse", Warehouse);
                        using (var reader = cmd.ExecuteReader())
                        {
                            return reader.Read();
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
        /// Finds the first item whose code, name or barcode equals content and copies five of its
        /// values into data. When nothing matches, reading the row throws; the error is shown and
        /// false returned, and data has already been replaced with a new five-slot array.
        /// </summary>
        public bool ItemDetails(string content, string querency)
        {
            try
            {
                data = new string[5];
                // This overload passes querency to LTool.Library before the price below is
                // formatted.
                using (var conn = new SQLiteConnection(OpenConnection(querency)))
                {
                    conn.Open();
                    // The OR spans three columns. When one item's name equals another item's code,
                    // whichever row SQLite returns first is used.
                    string sql = "SELECT * FROM Items WHERE Code = @content OR Name = @content OR Barcode = @content";
                    using (var cmd = new SQLiteCommand(sql, conn))
                    {
                        cmd.Parameters.AddWithValue("@content", content);
                        using (var reader = cmd.ExecuteReader())
                        {
                            reader.Read();
                            data[0] = reader.GetString(1);
                            data[1] = reader.GetString(2);
                            data[2] = reader.GetString(3);
                            data[3] = reader.GetString(4);
                            // Column 6 is SelPrice. The stored text is parsed after LTool's
                            // replacement and written back in the LTool.QuerencyL format.
                            data[4] = decimal.Parse(reader.GetString(6).Replace(LTool.o, LTool.r)).ToString(LTool.QuerencyL);
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Distinct categories across every warehouse, without the allowed-warehouse filter the
        /// reports apply.
        /// </summary>
        public string[] Categories()
        {
            List<string> cList = new List<string>();
            try
            {
                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    string querency = "SELECT DISTINCT Category FROM Items";
                    using (var cmd = new SQLiteCommand(querency, conn))
                    {
                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                cList.Add(reader.GetString(0));
                            }
                        }
                    }
                }
                return cList.ToArray();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// The six defaults always come first, and the database units are appended without
        /// de-duplication, so a stored "KG" appears twice.
        /// </summary>
        public string[] Units()
        {
            List<string> cList = new List<string>();
            cList.Add("KG");
            cList.Add("Metros");
            cList.Add("Litros");
            cList.Add("Caixa");
            cList.Add("Carteira");
            cList.Add("Pcs");
            // de forma a nao mostar uma lista vasia, caso a db de stock seja inicialmente vasia, irao sempre apresentar estas 6 opcoes de Unit.

            string querency = "SELECT DISTINCT Unit FROM Items";
            try
            {
                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    using (var cmd = new SQLiteCommand(querency, conn))
                    {
                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                cList.Add(reader.GetString(0));
                            }
                        }
                    }
                }
                return cList.ToArray();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return null;
            }
        }


        /// <summary>
        /// Every distinct code in the table, across warehouses.
        /// </summary>
        public string[] Codes()
        {
            List<string> cList = new List<string>();
            try
            {
                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    string querency = "SELECT DISTINCT Code FROM Items";
                    using (var cmd = new SQLiteCommand(querency, conn))
                    {
                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                cList.Add(reader.GetString(0));
                            }
                        }
                    }
                }
                return cList.ToArray();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Distinct codes in one warehouse, or in all when it is blank.
        /// </summary>
        public string[] Codes(string warehouse)
        {
            List<string> cList = new List<string>();

            if(string.IsNullOrWhiteSpace(warehouse))
            {
                warehouse = "SELECT DISTINCT Code FROM Items";
            }
            else
            {
                // Quotes are doubled before the name is spliced into the literal, so a name such
                // as Store's Back reads as one string.
                warehouse = "SELECT DISTINCT Code FROM Items WHERE WareHouse = '" + warehouse.Replace("'", "''") + "'";
            }

            try
            {
                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    using (var cmd = new SQLiteCommand(warehouse, conn))
                    {
                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                cList.Add(reader.GetString(0));
                            }
                        }
                    }
                }
                return cList.ToArray();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return null;
            }
        }
        /// <summary>
        /// Number of rows with exactly this name. Returns 0 after showing an error.
        /// </summary>
        public int CodesCount(string itemName)
        {

            try
            {
                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();                    
                    string querency = "SELECT Code FROM Items WHERE Name = @name";
                    using (var cmd = new SQLiteCommand(querency, conn))
                    {
                        cmd.Parameters.AddWithValue("@name", itemName);
                        using (var reader = cmd.ExecuteReader())
                        {
                            // The loop only advances the reader. StepCount is read after it so
                            // that every row is counted; for example, three items named Pen in
                            // three warehouses give 3.
                            while (reader.Read())
                            {                         
                            }
                            return reader.StepCount;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return 0;
            }
        }

        /// <summary>
        /// Distinct item names across all warehouses; null after showing an error.
        /// </summary>
        public string[] Names()
        {
            List<string> cList = new List<string>();
            try
            {
                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    string querency = "SELECT DISTINCT Name FROM Items";
                    using (var cmd = new SQLiteCommand(querency  , conn))
                    {
                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                cList.Add(reader.GetString(0));
                            }
                        }
                    }
                }
                return cList.ToArray();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Distinct names in one warehouse, with the same quote doubling and blank-means-all rule
        /// as Codes(string).
        /// </summary>
        public string[] Names(string warehouse)
        {
            List<string> cList = new List<string>();

            if (string.IsNullOrWhiteSpace(warehouse))
            {
                warehouse = "SELECT DISTINCT Name FROM Items";
            }
            else
            {
                warehouse = "SELECT DISTINCT Name FROM Items WHERE WareHouse = '" + warehouse.Replace("'", "''") + "'";
            }

            try
            {
                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    using (var cmd = new SQLiteCommand(warehouse, conn))
                    {
                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                cList.Add(reader.GetString(0));
                            }
                        }
                    }
                }
                return cList.ToArray();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Runs the same query as Names() and returns the same result.
        /// </summary>
        public string[] List()
        {
            List<string> cList = new List<string>();
            try
            {
                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    string querency = "SELECT DISTINCT Name FROM Items";
                    using (var cmd = new SQLiteCommand(querency, conn))
                    {
                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                cList.Add(reader.GetString(0));
                            }
                        }
                    }
                }
                return cList.ToArray();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Remaining stock in the unit the row is counted in: LotesQuantit for Wholesale, Quantit
        /// for Retail and Production. Returns 0 for a missing code or an unknown method, and also
        /// after showing an error, so 0 does not tell empty stock from failure.
        /// </summary>
        public int RamaingStockQuantit(string itemCode)
        {
            try
            {
                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    string querency = "SELECT * FROM Items WHERE Code = @code";
                    using (var cmd = new SQLiteCommand(querency, conn))
                    {
                        cmd.Parameters.AddWithValue("@code", itemCode);
                        using (var reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                // Lots only. For example, a Wholesale item with 2 lots and 7 loose
                                // items returns 2.
                                if (reader.GetString(13) == BuyMethod.Wholesale.ToString())
                                {
                                    return int.Parse(reader.GetString(14));
                                }
                                else if (reader.GetString(13) == BuyMethod.Retail.ToString())
                                {
                                    return reader.GetInt32(7);
                                }
                                else if (reader.GetString(13) == BuyMethod.Production.ToString())
                                {
                                    return reader.GetInt32(7);
                                }
                            }
                        }
                    }
                }
                return 0;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), system.PosWare.ToString(), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return 0;
            }
        }

        /// <summary>
        /// Items per lot for Wholesale items and 0 for every other method. Only Wholesale rows are
        /// parsed, because the others hold "-" in that column.
        /// </summary>
        public int ItensPerLote(string itemCode)
        {
            try
            {
                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    string querency = "SELECT * FROM Items WHERE Code = @code";
                    using (var cmd = new SQLiteCommand(querency, conn))
                    {
                        cmd.Parameters.AddWithValue("@code", itemCode);
                        using (var reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                if (reader.GetString(13) == BuyMethod.Wholesale.ToString())
                                {
                                    return int.Parse(reader.GetString(15));
                                }
                            }
                        }
                    }
                }
                return 0;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), system.PosWare.ToString(), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return 0;
            }
        }

        /// <summary>
        /// Same as the one-argument overload, but the code must be in the given warehouse; a code
        /// stored elsewhere gives 0.
        /// </summary>
        public int RamaingStockQuantit(string itemCode, string warehouse)
        {
            try
            {
                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    string querency = "SELECT * FROM Items WHERE Code = @code AND WareHouse = @warehouse";
                    using (var cmd = new SQLiteCommand(querency, conn))
                    {
                        cmd.Parameters.AddWithValue("@code", itemCode);
                        cmd.Parameters.AddWithValue("@warehouse", warehouse);
                        using (var reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                if (reader.GetString(13) == BuyMethod.Wholesale.ToString())
                                {
                                    return int.Parse(reader.GetString(14));
                                }
                                else if (reader.GetString(13) == BuyMethod.Retail.ToString())
                                {
                                    return reader.GetInt32(7);
                                }
                                else if (reader.GetString(13) == BuyMethod.Production.ToString())
                                {
                                    return reader.GetInt32(7);
                                }
                            }
                        }
                    }
                }
                return 0;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), system.PosWare.ToString(), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return 0;
            }
        }

        /// <summary>
        /// Subtracts a raw count from one item, with retries. For Wholesale the count comes off
        /// LotesQuantit, so it is a number of lots and loose items are untouched. For every other
        /// method it comes off Quantit. No lower bound is checked, so 3 lots minus 5 stores -2.
        /// </summary>
        public bool SubtratStockQuantit(string itemCode, int itemsQuantityToSubtrat)
        {
            try
            {
                int I = 1;
                int MaxAttemts = 6;

                while (true)
                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        try
                        {
                            string querency = "SELECT * FROM Items WHERE Code = @code";
                            using (var cmd = new SQLiteCommand(querency, conn))
                            {
                                cmd.Parameters.AddWithValue("@code", itemCode);
                                using (var reader = cmd.ExecuteReader())
                                {
                                    if (reader.Read())
                                    {
                                        if (reader.GetString(13) == BuyMethod.Wholesale.ToString())
                                        {
                                            // LotesQuantit is read as text and parsed before the
                                            // subtraction.
                                            int orgLotesQuantit = int.Parse(reader.GetString(14));
                                            var newLotesQuantit = orgLotesQuantit - itemsQuantityToSubtrat;

                                            string querency3 = "UPDATE Items SET LotesQuantit = '" + newLotesQuantit.ToString() + "' WHERE Code = @code";
                                            using (var cmd3 = new SQLiteCommand(querency3, conn))
                                            {
                                                cmd3.Parameters.AddWithValue("@code", itemCode);
                                                cmd3.ExecuteNonQuery();
                                                transaction.Commit();
                                                return true;
                                            }
                                        }
                                        else
                                        {
                                            // Column 7 is Quantit, read as an integer.
                                            var newQuantit = reader.GetInt32(7) - itemsQuantityToSubtrat;
                                            string querency2 = "UPDATE Items SET Quantit = " + newQuantit.ToString() + " WHERE Code = @code";
                                            using (var cmd2 = new SQLiteCommand(querency2, conn))
                                            {
                                                cmd2.Parameters.AddWithValue("@code", itemCode);
                                                cmd2.ExecuteNonQuery();
                                                transaction.Commit();
                                                return true;
                                            }
                                        }
                                    }
                                }
                            }
                            // Reached when no row has this code. Nothing is updated, and the
                            // transaction is disposed without a commit.
                            return true;
                        }
                        catch (Exception ex)
                        {
                            if (I > MaxAttemts)
                            {
                                MessageBox.Show(ex.ToString());
                                transaction.Rollback();
                                return false;
                            }
                            else
                            {
                                I++;
                                System.Threading.Thread.Sleep(500);
                            }
                        }
                    }
                    
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), system.PosWare.ToString(), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return false;
            }
        }

        /// <summary>
        /// Returns the stored method only when it is one of the three known names. Returns null for
        /// unknown methods and missing codes, and after showing a message on error.
        /// </summary>
        public string GetBuyMethod(string itemCode)
        {
            try
            {
                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    string querency = "SELECT * FROM Items WHERE Code = @code";
                    using (var cmd = new SQLiteCommand(querency, conn))
                    {
                        cmd.Parameters.AddWithValue("@code", itemCode);
                        using (var reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                if (reader.GetString(13) == BuyMethod.Wholesale.ToString())
                                {
                                    return BuyMethod.Wholesale.ToString();
                                }
                                else if (reader.GetString(13) == BuyMethod.Retail.ToString())
                                {
                                    return BuyMethod.Retail.ToString();
                                }
                                else if (reader.GetString(13) == BuyMethod.Production.ToString())
                                {
                                    return BuyMethod.Production.ToString();
                                }
                            }
                        }
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), system.PosWare.ToString(), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return null;
            }
        }

        /// <summary>
        /// Returns true to block an add, after showing a message: when the code is already used by
        /// any item in any warehouse, or when the same name exists in the target warehouse. The
        /// same name in another warehouse passes, so Pen in A does not block Pen in B.
        /// </summary>
        private bool RegistrySecurity(string ItemCode, string ItemName, string warehouse)
        {
            try
            {
                // verify if the code is registered
                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    // Code is checked across every warehouse, so a code can belong to only one
                    // item even when warehouses differ.
                    string querency = "SELECT * FROM Items WHERE Code = @code";
                    using (var cmd = new SQLiteCommand(querency, conn))
                    {
                        cmd.Parameters.AddWithValue("@code", ItemCode);
                        using (var reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                // Name and WareHouse each open their own connection, while this
                                // one is still open, to fill the message.
                                MessageBox.Show("O CÓDIGO '" + ItemCode + "' ja esta em uso pelo item '" + Name(ItemCode) + "' do armazen '" + WareHouse(ItemCode) + "'", system.PosWare.ToString(), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                return true;
                            }
                        }
                    }

                    // Name is checked only within the target warehouse.
                    string querency2 = "SELECT * FROM Items WHERE Name = @name AND WareHouse = @warehouse";
                    using (var cmd2 = new SQLiteCommand(querency2, conn))
                    {
                        cmd2.Parameters.AddWithValue("@name", ItemName);
                        cmd2.Parameters.AddWithValue("@warehouse", warehouse);
                        using (var reader = cmd2.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                MessageBox.Show("Este Item ja existe neste armazen:\nITEM: " + ItemName + "\nARMAZEN: " + warehouse + "\n\nSe pretende adicionar este item neste armazen novamente, opte por atualizar a quantidade deste item.", system.PosWare.ToString(), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), system.PosWare.ToString(), MessageBoxButton.OK, MessageBoxImage.Hand);
                // An error counts as a failed check and blocks the add.
                return true;
            }
        }



        /// <summary>
        /// Checks only the code rule, excluding the row being edited. Keeping an item's own code
        /// passes, while taking another item's code is blocked with a message. An error also blocks
        /// the update.
        /// </summary>
        private bool UpdateSecurity(int id, string ItemCode, string ItemName, string warehouse)
        {
            try
            {
                // verify if the code is registered
                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    // The id is spliced as digits; Id != id leaves out the row being edited.
                    string querency = "SELECT * FROM Items WHERE Code = @code AND Id != " + id.ToString();
                    using (var cmd = new SQLiteCommand(querency, conn))
                    {
                        cmd.Parameters.AddWithValue("@code", ItemCode);
                        using (var reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                MessageBox.Show("O CÓDIGO '" + ItemCode + "' ja esta em uso pelo item '" + Name(ItemCode) + "' do armazen '" + WareHouse(ItemCode) + "'", system.PosWare.ToString(), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                return true;
                            }
                        }

                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), system.PosWare.ToString(), MessageBoxButton.OK, MessageBoxImage.Hand);
                return true;
            }
        }

        

        /// <summary>
        /// Deletes the row with this Id in a transaction and logs the deletion. An unknown Id
        /// deletes nothing but still commits, logs and returns true.
        /// </summary>
        public bool Remove(int target)
        {
            // Declared outside the try so the catch can roll back. The null-conditional covers
            // failures that occur before the transaction starts.
            SQLiteTransaction transaction = null;

            try
            {
                // Read before the delete, because the name cannot be found afterwards. It is null
                // when the Id is unknown.
                string name = Name(target);
                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    using (transaction = conn.BeginTransaction())
                    {
                        var querency = "DELETE FROM Items WHERE Id = " + target.ToString();
                        using (var cmd = new SQLiteCommand(querency, conn))
                        {
                            cmd.ExecuteNonQuery();
                            transaction.Commit();

                            // Logged with CURRENT_USER and with FINANCIAL_YEAR, which
                            // OpenConnection filled above.
                            History.Add("Operação- Inventario- [Item removido: " + name + "]", FINANCIAL_YEAR, CURRENT_USER);
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                try { transaction?.Rollback(); } catch (Exception) { }
                MessageBox.Show(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Display row for Product(): one item with its stock, cost, price, margin and profit
        /// already formatted as text, with ORDEM carrying the Id. Production rows leave LOTES,
        /// ITEMS__POR__LOTE and CUSTO__UNITÁRIO null, and Retail rows leave the two lot fields
        /// null.
        /// </summary>
        public class Product_
        {
            public long ORDEM { get; set; }
            public string CÓDIGO { get; set; }
            public string CATEGORIA { get; set; }
            public string NOME { get; set; }
            public string UNIDADE { get; set; }
            public string MÉTODO__DE__COMPRA { get; set; }
            public string LOTES { get; set; }
            public string ITEMS__POR__LOTE { get; set; }
            public string CUSTO__UNITÁRIO { get; set; }
            public string QUANTIDADE { get; set; }
            public string CUSTO__TOTAL { get; set; }
            public string PREÇO__DE__VENDA { get; set; }
            public string MARGEM__RECEITA { get; set; }
            public string LUCRO { get; set; }
            public string FORNECEDOR { get; set; }
            public string ARMAZEM { get; set; }
            public string ESTOQUE__CRÍTICO { get; set; }
            public string DATA__DE__AQUISIÇÃO { get; set; }
            public string CÓDIGO__DE__BARRAS { get; set; }
        }
        /// <summary>
        /// Row built by RamainingStock. For Wholesale, ESTOQUE__REMANESCENTE joins lots and loose
        /// items in one text of the form "&lt;lots&gt; Lotes and &lt;items&gt; Items".
        /// </summary>
        public class Stock
        {
            public long ORDEM { get; set; }
            public string CÓDIGO { get; set; }
            public string NOME { get; set; }
            public string CATEGORIA { get; set; }
            public string UNIDADE { get; set; }
            public string MÉTODO__DE__COMPRA { get; set; }
            public string ESTOQUE__CRÍTICO { get; set; }
            public string ESTOQUE__REMANESCENTE { get; set; }
            public string FORNECEDOR { get; set; }
            public string ARMAZEM { get; set; }
            public string CÓDIGO__DE__BARRAS { get; set; }
        }

        /// <summary>
        /// Row shared by LowStock and EmptyStock. Its warehouse property is spelled ARMAZEN, not
        /// ARMAZEM as in the other two row types.
        /// </summary>
        public class LowLevelStock
        {
            public long ORDEM { get; set; }
            public string NOME { get; set; }
            public string CÓDIGO { get; set; }
            public string ESTOQUE__REMANESCENTE { get; set; }
            public string ESTOQUE__CRÍTICO { get; set; }
            public string FORNECEDOR { get; set; }
            public string ARMAZEN { get; set; }
            public string CÓDIGO__DE__BARRAS { get; set; }
        }
        
        /// <summary>
        /// Builds one Product_ row per item selected by queryFilter, with cost, selling value and
        /// profit worked out by the Tool.Business_* helpers, and rebuilds the summary arrays in the
        /// same pass. Rows whose buy method matches none of the three names add no row but still
        /// count toward distinct categories. Returns null after showing the exception if any value
        /// fails to parse.
        /// </summary>
        public List<Product_> Product()
        {
            try
            {
                List<Product_> proList1 = new List<Product_>();

                // Only the indices set here and below carry values; the remaining slots of these
                // arrays stay null.
                wholeData = new string[9];
                wholeData[0] = "0";//distinc item Names
                wholeData[1] = "0";//distinc Categories
                wholeData[2] = "0";//lotes quantity
                wholeData[3] = "0";// Items outside lote quantity
                wholeData[4] = "0";//total cost
                wholeData[5] = "0";//total selling price
                wholeData[6] = "0";// profit

                retailData = new string[9];
                retailData[0] = "0";//distinc item Names
                retailData[1] = "0";//distinc Categories
                retailData[2] = "0";//lotes quantity
                retailData[3] = "0";// Items outside lote quantity
                retailData[4] = "0";//total cost
                retailData[5] = "0";//total selling price
                retailData[6] = "0";// profit

                productionData = new string[7];
                productionData[0] = "0";//distinc item Names
                productionData[1] = "0";//distinc Categories
                productionData[2] = "0";//quantity
                productionData[3] = "0";//total cost
                productionData[4] = "0";//total selling price
                productionData[5] = "0";// profit

                // Fixed arrays of 999999 slots act as seen-sets: Contains scans them, and each
                // paired index counts the distinct values. uItems counts categories over all rows;
                // uItems2 and uItems3 hold Wholesale names and categories, uItems4 and uItems5
                // Retail, uItems7 and uItems8 Production. More distinct values than slots throws
                // IndexOutOfRangeException, which ends the report through the catch.
                string[] uItems = new string[999999];
                string[] uItems2 = new string[999999];
                string[] uItems3 = new string[999999];

                string[] uItems4 = new string[999999];
                string[] uItems5 = new string[999999];

                string[] uItems7 = new string[999999];
                string[] uItems8 = new string[999999];

                long uItemsIndex = 0;
                long uItems2Index = 0;

                long uItems4Index = 0;
                long uItems5Index = 0;

                long uItems7Index = 0;
                long uItems8Index = 0;

                // Counts the distinct categories over all rows and becomes totalData[1].
                long itemIndexerX2 = 0;

                long itemIndexerX3 = 0;

                // queryFilter reads the allowed warehouse from the Prt2 that OpenConnection has
                // just recreated.
                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    using (var cmd = new SQLiteCommand(queryFilter(), conn))
                    {
                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Counted before the buy-method check, so the categories of rows
                                // with an unrecognised method are included as well.
                                if (!uItems.Contains(reader.GetString(2)))
                                {
                                    uItems[itemIndexerX2] = reader.GetString(2);
                                    itemIndexerX2++;
                                }
                                
                                if (reader.GetString(13) == BuyMethod.Wholesale.ToString())
                                {
                                    var lotesQuantit = long.Parse(reader.GetString(14));
                                    var itemsPerLote = long.Parse(reader.GetString(15));
                                    var itemsOutsideLote = reader.GetInt32(7);
                                    // Total items in a Wholesale row: lots times items per lot,
                                    // plus loose items. For example, 4 × 12 + 5 = 53.
                                    var itemsQuantit = (lotesQuantit * itemsPerLote) + itemsOutsideLote;
                                    var individualCost = decimal.Parse(reader.GetString(5).Replace(Tool.o, Tool.r));
                                    var SelPrice = decimal.Parse(reader.GetString(6).Replace(Tool.o, Tool.r));
                                    // The row shows the four-argument Business_Margin. The
                                    // Wholesale summary below instead adds lotesDvalShot1, the
                                    // two-argument form applied to the 53-item total, and the
                                    // profit derived from it.
                                    var dvalShot1 = Tool.Business_Margin(SelPrice, lotesQuantit, itemsPerLote, itemsOutsideLote);
                                    var dvalShot2 = Tool.Business_TotalCost(individualCost, lotesQuantit, itemsPerLote, itemsOutsideLote);
                                    var dvalShot3 = Tool.Business_Profit(dvalShot1, dvalShot2);

                                    // Every value is preformatted text with a "Lotes" or "Itens"
                                    // suffix, so the list serves display rather than further
                                    // arithmetic.
                                    proList1.Add(new Product_
                                    {
                                        ORDEM = reader.GetInt32(0),
                                        CÓDIGO = reader.GetString(1),
                                        CATEGORIA = reader.GetString(2),
                                        NOME = reader.GetString(3),
                                        UNIDADE = reader.GetString(4),
                                        MÉTODO__DE__COMPRA = reader.GetString(13),
                                        LOTES = lotesQuantit.ToString() + " Lotes",
                                        ITEMS__POR__LOTE = itemsPerLote.ToString() + " Itens",
                                        CUSTO__UNITÁRIO = individualCost.ToString(LTool.QuerencyL),
                                        QUANTIDADE = itemsQuantit.ToString(LTool.Quantit) + " Itens",
                                        CUSTO__TOTAL = dvalShot2.ToString(LTool.QuerencyL),
                                        PREÇO__DE__VENDA = SelPrice.ToString(LTool.QuerencyL),
                                        MARGEM__RECEITA = dvalShot1.ToString(LTool.QuerencyL),
                                        LUCRO = dvalShot3.ToString(LTool.QuerencyL),
                                        FORNECEDOR = reader.GetString(8),
                                        DATA__DE__AQUISIÇÃO = Tool.StringMonthDate(reader.GetString(9)),
                                        CÓDIGO__DE__BARRAS = reader.GetString(17),
                                        ARMAZEM = reader["WareHouse"].ToString(),
                                        ESTOQUE__CRÍTICO = reader["MinimunLevelStock"].ToString() + " Lotes"
                                    });
                                    // Adds the Wholesale item total (lots × per lot + loose) to
                                    // the overall item count.
                                    itemIndexerX3 += itemsQuantit;

                                    decimal lotesDvalShot1 = Tool.Business_Margin(SelPrice, itemsQuantit);
                                    var lotesDvalShot3 = Tool.Business_Profit(lotesDvalShot1, dvalShot2);

                                    // Wholesale distinct names feed wholeData[0]; the same name
                                    // seen under Retail is counted again in uItems4.
                                    if (!uItems2.Contains(reader.GetString(3)))
                                    {
                                        uItems2[uItems2Index] = reader.GetString(3);
                                        uItems2Index++;
                                    }

                                    if (!uItems3.Contains(reader.GetString(2)))
                                    {
                                        uItems3[uItemsIndex] = reader.GetString(2);
                                        uItemsIndex++;
                                    }
                                    
                                    // Accumulators stay strings between rows. Each one is parsed,
                                    // increased and written back with plain ToString(), and the
                                    // Replace before decimal.Parse is applied to the running
                                    // totals too.
                                    wholeData[0] = uItems2Index.ToString();
                                    wholeData[1] = uItemsIndex.ToString();
                                    wholeData[2] = (long.Parse(wholeData[2]) + lotesQuantit).ToString();
                                    wholeData[3] = (long.Parse(wholeData[3]) + itemsOutsideLote).ToString();
                                    wholeData[4] = (decimal.Parse(wholeData[4].Replace(Tool.o, Tool.r)) + dvalShot2).ToString();
                                    wholeData[5] = (decimal.Parse(wholeData[5].Replace(Tool.o, Tool.r)) + lotesDvalShot1).ToString();
                                    wholeData[6] = (decimal.Parse(wholeData[6].Replace(Tool.o, Tool.r)) + lotesDvalShot3).ToString();
                                }
                                else if (reader.GetString(13) == BuyMethod.Retail.ToString())
                                {
                                    // Retail uses Quantit alone. Business_TotalCost of the
                                    // per-item Cost and that quantity gives the row's total cost.
                                    var itemsQuantit = reader.GetInt32(7);
                                    var individualCost = decimal.Parse(reader.GetString(5).Replace(Tool.o, Tool.r));
                                    var SelPrice = decimal.Parse(reader.GetString(6).Replace(Tool.o, Tool.r));
                                    var dvalShot1 = Tool.Business_Margin(SelPrice, itemsQuantit);
                                    var dvalShot2 = Tool.Business_TotalCost(individualCost, itemsQuantit);
                                    var dvalShot3 = Tool.Business_Profit(dvalShot1, dvalShot2);

                                    itemIndexerX3 += itemsQuantit;

                                    proList1.Add(new Product_
                                    {
                                        ORDEM = reader.GetInt32(0),
                                        CÓDIGO = reader.GetString(1),
                                        CATEGORIA = reader.GetString(2),
                                        NOME = reader.GetString(3),
                                        UNIDADE = reader.GetString(4),
                                        MÉTODO__DE__COMPRA = reader.GetString(13),
                                        CUSTO__UNITÁRIO = individualCost.ToString(LTool.QuerencyL),
                                        QUANTIDADE = itemsQuantit.ToString(LTool.Quantit) + " Itens",
                                        CUSTO__TOTAL = dvalShot2.ToString(LTool.QuerencyL),
                                        PREÇO__DE__VENDA = SelPrice.ToString(LTool.QuerencyL),
                                        MARGEM__RECEITA = dvalShot1.ToString(LTool.QuerencyL),
                                        LUCRO = dvalShot3.ToString(LTool.QuerencyL),
                                        FORNECEDOR = reader.GetString(8),
                                        DATA__DE__AQUISIÇÃO = Tool.StringMonthDate(reader.GetString(9)),
                                        CÓDIGO__DE__BARRAS = reader.GetString(17),
                                        ARMAZEM = reader["WareHouse"].ToString(),
                                        ESTOQUE__CRÍTICO = reader["MinimunLevelStock"].ToString() + " Itens"
                                    });

                                    if (!uItems4.Contains(reader.GetString(3)))
                                    {
                                        uItems4[uItems4Index] = reader.GetString(3);
                                        uItems4Index++;
                                    }

                                    if (!uItems5.Contains(reader.GetString(2)))
                                    {
                                        uItems5[uItems5Index] = reader.GetString(2);
                                        uItems5Index++;
                                    }

                                    retailData[0] = uItems4Index.ToString();
                                    retailData[1] = uItems5Index.ToString();
                                    retailData[3] = (long.Parse(retailData[3]) + itemsQuantit).ToString();
                                    retailData[4] = (decimal.Parse(retailData[4].Replace(Tool.o, Tool.r)) + dvalShot2).ToString();
                                    retailData[5] = (decimal.Parse(retailData[5].Replace(Tool.o, Tool.r)) + dvalShot1).ToString();
                                    retailData[6] = (decimal.Parse(retailData[6].Replace(Tool.o, Tool.r)) + dvalShot3).ToString();
                                }

                                else if (reader.GetString(13) == BuyMethod.Production.ToString())
                                {
                                    // For Production the stored Cost is used as the total for the
                                    // whole quantity without being multiplied, and no unit cost is
                                    // shown. The profit comes from Business_Profit of the margin
                                    // and that total.
                                    var itemsQuantit = reader.GetInt32(7);
                                    var SelPrice = decimal.Parse(reader.GetString(6).Replace(Tool.o, Tool.r));
                                    var totalCost = decimal.Parse(reader.GetString(5).Replace(Tool.o, Tool.r));
                                    var dvalShot1 = Tool.Business_Margin(SelPrice, itemsQuantit);
                                    var dvalShot3 = Tool.Business_Profit(dvalShot1, totalCost);

                                    proList1.Add(new Product_
                                    {
                                        ORDEM = reader.GetInt32(0),
                                        CÓDIGO = reader.GetString(1),
                                        CATEGORIA = reader.GetString(2),
                                        NOME = reader.GetString(3),
                                        UNIDADE = reader.GetString(4),
                                        MÉTODO__DE__COMPRA = reader.GetString(13),
                                        QUANTIDADE = itemsQuantit.ToString(LTool.Quantit) + " Itens",
                                        CUSTO__TOTAL = totalCost.ToString(LTool.QuerencyL),
                                        PREÇO__DE__VENDA = SelPrice.ToString(LTool.QuerencyL),
                                        MARGEM__RECEITA = dvalShot1.ToString(LTool.QuerencyL),
                                        LUCRO = dvalShot3.ToString(LTool.QuerencyL),
                                        FORNECEDOR = reader.GetString(8),
                                        DATA__DE__AQUISIÇÃO = Tool.StringMonthDate(reader.GetString(9)),
                                        CÓDIGO__DE__BARRAS = reader.GetString(17),
                                        ARMAZEM = reader["WareHouse"].ToString(),
                                        ESTOQUE__CRÍTICO = reader["MinimunLevelStock"].ToString() + " Itens"
                                    });

                                    if (!uItems7.Contains(reader.GetString(3)))
                                    {
                                        uItems7[uItems7Index] = reader.GetString(3);
                                        uItems7Index++;
                                    }

                                    if (!uItems8.Contains(reader.GetString(2)))
                                    {
                                        uItems8[uItems8Index] = reader.GetString(2);
                                        uItems8Index++;
                                    }

                                    productionData[0] = uItems7Index.ToString();
                                    productionData[1] = uItems8Index.ToString();
                                    productionData[2] = (long.Parse(productionData[2]) + itemsQuantit).ToString();
                                    productionData[3] = (decimal.Parse(productionData[3].Replace(Tool.o, Tool.r)) + totalCost).ToString();
                                    productionData[4] = (decimal.Parse(productionData[4].Replace(Tool.o, Tool.r)) + dvalShot1).ToString();
                                    productionData[5] = (decimal.Parse(productionData[5].Replace(Tool.o, Tool.r)) + dvalShot3).ToString();
                                }
                            }
                        }
                    }
                }
                // totalData is built before the reformatting below, because it parses the raw
                // ToString() values. Its first entry adds the three per-method distinct-name
                // counts, so a name used under two buy methods counts twice.
                totalData = new string[] { (long.Parse(retailData[0]) + long.Parse(productionData[0]) + long.Parse(wholeData[0])).ToString(Tool.Q),
                    (itemIndexerX2).ToString(Tool.Q),
                    (itemIndexerX3).ToString(Tool.Q),
                    (decimal.Parse(retailData[4].Replace(Tool.o, Tool.r)) + decimal.Parse(wholeData[4].Replace(Tool.o, Tool.r)) + decimal.Parse(productionData[3].Replace(Tool.o, Tool.r))).ToString(LTool.QuerencyR),
                    (decimal.Parse(retailData[5].Replace(Tool.o, Tool.r)) + decimal.Parse(wholeData[5].Replace(Tool.o, Tool.r)) + decimal.Parse(productionData[4].Replace(Tool.o, Tool.r))).ToString(LTool.QuerencyR),
                    (decimal.Parse(retailData[6].Replace(Tool.o, Tool.r)) + decimal.Parse(wholeData[6].Replace(Tool.o, Tool.r)) + decimal.Parse(productionData[5].Replace(Tool.o, Tool.r))).ToString(LTool.QuerencyR)};

                // From here on the arrays hold display text rather than plain numbers, which is
                // why every report rebuilds them from "0".
                retailData[0] = long.Parse(retailData[0]).ToString(Tool.Q);
                retailData[1] = long.Parse(retailData[1]).ToString(Tool.Q);
                retailData[3] = long.Parse(retailData[3]).ToString(Tool.Q);
                retailData[4] = decimal.Parse(retailData[4].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);
                retailData[5] = decimal.Parse(retailData[5].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);
                retailData[6] = decimal.Parse(retailData[6].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);

                wholeData[0] = long.Parse(wholeData[0]).ToString(Tool.Q);
                wholeData[1] = long.Parse(wholeData[1]).ToString(Tool.Q);
                wholeData[2] = long.Parse(wholeData[2]).ToString(Tool.Q);
                wholeData[3] = long.Parse(wholeData[3]).ToString(Tool.Q);
                wholeData[4] = decimal.Parse(wholeData[4].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);
                wholeData[5] = decimal.Parse(wholeData[5].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);
                wholeData[6] = decimal.Parse(wholeData[6].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);

                productionData[0] = long.Parse(productionData[0]).ToString(Tool.Q);
                productionData[1] = long.Parse(productionData[1]).ToString(Tool.Q);
                productionData[2] = long.Parse(productionData[2]).ToString(Tool.Q);
                productionData[3] = decimal.Parse(productionData[3].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);
                productionData[4] = decimal.Parse(productionData[4].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);
                productionData[5] = decimal.Parse(productionData[5].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);

                return proList1;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Same report as Product(), limited to the given codes, each fetched with
        /// queryFilterByItemCode on one shared connection. A code listed twice is counted twice in
        /// both the rows and the totals.
        /// </summary>
        public List<Product_> Product(string[] itemCodes)
        {
            try
            {
                List<Product_> proList1 = new List<Product_>();

                wholeData = new string[9];
                wholeData[0] = "0";//distinc item Names
                wholeData[1] = "0";//distinc Categories
                wholeData[2] = "0";//lotes quantity
                wholeData[3] = "0";// Items outside lote quantity
                wholeData[4] = "0";//total cost
                wholeData[5] = "0";//total selling price
                wholeData[6] = "0";// profit

                retailData = new string[9];
                retailData[0] = "0";//distinc item Names
                retailData[1] = "0";//distinc Categories
                retailData[2] = "0";//lotes quantity
                retailData[3] = "0";// Items outside lote quantity
                retailData[4] = "0";//total cost
                retailData[5] = "0";//total selling price
                retailData[6] = "0";// profit

                productionData = new string[7];
                productionData[0] = "0";//distinc item Names
                productionData[1] = "0";//distinc Categories
                productionData[2] = "0";//quantity
                productionData[3] = "0";//total cost
                productionData[4] = "0";//total selling price
                productionData[5] = "0";// profit

                string[] uItems = new string[999999];
                string[] uItems2 = new string[999999];
                string[] uItems3 = new string[999999];

                string[] uItems4 = new string[999999];
                string[] uItems5 = new string[999999];

                string[] uItems7 = new string[999999];
                string[] uItems8 = new string[999999];

                long uItemsIndex = 0;
                long uItems2Index = 0;

                long uItems4Index = 0;
                long uItems5Index = 0;

                long uItems7Index = 0;
                long uItems8Index = 0;

                long itemIndexerX2 = 0;

                long itemIndexerX3 = 0;

                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    foreach (var itemCode in itemCodes)
                    {
                        // break, not continue: the first null or blank entry ends the loop, and
                        // any codes after it are ignored.
                        if (string.IsNullOrWhiteSpace(itemCode))
                        {
                            break;
                        }

                        // Each code gets its own command on the shared connection, still limited
                        // to the allowed warehouse when one is set.
                        using (var cmd = new SQLiteCommand(queryFilterByItemCode(itemCode), conn))
                        {
                            using (var reader = cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    if (!uItems.Contains(reader.GetString(2)))
                                    {
                                        uItems[itemIndexerX2] = reader.GetString(2);
                                        itemIndexerX2++;
                                    }

                                    if (reader.GetString(13) == BuyMethod.Wholesale.ToString())
                                    {
                                        var lotesQuantit = long.Parse(reader.GetString(14));
                                        var itemsPerLote = long.Parse(reader.GetString(15));
                                        var itemsOutsideLote = reader.GetInt32(7);
                                        var itemsQuantit = (lotesQuantit * itemsPerLote) + itemsOutsideLote;
                                        var individualCost = decimal.Parse(reader.GetString(5).Replace(Tool.o, Tool.r));
                                        var SelPrice = decimal.Parse(reader.GetString(6).Replace(Tool.o, Tool.r));
                                        var dvalShot1 = Tool.Business_Margin(SelPrice, lotesQuantit, itemsPerLote, itemsOutsideLote);
                                        var dvalShot2 = Tool.Business_TotalCost(individualCost, lotesQuantit, itemsPerLote, itemsOutsideLote);
                                        var dvalShot3 = Tool.Business_Profit(dvalShot1, dvalShot2);

                                        // This overload formats LOTES with LTool.Quantit and
                                        // ITEMS__POR__LOTE with Tool.Q, and uses the suffix
                                        // "Items" where Product() writes "Itens".
                                        proList1.Add(new Product_
                                        {
                                            ORDEM = reader.GetInt32(0),
                                            CÓDIGO = reader.GetString(1),
                                            CATEGORIA = reader.GetString(2),
                                            NOME = reader.GetString(3),
                                            UNIDADE = reader.GetString(4),
                                            MÉTODO__DE__COMPRA = reader.GetString(13),
                                            LOTES = lotesQuantit.ToString(LTool.Quantit) + " Lotes",
                                            ITEMS__POR__LOTE = itemsPerLote.ToString(Tool.Q) + " Items",
                                            CUSTO__UNITÁRIO = individualCost.ToString(LTool.QuerencyL),
                                            QUANTIDADE = itemsQuantit.ToString(LTool.Quantit) + " Items",
                                            CUSTO__TOTAL = dvalShot2.ToString(LTool.QuerencyL),
                                            PREÇO__DE__VENDA = SelPrice.ToString(LTool.QuerencyL),
                                            MARGEM__RECEITA = dvalShot1.ToString(LTool.QuerencyL),
                                            LUCRO = dvalShot3.ToString(LTool.QuerencyL),
                                            FORNECEDOR = reader.GetString(8),
                                            DATA__DE__AQUISIÇÃO = Tool.StringMonthDate(reader.GetString(9)),
                                            CÓDIGO__DE__BARRAS = reader.GetString(17),
                                            ARMAZEM = reader["WareHouse"].ToString(),
                                            ESTOQUE__CRÍTICO = reader["MinimunLevelStock"].ToString() + " Lotes"
                                        });
                                        itemIndexerX3 += itemsQuantit;

                                        decimal lotesDvalShot1 = Tool.Business_Margin(SelPrice, itemsQuantit);
                                        var lotesDvalShot3 = Tool.Business_Profit(lotesDvalShot1, dvalShot2);

                                        if (!uItems2.Contains(reader.GetString(3)))
                                        {
                                            uItems2[uItems2Index] = reader.GetString(3);
                                            uItems2Index++;
                                        }

                                        if (!uItems3.Contains(reader.GetString(2)))
                                        {
                                            uItems3[uItemsIndex] = reader.GetString(2);
                                            uItemsIndex++;
                                        }

                                        wholeData[0] = uItems2Index.ToString();
                                        wholeData[1] = uItemsIndex.ToString();
                                        wholeData[2] = (long.Parse(wholeData[2]) + lotesQuantit).ToString();
                                        wholeData[3] = (long.Parse(wholeData[3]) + itemsOutsideLote).ToString();
                                        wholeData[4] = (decimal.Parse(wholeData[4].Replace(Tool.o, Tool.r)) + dvalShot2).ToString();
                                        wholeData[5] = (decimal.Parse(wholeData[5].Replace(Tool.o, Tool.r)) + lotesDvalShot1).ToString();
                                        wholeData[6] = (decimal.Parse(wholeData[6].Replace(Tool.o, Tool.r)) + lotesDvalShot3).ToString();
                                    }
                                    else if (reader.GetString(13) == BuyMethod.Retail.ToString())
                                    {
                                        var itemsQuantit = reader.GetInt32(7);
                                        var individualCost = decimal.Parse(reader.GetString(5).Replace(Tool.o, Tool.r));
                                        var SelPrice = decimal.Parse(reader.GetString(6).Replace(Tool.o, Tool.r));
                                        var dvalShot1 = Tool.Business_Margin(SelPrice, itemsQuantit);
                                        var dvalShot2 = Tool.Business_TotalCost(individualCost, itemsQuantit);
                                        var dvalShot3 = Tool.Business_Profit(dvalShot1, dvalShot2);

                                        itemIndexerX3 += itemsQuantit;

                                        proList1.Add(new Product_
                                        {
                                            ORDEM = reader.GetInt32(0),
                                            CÓDIGO = reader.GetString(1),
                                            CATEGORIA = reader.GetString(2),
                                            NOME = reader.GetString(3),
                                            UNIDADE = reader.GetString(4),
                                            MÉTODO__DE__COMPRA = reader.GetString(13),
                                            CUSTO__UNITÁRIO = individualCost.ToString(LTool.QuerencyL),
                                            QUANTIDADE = itemsQuantit.ToString(LTool.Quantit) + " Items",
                                            CUSTO__TOTAL = dvalShot2.ToString(LTool.QuerencyL),
                                            PREÇO__DE__VENDA = SelPrice.ToString(LTool.QuerencyL),
                                            MARGEM__RECEITA = dvalShot1.ToString(LTool.QuerencyL),
                                            LUCRO = dvalShot3.ToString(LTool.QuerencyL),
                                            FORNECEDOR = reader.GetString(8),
                                            DATA__DE__AQUISIÇÃO = Tool.StringMonthDate(reader.GetString(9)),
                                            CÓDIGO__DE__BARRAS = reader.GetString(17),
                                            ARMAZEM = reader["WareHouse"].ToString(),
                                            ESTOQUE__CRÍTICO = reader["MinimunLevelStock"].ToString() + " Items"
                                        });

                                        if (!uItems4.Contains(reader.GetString(3)))
                                        {
                                            uItems4[uItems4Index] = reader.GetString(3);
                                            uItems4Index++;
                                        }

                                        if (!uItems5.Contains(reader.GetString(2)))
                                        {
                                            uItems5[uItems5Index] = reader.GetString(2);
                                            uItems5Index++;
                                        }

                                        retailData[0] = uItems4Index.ToString();
                                        retailData[1] = uItems5Index.ToString();
                                        retailData[3] = (long.Parse(retailData[3]) + itemsQuantit).ToString();
                                        retailData[4] = (decimal.Parse(retailData[4].Replace(Tool.o, Tool.r)) + dvalShot2).ToString();
                                        retailData[5] = (decimal.Parse(retailData[5].Replace(Tool.o, Tool.r)) + dvalShot1).ToString();
                                        retailData[6] = (decimal.Parse(retailData[6].Replace(Tool.o, Tool.r)) + dvalShot3).ToString();
                                    }
                                    else if (reader.GetString(13) == BuyMethod.Production.ToString())
                                    {
                                        var itemsQuantit = reader.GetInt32(7);
                                        var SelPrice = decimal.Parse(reader.GetString(6).Replace(Tool.o, Tool.r));
                                        var totalCost = decimal.Parse(reader.GetString(5).Replace(Tool.o, Tool.r));
                                        var dvalShot1 = Tool.Business_Margin(SelPrice, itemsQuantit);
                                        var dvalShot3 = Tool.Business_Profit(dvalShot1, totalCost);

                                        proList1.Add(new Product_
                                        {
                                            ORDEM = reader.GetInt32(0),
                                            CÓDIGO = reader.GetString(1),
                                            CATEGORIA = reader.GetString(2),
                                            NOME = reader.GetString(3),
                                            UNIDADE = reader.GetString(4),
                                            MÉTODO__DE__COMPRA = reader.GetString(13),
                                            QUANTIDADE = itemsQuantit.ToString(LTool.Quantit) + " Items",
                                            CUSTO__TOTAL = totalCost.ToString(LTool.QuerencyL),
                                            PREÇO__DE__VENDA = SelPrice.ToString(LTool.QuerencyL),
                                            MARGEM__RECEITA = dvalShot1.ToString(LTool.QuerencyL),
                                            LUCRO = dvalShot3.ToString(LTool.QuerencyL),
                                            FORNECEDOR = reader.GetString(8),
                                            DATA__DE__AQUISIÇÃO = Tool.StringMonthDate(reader.GetString(9)),
                                            CÓDIGO__DE__BARRAS = reader.GetString(17),
                                            ARMAZEM = reader["WareHouse"].ToString(),
                                            ESTOQUE__CRÍTICO = reader["MinimunLevelStock"].ToString() + " Items"
                                        });

                                        if (!uItems7.Contains(reader.GetString(3)))
                                        {
                                            uItems7[uItems7Index] = reader.GetString(3);
                                            uItems7Index++;
                                        }

                                        if (!uItems8.Contains(reader.GetString(2)))
                                        {
                                            uItems8[uItems8Index] = reader.GetString(2);
                                            uItems8Index++;
                                        }

                                        productionData[0] = uItems7Index.ToString();
                                        productionData[1] = uItems8Index.ToString();
                                        productionData[2] = (long.Parse(productionData[2]) + itemsQuantit).ToString();
                                        productionData[3] = (decimal.Parse(productionData[3].Replace(Tool.o, Tool.r)) + totalCost).ToString();
                                        productionData[4] = (decimal.Parse(productionData[4].Replace(Tool.o, Tool.r)) + dvalShot1).ToString();
                                        productionData[5] = (decimal.Parse(productionData[5].Replace(Tool.o, Tool.r)) + dvalShot3).ToString();
                                    }
                                }
                            }
                        }
                    }
                }
                totalData = new string[] { (long.Parse(retailData[0]) + long.Parse(productionData[0]) + long.Parse(wholeData[0])).ToString(Tool.Q),
                    (itemIndexerX2).ToString(Tool.Q),
                    (itemIndexerX3).ToString(Tool.Q),
                    (decimal.Parse(retailData[4].Replace(Tool.o, Tool.r)) + decimal.Parse(wholeData[4].Replace(Tool.o, Tool.r)) + decimal.Parse(productionData[3].Replace(Tool.o, Tool.r))).ToString(LTool.QuerencyR),
                    (decimal.Parse(retailData[5].Replace(Tool.o, Tool.r)) + decimal.Parse(wholeData[5].Replace(Tool.o, Tool.r)) + decimal.Parse(productionData[4].Replace(Tool.o, Tool.r))).ToString(LTool.QuerencyR),
                    (decimal.Parse(retailData[6].Replace(Tool.o, Tool.r)) + decimal.Parse(wholeData[6].Replace(Tool.o, Tool.r)) + decimal.Parse(productionData[5].Replace(Tool.o, Tool.r))).ToString(LTool.QuerencyR)};

                retailData[0] = long.Parse(retailData[0]).ToString(Tool.Q);
                retailData[1] = long.Parse(retailData[1]).ToString(Tool.Q);
                retailData[3] = long.Parse(retailData[3]).ToString(Tool.Q);
                retailData[4] = decimal.Parse(retailData[4].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);
                retailData[5] = decimal.Parse(retailData[5].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);
                retailData[6] = decimal.Parse(retailData[6].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);

                wholeData[0] = long.Parse(wholeData[0]).ToString(Tool.Q);
                wholeData[1] = long.Parse(wholeData[1]).ToString(Tool.Q);
                wholeData[2] = long.Parse(wholeData[2]).ToString(Tool.Q);
                wholeData[3] = long.Parse(wholeData[3]).ToString(Tool.Q);
                wholeData[4] = decimal.Parse(wholeData[4].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);
                wholeData[5] = decimal.Parse(wholeData[5].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);
                wholeData[6] = decimal.Parse(wholeData[6].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);

                productionData[0] = long.Parse(productionData[0]).ToString(Tool.Q);
                productionData[1] = long.Parse(productionData[1]).ToString(Tool.Q);
                productionData[2] = long.Parse(productionData[2]).ToString(Tool.Q);
                productionData[3] = decimal.Parse(productionData[3].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);
                productionData[4] = decimal.Parse(productionData[4].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);
                productionData[5] = decimal.Parse(productionData[5].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);

                return proList1;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return null;
            }
        }
        
        /// <summary>
        /// Lists the items that still have stock, as Stock rows, and fills the summary arrays from
        /// those items. On failure Reset keeps the full exception text in fx, which is then shown,
        /// and null is returned.
        /// </summary>
        public List<Stock> RamainingStock()
        {
            try
            {
                List<Stock> proList1 = new List<Stock>();

                wholeData = new string[9];
                wholeData[0] = "0";//distinc item Names
                wholeData[1] = "0";//distinc Categories
                wholeData[2] = "0";//lotes quantity
                wholeData[3] = "0";// Items outside lote quantity
                wholeData[4] = "0";//total cost
                wholeData[5] = "0";//total selling price
                wholeData[6] = "0";// profit

                retailData = new string[9];
                retailData[0] = "0";//distinc item Names
                retailData[1] = "0";//distinc Categories
                retailData[2] = "0";//lotes quantity
                retailData[3] = "0";// Items outside lote quantity
                retailData[4] = "0";//total cost
                retailData[5] = "0";//total selling price
                retailData[6] = "0";// profit

                productionData = new string[7];
                productionData[0] = "0";//distinc item Names
                productionData[1] = "0";//distinc Categories
                productionData[2] = "0";//quantity
                productionData[3] = "0";//total cost
                productionData[4] = "0";//total selling price
                productionData[5] = "0";// profit

                string[] uItems = new string[999999];
                string[] uItems2 = new string[999999];
                string[] uItems3 = new string[999999];

                string[] uItems4 = new string[999999];
                string[] uItems5 = new string[999999];

                string[] uItems7 = new string[999999];
                string[] uItems8 = new string[999999];

                long uItemsIndex = 0;
                long uItems2Index = 0;

                long uItems4Index = 0;
                long uItems5Index = 0;

                long uItems7Index = 0;
                long uItems8Index = 0;

                long itemIndexerX2 = 0;

                long itemIndexerX3 = 0;

                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    using (var cmd = new SQLiteCommand(queryFilter(), conn))
                    {
                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                if (!uItems.Contains(reader.GetString(2)))
                                {
                                    uItems[itemIndexerX2] = reader.GetString(2);
                                    itemIndexerX2++;
                                }

                                if (reader.GetString(13) == BuyMethod.Wholesale.ToString())
                                {
                                    var lotesQuantit = long.Parse(reader.GetString(14));
                                    var itemsPerLote = long.Parse(reader.GetString(15));
                                    var itemsOutsideLote = reader.GetInt32(7);
                                    var itemsQuantit = (lotesQuantit * itemsPerLote) + itemsOutsideLote;
                                    var individualCost = decimal.Parse(reader.GetString(5).Replace(Tool.o, Tool.r));
                                    var SelPrice = decimal.Parse(reader.GetString(6).Replace(Tool.o, Tool.r));
                                    var dvalShot1 = Tool.Business_Margin(SelPrice, lotesQuantit, itemsPerLote,itemsOutsideLote);
                                    var dvalShot2 = Tool.Business_TotalCost(individualCost, lotesQuantit, itemsPerLote, itemsOutsideLote);
                                    var dvalShot3 = Tool.Business_Profit(dvalShot1, dvalShot2);

                                    // The skip comes after the figures are computed but before
                                    // anything is added, so an empty Wholesale item touches only
                                    // the category count made at the top of the loop. For example,
                                    // 0 lots with 3 loose stays, while 0 and 0 is skipped.
                                    if (lotesQuantit <= 0 && itemsOutsideLote <= 0)
                                    {
                                        continue;
                                    }

                                    proList1.Add(new Stock
                                    {
                                        ORDEM = reader.GetInt32(0),
                                        CÓDIGO = reader.GetString(1),
                                        CATEGORIA = reader.GetString(2),
                                        NOME = reader.GetString(3),
                                        UNIDADE = reader.GetString(4),
                                        MÉTODO__DE__COMPRA = reader.GetString(13),
                                        ESTOQUE__REMANESCENTE = lotesQuantit.ToString(Tool.Q) + " Lotes and " + itemsOutsideLote.ToString(Tool.Q) + " Items",
                                        FORNECEDOR = reader.GetString(8),
                                        CÓDIGO__DE__BARRAS = reader.GetString(17),
                                        ARMAZEM = reader["WareHouse"].ToString(),
                                        ESTOQUE__CRÍTICO = reader["MinimunLevelStock"].ToString()
                                    });
                                    // Added after the skip, so only Wholesale items with stock
                                    // count toward totalData[2].
                                    itemIndexerX3 += itemsQuantit;

                                    decimal lotesDvalShot1 = Tool.Business_Margin(SelPrice, itemsQuantit);
                                    var lotesDvalShot3 = Tool.Business_Profit(lotesDvalShot1, dvalShot2);

                                    if (!uItems2.Contains(reader.GetString(3)))
                                    {
                                        uItems2[uItems2Index] = reader.GetString(3);
                                        uItems2Index++;
                                    }

                                    if (!uItems3.Contains(reader.GetString(2)))
                                    {
                                        uItems3[uItemsIndex] = reader.GetString(2);
                                        uItemsIndex++;
                                    }
                                    
                                    wholeData[0] = uItems2Index.ToString();
                                    wholeData[1] = uItemsIndex.ToString();
                                    wholeData[2] = (long.Parse(wholeData[2]) + lotesQuantit).ToString();
                                    wholeData[3] = (long.Parse(wholeData[3]) + itemsOutsideLote).ToString();
                                    wholeData[4] = (decimal.Parse(wholeData[4].Replace(Tool.o, Tool.r)) + dvalShot2).ToString();
                                    wholeData[5] = (decimal.Parse(wholeData[5].Replace(Tool.o, Tool.r)) + lotesDvalShot1).ToString();
                                    wholeData[6] = (decimal.Parse(wholeData[6].Replace(Tool.o, Tool.r)) + lotesDvalShot3).ToString();
                                }
                                else if (reader.GetString(13) == BuyMethod.Retail.ToString())
                                {
                                    var itemsQuantit = reader.GetInt32(7);
                                    var individualCost = decimal.Parse(reader.GetString(5).Replace(Tool.o, Tool.r));
                                    var SelPrice = decimal.Parse(reader.GetString(6).Replace(Tool.o, Tool.r));
                                    var dvalShot1 = Tool.Business_Margin(SelPrice, itemsQuantit);
                                    var dvalShot2 = Tool.Business_TotalCost(individualCost, itemsQuantit);
                                    var dvalShot3 = Tool.Business_Profit(dvalShot1, dvalShot2);

                                    // Here the quantity is added to the item total before the
                                    // skip, so Retail quantities of zero or below still change
                                    // totalData[2]; Production below does the same.
                                    itemIndexerX3 += itemsQuantit;

                                    if (itemsQuantit <= 0)
                                    {
                                        continue;
                                    }

                                    proList1.Add(new Stock
                                    {
                                        ORDEM = reader.GetInt32(0),
                                        CÓDIGO = reader.GetString(1),
                                        CATEGORIA = reader.GetString(2),
                                        NOME = reader.GetString(3),
                                        UNIDADE = reader.GetString(4),
                                        MÉTODO__DE__COMPRA = reader.GetString(13),
                                        ESTOQUE__REMANESCENTE = itemsQuantit.ToString(Tool.Q) + " Items",
                                        FORNECEDOR = reader.GetString(8),
                                        CÓDIGO__DE__BARRAS = reader.GetString(17),
                                        ARMAZEM = reader["WareHouse"].ToString(),
                                        ESTOQUE__CRÍTICO = reader["MinimunLevelStock"].ToString()
                                    });

                                    if (!uItems4.Contains(reader.GetString(3)))
                                    {
                                        uItems4[uItems4Index] = reader.GetString(3);
                                        uItems4Index++;
                                    }

                                    if (!uItems5.Contains(reader.GetString(2)))
                                    {
                                        uItems5[uItems5Index] = reader.GetString(2);
                                        uItems5Index++;
                                    }
                                    
                                    retailData[0] = uItems4Index.ToString();
                                    retailData[1] = uItems5Index.ToString();
                                    retailData[3] = (long.Parse(retailData[3]) +  itemsQuantit).ToString();
                                    retailData[4] = (decimal.Parse(retailData[4].Replace(Tool.o, Tool.r)) +  dvalShot2).ToString();
                                    retailData[5] = (decimal.Parse(retailData[5].Replace(Tool.o, Tool.r)) +  dvalShot1).ToString();
                                    retailData[6] = (decimal.Parse(retailData[6].Replace(Tool.o, Tool.r)) +  dvalShot3 ).ToString();
                                }

                                else if (reader.GetString(13) == BuyMethod.Production.ToString())
                                {
                                    var itemsQuantit = reader.GetInt32(7);
                                    var SelPrice = decimal.Parse(reader.GetString(6).Replace(Tool.o, Tool.r));
                                    var totalCost = decimal.Parse(reader.GetString(5).Replace(Tool.o, Tool.r));
                                    var dvalShot1 = Tool.Business_Margin(SelPrice, itemsQuantit);
                                    var dvalShot3 = Tool.Business_Profit(dvalShot1, totalCost);
                                    itemIndexerX3 += itemsQuantit;

                                    if (itemsQuantit <= 0)
                                    {
                                        continue;
                                    }

                                    proList1.Add(new Stock
                                    {
                                        ORDEM = reader.GetInt32(0),
                                        CÓDIGO = reader.GetString(1),
                                        CATEGORIA = reader.GetString(2),
                                        NOME = reader.GetString(3),
                                        UNIDADE = reader.GetString(4),
                                        MÉTODO__DE__COMPRA = reader.GetString(13),
                                        ESTOQUE__REMANESCENTE = itemsQuantit.ToString(Tool.Q) + " Items",
                                        FORNECEDOR = reader.GetString(8),
                                        CÓDIGO__DE__BARRAS = reader.GetString(17),
                                        ARMAZEM = reader["WareHouse"].ToString(),
                                        ESTOQUE__CRÍTICO = reader["MinimunLevelStock"].ToString()
                                    });

                                    if (!uItems7.Contains(reader.GetString(3)))
                                    {
                                        uItems7[uItems7Index] = reader.GetString(3);
                                        uItems7Index++;
                                    }

                                    if (!uItems8.Contains(reader.GetString(2)))
                                    {
                                        uItems8[uItems8Index] = reader.GetString(2);
                                        uItems8Index++;
                                    }
                                    
                                    productionData[0] = uItems7Index.ToString();
                                    productionData[1] = uItems8Index.ToString();
                                    productionData[2] = (long.Parse(productionData[2]) + itemsQuantit).ToString();
                                    productionData[3] = (decimal.Parse(productionData[3].Replace(Tool.o, Tool.r)) + totalCost).ToString();
                                    productionData[4] = (decimal.Parse(productionData[4].Replace(Tool.o, Tool.r)) + dvalShot1).ToString();
                                    productionData[5] = (decimal.Parse(productionData[5].Replace(Tool.o, Tool.r)) + dvalShot3).ToString();
                                }
                            }
                        }
                    }
                }
                totalData = new string[] { (long.Parse(retailData[0]) + long.Parse(productionData[0]) + long.Parse(wholeData[0])).ToString(Tool.Q),
                    (itemIndexerX2).ToString(Tool.Q),(itemIndexerX3).ToString(Tool.Q),
                    (decimal.Parse(retailData[4].Replace(Tool.o, Tool.r)) + decimal.Parse(wholeData[4].Replace(Tool.o, Tool.r)) + decimal.Parse(productionData[3].Replace(Tool.o, Tool.r))).ToString(LTool.QuerencyR),
                    (decimal.Parse(retailData[5].Replace(Tool.o, Tool.r)) + decimal.Parse(wholeData[5].Replace(Tool.o, Tool.r)) + decimal.Parse(productionData[4].Replace(Tool.o, Tool.r))).ToString(LTool.QuerencyR),
                    (decimal.Parse(retailData[6].Replace(Tool.o, Tool.r)) + decimal.Parse(wholeData[6].Replace(Tool.o, Tool.r)) + decimal.Parse(productionData[5].Replace(Tool.o, Tool.r))).ToString(LTool.QuerencyR)};

                retailData[0] = long.Parse(retailData[0]).ToString(Tool.Q);
                retailData[1] = long.Parse(retailData[1]).ToString(Tool.Q);
                retailData[3] = long.Parse(retailData[3]).ToString(Tool.Q);
                retailData[4] = decimal.Parse(retailData[4].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);
                retailData[5] = decimal.Parse(retailData[5].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);
                retailData[6] = decimal.Parse(retailData[6].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);

                wholeData[0] = long.Parse(wholeData[0]).ToString(Tool.Q);
                wholeData[1] = long.Parse(wholeData[1]).ToString(Tool.Q);
                wholeData[2] = long.Parse(wholeData[2]).ToString(Tool.Q);
                wholeData[3] = long.Parse(wholeData[3]).ToString(Tool.Q);
                wholeData[4] = decimal.Parse(wholeData[4].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);
                wholeData[5] = decimal.Parse(wholeData[5].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);
                wholeData[6] = decimal.Parse(wholeData[6].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);

                productionData[0] = long.Parse(productionData[0]).ToString(Tool.Q);
                productionData[1] = long.Parse(productionData[1]).ToString(Tool.Q);
                productionData[2] = long.Parse(productionData[2]).ToString(Tool.Q);
                productionData[3] = decimal.Parse(productionData[3].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);
                productionData[4] = decimal.Parse(productionData[4].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);
                productionData[5] = decimal.Parse(productionData[5].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);
                // Closes the shared Conn and loader, clears fx and creates Suplier, so a reader
                // left by RLoad or Load on this instance is closed here.
                Reset(null, null);

                return proList1;
            }
            catch (Exception ex)
            {
                // Stores the full exception text in fx, which the next line shows.
                Reset(ex.Message, ex.ToString());
                MessageBox.Show(fx);
                return null;
            }
        }

        /// <summary>
        /// Builds the query for one code. Quotes in the code and in the allowed warehouse are
        /// doubled so each stays inside its literal. A null code gives Code = '', which matches
        /// only empty codes.
        /// </summary>
        public string queryFilterByItemCode(string ItemCode)
        {
            string AllowedWarehouse = Prt2.Get_String(key.AllowedWarehouse);
            string safeItemCode = ItemCode?.Replace("'", "''");

            if (string.IsNullOrWhiteSpace(AllowedWarehouse))
            {
                return "SELECT * FROM Items WHERE Code = '" + safeItemCode + "'";
            }
            else
            {
                return "SELECT * FROM Items  WHERE Code = '" + safeItemCode + "' AND WareHouse = '" + AllowedWarehouse.Replace("'", "''") + "' ORDER BY Name ASC";
            }
        }

        /// <summary>
        /// Restricts every report to Prt2's allowed warehouse when one is set, and otherwise
        /// selects all items. Both forms order by name.
        /// </summary>
        private string queryFilter()
        {
            string AllowedWarehouse = Prt2.Get_String(key.AllowedWarehouse);

            if (string.IsNullOrWhiteSpace(AllowedWarehouse))
            {
                return "SELECT * FROM Items ORDER BY Name ASC";
            }
            else
            {
                return "SELECT * FROM Items WHERE WareHouse = '" + AllowedWarehouse.Replace("'", "''") + "' ORDER BY Name ASC";
            }
        }
        
        /// <summary>
        /// Same report shape as RamainingStock, keeping only items that are at or below their
        /// minimum and still have stock, with the thresholds of LowStockList. Ends with Reset(null,
        /// null); on failure the exception text in fx is shown and null returned.
        /// </summary>
        public List<LowLevelStock> LowStock()
        {
            try
            {
                List<LowLevelStock> proList1 = new List<LowLevelStock>();

                wholeData = new string[9];
                wholeData[0] = "0";//distinc item Names
                wholeData[1] = "0";//distinc Categories
                wholeData[2] = "0";//lotes quantity
                wholeData[3] = "0";// Items outside lote quantity
                wholeData[4] = "0";//total cost
                wholeData[5] = "0";//total selling price
                wholeData[6] = "0";// profit

                retailData = new string[9];
                retailData[0] = "0";//distinc item Names
                retailData[1] = "0";//distinc Categories
                retailData[2] = "0";//lotes quantity
                retailData[3] = "0";// Items outside lote quantity
                retailData[4] = "0";//total cost
                retailData[5] = "0";//total selling price
                retailData[6] = "0";// profit

                productionData = new string[7];
                productionData[0] = "0";//distinc item Names
                productionData[1] = "0";//distinc Categories
                productionData[2] = "0";//quantity
                productionData[3] = "0";//total cost
                productionData[4] = "0";//total selling price
                productionData[5] = "0";// profit

                string[] uItems = new string[999999];
                string[] uItems2 = new string[999999];
                string[] uItems3 = new string[999999];

                string[] uItems4 = new string[999999];
                string[] uItems5 = new string[999999];

                string[] uItems7 = new string[999999];
                string[] uItems8 = new string[999999];

                long uItemsIndex = 0;
                long uItems2Index = 0;

                long uItems4Index = 0;
                long uItems5Index = 0;

                long uItems7Index = 0;
                long uItems8Index = 0;

                long itemIndexerX2 = 0;

                long itemIndexerX3 = 0;

                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    using (var cmd = new SQLiteCommand(queryFilter(), conn))
                    {
                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // The category set uItems is filled only in this branch and only
                                // for matching rows. Low Retail and Production items therefore add
                                // nothing to totalData[1].
                                if (reader.GetString(13) == BuyMethod.Wholesale.ToString())
                                {
                                    var MinimunLevelStock = int.Parse(reader["MinimunLevelStock"].ToString());
                                    var lotesQuantit = int.Parse(reader.GetString(14));
                                    var itemsOutsideLote = reader.GetInt32(7);

                                    // For example, minimum 3 with 2 lots and 0 loose is kept, and
                                    // so is 0 lots with 4 loose, because loose items count as
                                    // stock left.
                                    if (MinimunLevelStock >= lotesQuantit && (lotesQuantit > 0 || itemsOutsideLote > 0))
                                    {
                                        if (!uItems.Contains(reader.GetString(2)))
                                        {
                                            uItems[itemIndexerX2] = reader.GetString(2);
                                            itemIndexerX2++;
                                        }

                                        var itemsPerLote = long.Parse(reader.GetString(15));
                                        // lotesQuantit is an int and itemsPerLote a long, so the
                                        // product is computed as a long.
                                        var itemsQuantit = (lotesQuantit * itemsPerLote) + itemsOutsideLote;
                                        var individualCost = decimal.Parse(reader.GetString(5).Replace(Tool.o, Tool.r));
                                        var SelPrice = decimal.Parse(reader.GetString(6).Replace(Tool.o, Tool.r));
                                        var dvalShot1 = Tool.Business_Margin(SelPrice, lotesQuantit, itemsPerLote, itemsOutsideLote);
                                        var dvalShot2 = Tool.Business_TotalCost(individualCost, lotesQuantit, itemsPerLote, itemsOutsideLote);
                                        var dvalShot3 = Tool.Business_Profit(dvalShot1, dvalShot2);

                                        proList1.Add(new LowLevelStock
                                        {
                                            ORDEM = reader.GetInt32(0),
                                            CÓDIGO = reader.GetString(1),
                                            NOME = reader.GetString(3),
                                            ESTOQUE__REMANESCENTE = lotesQuantit.ToString(Tool.Q) + " Lotes and " + itemsOutsideLote.ToString(Tool.Q) + " Items",
                                            FORNECEDOR = reader.GetString(8),
                                            CÓDIGO__DE__BARRAS = reader.GetString(17),
                                            ARMAZEN = reader["WareHouse"].ToString(),
                                            ESTOQUE__CRÍTICO = reader["MinimunLevelStock"].ToString()
                                        });

                                        itemIndexerX3 += itemsQuantit;

                                        decimal lotesDvalShot1 = Tool.Business_Margin(SelPrice, itemsQuantit);
                                        var lotesDvalShot3 = Tool.Business_Profit(lotesDvalShot1, dvalShot2);

                                        if (!uItems2.Contains(reader.GetString(3)))
                                        {
                                            uItems2[uItems2Index] = reader.GetString(3);
                                            uItems2Index++;
                                        }

                                        if (!uItems3.Contains(reader.GetString(2)))
                                        {
                                            uItems3[uItemsIndex] = reader.GetString(2);
                                            uItemsIndex++;
                                        }

                                        wholeData[0] = uItems2Index.ToString();
                                        wholeData[1] = uItemsIndex.ToString();
                                        wholeData[2] = (long.Parse(wholeData[2]) + lotesQuantit).ToString();
                                        wholeData[3] = (long.Parse(wholeData[3]) + itemsOutsideLote).ToString();
                                        wholeData[4] = (decimal.Parse(wholeData[4].Replace(Tool.o, Tool.r)) + dvalShot2).ToString();
                                        wholeData[5] = (decimal.Parse(wholeData[5].Replace(Tool.o, Tool.r)) + lotesDvalShot1).ToString();
                                        wholeData[6] = (decimal.Parse(wholeData[6].Replace(Tool.o, Tool.r)) + lotesDvalShot3).ToString();
                                    }
                                }
                                else if (reader.GetString(13) == BuyMethod.Retail.ToString())
                                {
                                    var MinimunLevelStock = int.Parse(reader["MinimunLevelStock"].ToString());
                                    var itemsQuantit = reader.GetInt32(7);

                                    // Kept when at or below the minimum and above zero. For
                                    // example, minimum 5 with 3 items is kept, but 0 items is not.
                                    if (MinimunLevelStock >= itemsQuantit && itemsQuantit > 0)
                                    {
                                        var individualCost = decimal.Parse(reader.GetString(5).Replace(Tool.o, Tool.r));
                                        var SelPrice = decimal.Parse(reader.GetString(6).Replace(Tool.o, Tool.r));
                                        var dvalShot1 = Tool.Business_Margin(SelPrice, itemsQuantit);
                                        var dvalShot2 = Tool.Business_TotalCost(individualCost, itemsQuantit);
                                        var dvalShot3 = Tool.Business_Profit(dvalShot1, dvalShot2);

                                        itemIndexerX3 += itemsQuantit;

                                        proList1.Add(new LowLevelStock
                                        {
                                            ORDEM = reader.GetInt32(0),
                                            CÓDIGO = reader.GetString(1),
                                            NOME = reader.GetString(3),
                                            ESTOQUE__REMANESCENTE = itemsQuantit.ToString(Tool.Q) + " Items",
                                            FORNECEDOR = reader.GetString(8),
                                            CÓDIGO__DE__BARRAS = reader.GetString(17),
                                            ARMAZEN = reader["WareHouse"].ToString(),
                                            ESTOQUE__CRÍTICO = reader["MinimunLevelStock"].ToString()
                                        });

                                        if (!uItems4.Contains(reader.GetString(3)))
                                        {
                                            uItems4[uItems4Index] = reader.GetString(3);
                                            uItems4Index++;
                                        }

                                        if (!uItems5.Contains(reader.GetString(2)))
                                        {
                                            uItems5[uItems5Index] = reader.GetString(2);
                                            uItems5Index++;
                                        }

                                        retailData[0] = uItems4Index.ToString();
                                        retailData[1] = uItems5Index.ToString();
                                        retailData[3] = (long.Parse(retailData[3]) + itemsQuantit).ToString();
                                        retailData[4] = (decimal.Parse(retailData[4].Replace(Tool.o, Tool.r)) + dvalShot2).ToString();
                                        retailData[5] = (decimal.Parse(retailData[5].Replace(Tool.o, Tool.r)) + dvalShot1).ToString();
                                        retailData[6] = (decimal.Parse(retailData[6].Replace(Tool.o, Tool.r)) + dvalShot3).ToString();
                                    }
                                }

                                else if (reader.GetString(13) == BuyMethod.Production.ToString())
                                {
                                    var MinimunLevelStock = int.Parse(reader["MinimunLevelStock"].ToString());
                                    var itemsQuantit = reader.GetInt32(7);

                                    if (MinimunLevelStock >= itemsQuantit && itemsQuantit > 0)
                                    {
                                        var SelPrice = decimal.Parse(reader.GetString(6).Replace(Tool.o, Tool.r));
                                        var totalCost = decimal.Parse(reader.GetString(5).Replace(Tool.o, Tool.r));
                                        var dvalShot1 = Tool.Business_Margin(SelPrice, itemsQuantit);
                                        var dvalShot3 = Tool.Business_Profit(dvalShot1, totalCost);

                                        itemIndexerX3 += itemsQuantit;

                                        proList1.Add(new LowLevelStock
                                        {
                                            ORDEM = reader.GetInt32(0),
                                            CÓDIGO = reader.GetString(1),
                                            NOME = reader.GetString(3),
                                            ESTOQUE__REMANESCENTE = itemsQuantit.ToString(Tool.Q) + " Items",
                                            FORNECEDOR = reader.GetString(8),
                                            CÓDIGO__DE__BARRAS = reader.GetString(17),
                                            ARMAZEN = reader["WareHouse"].ToString(),
                                            ESTOQUE__CRÍTICO = reader["MinimunLevelStock"].ToString()
                                        });

                                        if (!uItems7.Contains(reader.GetString(3)))
                                        {
                                            uItems7[uItems7Index] = reader.GetString(3);
                                            uItems7Index++;
                                        }

                                        if (!uItems8.Contains(reader.GetString(2)))
                                        {
                                            uItems8[uItems8Index] = reader.GetString(2);
                                            uItems8Index++;
                                        }

                                        productionData[0] = uItems7Index.ToString();
                                        productionData[1] = uItems8Index.ToString();
                                        productionData[2] = (long.Parse(productionData[2]) + itemsQuantit).ToString();
                                        productionData[3] = (decimal.Parse(productionData[3].Replace(Tool.o, Tool.r)) + totalCost).ToString();
                                        productionData[4] = (decimal.Parse(productionData[4].Replace(Tool.o, Tool.r)) + dvalShot1).ToString();
                                        productionData[5] = (decimal.Parse(productionData[5].Replace(Tool.o, Tool.r)) + dvalShot3).ToString();
                                    }
                                }
                            }
                        }
                    }
                }
                // Same layout as in Product(), built only from the low-stock rows kept above.
                totalData = new string[] { (long.Parse(retailData[0]) + long.Parse(productionData[0]) + long.Parse(wholeData[0])).ToString(Tool.Q),
                    (itemIndexerX2).ToString(Tool.Q),(itemIndexerX3).ToString(Tool.Q),
                    (decimal.Parse(retailData[4].Replace(Tool.o, Tool.r)) + decimal.Parse(wholeData[4].Replace(Tool.o, Tool.r)) + decimal.Parse(productionData[3].Replace(Tool.o, Tool.r))).ToString(LTool.QuerencyR),
                    (decimal.Parse(retailData[5].Replace(Tool.o, Tool.r)) + decimal.Parse(wholeData[5].Replace(Tool.o, Tool.r)) + decimal.Parse(productionData[4].Replace(Tool.o, Tool.r))).ToString(LTool.QuerencyR),
                    (decimal.Parse(retailData[6].Replace(Tool.o, Tool.r)) + decimal.Parse(wholeData[6].Replace(Tool.o, Tool.r)) + decimal.Parse(productionData[5].Replace(Tool.o, Tool.r))).ToString(LTool.QuerencyR)};

                retailData[0] = long.Parse(retailData[0]).ToString(Tool.Q);
                retailData[1] = long.Parse(retailData[1]).ToString(Tool.Q);
                retailData[3] = long.Parse(retailData[3]).ToString(Tool.Q);
                retailData[4] = decimal.Parse(retailData[4].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);
                retailData[5] = decimal.Parse(retailData[5].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);
                retailData[6] = decimal.Parse(retailData[6].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);

                wholeData[0] = long.Parse(wholeData[0]).ToString(Tool.Q);
                wholeData[1] = long.Parse(wholeData[1]).ToString(Tool.Q);
                wholeData[2] = long.Parse(wholeData[2]).ToString(Tool.Q);
                wholeData[3] = long.Parse(wholeData[3]).ToString(Tool.Q);
                wholeData[4] = decimal.Parse(wholeData[4].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);
                wholeData[5] = decimal.Parse(wholeData[5].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);
                wholeData[6] = decimal.Parse(wholeData[6].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);

                productionData[0] = long.Parse(productionData[0]).ToString(Tool.Q);
                productionData[1] = long.Parse(productionData[1]).ToString(Tool.Q);
                productionData[2] = long.Parse(productionData[2]).ToString(Tool.Q);
                productionData[3] = decimal.Parse(productionData[3].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);
                productionData[4] = decimal.Parse(productionData[4].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);
                productionData[5] = decimal.Parse(productionData[5].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);
                Reset(null, null);

                return proList1;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                MessageBox.Show(fx);
                return null;
            }
        }

        

        /// <summary>
        /// Lists the items with no stock left: Wholesale rows with both lots and loose items at or
        /// below zero, and other rows with Quantit at or below zero. The summary arrays are filled
        /// from those rows only, with the same closing Reset and error handling as LowStock.
        /// </summary>
        public List<LowLevelStock> EmptyStock()
        {
            try
            {
                List<LowLevelStock> proList1 = new List<LowLevelStock>();

                wholeData = new string[9];
                wholeData[0] = "0";//distinc item Names
                wholeData[1] = "0";//distinc Categories
                wholeData[2] = "0";//lotes quantity
                wholeData[3] = "0";// Items outside lote quantity
                wholeData[4] = "0";//total cost
                wholeData[5] = "0";//total selling price
                wholeData[6] = "0";// profit

                retailData = new string[9];
                retailData[0] = "0";//distinc item Names
                retailData[1] = "0";//distinc Categories
                retailData[2] = "0";//lotes quantity
                retailData[3] = "0";// Items outside lote quantity
                retailData[4] = "0";//total cost
                retailData[5] = "0";//total selling price
                retailData[6] = "0";// profit

                productionData = new string[7];
                productionData[0] = "0";//distinc item Names
                productionData[1] = "0";//distinc Categories
                productionData[2] = "0";//quantity
                productionData[3] = "0";//total cost
                productionData[4] = "0";//total selling price
                productionData[5] = "0";// profit

                string[] uItems = new string[999999];
                string[] uItems2 = new string[999999];
                string[] uItems3 = new string[999999];

                string[] uItems4 = new string[999999];
                string[] uItems5 = new string[999999];

                string[] uItems7 = new string[999999];
                string[] uItems8 = new string[999999];

                long uItemsIndex = 0;
                long uItems2Index = 0;

                long uItems4Index = 0;
                long uItems5Index = 0;

                long uItems7Index = 0;
                long uItems8Index = 0;

                long itemIndexerX2 = 0;

                long itemIndexerX3 = 0;

                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    using (var cmd = new SQLiteCommand(queryFilter(), conn))
                    {
                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                if (reader.GetString(13) == BuyMethod.Wholesale.ToString())
                                {
                                    var lotesQuantit = int.Parse(reader.GetString(14));
                                    var itemsOutsideLote = reader.GetInt32(7);

                                    // Only empty Wholesale rows pass, and only they add their
                                    // category to uItems.
                                    if (lotesQuantit <= 0 && itemsOutsideLote <= 0)
                                    {
                                        if (!uItems.Contains(reader.GetString(2)))
                                        {
                                            uItems[itemIndexerX2] = reader.GetString(2);
                                            itemIndexerX2++;
                                        }

                                        var itemsPerLote = long.Parse(reader.GetString(15));
                                        // Both counts are at most zero here. For example, 0 lots
                                        // and 0 loose give itemsQuantit 0, and a negative loose
                                        // count makes it negative.
                                        var itemsQuantit = (lotesQuantit * itemsPerLote) + itemsOutsideLote;
                                        var individualCost = decimal.Parse(reader.GetString(5).Replace(Tool.o, Tool.r));
                                        var SelPrice = decimal.Parse(reader.GetString(6).Replace(Tool.o, Tool.r));
                                        var dvalShot2 = Tool.Business_TotalCost(individualCost, lotesQuantit, itemsPerLote, itemsOutsideLote);

                                        proList1.Add(new LowLevelStock
                                        {
                                            ORDEM = reader.GetInt32(0),
                                            CÓDIGO = reader.GetString(1),
                                            NOME = reader.GetString(3),
                                            ESTOQUE__REMANESCENTE = lotesQuantit.ToString(Tool.Q) + " Lotes and " + itemsOutsideLote.ToString(Tool.Q) + " Items",
                                            FORNECEDOR = reader.GetString(8),
                                            CÓDIGO__DE__BARRAS = reader.GetString(17),
                                            ARMAZEN = reader["WareHouse"].ToString(),
                                            ESTOQUE__CRÍTICO = reader["MinimunLevelStock"].ToString()
                                        });

                                        itemIndexerX3 += itemsQuantit;

                                        decimal lotesDvalShot1 = Tool.Business_Margin(SelPrice, itemsQuantit);
                                        var lotesDvalShot3 = Tool.Business_Profit(lotesDvalShot1, dvalShot2);

                                        if (!uItems2.Contains(reader.GetString(3)))
                                        {
                                            uItems2[uItems2Index] = reader.GetString(3);
                                            uItems2Index++;
                                        }

                                        if (!uItems3.Contains(reader.GetString(2)))
                                        {
                                            uItems3[uItemsIndex] = reader.GetString(2);
                                            uItemsIndex++;
                                        }

                                        wholeData[0] = uItems2Index.ToString();
                                        wholeData[1] = uItemsIndex.ToString();
                                        wholeData[2] = (long.Parse(wholeData[2]) + lotesQuantit).ToString();
                                        wholeData[3] = (long.Parse(wholeData[3]) + itemsOutsideLote).ToString();
                                        wholeData[4] = (decimal.Parse(wholeData[4].Replace(Tool.o, Tool.r)) + dvalShot2).ToString();
                                        wholeData[5] = (decimal.Parse(wholeData[5].Replace(Tool.o, Tool.r)) + lotesDvalShot1).ToString();
                                        wholeData[6] = (decimal.Parse(wholeData[6].Replace(Tool.o, Tool.r)) + lotesDvalShot3).ToString();
                                    }
                                }
                                else if (reader.GetString(13) == BuyMethod.Retail.ToString())
                                {
                                    var itemsQuantit = reader.GetInt32(7);

                                    // Quantit at or below zero qualifies, and the margin and
                                    // profit below are computed from that quantity.
                                    if (itemsQuantit <= 0)
                                    {
                                        var individualCost = decimal.Parse(reader.GetString(5).Replace(Tool.o, Tool.r));
                                        var SelPrice = decimal.Parse(reader.GetString(6).Replace(Tool.o, Tool.r));
                                        var dvalShot1 = Tool.Business_Margin(SelPrice, itemsQuantit);
                                        var dvalShot2 = Tool.Business_TotalCost(individualCost, itemsQuantit);
                                        var dvalShot3 = Tool.Business_Profit(dvalShot1, dvalShot2);

                                        itemIndexerX3 += itemsQuantit;

                                        proList1.Add(new LowLevelStock
                                        {
                                            ORDEM = reader.GetInt32(0),
                                            CÓDIGO = reader.GetString(1),
                                            NOME = reader.GetString(3),
                                            ESTOQUE__REMANESCENTE = itemsQuantit.ToString(Tool.Q) + " Items",
                                            FORNECEDOR = reader.GetString(8),
                                            CÓDIGO__DE__BARRAS = reader.GetString(17),
                                            ARMAZEN = reader["WareHouse"].ToString(),
                                            ESTOQUE__CRÍTICO = reader["MinimunLevelStock"].ToString()
                                        });

                                        if (!uItems4.Contains(reader.GetString(3)))
                                        {
                                            uItems4[uItems4Index] = reader.GetString(3);
                                            uItems4Index++;
                                        }

                                        if (!uItems5.Contains(reader.GetString(2)))
                                        {
                                            uItems5[uItems5Index] = reader.GetString(2);
                                            uItems5Index++;
                                        }

                                        retailData[0] = uItems4Index.ToString();
                                        retailData[1] = uItems5Index.ToString();
                                        retailData[3] = (long.Parse(retailData[3]) + itemsQuantit).ToString();
                                        retailData[4] = (decimal.Parse(retailData[4].Replace(Tool.o, Tool.r)) + dvalShot2).ToString();
                                        retailData[5] = (decimal.Parse(retailData[5].Replace(Tool.o, Tool.r)) + dvalShot1).ToString();
                                        retailData[6] = (decimal.Parse(retailData[6].Replace(Tool.o, Tool.r)) + dvalShot3).ToString();
                                    }
                                }

                                else if (reader.GetString(13) == BuyMethod.Production.ToString())
                                {
                                    var itemsQuantit = reader.GetInt32(7);

                                    if (itemsQuantit <= 0)
                                    {
                                        var SelPrice = decimal.Parse(reader.GetString(6).Replace(Tool.o, Tool.r));
                                        var totalCost = decimal.Parse(reader.GetString(5).Replace(Tool.o, Tool.r));
                                        var dvalShot1 = Tool.Business_Margin(SelPrice, itemsQuantit);
                                        var dvalShot3 = Tool.Business_Profit(dvalShot1, totalCost);

                                        itemIndexerX3 += itemsQuantit;

                                        proList1.Add(new LowLevelStock
                                        {
                                            ORDEM = reader.GetInt32(0),
                                            CÓDIGO = reader.GetString(1),
                                            NOME = reader.GetString(3),
                                            ESTOQUE__REMANESCENTE = itemsQuantit.ToString(Tool.Q) + " Items",
                                            FORNECEDOR = reader.GetString(8),
                                            CÓDIGO__DE__BARRAS = reader.GetString(17),
                                            ARMAZEN = reader["WareHouse"].ToString(),
                                            ESTOQUE__CRÍTICO = reader["MinimunLevelStock"].ToString()
                                        });

                                        if (!uItems7.Contains(reader.GetString(3)))
                                        {
                                            uItems7[uItems7Index] = reader.GetString(3);
                                            uItems7Index++;
                                        }

                                        if (!uItems8.Contains(reader.GetString(2)))
                                        {
                                            uItems8[uItems8Index] = reader.GetString(2);
                                            uItems8Index++;
                                        }

                                        productionData[0] = uItems7Index.ToString();
                                        productionData[1] = uItems8Index.ToString();
                                        productionData[2] = (long.Parse(productionData[2]) + itemsQuantit).ToString();
                                        productionData[3] = (decimal.Parse(productionData[3].Replace(Tool.o, Tool.r)) + totalCost).ToString();
                                        productionData[4] = (decimal.Parse(productionData[4].Replace(Tool.o, Tool.r)) + dvalShot1).ToString();
                                        productionData[5] = (decimal.Parse(productionData[5].Replace(Tool.o, Tool.r)) + dvalShot3).ToString();
                                    }
                                }
                            }
                        }
                    }
                }
                totalData = new string[] { (long.Parse(retailData[0]) + long.Parse(productionData[0]) + long.Parse(wholeData[0])).ToString(Tool.Q),
                    (itemIndexerX2).ToString(Tool.Q),(itemIndexerX3).ToString(Tool.Q),
                    (decimal.Parse(retailData[4].Replace(Tool.o, Tool.r)) + decimal.Parse(wholeData[4].Replace(Tool.o, Tool.r)) + decimal.Parse(productionData[3].Replace(Tool.o, Tool.r))).ToString(LTool.QuerencyR),
                    (decimal.Parse(retailData[5].Replace(Tool.o, Tool.r)) + decimal.Parse(wholeData[5].Replace(Tool.o, Tool.r)) + decimal.Parse(productionData[4].Replace(Tool.o, Tool.r))).ToString(LTool.QuerencyR),
                    (decimal.Parse(retailData[6].Replace(Tool.o, Tool.r)) + decimal.Parse(wholeData[6].Replace(Tool.o, Tool.r)) + decimal.Parse(productionData[5].Replace(Tool.o, Tool.r))).ToString(LTool.QuerencyR)};

                retailData[0] = long.Parse(retailData[0]).ToString(Tool.Q);
                retailData[1] = long.Parse(retailData[1]).ToString(Tool.Q);
                retailData[3] = long.Parse(retailData[3]).ToString(Tool.Q);
                retailData[4] = decimal.Parse(retailData[4].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);
                retailData[5] = decimal.Parse(retailData[5].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);
                retailData[6] = decimal.Parse(retailData[6].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);

                wholeData[0] = long.Parse(wholeData[0]).ToString(Tool.Q);
                wholeData[1] = long.Parse(wholeData[1]).ToString(Tool.Q);
                wholeData[2] = long.Parse(wholeData[2]).ToString(Tool.Q);
                wholeData[3] = long.Parse(wholeData[3]).ToString(Tool.Q);
                wholeData[4] = decimal.Parse(wholeData[4].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);
                wholeData[5] = decimal.Parse(wholeData[5].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);
                wholeData[6] = decimal.Parse(wholeData[6].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);

                productionData[0] = long.Parse(productionData[0]).ToString(Tool.Q);
                productionData[1] = long.Parse(productionData[1]).ToString(Tool.Q);
                productionData[2] = long.Parse(productionData[2]).ToString(Tool.Q);
                productionData[3] = decimal.Parse(productionData[3].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);
                productionData[4] = decimal.Parse(productionData[4].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);
                productionData[5] = decimal.Parse(productionData[5].Replace(Tool.o, Tool.r)).ToString(LTool.QuerencyR);
                Reset(null, null);

                return proList1;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                MessageBox.Show(fx);
                return null;
            }
        }

        
        /// <summary>
        /// Takes soldItemsQuantit items out of stock through the caller's connection and command,
        /// which must already select the item's full Items row. Nothing is committed here; the
        /// update runs on the caller's connection. Returns false with a message when stock is
        /// short, and true after updating. There is no catch, so a missing row or a parse error
        /// reaches the caller.
        /// </summary>
        public bool SubtractItemsQuantit(string selCode, long soldItemsQuantit, SQLiteConnection connection, SQLiteCommand command)
        {
            // Creates Tool before the Business_Subtract_* helpers are used. This method makes no
            // call to OpenConnection or Reset.
            CallAllClasses();

            
            // Runs the caller's command as given; column ordinals assume it selects every column
            // of Items.
            using (var reader = command.ExecuteReader())
            {
                reader.Read();
                if (reader.GetString(13) == BuyMethod.Wholesale.ToString())
                {
                    var orgLotesQuantit = long.Parse(reader.GetString(14));
                    var itemsPerLote = long.Parse(reader.GetString(15));
                    var itemsOutsideLote = reader.GetInt32(7);
                    // The helper returns the new lot count and loose count as strings in result[0]
                    // and result[1]. If either is negative, the sale is refused and nothing is
                    // written.
                    var result = Tool.Business_Subtract_StockLotesAndItems(orgLotesQuantit, itemsPerLote, itemsOutsideLote, soldItemsQuantit);
                    var newLotesQuantit = long.Parse(result[0]);
                    var newItemsOutsideQuantit = long.Parse(result[1]);

                    if (newLotesQuantit >= 0 && newItemsOutsideQuantit >= 0)
                    {
                        // LotesQuantit is written as a quoted string to match its VARCHAR column;
                        // Quantit is written as a bare number.
                        string querency = "UPDATE Items SET LotesQuantit = '" + newLotesQuantit.ToString() + "', Quantit = " + newItemsOutsideQuantit.ToString() + " WHERE Code = @code";
                        using (var cmd = new SQLiteCommand(querency, connection))
                        {
                            cmd.Parameters.AddWithValue("@code", selCode);
                            cmd.ExecuteNonQuery();
                            return true;
                        }
                    }
                    else
                    {
                        fx = "Nao ha " + reader.GetString(3) + " suficiente no estoque";
                        MessageBox.Show(fx, system.PosWare.ToString(), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return false;
                    }
                }
                else if (reader.GetString(13) == BuyMethod.Retail.ToString() || reader.GetString(13) == BuyMethod.Production.ToString())
                {
                    long newQuantit = reader.GetInt32(7);
                    // Checks the stored count before subtracting. For example, 10 in stock allows
                    // selling 10, leaving 0, but not 11.
                    if (newQuantit >= soldItemsQuantit)
                    {
                        newQuantit = long.Parse(Tool.Business_Subtract_StockItems(newQuantit, soldItemsQuantit));
                        string querency = "UPDATE Items SET Quantit = " + newQuantit.ToString() + " WHERE Code = @code";
                        using (var cmd = new SQLiteCommand(querency, connection))
                        {
                            cmd.Parameters.AddWithValue("@code", selCode);
                            cmd.ExecuteNonQuery();
                            return true;
                        }
                    }
                    else
                    {
                        fx = "Nao ha " + reader.GetString(3) + " suficiente no estoque";
                        MessageBox.Show(fx, system.PosWare.ToString(), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return false;
                    }
                }
            }
            // Reached when the buy method is none of the three names: nothing is updated and the
            // sale is not refused.
            return true;
        }
        

        /// <summary>
        /// The reverse of SubtractItemsQuantit, on its own connection and without a transaction.
        /// Wholesale stock goes through Business_Add_StockLotesAndItems; other methods add directly
        /// to Quantit. Returns false for an unknown method and after showing an error.
        /// </summary>
        public bool AddItemsQuantit(string selCode, int soldItemsQuantit)
        {
            try
            {
                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    string querency = "SELECT * FROM Items WHERE Code = @code";
                    using (var cmd = new SQLiteCommand(querency, conn))
                    {
                        cmd.Parameters.AddWithValue("@code", selCode);
                        using (var reader = cmd.ExecuteReader())
                        {
                            reader.Read();
                            if (reader.GetString(13) == BuyMethod.Wholesale.ToString())
                            {
                                // The helper is called twice with identical arguments: once for
                                // the new lot count [0] and once for the new loose count [1].
                                var newLotesQuantit = long.Parse(Tool.Business_Add_StockLotesAndItems(long.Parse(reader.GetString(14)), long.Parse(reader.GetString(15)), reader.GetInt32(7), soldItemsQuantit)[0]);
                                var newItemsOutsideQuantit = long.Parse(Tool.Business_Add_StockLotesAndItems(long.Parse(reader.GetString(14)), long.Parse(reader.GetString(15)), reader.GetInt32(7), soldItemsQuantit)[1]);
                                string querency3 = "UPDATE Items SET LotesQuantit = '" + newLotesQuantit.ToString() + "', Quantit = " + newItemsOutsideQuantit.ToString() + " WHERE Code = @code";
                                using (var cmd3 = new SQLiteCommand(querency3, conn))
                                {
                                    cmd3.Parameters.AddWithValue("@code", selCode);
                                    cmd3.ExecuteNonQuery();
                                    return true;
                                }
                            }
                            else if (reader.GetString(13) == BuyMethod.Retail.ToString() || reader.GetString(13) == BuyMethod.Production.ToString())
                            {
                                // For example, 7 in stock plus 3 returned stores 10.
                                var newQuantit = reader.GetInt32(7) + soldItemsQuantit;
                                string querency2 = "UPDATE Items SET Quantit = " + newQuantit.ToString() + " WHERE Code = @code";
                                using (var cmd2 = new SQLiteCommand(querency2, conn))
                                {
                                    cmd2.Parameters.AddWithValue("@code", selCode);
                                    cmd2.ExecuteNonQuery();
                                    return true;
                                }
                            }
                        }
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Loads the row with this Id into loader, as RLoad does, and leaves the reader open for
        /// the caller.
        /// </summary>
        public bool LoadLowStock(int itemId)
        {
            try
            {
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Items WHERE Id = " + itemId.ToString();
                loader = Cmd.ExecuteReader();
                // Advances to the first row here, so the caller reads columns without calling Read
                // itself.
                loader.Read();
                return true;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                MessageBox.Show(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Stores the unquoted text of true.ToString(), True, in WasLowStockAlertDone for one item,
        /// the same update markLowStock performs. checkLowStock then skips this item until Add or
        /// Update writes False.
        /// </summary>
        public bool MarkAsReported(int itemId)
        {
            try
            {
                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    string updateQuery = "UPDATE Items SET WasLowStockAlertDone =" + true.ToString() + " WHERE Id = " + itemId.ToString();
                    using (var cmd = new SQLiteCommand(updateQuery, conn))
                    {
                        cmd.ExecuteNonQuery();
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Runs the low-stock check for every item name that the invoice lookup returns. Returns
        /// false only when the loop itself throws; each item's check handles its own errors.
        /// </summary>
        public bool LowStockReport(string invoice)
        {
            try
            {
                // Creates Suplier and Email, which the alert text and the emailed report below
                // depend on.
                Reset(null, null);
                Salles S = new Salles();
                // Id() maps each name to the first matching item's Id, or to 0 when the name is
                // unknown. For 0, checkLowStock finds no row and shows an error.
                foreach (var item in S.ItemNamesByInvoice(invoice))
                {
                    checkLowStock(Id(item));
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Shows an alert when the item is at or below its minimum and no alert has been recorded
        /// yet. It then marks the item and hands the id to Email. Returns true whether or not an
        /// alert was raised, and false only after an exception.
        /// </summary>
        private bool checkLowStock(int itemId)
        {
            try
            {
                List<string> cList = new List<string>();
                bool result = false;

                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    string querency = "SELECT * FROM Items WHERE Id = " + itemId.ToString();

                    // this portion of code goes like this: 
                    // if the notification was made before, dont notify again, in order for notification to be made avaiable, increase the quantity above the MinimunLevelStock,
                    // in doing so, the system will retrieve WasLowStockAlertDone and turn it into false.
                    // if the notification wasnt made before, verify if the quantit is lower or equal to the MinimunLevelStock, if the answer is true notify, if false dont notify
                    using (var cmd = new SQLiteCommand(querency, conn))
                    {
                        using (var reader = cmd.ExecuteReader())
                        {
                            reader.Read();
                            // Ordinal 16 is WasLowStockAlertDone. A stored True ends the check at
                            // once, so each item alerts once until Add or Update writes False
                            // again.
                            var WasLowStockAlertDone = reader.GetBoolean(16);
                            var MinimunLevelStock = int.Parse(reader["MinimunLevelStock"].ToString());

                            if (WasLowStockAlertDone)
                            {
                                return true;// was registed before
                            }
                            else
                            {
                                if (reader.GetString(13) == BuyMethod.Wholesale.ToString())
                                {
                                    var lotesQuantit = int.Parse(reader["LotesQuantit"].ToString());
                                    // Unlike LowStockList, there is no "some stock left" condition
                                    // here. For example, a Wholesale item with 0 lots and minimum
                                    // 0 still alerts.
                                    if (MinimunLevelStock >= lotesQuantit)
                                    {                                        
                                        var content = createStockAlertContent(reader);
                                        MessageBox.Show(content, system.PosWare.ToString(), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                        result = true;
                                    }
                                }
                                else
                                {
                                    // Every non-Wholesale method, not only Retail and Production,
                                    // compares Quantit with the minimum.
                                    var itmesQuantit = reader.GetInt32(7);
                                    if (MinimunLevelStock >= itmesQuantit)
                                    {
                                        var content = createStockAlertContent(reader);
                                        MessageBox.Show(content, system.PosWare.ToString(), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                        result = true;
                                    }
                                }
                            }
                        }
                    }
                }

                // Marking and emailing happen only after the using blocks have closed this reader
                // and connection; markLowStock opens its own connection.
                if (result)
                {

                    markLowStock(itemId);
                    Email.SendLowStockEmailReport(itemId);
                }
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Builds the alert text from the row the reader is currently on, so it must be called
        /// while that reader still points at the item. Wholesale rows report lots and loose items,
        /// and other rows report only the remaining items.
        /// </summary>
        private string createStockAlertContent(SQLiteDataReader reader)
        {
            string content = "ALERTA DE NIVEL BAIXO DE ESTOQUE\n\n";
            if (reader.GetString(13) == BuyMethod.Wholesale.ToString())
            {
                content += "DETALHES DO ITEN";
                content += "\nNOME: " + reader.GetString(3);
                content += "\nCÓDIGO: " + reader.GetString(1);
                content += "\nCATEGORIA: " + reader.GetString(2);
                content += "\nCÓDIGO DE BARAS: " + reader.GetString(17);
                content += "\nARMAZEN: " + reader["WareHouse"].ToString();
                content += "\nMETODO DE COMPRA: " + reader.GetString(13);
                content += "\nLOTES RESTANTES: \n " + int.Parse(reader["LotesQuantit"].ToString()).ToString(Tool.Q);
                content += "\nITENS FORA DO LOTE RESTANTES: " + reader.GetInt32(7).ToString(Tool.Q);
            }
            else
            {
                content += "DETALHES DO ITEN";
                content += "\nNOME: " + reader.GetString(3);
                content += "\nCÓDIGO: " + reader.GetString(1);
                content += "\nCATEGORIA: " + reader.GetString(2);
                content += "\nCÓDIGO DE BARAS: " + reader.GetString(17);
                content += "\nARMAZEN: " + reader["WareHouse"].ToString();
                content += "\nMETODO DE COMPRA: " + reader.GetString(13);
                content += "\nITENS RESTANTES: " + reader.GetInt32(7).ToString(Tool.Q);
            }
            content += "\n\nDETALHES DO FORNECEDOR";
            content += "\nNOME: " + reader.GetString(8);
            // Each supplier detail is looked up through Suplier by the supplier name in column 8,
            // which needs Suplier to have been created by Reset(string, string).
            content += "\nCEL: " + Suplier.Cel(reader.GetString(8));
            content += "\nEMAIL: " + Suplier.Email(reader.GetString(8));
            content += "\nENDERECO: " + Suplier.Address(reader.GetString(8));
            return content;            
        }
        /// <summary>
        /// The same update as MarkAsReported; shows any error and returns false.
        /// </summary>
        private bool markLowStock(int id)
        {
            try
            {
                using (var conn = new SQLiteConnection(OpenConnection()))
                {
                    conn.Open();
                    string updateQuery = "UPDATE Items SET WasLowStockAlertDone =" + true.ToString() + " WHERE Id = " + id.ToString();
                    using (var cmd = new SQLiteCommand(updateQuery, conn))
                    {
                        cmd.ExecuteNonQuery();
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return false;
            }
        }
    }
}
