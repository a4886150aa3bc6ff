/*
 * Keeps a small SQLite file, Langconf.db, that maps interface keywords to English and Portuguese
 * text, and looks up one text at a time. StartUp has to run first: it leaves a non-empty file
 * alone; otherwise it creates the Language table, switches the file to WAL journaling and fills it
 * through AddLanguages. Value then opens its own connection for each call, finds the row for a
 * keyword and picks the English or Portuguese column based on the Language setting read through
 * generalTools.Properts. None of the three methods passes an error back to its caller: StartUp and
 * AddLanguages show the exception text in a WPF message box, and Value returns null.
 */
using System;
using System.Data.SQLite;

namespace LocalLibrary
{
    /// <summary>
    /// Holds no instance state; every method is static and opens and closes its own connection. All
    /// of them use the same relative file name, so the database is whichever Langconf.db sits in
    /// the process working directory when the call runs.
    /// </summary>
    public class Lang
    {
        /// <summary>
        /// Must run before Value can return any text, because Value only reads rows that this setup
        /// writes. Calling it again is cheap once the file has data, since the existence and size
        /// check returns before any connection is opened.
        /// </summary>
        public static void StartUp()
        {
            try
            {
                // The name is relative, so it resolves against the current working directory, as
                // do the connection strings further down.
                System.IO.FileInfo info = new System.IO.FileInfo("Langconf.db");
                // Any non-empty file counts as ready. That includes a file where seeding stopped
                // part way, or one that holds only the empty table, so an incomplete file is never
                // refilled here; only removing it makes the next StartUp rebuild it.
                if (info.Exists && info.Length > 0)
                {
                    return;
                }

                // For a missing file, FileInfo.Length throws FileNotFoundException and this empty
                // catch swallows it, so creation carries on. Only an existing zero-byte file
                // reaches Delete, which clears the way for New=True to build a fresh file.
                try
                {
                    if (info.Length <= 0)
                        info.Delete();

                }
                catch { }
                var connectionString = "Data Source=Langconf.db";
                // New=True tells the provider to create the file and Version=3 selects the SQLite
                // 3 format. This first connection only builds the table and is disposed before the
                // journal mode is changed.
                using (var conn = new SQLiteConnection($"{connectionString};Version=3;New=True;Compress=True;"))
                {
                    conn.Open();

                    // Id is declared INTEGER PRIMARY KEY, which makes it SQLite's rowid alias, so
                    // the inserts that pass null for Id get the next number automatically. KeyWord
                    // has no unique constraint, so a keyword inserted twice is stored as two
                    // separate rows.
                    string CommandText = "CREATE TABLE Language (Id INTEGER UNIQUE ON CONFLICT FAIL PRIMARY KEY NOT NULL, KeyWord VARCHAR, English VARCHAR, Portugues VARCHAR);";
                    using (var dbcmd = new SQLiteCommand(CommandText, conn))
                        dbcmd.ExecuteNonQuery();
                }

                // A second, plain connection sets the journal mode. WAL mode is recorded in the
                // database file itself, so it stays in effect for the later connections that
                // AddLanguages and Value open.
                using (var conn = new SQLiteConnection(connectionString))
                {
                    conn.Open();

                    // ExecuteScalar returns the resulting mode name, which is not used here.
                    using (var cmd = new SQLiteCommand("PRAGMA journal_mode=WAL;", conn))
                        cmd.ExecuteScalar();
                };
                // Seeding runs only after the table exists and both connections above are closed.
                // If seeding fails part way, its own catch reports the error and StartUp still
                // returns normally.
                AddLanguages( );
            }
            catch(Exception ex)
            {
                // Any failure while creating the file or table is shown to the user instead of
                // being rethrown, so a caller cannot tell from StartUp alone whether the table
                // exists.
                System.Windows.MessageBox.Show(ex.ToString());
            }
        }
        /// <summary>
        /// Writes the fixed set of keyword rows, one INSERT per ExecuteNonQuery, reusing a single
        /// command object. It is private, so it is reached only through StartUp, right after the
        /// table is created. No explicit transaction is opened, so each insert commits on its own.
        /// If one throws, the rows before it stay, the rest are skipped and the catch shows the
        /// error. Calling it on a filled table would add another copy of every row, because nothing
        /// here checks for existing keywords.
        /// </summary>
        static void AddLanguages()
        {
            try
            {
                // Uses the bare data source, because by this point StartUp has already created the
                // file and table.
                SQLiteConnection mycon = new SQLiteConnection("Data Source=Langconf.db");
                mycon.Open();

                SQLiteCommand cmd = mycon.CreateCommand();
                // Each statement carries its text inline as SQL literals, so an apostrophe inside
                // a translation would have to be written as two single quotes to keep the
                // statement valid. The VALUES order follows the table: null Id, keyword, English,
                // then Portuguese.
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Language','Language','Idioma');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Items','Items','Itens');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Inventory','Inventory','Inventário');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Sales_processing','Sales processing','Processar vendas');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Entries','Entries','Cadastros');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Suppliers','Suppliers','Fornecedores');";
                cmd.ExecuteNonQuery();
                // Customers is seeded here with singular text and again further down with plural
                // text. Value reads only the first row its reader returns, so which text a lookup
                // shows depends on the row order SQLite yields.
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Customers','Customer','Cliente');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Statistics','Analysis & Finance','Análises & Finanças');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Reports','Reports','Relatórios');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Comparisons','Comparisons','Comparações');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Time_interval','Time interval','Intervalo Temporal');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Costs','Costs','Custos');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Costs_Manage','Manage Costs','Gerenciar Custos');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Costs_Mng_Invoices','Manage Costs (Invoices)','Gerenciar Custos (Facturas)');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Properties','Assets/Liabilities','Activos/Passivos');";
                cmd.ExecuteNonQuery();
                // Barcode is inserted here in mixed case and again later in upper case under the
                // same keyword.
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Barcode','Barcode','Codigo de Barras');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Standard','Standard','Padrão');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Customised','Customised','Personalizado');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'System','System','Sistema');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Settings','Settings','Definições');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'License_activation','License activation','Activação de licença');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'About','About','Sobre');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Restart','Restart','Reiniciar');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Shutdown','Shutdown','Encerrar');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Data_Access','Data Access','Acesso de dados');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Local_mode','Local mode','Acesso local');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Remote_mode','Remote mode','Acesso remoto');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Network_mode','Network mode','Rede corporativa');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Close','Close','Fechar');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Logout','Logout','Sair');";
                cmd.ExecuteNonQuery();
                // User, Key, Unlock and Clear are all inserted again further down. For Clear the
                // two rows differ in Portuguese: Apagar here and Limpar later.
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'User','User','Usuario');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Key','Key','Chave');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Unlock','Unlock','Desbloquear');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Clear','Clear','Apagar');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'AppRunningReport','is already running','já está em execução');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'FinancialYear','Financial year','Ano financeiro');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'ServicesRunning','Services running','Serviços em execução');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'ServicesStopped','Services stopped','Serviços interrompidos');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'AllServicesStopped','All services have been stopped','Todos serviços foram interrompidos');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'AllServicesRunning','All services are running','Todos serviços estão em execução');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'OfflineLicense','Offline activation','Activação offline');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'OnlineLicense','Online activation','Activação online');";
                cmd.ExecuteNonQuery();
                // From Code through StockMinimumLevel, both languages are stored in upper case.
                // Value returns the stored text unchanged, so the case shown is the case written
                // here.
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Code','CODE','CÓDIGO');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Name','NAME','NOME');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Unit','UNIT','UNIDADE');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Category','CATEGORY','CATEGORIA');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'BuyMethod','BUY METHOD','COMPRA');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Quantity','QUANTITY','QUANTIDADE');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'UnitaryCost','UNITARY COST','CUSTO UNITÁRIO');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Date','DATE','DATA');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'TotalCost','TOTAL COST','CUSTO TOTAL');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'SalePrice','SELL PRICE','PREÇO DE VENDA');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Price','PRICE','PREÇO');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Profit','PROFIT','LUCRO');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Supplier','SUPPLIER','FORNECEDOR');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Barcode','BARCODE','CÓDIGO DE BARRAS');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Warehouse','WAREHOUSE','ARMAZEN');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'StockMinimumLevel','CRITICAL STOCK','ESTOQUE CRÍTICO');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Loading','Loading...','A Processar...');";
                cmd.ExecuteNonQuery();
                // The \n inside the C# literal becomes a real line break inside the SQL string, so
                // the stored text spans two lines in both languages.
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'HowToConectFinacialYear','Go to Data Access \nto conect a financial year','Click em Acesso de dados\nPara conectar um ano finaceiro');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'LicenseExpired','Dear User! Your License has expired','Caro Usuário! a sua licença expirou');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'License','License','Licença');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'ProductID','Product ID','ID do Iten');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'CostPerLote','COST PER LOTE','CUSTO POR LOTE');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'ProductionQt','PRODUCTION QT','QT DE PRODUÇÃO');";
                cmd.ExecuteNonQuery();
                // PrinterMissing and PrinterNotConfigured are separate keywords with different
                // text, so a lookup must use the exact one it wants.
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'PrinterMissing','No printer configured. Would you like to configurate a printer now?','Impressora não configurada. Gostaria de configurar agora?');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'PrinterNotConfigured','Printer ware not configured','Impressora não configurada');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Wholesale','Wholesale','Grossista');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Retail','Retail','Retalhista');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Production','Production','Produção');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'ItemsPerLote','ITEMS PER LOTE','ITENS POR LOTE');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'AdminCertificate','Admin Certification','Certificar Admin');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'User','User','Usuário');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Key','Key','Chave');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Cansel','Cansel','Canselar');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Unlock','Unlock','Desbloquear');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Clear','Clear','Limpar');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'OfflineLicenseLabel','Offline license ativation','Ativacao de licensa offline');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'ActivationReference','Activation reference','Referencia de activacao');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'OfflineActivationInfo1','This is an offline license ativation. In order to get your -ATIVATION REFERENCE- Please Switch off the internet on your device','Esta é modo offline de activacao de licensa. Por favor desligue a sua internet para obter a sua -REFERENCIA DE ATIVACAO-');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'UploadOfflineKey','Upload offline key','Carregar Chave offline');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'OfflineKeyActivated','Activated','Activado');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'OfflineKeyLocation','License key location','Localizar chave de activacao');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'OfflineActivationInstruction1','Hi dear user! Please consider to activate your license','Ola! Por favor active a sua licensa');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'OfflineActivationExpired','Your license has expired','A sua licensa expirou');";
                cmd.ExecuteNonQuery();
                // Both texts begin with a space and contain no count of days; any number shown
                // with them has to be joined on by whoever uses the text.
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'OfflineActivationRamainingTime',' days license remaining time',' dias de validade restantes');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'FromWarehouse','From Warehouse','Do Armazén');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'ItemCode','Item Code','Código do Iten');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'ItemName','Item Name','Nome do Item');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'BuyMethodDiference','Buy Method not compatible','Método de compra incompatível');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'LotesQuantity','Lotes Quant','Qt de Lotes');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'RemainingStock','Remaining Stock','Stoque remanescente');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'ItemQuantity','Item Quant','Qt de Itens');";
                cmd.ExecuteNonQuery();
                // Items repeats the earlier row with identical text, so the lookup gives the same
                // result whichever row is read first.
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Items','Items','Itens');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'NoItemInWarehouse','There is no enough items on warehouse','Não há itens suficientes no armazen');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Print','Print','Imprimir');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'PrintToPdf','Export to PDF','Exportar para PDF');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'ExportToExel','Export to Exel','Exportar para Exel');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'TransferItems','Transfer Items','Transferir Itens');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'PaidAmount','Paid Amount','Valor Pago');";
                cmd.ExecuteNonQuery();
                // This is the second Customers row, with plural text; the first, singular one was
                // inserted above.
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Customers','Customers','Clientes');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Name2','Name','Nome');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'AddressShort','Addr','Ender');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Observations','Observations','Observações');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Method','Method','Método');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Change','Change','Troco');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'InValue','In value','Em valor');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'InPercentage','In percentage','Em percentage');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Discount','Discount','Disconto');";
                cmd.ExecuteNonQuery();
                // Confirmation2 is inserted before Confirmation1. The insertion order only affects
                // the assigned Id values, because lookups go by keyword.
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'SaleItemRemoveConfirmation2','from the cart?','da lista de compras?');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'SaleItemRemoveConfirmation1','Are you sure that you want to remove','Tem certeza que quer eliminar');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Refresh','Refresh','Atualizar');";
                cmd.ExecuteNonQuery();
                // The English text here is a single word with a leading space, while the
                // Portuguese is a full phrase, so the two languages differ in length and form for
                // this keyword.
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'SyncStock',' stock','Sincronizar estque');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'SyncStockToSales','Sync to sales','Sincronizar com vendas');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'UnsyncStockToSales','Unsync to sales','Dissincronizar com vendas');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Included','Included','Incluído');";
                cmd.ExecuteNonQuery();
                // This keyword contains a space, so a lookup has to pass Not included exactly,
                // with the space and the same letter case.
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Not included','Not included','Não incluído');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Tax','Tax','Imposto');";
                cmd.ExecuteNonQuery();
                // Descount and Discount are distinct keywords with their own rows, so both
                // spellings can be looked up.
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Descount','Descount','Disconto');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'DescountInValue','In value','Em valor');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'DescountInPercentage','In percentage','Em percentagem');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'DeliveryNote','Delivery note','Guia de remessa');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Invoice','Invoice','Factura');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'ProFormaInvoice','Pro Forma Invoice','Factura Proforma');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Filter','Filter','Filtro');";
                cmd.ExecuteNonQuery();
                // Warehouse is inserted again in mixed case; the earlier row under the same
                // keyword is in upper case.
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'Warehouse','Warehouse','Armazen');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'ExpireDate','Expire date','Validade');";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO Language (Id, KeyWord, English, Portugues) VALUES(null,'CloneItems','Clone Items','Clonar Itens');";
                cmd.ExecuteNonQuery();

                // This release sequence runs only after every insert succeeds. Each step has its
                // own empty catch, so a failure in one step does not stop the next. The command is
                // reset and disposed before the connection it belongs to is closed and disposed.
                try
                { if (cmd != null) cmd.Reset(); }
                catch { }

                try
                { if (cmd != null) cmd.Dispose(); }
                catch { }
                try
                { if (mycon != null) mycon.Close(); }
                catch { }
                try
                { if (mycon != null) mycon.Dispose(); }
                catch { }


            }
            catch(Exception ex)
            {
                // ex.ToString() includes the exception type, message and stack trace, so the box
                // shows the full details rather than just the message.
                System.Windows.MessageBox.Show(ex.ToString());
            }
        }
        /// <summary>
        /// Returns the text for keyWord in the language picked by the Language setting, or null on
        /// any failure: no Language table, no matching row, a NULL in the chosen column, or a read
        /// error all end in the catch. For example, keyword Close gives Fechar when the setting
        /// contains Pt, and Close otherwise.
        /// </summary>
        public static string  Value(string keyWord)
        {
            try
            {

                // The setting is read fresh on every call, so a language change takes effect on
                // the next lookup. A null setting string would throw at the Contains check below,
                // which also ends in null.
                generalTools.Properts ps = new generalTools.Properts();
                string Lang =ps.Get_String("Language"); 

                // A new connection is opened for each lookup, so translating many keywords costs
                // one open and one close each.
                SQLiteConnection mycon = new SQLiteConnection("Data Source=Langconf.db");
                mycon.Open();

                SQLiteCommand cmd = mycon.CreateCommand();
                cmd.CommandText = "SELECT * FROM Language WHERE KeyWord = @keyWord";
                // The keyword is passed as a parameter instead of being spliced into the SQL, so
                // quotes and other characters are matched literally. A null keyword becomes the
                // empty string, which matches none of the seeded rows and so ends in null. The
                // comparison uses SQLite's default binary collation, so case must match: close
                // finds nothing, while Close finds the row.
                cmd.Parameters.AddWithValue("@keyWord", keyWord ?? "");




                SQLiteDataReader reader2 = cmd.ExecuteReader();


                // Only the first row is read. For a keyword seeded twice, such as Clear, the
                // result comes from whichever row the reader yields first. If nothing matched,
                // Read returns false, the GetString call below throws, and the outer catch turns
                // that into null.
                reader2.Read();

                string str = "";

                // Contains here is ordinal and case-sensitive, so only a setting that includes Pt
                // exactly selects Portuguese; pt or any other value falls back to English.
                if (Lang.Contains("Pt"))
                {
                    // Index 3 is Portugues and index 2 is English, because SELECT * returns
                    // columns in the order of the CREATE TABLE in StartUp. Adding or reordering
                    // columns in that table would shift these indexes.
                    str =  reader2.GetString(3);
                }
                else
                {
                    str =  reader2.GetString(2);
                }


                // Each release step is wrapped on its own so that a failure in one neither skips
                // the rest nor turns the result into null. The reader is closed only after its
                // command is disposed, but str already holds the text, so nothing is lost.
                try
                {
                    if (cmd != null) cmd.Reset();
                }
                catch { }

                try
                {
                    if (cmd != null) cmd.Dispose();
                }
                catch { }


                try
                {
                    if (reader2 != null) reader2.Close();
                }
                catch { }

                try
                {
                    if (mycon != null) mycon.Close();
                }
                catch { }

                try
                {
                    if (mycon != null) mycon.Dispose();
                }
                catch { }

                // Reached only when a row was found and read, so the value returned is the stored
                // text, never the initial empty string.
                return str;

            }
            catch(Exception)
            {
                // Every failure, including a keyword that is simply not in the table, ends here
                // with the exception discarded. Callers must therefore check for null rather than
                // expect an error.
                return null;
            }
        }
    }
}
