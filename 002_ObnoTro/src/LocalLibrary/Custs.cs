/*
 * Keeps a list of costs in the SQLite file csts.db, in a Custs table whose rows hold a type,
 * subject, value and date and time text. StartUP creates the file and table when needed. Add,
 * Update and Remove change rows. Load leaves an open reader in the loader field, and Balance
 * drains it into display rows while summing totalCust. TotalCusts adds item-based costs and
 * margins to a cost figure. Each operation opens a fresh connection through Open, and Reset closes
 * it afterwards and records the last error text in fx and sx.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Data.SQLite;
using GeneralLibrary;
using generalTools;
namespace LocalLibrary
{
    public class Custs
    {
        #region GeneralVariables
        /// <summary>
        /// Full text of the last exception passed to Reset, or null after a successful Reset(null,
        /// null).
        /// </summary>
        public string fx;
        public string sx;
        public decimal totalCust;
        /// <summary>
        /// Reader left open by Load; it stays valid until Reset closes it together with the
        /// connection.
        /// </summary>
        public SQLiteDataReader loader;
        SQLiteCommand Cmd;
        SQLiteConnection Conn;
        Tools Tool = new Tools();
        /// <summary>
        /// Type labels for a cost; Balance maps any stored Type other than the first label to the
        /// second.
        /// </summary>
        public string[] Deductions()
        {
            string[] x = { "Employee", "Others" };
            return x;
        }
        #endregion
        #region Connection
        private bool Open()
        {
            try
            {
                // Replaces the shared Conn each time, so only the most recently opened connection
                // is reachable for Reset to close.
                string Conn_String = "Data Source=csts.db";
                Conn = new SQLiteConnection(Conn_String);
                Conn.Open();
                return true;
            }
            catch (Exception er)
            {
                Reset(er.Message, er.ToString());
                return false;
            }
        }
        //----------------------------------------------------------------
        public bool StartUP()
        {
            try
            {
                FileInfo fi = new FileInfo("csts.db");
                // A non-empty file is taken to already contain the table, and nothing is created.
                if (fi.Exists && fi.Length > 0)
                {
                    return true;
                }
                else
                {
                    // When the file is missing, reading Length throws and the empty catch swallows
                    // it, so creation still goes ahead; a zero-length file is deleted first.
                    try { if (fi.Length <= 0) { fi.Delete(); } } catch (Exception) { }
                    string Conn_String = "Data Source=csts.db;Version=3;New=True;Compress=True;";
                    Conn = new SQLiteConnection(Conn_String);
                    Conn.Open();
                    Cmd = Conn.CreateCommand();
                    // Id is the integer primary key, so the null passed by Add makes SQLite assign
                    // the next rowid.
                    Cmd.CommandText = "CREATE TABLE Custs (Id INTEGER UNIQUE ON CONFLICT FAIL PRIMARY KEY  NOT NULL, Type VARCHAR, Subject VARCHAR, Value VARCHAR,Date VARCHAR,Time VARCHAR);";
                    Cmd.ExecuteNonQueryAsync();
                    return true;
                }
            }
            catch (Exception er)
            {
                File.WriteAllText("aaa.tx", er.ToString());
                Reset(er.Message, er.ToString());
                return false;
            }
        }
        #endregion
        #region Methods
        /// <summary>Agiciona nova Custo
        /// </summary>
        public bool Add(string subject, string value)
        {
            try
            {
                Property property = new Property();
                string type = property.Get_String("Balance"), Date = Tool.CurrentDate(), Time = Tool.CurrentTime();
                LocalTools L = new LocalTools(); L.decimalSeparator();
                // Strips the configured currency text and L.o from the value, which is then stored
                // as text.
                value = value.Replace(property.Get_String("Currency"), "").Replace(L.o, "");
                //add to db
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "INSERT INTO Custs (Id,Type,Subject, Value,Date,Time) VALUES (null, @type, @subject, @value, @date, @time);";
                Cmd.Parameters.AddWithValue("@type", type);
                Cmd.Parameters.AddWithValue("@subject", subject);
                Cmd.Parameters.AddWithValue("@value", value);
                Cmd.Parameters.AddWithValue("@date", Date);
                Cmd.Parameters.AddWithValue("@time", Time);
                Cmd.ExecuteNonQuery();
                return true;
            }
            catch (Exception er)
            {
                Reset(er.Message, er.ToString());
                return false;
            }
        }
        //-------------------------------
        /// <summary>Atualiza Custo
        /// </summary>
        public int Update(string subject, string value)
        {
            try
            {
                Property property = new Property();
                LocalTools L = new LocalTools(); L.decimalSeparator();
                string type = property.Get_String("Balance");
                // The row to change comes from the stored Target property, not from an argument.
                int target = property.Get_Int("Target");
                value = value.Replace(property.Get_String("Currency"), "").Replace(L.o, "");
                // Update Db
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "UPDATE Custs SET Type = @type, Subject = @subject, Value = @value WHERE Id = " + target.ToString();
                Cmd.Parameters.AddWithValue("@type", type);
                Cmd.Parameters.AddWithValue("@subject", subject);
                Cmd.Parameters.AddWithValue("@value", value);
                // Number of rows changed; 0 means no row had that Id, and 0 is also returned on
                // failure.
                int cr = Cmd.ExecuteNonQuery();
                // Closes the connection and clears fx and sx on success.
                Reset(null, null);
                return cr;
            }
            catch (Exception er)
            {
                Reset(er.Message, er.ToString());
                return 0;
            }
        }
        //-------------------------------
        /// <summary>Carrega Custos
        /// </summary>
        public void Load(string costName)
        {
            try
            {
                Property property = new Property();
                string subject = costName;
                // An empty or blank name selects every row whose subject is not "."; otherwise it
                // filters by exact subject.
                costName = !(String.IsNullOrWhiteSpace(costName)) ? "Subject = @subject" : "Subject != '.'";
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Custs WHERE " + costName;
                // Always bound, even when the chosen clause does not use @subject.
                Cmd.Parameters.AddWithValue("@subject", subject ?? "");
                // The reader and connection stay open here; the caller must read loader and then
                // call Reset.
                loader = Cmd.ExecuteReader();
            }
            catch (Exception er)
            { Reset(er.Message, er.ToString()); }
        }
        //-------------------------------
        /// <summary>Remove Custo
        /// </summary>
        public bool Remove(int target)
        {
            try
            {
                Open();
                Cmd = Conn.CreateCommand();
                // Reports true even when no row has this Id.
                Cmd.CommandText = "DELETE FROM Custs WHERE Id=" + target.ToString();
                Cmd.ExecuteNonQuery();
                return true;
            }
            catch (Exception er) { Reset(er.Message, er.ToString()); return false; }
        }
        //-------------------------------
        //--- Extra Methods
        //-------------------------------
        /// <summary>Total Custos
        /// </summary>
        public string[] TotalCusts(string Cust)
        {
            try
            {
                LocalTools L = new LocalTools();
                Property property = new Property();
                Itens itens = new Itens();
                L.decimalSeparator();
                decimal velhoLucro = default, margemLucro = default, totalCustos = default;
                // An unparsable or empty Cust is ignored, so the total starts at zero.
                try { totalCustos += decimal.Parse(Cust.Replace(property.Get_String("Currency"), "").Replace(L.o, "")); }
                catch (Exception) { }
                //--
                itens.Load("", "");
                while (itens.loader.Read())
                {
                    // Column 13 picks the calculation: rows matching the first buy mode use
                    // columns 14 and 15, and the others use the integer column 7.
                    if (itens.loader.GetString(13) == itens.BuyMode()[0])
                    {
                        velhoLucro += Tool.Business_Margem(decimal.Parse(itens.loader.GetString(6).Replace(L.o, "")), int.Parse(itens.loader.GetString(15).Replace(L.o, "")), int.Parse(itens.loader.GetString(14).Replace(L.o, "")));
                        totalCustos += Tool.Business_TotalCust(decimal.Parse(itens.loader.GetString(5).ToString().Replace(L.o, "")), int.Parse(itens.loader.GetString(14).Replace(L.o, "")), true);
                    }
                    else
                    {
                        velhoLucro += Tool.Business_Margem(decimal.Parse(itens.loader.GetString(6).Replace(L.o, "")), itens.loader.GetInt32(7));
                        totalCustos += Tool.Business_TotalCust(decimal.Parse(itens.loader.GetString(5).ToString().Replace(L.o, "")), itens.loader.GetInt32(7));
                    }
                }
                //total Custs
                decimal profit = velhoLucro - totalCustos;
                // Array order is total costs, margin, profit, all formatted with L.Querency2; null
                // is returned on any failure.
                string[] vec = { totalCustos.ToString(L.Querency2), velhoLucro.ToString(L.Querency2), profit.ToString(L.Querency2) };
                return vec;
            }
            catch (Exception er) { fx = er.ToString(); return null; }
        }
        //-------------------------------
        /// <summary>Reset Sistem
        /// </summary>
        private void Reset(string xshort, string xfull)
        {
            fx = xfull; sx = xshort;
            try { if (Cmd != null) { Cmd.Reset(); } } catch (Exception) { }
            try { if (Cmd != null) { Cmd.Dispose(); } } catch (Exception) { }
            try { if (loader != null) { loader.Close(); } } catch (Exception) { }
            try { if (Conn != null) { Conn.Close(); } } catch (Exception) { }
            try { if (Conn != null) { Conn.Dispose(); } } catch (Exception) { }
        }
        //-------------------------------
        /// <summary>Codigo para ler os saldos
        /// </summary>
        public List<GeneralCusts_> Balance(string subject)
        {
            try
            {
                List<GeneralCusts_> list = new List<GeneralCusts_>();
                LocalTools L = new LocalTools();
                Property property = new Property();
                L.decimalSeparator();
                // Reset on every call, so totalCust only covers the rows read by this call.
                totalCust = default;
                Load(subject);
                while (loader.Read())
                {
                    string tp = "Others";
                    if (loader.GetString(1) == "Employee") { tp = "Employee"; }
                    // Columns follow the table order: 0 Id, 1 Type, 2 Subject, 3 Value. Value is
                    // parsed as a double only to format it with L.Querency for display.
                    list.Add(new GeneralCusts_() { Nr = loader.GetInt32(0), Tipo = tp, Nome = loader.GetString(2), Custo = double.Parse(loader.GetString(3).Replace(L.o, "")).ToString(L.Querency) });
                    // A separate decimal parse feeds the total, so a value that fails to parse
                    // ends the whole read through the catch.
                    totalCust += decimal.Parse(loader.GetString(3).Replace(L.o, ""));
                }
                //---
                Reset(null, null);
                return list;
            }
            catch (Exception er)
            {
                Reset(er.Message, er.ToString());
                // Saves the full error text before returning null.
                File.WriteAllText("Data_Error.txt", fx);
                return null;
            }
        }
        /// <summary>
        /// One display row built by Balance.
        /// </summary>
        public class GeneralCusts_ //Saldos
        {
            public int Nr { get; set; }
            public string Tipo { get; set; }
            public string Nome { get; set; }
            public string Custo { get; set; }
        }
        #endregion
    }
}
