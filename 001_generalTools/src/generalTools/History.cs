/*
 * Keeps an operation history in an SQLite file named archive.db. The file sits in the working
 * directory when root is empty, or in the root folder otherwise. StartUP creates the file and the
 * History table once; load and Erase then open a connection on each call. load leaves its results
 * in the public loader for the caller to read. Reset records error text in fx and sx and closes
 * the shared command, reader and connection, so it must not run while the caller is still reading
 * loader.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Data.SQLite;

namespace generalTools
{
    public class History
    {
        public string root;
        public string fx, sx;
        public SQLiteDataReader loader;

        private SQLiteCommand Cmd;
        private SQLiteConnection Conn;

        private Tools Tool = new Tools();

        /// <summary>
        /// Opens archive.db relative to the current working directory, while the overload below
        /// opens it under root. On failure either one puts the error in fx and sx and returns
        /// false.
        /// </summary>
        private bool Open()
        {
            try
            {
                Conn = new SQLiteConnection("Data Source=archive.db");   //Open the local database
                Conn.Open();
                return true;
            }
            catch(Exception z)
            {
                Reset(z.Message, z.ToString()); 
                return false;
            }
        }

        private bool Open(string root)
        {
            try
            {
                Conn = new SQLiteConnection("Data Source=" + root + "/archive.db");   //Open the local database
                Conn.Open();
                return true;
            }
            catch (Exception z)
            {
                Reset(z.Message, z.ToString());
                return false;
            }
        }

        //Metodo inicial, decide e cria o arquivo do banco com as tabelas que forem necessarias
        public bool StartUP()
        {
            // An existing file that is not empty is taken as already set up, and the method
            // returns true without opening it. A zero-length file is deleted. For a missing file,
            // Length throws FileNotFoundException, which the inner catch ignores so that creation
            // goes on.
            try
            {
                FileInfo fi = new FileInfo("archive.db");
                if (fi.Exists && fi.Length > 0) //Database Already Exists
                    return true;

                //Entao crie
                try
                {
                    if (fi.Length == 0) //Caso este corrumpido, delete-a e crie outra
                        fi.Delete();
                }
                catch (Exception) { }

                Conn = new SQLiteConnection("Data Source=archive.db;Version=3;New=True;Compress=True;");   //Crie o banco de dado
                Conn.Open();
                Cmd = Conn.CreateCommand();
                // This schema has ComputerName and Time columns, while the root overload's table
                // has only Id, Responsable, Operation and Date.
                Cmd.CommandText = @"CREATE TABLE History (Id INTEGER UNIQUE ON CONFLICT FAIL PRIMARY KEY  NOT NULL, Responsable VARCHAR, Operation VARCHAR, ComputerName VARCHAR, Date VARCHAR, Time VARCHAR);";
                Cmd.ExecuteNonQueryAsync();

                Reset("", "");
                return true;

            }
            catch (Exception z) {
                Reset(z.Message, z.ToString());
                return false;
            }
        }

        //Metodo inicial, decide e cria o arquivo do banco com as tabelas que forem necessarias
        public bool StartUP(string root)
        {
            try
            {
                FileInfo fi = new FileInfo(root + "/archive.db");
                if (fi.Exists && fi.Length > 0) //Database Already Exists
                    return true;

                //Entao crie
                try
                {
                    if (fi.Length == 0) //Caso este corrumpido, delete-a e crie outra
                        fi.Delete();
                }
                catch (Exception) { }

                Conn = new SQLiteConnection("Data Source=" + root + "/archive.db;Version=3;New=True;Compress=True;");   //Crie o banco de dado
                Conn.Open();
                Cmd = Conn.CreateCommand();
                // This schema is shorter than the one in the parameterless StartUP: it has no
                // ComputerName or Time columns.
                Cmd.CommandText = @"CREATE TABLE History (Id INTEGER UNIQUE ON CONFLICT FAIL PRIMARY KEY  NOT NULL, Responsable VARCHAR, Operation VARCHAR, Date VARCHAR);";
                Cmd.ExecuteNonQueryAsync();

                Reset("", "");
                return true;

            }
            catch (Exception z) {
                Reset(z.Message, z.ToString());
                return false;
            }
        }

        public void load(string responsable, string operation, string date)
        {
            try
            {
                string responsableFilter =  "Responsable != '.' AND ";
                string operationFilter = "Operation != '.' AND ";
                string dateFilter ="Date != '.'";
                if (!string.IsNullOrWhiteSpace(responsable))
                    responsableFilter = "Responsable = @responsable AND ";
                if (!string.IsNullOrWhiteSpace(operation))
                    operationFilter = "Operation = @operation AND ";
                if (!string.IsNullOrWhiteSpace(date))
                    dateFilter = "Date LIKE @date";

                if (string.IsNullOrWhiteSpace(root))
                    Open();
                else
                    Open(root);

                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM History WHERE " + responsableFilter + operationFilter + dateFilter;
                if (!string.IsNullOrWhiteSpace(responsable))
                    Cmd.Parameters.AddWithValue("@responsable", responsable);
                if (!string.IsNullOrWhiteSpace(operation))
                    Cmd.Parameters.AddWithValue("@operation", operation);
                if (!string.IsNullOrWhiteSpace(date))
                    Cmd.Parameters.AddWithValue("@date", "%" + date + "%");
                // The reader and its connection stay open after the method returns. The caller
                // reads loader, and a later Reset closes both.
                loader = Cmd.ExecuteReader();
            }
            catch (Exception x) { Reset(x.Message, x.ToString()); }
        }

        /// <summary>
        /// Deletes every History row but keeps the table, then Reset closes the connection and
        /// clears fx and sx.
        /// </summary>
        public bool Erase()
        {
            try
            {

                if (string.IsNullOrWhiteSpace(root))
                    Open();
                else
                    Open(root);

                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "DELETE FROM History";
                Cmd.ExecuteNonQuery();

                Reset("", "");
                return true;
            }
            catch(Exception z) { Reset(z.Message, z.ToString()); return false;}
        }

        /// <summary>
        /// Closes the command, reader and connection in that order. Each step has its own try, so
        /// null or already closed fields are skipped. Passing empty strings for both arguments
        /// marks success.
        /// </summary>
        private void Reset(string xshort, string xfull)
        {
            fx = xfull;
            sx = xshort;
            try { Cmd.Reset(); } catch (Exception x) { }
            try { Cmd.Dispose(); } catch (Exception x) { }
            try { loader.Close(); } catch (Exception x) { }
            try { Conn.Close(); } catch (Exception x) { }
            try { Conn.Dispose(); } catch (Exception x) { }
        }
    }
}
