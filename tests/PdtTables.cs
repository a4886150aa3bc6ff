/*
 * Builds the financial year's pdt.db for tests that read products and documents: the CREATE TABLE
 * texts go through Run, and AddItem, AddSale and AddLine insert rows shaped like the library's
 * own. Each call opens its own connection to 2026/pdt.db relative to the current folder, so the
 * folder 2026 must already exist, as InFinancialYear makes it.
 */
using System.Data.SQLite;
using LocalLibrary;

namespace Tests
{
    // pdt.db of the financial year "2026" with the tables of Items.StartUP, whose statements are copied here as they stand:
    // StartUP itself names WPF (MessageBox), which Mono refuses, and so do Items.Add, Salles.Add, Proforma_Add and Guia_Add,
    // so the rows are written here in the form those methods write them.
    public static class PdtTables
    {
        /// <summary>
        /// Id is filled by SQLite when inserted as null; amounts and counts other than Quantit are
        /// kept as text, and the trailing one-letter columns receive "-" from AddItem.
        /// </summary>
        public const string Items = "CREATE TABLE Items (" +
            "Id INTEGER UNIQUE ON CONFLICT FAIL PRIMARY KEY NOT NULL, Code VARCHAR UNIQUE, Category VARCHAR, Name VARCHAR NOT NULL, " +
            "Unit VARCHAR, Cost VARCHAR, SelPrice VARCHAR, Quantit INT, Supliyer VARCHAR, Date VARCHAR, AddDateTime VARCHAR, " +
            "UpdateDateTime VARCHAR, image BLOB, BuyMethod VARCHAR, LotesQuantit VARCHAR, ItemsPerLote VARCHAR, WasLowStockAlertDone BOOLEAN, " +
            "Barcode VARCHAR, UserName VARCHAR, WareHouse VARCHAR NOT NULL, MinimunLevelStock VARCHAR, E VARCHAR, F VARCHAR, G VARCHAR, H VARCHAR, I VARCHAR);";

        public const string Sales = "CREATE TABLE Sales (" +
            "Id INTEGER UNIQUE ON CONFLICT FAIL PRIMARY KEY NOT NULL, Code VARCHAR, Category VARCHAR, Name VARCHAR  NOT NULL, Unit VARCHAR, " +
            "Price VARCHAR, Quantit INT, Customer VARCHAR, Supliyer VARCHAR, SaleDate VARCHAR, AddDateTime VARCHAR, UpdateDateTime VARCHAR, " +
            "Invoice VARCHAR, State VARCHAR, PaymentMethod VARCHAR, PaymentAmount VARCHAR, PaymentObs VARCHAR, PaymentDate VARCHAR, " +
            "TaxRegime VARCHAR, DescountMethod VARCHAR, UserName VARCHAR, InvoicePrintState VARCHAR, CustomerAddress VARCHAR, " +
            "CustomerNuit VARCHAR, D VARCHAR, E VARCHAR, F VARCHAR, G VARCHAR, H VARCHAR, I VARCHAR);";

        /// <summary>
        /// Guias and Proformas differ from Sales in their number and print-state column names and
        /// in having no payment columns; AddLine builds those names from the table name.
        /// </summary>
        public const string Guias = "CREATE TABLE Guias (" +
            "Id INTEGER UNIQUE ON CONFLICT FAIL PRIMARY KEY NOT NULL, Code VARCHAR, Category VARCHAR, Name VARCHAR  NOT NULL, Unit VARCHAR, " +
            "Price VARCHAR, Quantit INT, Customer VARCHAR, Supliyer VARCHAR, SaleDate VARCHAR, AddDateTime VARCHAR, UpdateDateTime VARCHAR, " +
            "GuiaNumber VARCHAR, State VARCHAR, TaxRegime VARCHAR, DescountMethod VARCHAR, UserName VARCHAR, GuiaPrintState VARCHAR, " +
            " CustomerAddress VARCHAR, CustomerNuit VARCHAR, D VARCHAR, E VARCHAR, F VARCHAR, G VARCHAR, H VARCHAR, I VARCHAR);";
        public const string Proformas = "CREATE TABLE Proformas (" +
            "Id INTEGER UNIQUE ON CONFLICT FAIL PRIMARY KEY NOT NULL, Code VARCHAR, Category VARCHAR, Name VARCHAR  NOT NULL, Unit VARCHAR, " +
            "Price VARCHAR, Quantit INT, Customer VARCHAR, Supliyer VARCHAR, SaleDate VARCHAR, AddDateTime VARCHAR, UpdateDateTime VARCHAR, " +
            "ProformaNumber VARCHAR, State VARCHAR, TaxRegime VARCHAR, DescountMethod VARCHAR, UserName VARCHAR, ProformaPrintState VARCHAR, " +
            "CustomerAddress VARCHAR, CustomerNuit VARCHAR, ProformaExpireDate VARCHAR, E VARCHAR, F VARCHAR, G VARCHAR, H VARCHAR, I VARCHAR);";

        public const string Cotactios = "CREATE TABLE Cotactios (" +
            "Id INTEGER UNIQUE ON CONFLICT FAIL PRIMARY KEY NOT NULL, Code VARCHAR, Category VARCHAR, Name VARCHAR NOT NULL, Unit VARCHAR, " +
            "Price VARCHAR, Quantit INT, Client VARCHAR, Supliyer VARCHAR, SaleDate VARCHAR, AddDateTime VARCHAR, UpdateDateTime VARCHAR, " +
            "SelCode VARCHAR, UserName VARCHAR, B VARCHAR, C VARCHAR, D VARCHAR, E VARCHAR, F VARCHAR, G VARCHAR, H VARCHAR, I VARCHAR);";

        /// <summary>
        /// Runs the statements in order on one connection; a failing one throws and those after it
        /// are not run.
        /// </summary>
        public static void Run(params string[] statements)
        {
            using (var conn = new SQLiteConnection("Data Source=2026/pdt.db"))
            {
                conn.Open();
                foreach (string statement in statements)
                    using (var cmd = new SQLiteCommand(statement, conn))
                        cmd.ExecuteNonQuery();
            }
        }

        // a row as Items.Add writes it: a wholesale item keeps its items per lote and lotes, and no loose items
        public static void AddItem(string code, string category, string name, string unit, decimal cost, decimal selPrice, int itemsQuantit,
            string supliyer, string barcode, string date, string buyMethod, int lotesQuantit, string wareHouse, int minimunLevelStock)
        {
            // A wholesale row stores 0 in Quantit and keeps lotes and items per lote as text,
            // other buy methods store the quantity and "-" in both; Water with 12 items and 3
            // lotes gives Quantit 0, LotesQuantit "3", ItemsPerLote "12".
            bool wholesale = buyMethod == BuyMethod.Wholesale.ToString();
            // The date fills both Date and AddDateTime; UpdateDateTime is "-", the image null, the
            // low-stock alert False and the user admin.
            Run(string.Format("INSERT INTO Items VALUES (null,'{0}','{1}','{2}','{3}','{4}','{5}',{6},'{7}','{8}','{8}','-',null,'{9}','{10}','{11}',False,'{12}','admin','{13}','{14}','-','-','-','-','-');",
                code, category, name, unit, cost, selPrice, wholesale ? 0 : itemsQuantit, supliyer, date, buyMethod,
                wholesale ? lotesQuantit.ToString() : "-", wholesale ? itemsQuantit.ToString() : "-", barcode, wareHouse, minimunLevelStock));
        }

        // a row as Salles.Add writes it
        public static void AddSale(string code, string category, string name, string unit, decimal price, int quantit, string customer, string supliyer, string date, string invoice)
        {
            // The date fills SaleDate, AddDateTime and PaymentDate; UpdateDateTime is "0", payment
            // is Cash with amount "0", and the print state is Original.
            Run(string.Format("INSERT INTO Sales VALUES (null,'{0}','{1}','{2}','{3}','{4}',{5},'{6}','{7}','{8}','{8}','0','{9}','-','Cash','0','-','{8}','-','-','admin','Original','-','-','-','-','-','-','-','-');",
                code, category, name, unit, price, quantit, customer, supliyer, date, invoice));
        }

        // a line as Salles.Add writes it (table "Sales", number = invoice), or as Proforma_Add / Guia_Add copy it
        public static void AddLine(string table, string number, string code, string name, decimal price, int quantit, string customer, string date,
            string taxRegime = "-", string discountMethod = "-")
        {
            // Sales takes its invoice and payment columns; other tables use their name without
            // trailing s as prefix, so Guias gives GuiaNumber and GuiaPrintState, Proformas gives
            // ProformaNumber and ProformaPrintState.
            string document = table == "Sales" ? "Invoice,State,PaymentMethod,PaymentAmount,PaymentObs,PaymentDate,TaxRegime,DescountMethod,UserName,InvoicePrintState"
                : table.TrimEnd('s') + "Number,State,TaxRegime,DescountMethod,UserName," + table.TrimEnd('s') + "PrintState";
            // Each value list matches its column list above in length: Sales adds Cash, amount
            // "0", observation "-" and a null payment date.
            string values = table == "Sales" ? "@number,'-','Cash','0','-',null,@tax,@discount,'admin','Original'" : "@number,'-',@tax,@discount,'admin','Original'";
            // Values follow the order Insert binds them: number, code, name, price as text,
            // quantity, customer, date, tax and discount; @date fills both SaleDate and
            // AddDateTime.
            Insert("INSERT INTO " + table + " (Id,Code,Category,Name,Unit,Price,Quantit,Customer,Supliyer,SaleDate,AddDateTime,UpdateDateTime," + document +
                ",CustomerAddress,CustomerNuit) VALUES (null,@code,'Goods',@name,'Pcs',@price,@quantit,@customer,'Supplier',@date,@date,'0'," + values +
                ",'Main road','400100');", new object[] { number, code, name, price.ToString(), quantit, customer, date, taxRegime, discountMethod });
        }

        static void Insert(string statement, object[] values)
        {
            using (var conn = new SQLiteConnection("Data Source=2026/pdt.db"))
            {
                conn.Open();
                using (var cmd = new SQLiteCommand(statement, conn))
                {
                    // Names pair with the values array by position, so the array must hold these
                    // nine in this order.
                    string[] names = { "@number", "@code", "@name", "@price", "@quantit", "@customer", "@date", "@tax", "@discount" };
                    for (int i = 0; i < names.Length; i++)
                        cmd.Parameters.AddWithValue(names[i], values[i]);
                    cmd.ExecuteNonQuery();
                }
            }
        }
    }
}
