/*
 * Stores customer records in the Custumers table of the SQLite file ctmr.db and reads them back as
 * a list of names or as Product_ objects. StartUP must run first so the file and table exist.
 * Every other public method then opens its own connection through Open, which first calls Reset to
 * close the command, reader and connection left by the previous call. Command, reader and
 * connection live in shared fields, so an instance runs one operation at a time. Each method
 * catches its own failures, records them in fx and sx through Reset, often writes them to a text
 * file, and reports them as false or null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;

namespace GeneralLibrary
{
    public class Custumer
    {
        #region classe
        /// <summary>
        /// One row of Custumers as returned by Custumrs: NR holds Id, the next six properties hold
        /// Code through Address, and Credito and Debito hold the stored Credit and Debit text
        /// reformatted as numbers.
        /// </summary>
        public class Product_
        {
            public int NR { get; set; }
            public string Codigo { get; set; }
            public string Nome { get; set; }
            public string Celular { get; set; }
            public string Telefone { get; set; }
            public string Email { get; set; }
            public string Endereco { get; set; }
            public string Credito { get; set; }
            public string Debito { get; set; }
        }
        #endregion
        #region variaveis
        /// <summary>
        /// Full text of the last caught exception. Open sets it to an empty string, and a
        /// successful Update or Custumrs sets it to null.
        /// </summary>
        public string fx;
        /// <summary>
        /// Message of the last caught exception, cleared under the same rules as fx.
        /// </summary>
        public string sx;
      
        /// <summary>
        /// Reader of the latest query. Load leaves it open for the caller to read, and the next
        /// Reset closes it.
        /// </summary>
        public SQLiteDataReader loader;
        private SQLiteCommand Cmd;
        private SQLiteConnection Conn;
        generalTools.Tools Tool = new generalTools.Tools();
        LocalTools LTool = new LocalTools();
        #endregion
        #region NucleoSistema
        /// <summary>
        /// o objectivo da funcao Open() eh abrir uma conecho com a BD
        /// </summary>
        /// <returns></returns>
        private bool Open()
        {
            try
            {
                // Closes the command, reader and connection left by the previous call before Conn
                // is replaced, and sets fx and sx to empty strings.
                Reset("", "");
                Conn = new SQLiteConnection(@"Data Source=" + "ctmr.db");
                Conn.Open();
                return true;
            }
            catch (Exception h)
            {
                Reset(h.Message, h.ToString());
                // The error text is written to Data_Error.txt in the working directory and
                // overwrites any earlier content.
                File.WriteAllText(@"Data_Error.txt", fx);
                return false;
            }
        }
        /// <summary>
        /// o objectivo da funcao Reset() eh de limpar os dados anteriores
        /// </summary>
        /// <param name="xshort"></param>
        /// <param name="xfull"></param>
        private void Reset(string xshort, string xfull)
        {
            // Each close step has its own empty catch, so a failure in one does not stop the rest.
            // The command is closed first, then the reader, then the connection.
            fx = xfull;
            sx = xshort;
            try { if (Cmd != null) Cmd.Reset(); } catch (Exception h) { }
            try { if (Cmd != null) Cmd.Dispose(); } catch (Exception h) { }
            try { if (loader != null) loader.Close(); } catch (Exception h) { }
            try { if (Conn != null) Conn.Close(); } catch (Exception h) { }
            try { if (Conn != null) Conn.Dispose(); } catch (Exception h) { }
        }
        #endregion
        #region MetodosPublicos
        /// <summary>
        /// o objectivo do metodo StartUP eh de criar se for preciso a BD das operacoes
        /// </summary>
        /// <returns></returns>
        public bool StartUP()
        {
            try
            {
                // A file that exists with a non-zero length is taken as an already created
                // database and left untouched.
                FileInfo txt = new FileInfo("ctmr.db");
                if (txt.Exists == true && txt.Length > 0)
                {
                    return true;
                }
                else
                {
                    // For a missing file, reading Length throws FileNotFoundException, which is
                    // swallowed so creation continues. An existing empty file is deleted here
                    // before it is recreated.
                    try { if (txt.Length > 0) return true; txt.Delete(); } catch (Exception ty) { }
                }
                Conn = new SQLiteConnection(@"Data Source=" + "ctmr.db" + ";Version=3;New=True;Compress=True;");
                Conn.Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "CREATE TABLE Custumers (Id INTEGER UNIQUE PRIMARY KEY ON CONFLICT FAIL NOT NULL, Code VARCHAR UNIQUE, Name VARCHAR UNIQUE, Cel VARCHAR, Tel VARCHAR, Email VARCHAR, Address VARCHAR, Credit VARCHAR, Debit VARCHAR, AddDateTime VARCHAR, UpdateDateTime VARCHAR, image BLOB, A VARCHAR, B VARCHAR, C VARCHAR, D VARCHAR, E VARCHAR, F VARCHAR, G VARCHAR, H VARCHAR, I VARCHAR);";
                Cmd.ExecuteNonQuery();
                return true;
            }
            catch (Exception h)
            {
                File.WriteAllText(@"CustumersStartUP().tx", h.ToString());
                Reset(h.Message, h.ToString());
                return false;
            }
        }
        /// <summary>
        /// o objectivo do metodo Add eh para adicionar um registo na BD
        /// </summary>
        /// <returns></returns>
        public bool Add(string code, string name, string cel, string tel, string email, string address)
        {
            try
            {
                #region comandoDB
                Open();
                Cmd = Conn.CreateCommand();
                // Passing null for Id lets SQLite assign the next row id. A new row starts with
                // Credit and Debit set to '0', no UpdateDateTime, and '-' in image and in columns
                // A through I. Null arguments are stored as empty strings.
                Cmd.CommandText = "INSERT INTO Custumers (Id,Code,Name,Cel,Tel,Email,Address,Credit,Debit,AddDateTime,UpdateDateTime,image,A,B,C,D,E,F,G,H,I)" + "VALUES(null,@code,@name,@cel,@tel,@email,@address,'0','0',@addDateTime,null,'-','-','-','-','-','-','-','-','-','-');";
                Cmd.Parameters.AddWithValue("@code", code ?? "");
                Cmd.Parameters.AddWithValue("@name", name ?? "");
                Cmd.Parameters.AddWithValue("@cel", cel ?? "");
                Cmd.Parameters.AddWithValue("@tel", tel ?? "");
                Cmd.Parameters.AddWithValue("@email", email ?? "");
                Cmd.Parameters.AddWithValue("@address", address ?? "");
                // AddDateTime comes from Tool.CurrentDate. After success the connection stays open
                // until the next Open closes it.
                Cmd.Parameters.AddWithValue("@addDateTime", Tool.CurrentDate() ?? "");
                Cmd.ExecuteNonQuery();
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
        /// o objectivo do metodo Update eh de editar um registo existen
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public bool Update(int target, string code, string name, string cel, string tel, string email, string address)
        {
            try
            {
                #region comandoDB
                Open();
                Cmd = Conn.CreateCommand();
                // target is an int, so only the row whose Id equals it changes. If no row matches,
                // nothing is updated and true is still returned. Credit, Debit and AddDateTime are
                // left as they are.
                Cmd.CommandText = "UPDATE Custumers SET Code = @code,Name = @name,Cel = @cel,Tel = @tel,Email = @email,Address = @address,UpdateDateTime = @updateDateTime WHERE Id = " + target + "";
                Cmd.Parameters.AddWithValue("@code", code ?? "");
                Cmd.Parameters.AddWithValue("@name", name ?? "");
                Cmd.Parameters.AddWithValue("@cel", cel ?? "");
                Cmd.Parameters.AddWithValue("@tel", tel ?? "");
                Cmd.Parameters.AddWithValue("@email", email ?? "");
                Cmd.Parameters.AddWithValue("@address", address ?? "");
                Cmd.Parameters.AddWithValue("@updateDateTime", Tool.CurrentDate() ?? "");
                Cmd.ExecuteNonQuery();
                // Closes the connection and sets fx and sx to null after a successful update.
                Reset(null, null);
                #endregion
                return true;
            }
            catch (Exception h)
            {
                Reset(h.Message, h.ToString());
                File.WriteAllText(@"Data_Error.txt", fx);
                return false;
            }
        }
        /// <summary>
        /// o objectivo da funcao Load() eh o de carregar os dados da BD 
        /// </summary>
        private void Load(string Object, string text)
        {
            try
            {
                #region comandoBD
                Open();
                Cmd = Conn.CreateCommand();
                // With both arguments non-blank, Object chooses the filter. "nome" matches Name
                // exactly, and "codigo" matches any Code containing text, so text "12" selects a
                // code such as "A120". If either argument is blank, all rows are selected.
                if (!String.IsNullOrWhiteSpace(Object) && !String.IsNullOrWhiteSpace(text))
                {
                    if (Object == "nome")//nome do cliente
                    {
                        Cmd.CommandText = "SELECT * FROM Custumers WHERE Name = @text";
                    }
                    if (Object == "codigo")//codigo do cliente
                    {
                        Cmd.CommandText = "SELECT * FROM Custumers WHERE Code LIKE '%' || @text || '%'";
                    }
                    Cmd.Parameters.AddWithValue("@text", text);
                }
                else { Cmd.CommandText = "SELECT * FROM Custumers"; }
                // The reader stays open in loader. The caller reads it and then calls Reset, so no
                // Open may run before reading ends.
                loader = Cmd.ExecuteReader();
                #endregion
            }
            catch (Exception h)
            {
                Reset(h.Message, h.ToString());
                File.WriteAllText(@"Data_Error.txt", fx);
            }
        }
        /// <summary>
        /// o objectivo da funcao Remove() eh de remover um registo de acordo a um parametro passado
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public bool Remove(int target)
        {
            try
            {
                Property Ppty = new Property();
                #region comandoBD
                Open();
                Cmd = Conn.CreateCommand();
                // Deletes the row whose Id equals target. An Id that matches no row still returns
                // true.
                Cmd.CommandText = "DELETE FROM Custumers WHERE Id = " + target + "";
                Cmd.ExecuteNonQuery();
                // After the delete, the value stored under "Target" through Property is set to 0.
                Ppty.Set_Int("Target", 0);
                #endregion
                return true;
            }
            catch (Exception h)
            {
                Reset(h.Message, h.ToString());
                // Here the failure is recorded only in fx and sx, not written to a file.
                return false;
            }
        }
        /// <summary>
        /// o objectivo da funcao Erase() eh de remover todos os dados na BD
        /// </summary>
        /// <returns></returns>
        public bool Erase()
        {
            try
            {
                #region QueryesSQL
                Open();
                Cmd = Conn.CreateCommand();
                // Removes every row but keeps the table and the file, so StartUP's existence check
                // still passes afterwards.
                Cmd.CommandText = "DELETE FROM Custumers";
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
        /// <summary>
        /// Custumers_List() obter lista de clientes por nome
        /// </summary>
        /// <returns></returns>
        public string[] Custumers_List()
        {
            try
            {
                // The name list is built in two passes over the same query. The first pass counts
                // distinct names in a scratch array of 99999 slots, and the second fills an array
                // of exactly that length.
                string[] texts = new string[99999];
                int i = 0;
                #region query
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM  Custumers";
                loader = Cmd.ExecuteReader();
                while (loader.Read())
                {
                    // Column 2 is Name. Contains checks the filled slots and the remaining null
                    // slots, so a name already stored is skipped. With more than 99999 distinct
                    // names the index goes out of range and the method returns null.
                    if (texts.Contains(loader.GetString(2)) == false)
                    {
                        texts[i] = loader.GetString(2);
                        i++;
                    }
                }
                // Resizes the array to the counted length before the table is read again, so three
                // rows give an array of three slots.
                texts = new string[i];
                i = 0;
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM  Custumers";
                loader = Cmd.ExecuteReader();
                while (loader.Read())
                {
                    if (texts.Contains(loader.GetString(2)) == false)
                    {
                        texts[i] = loader.GetString(2);
                        i++;
                    }
                }
                #endregion
                // On success the reader and connection stay open until the next Open closes them.
                return texts;
            }
            catch (Exception h)
            {
                Reset(h.Message, h.ToString());
                File.WriteAllText(@"Data_Error.txt", fx);
                return null;
            }
        }
        /// <summary>
        /// Custumrs(string custumer) o objectivo eh obter os dados do cliente com nome preciso.
        /// </summary>
        /// <param name="custumer"></param>
        /// <returns></returns>
        public List<Product_> Custumrs(string custumer)
        {
            try
            {
                List<Product_> Product_List = new List<Product_>();
                generalTools.Tools Tools = new generalTools.Tools();
                Property ppty = new Property();
                Tools.decimalSeparator();
                #region Query
                string pre = "nome";
                // Selects rows whose Name equals custumer exactly. A blank custumer selects all
                // rows.
                Load(pre, custumer);
                while (loader.Read())
                {
                    // Every occurrence of the string stored under "Currency" in Property is
                    // removed from Credit and Debit. The text is then parsed as a double under the
                    // current culture and formatted with LTool.Querency, so the '0' written by Add
                    // becomes 0 in that format. Text that does not parse throws, and the method
                    // returns null.
                    Product_List.Add(new Product_
                    {
                        NR = loader.GetInt32(0),
                        Codigo = loader.GetString(1),
                        Nome = loader.GetString(2),
                        Celular = loader.GetString(3),
                        Telefone = loader.GetString(4),
                        Email = loader.GetString(5),
                        Endereco = loader.GetString(6),
                        Credito = double.Parse(loader.GetString(7).Replace(ppty.Get_String("Currency"), null)).ToString(LTool.Querency),
                        Debito = double.Parse(loader.GetString(8).Replace(ppty.Get_String("Currency"), null)).ToString(LTool.Querency),
                    });
                }
                #endregion
                // Closes the reader and connection opened by Load once every row has been copied.
                Reset(null, null);
                return Product_List;
            }
            catch (Exception h)
            {
                Reset(h.Message, h.ToString());
                File.WriteAllText(@"Data_Error.txt", fx);
                return null;
            }
        }
        #endregion
    }
}
