/*
 * Keeps an operation log in the History table of the SQLite file archive.db. StartUP creates the
 * file and table when they are needed. Add appends a row with the caller's date and the current
 * time, load leaves an open reader in loader for rows that match optional responsable, operation
 * and date filters, and Erase empties the table. Command, reader and connection sit in shared
 * fields, and Reset records the last error in fx and sx and closes them.
 */
using System;
using System.Data.SQLite;
using System.IO;

namespace GeneralLibrary
{
    public class History
    {
        #region variaveis
        /// <summary>
        /// Full text of the last caught exception, set to null after a successful Add. sx holds the
        /// matching short message.
        /// </summary>
        public string fx;
        public string sx;
        /// <summary>
        /// Reader left open by load for the caller to read. Reset closes it.
        /// </summary>
        public SQLiteDataReader loader;
        generalTools.Tools Tool = new generalTools.Tools();
        private SQLiteCommand Cmd;
        private SQLiteConnection Conn;
        #endregion
        #region NucleoSistema
        /// <summary>
        /// funcao Open() abrir a conexao com a bd
        /// </summary>
        /// <returns></returns>
        private bool Open()
        {
            try
            {
                // Replaces Conn without closing the earlier connection here. Earlier objects are
                // closed only through Reset, which Add calls after each insert.
                Conn = new SQLiteConnection(@"Data Source=" + "archive.db");
                Conn.Open();
                return true;
            }
            catch (Exception h)
            {
                Reset(h.Message, h.ToString());
                return false;
            }
        }
        /// <summary>
        /// metodo StartUP cria se for preciso a BD do historico
        /// </summary>
        /// <returns></returns>
        public bool StartUP()
        {
            try
            {
                FileInfo txt = new FileInfo("archive.db");
                if (txt.Exists == true && txt.Length > 0)
                {
                    return true;
                }
                else
                {
                    // For a missing file, reading Length throws and the exception is swallowed so
                    // creation continues. An existing empty file is deleted before it is
                    // recreated.
                    try { if (txt.Length > 0) return true; txt.Delete(); } catch (Exception ty) { }
                }
                Conn = new SQLiteConnection(@"Data Source=" + "archive.db" + ";Version=3;New=True;Compress=True;");
                Conn.Open();
                Cmd = Conn.CreateCommand();
                // Add never fills ComputerName, so it stays NULL in every row Add writes.
                Cmd.CommandText = "CREATE TABLE History (Id INTEGER UNIQUE ON CONFLICT FAIL PRIMARY KEY  NOT NULL, Responsable VARCHAR, Operation VARCHAR, ComputerName VARCHAR, Date VARCHAR, Time VARCHAR);";
                // The task returned by ExecuteNonQueryAsync is not awaited, so true is returned
                // without observing the outcome of the CREATE TABLE.
                Cmd.ExecuteNonQueryAsync();
                return true;
            }
            catch (Exception h)
            {
                File.WriteAllText(@"aaa.tx", h.ToString());
                Reset(h.Message, h.ToString());
                return false;
            }
        }
        #endregion
        #region MetodersPublicos
        /// <summary>
        /// metodo Add para adicionar uma opeecao no historico das operacoes
        /// </summary>
        /// <param name="responsable"></param>
        /// <param name="operation"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public bool Add(string responsable, string operation, string date)
        {
            try
            {
                #region comandoBD
                Open();
                Cmd = Conn.CreateCommand();
                // A null Id gives the next row id. Date is the caller's text and Time comes from
                // Tool.CurrentTime. Null arguments are stored as empty strings.
                Cmd.CommandText = "INSERT INTO History (Id,Responsable,Operation,Date,Time)" + "VALUES(null,@responsable,@operation,@date,@time);";
                Cmd.Parameters.AddWithValue("@responsable", responsable ?? "");
                Cmd.Parameters.AddWithValue("@operation", operation ?? "");
                Cmd.Parameters.AddWithValue("@date", date ?? "");
                Cmd.Parameters.AddWithValue("@time", Tool.CurrentTime() ?? "");
                Cmd.ExecuteNonQuery();
                // Closes the connection after each successful insert and sets fx and sx to null.
                Reset(null, null);
                #endregion
                return true;
            }
            catch (Exception h)
            {
                File.WriteAllText(@"aaa.tx", h.ToString());
                Reset(h.Message, h.ToString());
                return false;
            }
        }
        /// <summary>
        /// a funcao Load pesquisa na bd os registos de acordo a necesidade
        /// </summary>
        /// <param name="responsable"></param>
        /// <param name="operation"></param>
        /// <param name="date"></param>
        public void load(string responsable, string operation, string date)
        {
            try
            {
                Open();
                Cmd = Conn.CreateCommand();
                // Each default filter passes any non-NULL value other than '.'. Add stores empty
                // strings rather than NULL, so for rows written by Add a blank filter argument
                // excludes nothing.
                string responsableFilter = "Responsable != '.' AND ";
                string operationFilter = "Operation != '.' AND ";
                string dateFilter = "Date != '.'";
                if (!String.IsNullOrWhiteSpace(responsable))
                {
                    responsableFilter = "Responsable = @responsable AND ";
                    Cmd.Parameters.AddWithValue("@responsable", responsable);
                }
                if (!String.IsNullOrWhiteSpace(operation))
                {
                    operationFilter = "Operation = @operation AND ";
                    Cmd.Parameters.AddWithValue("@operation", operation);
                }
                // Date matches as a substring. With responsable and operation blank and date "03",
                // the query becomes SELECT * FROM History WHERE Responsable != '.' AND Operation
                // != '.' AND Date LIKE '%' || @date || '%'.
                if (!String.IsNullOrWhiteSpace(date))
                {
                    dateFilter = "Date LIKE '%' || @date || '%'";
                    Cmd.Parameters.AddWithValue("@date", date);
                }
                Cmd.CommandText = "SELECT * FROM History WHERE " + responsableFilter + operationFilter + dateFilter;
                // The reader stays open in loader for the caller. On failure Reset closes it, and
                // load returns without signalling the error.
                loader = Cmd.ExecuteReader();
            }
            catch (Exception h)
            {
                Reset(h.Message, h.ToString());
            }
        }
        /// <summary>
        /// a funcao Erase remove todos os registos na BD
        /// </summary>
        /// <returns></returns>
        public bool Erase()
        {
            try
            {
                #region QueryesSQL
                Open();
                Cmd = Conn.CreateCommand();
                // Removes every row while keeping the table and the file.
                Cmd.CommandText = "DELETE FROM History";
                Cmd.ExecuteNonQuery();
                #endregion
                return true;
            }
            catch (Exception h)
            {
                Reset(h.Message, h.ToString());
                return false;
            }
        }
        #endregion
        #region Metodos Privados
        /// <summary>
        /// Reset() eh de limpar os dados anteriores
        /// </summary>
        /// <param name="xshort"></param>
        /// <param name="xfull"></param>
        private void Reset(string xshort, string xfull)
        {
            // Each close step has its own empty catch, so one failure does not stop the rest. The
            // order is command, reader, then connection.
            fx = xfull;
            sx = xshort;
            try { if (Cmd != null) Cmd.Reset(); } catch (Exception h) { }
            try { if (Cmd != null) Cmd.Dispose(); } catch (Exception h) { }
            try { if (loader != null) loader.Close(); } catch (Exception h) { }
            try { if (Conn != null) Conn.Close(); } catch (Exception h) { }
            try { if (Conn != null) Conn.Dispose(); } catch (Exception h) { }
        }
        #endregion
    }
}
