/*
 * Stores suppliers in the SQLite file sply.db, using the same pattern of shared Cmd, Conn and
 * loader fields as Security: Open resets and reconnects, and Reset records the messages and closes
 * everything. StartUP must run once to create the table. Add and Update write the contact fields
 * with timestamps from Tool. Supliyrs reads rows through Load into Product_ objects, and
 * Supliyers_List returns the distinct supplier names. Several methods that succeed skip Reset, so
 * their connection stays open until the next Open.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GeneralLibrary
{
    public class Supliyers
    {
        /// <summary>
        /// Command for the current query, replaced by each method and disposed in Reset.
        /// </summary>
        private System.Data.SQLite.SQLiteCommand Cmd;
        private System.Data.SQLite.SQLiteConnection Conn;
        /// <summary>
        /// Full exception text from Reset; several catch blocks also copy it to Data_Error.txt.
        /// </summary>
        public string fx;
        public string sx;
        /// <summary>
        /// Reader left open by Load for Supliyrs to consume.
        /// </summary>
        public System.Data.SQLite.SQLiteDataReader loader;

        #region METHODS

        /// <summary>
        /// Unlike Security.Open, a failure here also writes the full error to Data_Error.txt before
        /// returning false.
        /// </summary>
        private bool Open()
        {
            try
            {
                Reset("", "");
                Conn = new System.Data.SQLite.SQLiteConnection("Data Source=sply.db");
                Conn.Open();
                return true;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                System.IO.File.WriteAllText("Data_Error.txt", fx); return false;
            }
        }

        /// <summary>
        /// Same teardown as in Security: command, reader, connection, each step in its own try.
        /// </summary>
        private void Reset(String xshort, String xfull)
        {
            fx = xfull;
            sx = xshort;
            try
            {
                if (Cmd != null)
                    Cmd.Reset();
            }
            catch (Exception ex)
            {
            }
            try
            {
                if (Cmd != null)
                    Cmd.Dispose();
            }
            catch (Exception ex)
            {
            }
            try
            {
                if (loader != null)
                    loader.Close();
            }
            catch (Exception ex)
            {
            }
            try
            {
                if (Conn != null)
                    Conn.Close();
            }
            catch (Exception ex)
            {
            }
            try
            {
                if (Conn != null)
                    Conn.Dispose();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Same rule as Security.StartUP: an existing non-empty sply.db is kept, while a missing or
        /// empty one is recreated with the Supliyers table.
        /// </summary>
        public bool StartUP()
        {
            try
            {
                var info = new System.IO.FileInfo("sply.db");
                if (info.Exists && info.Length > 0)
                {
                    return true;
                }
                else
                {
                    try
                    {
                        // Length throws for a missing file, and the empty catch then lets table
                        // creation proceed.
                        if (info.Length <= 0)
                        {
                            info.Delete();
                        }
                    }
                    catch (Exception ex)
                    {

                    }

                    Conn = new System.Data.SQLite.SQLiteConnection("Data Source=sply.db;Version=3;New=True;Compress=True;");
                    Conn.Open();
                    Cmd = Conn.CreateCommand();
                    // Code and Name are UNIQUE, so Add with a repeated code or name throws and
                    // returns false.
                    Cmd.CommandText = "CREATE TABLE Supliyers (Id INTEGER UNIQUE PRIMARY KEY ON CONFLICT FAIL NOT NULL, Code VARCHAR UNIQUE, Name VARCHAR UNIQUE, Cel VARCHAR, Tel VARCHAR, Email VARCHAR, Address VARCHAR, Credit VARCHAR, Debit VARCHAR, AddDateTime VARCHAR, UpdateDateTime VARCHAR, image BLOB, A VARCHAR, B VARCHAR, C VARCHAR, D VARCHAR, E VARCHAR, F VARCHAR, G VARCHAR, H VARCHAR, I VARCHAR);";
                    Cmd.ExecuteNonQuery();
                    return true;
                }
            }
            catch (Exception ex)
            {
                System.IO.File.WriteAllText("SupliyersStartUP().tx", ex.ToString());
                Reset(ex.Message, ex.ToString()); return false;
            }
        }

        /// <summary>
        /// Supplies the AddDateTime and UpdateDateTime values.
        /// </summary>
        private generalTools.Tools Tool = new generalTools.Tools();

        public bool Add(string code, string name, string cel, string tel, string email, string address)
        {
            try
            {
                Open();

                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "INSERT INTO Supliyers (Id,Code,Name,Cel,Tel,Email,Address,Credit,Debit,AddDateTime,UpdateDateTime,image,A,B,C,D,E,F,G,H,I)VALUES(null,@code,@name,@cel,@tel,@email,@address,'0','0',@addDateTime,null,'-','-','-','-','-','-','-','-','-','-');";
                Cmd.Parameters.AddWithValue("@code", code);
                Cmd.Parameters.AddWithValue("@name", name);
                Cmd.Parameters.AddWithValue("@cel", cel);
                Cmd.Parameters.AddWithValue("@tel", tel);
                Cmd.Parameters.AddWithValue("@email", email);
                Cmd.Parameters.AddWithValue("@address", address);
                Cmd.Parameters.AddWithValue("@addDateTime", Tool.CurrentDate());
                Cmd.ExecuteNonQuery(); return true;
            }
            catch (Exception ex)
            {
                System.IO.File.WriteAllText("aaa.tx", ex.ToString());
                Reset(ex.Message, ex.ToString()); return false;
            }
        }

        /// <summary>
        /// Overwrites the contact fields and UpdateDateTime, leaving Credit, Debit and AddDateTime
        /// as they were. It returns true even if no row has that Id.
        /// </summary>
        public bool Update(int target, string code, string name, string cel, string tel, string email, string address)
        {
            try
            {
                Open();

                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "UPDATE Supliyers SET Code = @code,Name = @name,Cel = @cel,Tel = @tel,Email = @email,Address = @address,UpdateDateTime = @updateDateTime WHERE Id = @target";
                Cmd.Parameters.AddWithValue("@code", code);
                Cmd.Parameters.AddWithValue("@name", name);
                Cmd.Parameters.AddWithValue("@cel", cel);
                Cmd.Parameters.AddWithValue("@tel", tel);
                Cmd.Parameters.AddWithValue("@email", email);
                Cmd.Parameters.AddWithValue("@address", address);
                Cmd.Parameters.AddWithValue("@updateDateTime", Tool.CurrentDate());
                Cmd.Parameters.AddWithValue("@target", target);
                Cmd.ExecuteNonQuery();
                Reset(null, null);
                return true;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                System.IO.File.WriteAllText("Data_Error.txt", fx);
            }
            return false;
        }

        /// <summary>
        /// When both arguments are non-blank, "nome" selects an exact Name match and "codigo"
        /// selects a substring match on Code. Any other Object value sets no query text. If either
        /// argument is blank, every row is selected.
        /// </summary>
        private void Load(String Object, String text)
        {
            try
            {
                Open();
                Cmd = Conn.CreateCommand();
                if (!string.IsNullOrWhiteSpace(Object) && !string.IsNullOrWhiteSpace(text))
                {
                    if (Object == "nome")
                    {
                        Cmd.CommandText = "SELECT * FROM Supliyers WHERE Name = @text";
                        Cmd.Parameters.AddWithValue("@text", text);
                    }
                    if (Object == "codigo")
                    {
                        Cmd.CommandText = "SELECT * FROM Supliyers WHERE Code LIKE @text";
                        // The pattern wraps the text in %, so "12" matches codes such as "A123" or
                        // "120". SQLite LIKE ignores case for ASCII letters by default.
                        Cmd.Parameters.AddWithValue("@text", "%" + text + "%");
                    }
                }
                else
                {
                    Cmd.CommandText = "SELECT * FROM Supliyers";
                }
                loader = Cmd.ExecuteReader();
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                System.IO.File.WriteAllText("Data_Error.txt", fx);
            }
        }

        /// <summary>
        /// After the delete, the stored "Target" integer is set to 0 through Property. No Reset
        /// runs on success.
        /// </summary>
        public bool Remove(int target)
        {
            try
            {
                Property property = new Property();
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "DELETE FROM Supliyers WHERE Id = @target";
                Cmd.Parameters.AddWithValue("@target", target);
                Cmd.ExecuteNonQuery();
                property.Set_Int("Target", 0);
                return true;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// Deletes every supplier and returns true even when the table was already empty.
        /// </summary>
        public bool Erase()
        {
            try
            {
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "DELETE FROM Supliyers";
                Cmd.ExecuteNonQuery();
                return true;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
            }
            return false;
        }

        #endregion

        #region
        /// <summary>
        /// One supplier row for display, with Credito and Debito already formatted as text.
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

        /// <summary>
        /// Makes two passes over the table. The first counts distinct names into a buffer of 99999
        /// slots; more distinct names than that overflow it, and the catch then returns null. The
        /// second pass fills an array of exactly that size.
        /// </summary>
        public string[] Supliyers_List()
        {
            try
            {
                var storeQuery = new String[99999];
                int count = 0;

                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM  Supliyers";
                loader = Cmd.ExecuteReader();

                while (loader.Read())
                {
                    // Contains scans the whole array, so each row costs a linear search of the
                    // names gathered so far.
                    if (!storeQuery.Contains(loader.GetString((int)Position.Supliyers.Index.Name)))
                    {
                        storeQuery[count] = loader.GetString((int)Position.Supliyers.Index.Name);
                        count++;
                    }
                }

                // Replaces the buffer with an exactly sized array and reads the table again.
                // Example: names A and B give count 2 and a result of length 2 with no trailing
                // nulls.
                storeQuery = new String[count];
                count = 0;
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM  Supliyers";
                loader = Cmd.ExecuteReader();
                while (loader.Read())
                {
                    if (!storeQuery.Contains(loader.GetString((int)Position.Supliyers.Index.Name)))
                    {
                        storeQuery[count] = loader.GetString((int)Position.Supliyers.Index.Name);
                        count++;
                    }
                }

                return storeQuery; ;

            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                System.IO.File.WriteAllText("Data_Error.txt", fx);
            }
            return null;
        }

        /// <summary>
        /// Load("nome", supliyer) selects an exact name match, and a blank supplier returns all
        /// rows. Credit and Debit have the configured Currency text removed, are parsed with
        /// double.Parse in the current culture, and are reformatted with tools.Querency. A
        /// non-numeric value throws, so the result is null.
        /// </summary>
        public List<Product_> Supliyrs(string supliyer)
        {
            try
            {
                var storeExpence = new List<Product_>();
                generalTools.Tools tools = new generalTools.Tools();
                Property property = new Property();
                tools.decimalSeparator();
                const string name = "nome";
                Load(name, supliyer);
                while (loader.Read())
                {
                    storeExpence.Add(new Product_
                    {
                        NR = loader.GetInt32((int)Position.Supliyers.Index.Id),
                        Codigo = loader.GetString((int)Position.Supliyers.Index.Code),
                        Nome = loader.GetString((int)Position.Supliyers.Index.Name),
                        Celular = loader.GetString((int)Position.Supliyers.Index.Cel),
                        Telefone = loader.GetString((int)Position.Supliyers.Index.Tel),
                        Email = loader.GetString((int)Position.Supliyers.Index.Email),
                        Endereco = loader.GetString((int)Position.Supliyers.Index.Address),
                        Credito = double.Parse(loader.GetString((int)Position.Supliyers.Index.Credit).Replace(property.Get_String("Currency"), null)).ToString(tools.Querency),
                        Debito = double.Parse(loader.GetString((int)Position.Supliyers.Index.Debit).Replace(property.Get_String("Currency"), null)).ToString(tools.Querency),
                    });
                }

                // Closes the reader and connection that Load left open.
                Reset(null, null);

                return storeExpence;

            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                System.IO.File.WriteAllText("Data_Error.txt", fx);
            }
            return null;
        }
        #endregion
    }
}
