/*
 * Keeps user accounts and an on/off protection flag in a local SQLite file, srt.db. StartUP
 * creates that file, with a Users table and a one-row Security table, when it is missing or empty.
 * The database methods then call Open, build commands on the shared Conn, Cmd and loader fields,
 * and hand teardown to Reset. Because those fields are shared, every call replaces the previous
 * command, reader and connection. Results come back as return values, and message text is left in
 * fx and sx, which Reset overwrites on each call.
 */
using System;
using System.Collections.Generic;

namespace GeneralLibrary
{
    public class Security
    {
        private System.Data.SQLite.SQLiteCommand Cmd;
        private System.Data.SQLite.SQLiteConnection Conn;
        /// <summary>
        /// Reset fills this with its full-text argument, and Add and Login put a message here for
        /// the caller after their Reset.
        /// </summary>
        public string fx;
        public string sx;
        /// <summary>
        /// Holds the reader from the latest query; Users walks it after Load fills it, and Reset
        /// closes it.
        /// </summary>
        public System.Data.SQLite.SQLiteDataReader loader;

        #region METHODS
        public bool StartUP()
        {
            try
            {
                var info = new System.IO.FileInfo("srt.db");
                // A non-empty file is taken as an already built database, and no schema check is
                // made.
                if (info.Exists && info.Length > 0)
                {
                    return true;
                }
                else
                {
                    try
                    {
                        // For a missing file, reading Length throws, and the empty catch below
                        // absorbs it; for a zero-length file, the file is deleted so it can be
                        // created fresh.
                        if (info.Length <= 0)
                        {
                            info.Delete();
                        }
                    }
                    catch (Exception ex)
                    {

                    }
                    // New=True lets the provider create srt.db, which then receives both tables.
                    Conn = new System.Data.SQLite.SQLiteConnection("Data Source=srt.db;Version=3;New=True;Compress=True;");
                    Conn.Open();
                    Cmd = Conn.CreateCommand();
                    Cmd.CommandText = "CREATE TABLE Users (Id INTEGER UNIQUE ON CONFLICT FAIL PRIMARY KEY NOT NULL, UserName VARCHAR UNIQUE ON CONFLICT FAIL, Password VARCHAR, Privilegies VARCHAR, TryTimes INT);";
                    Cmd.ExecuteNonQuery();
                    Cmd.CommandText = "CREATE TABLE Security (Lock BOOLEAN, A VARCHAR, B VARCHAR, C VARCHAR);";
                    Cmd.ExecuteNonQuery();
                    // Seeds the single Security row with Lock 0; IsLocked reads only the first row
                    // and AppLock and UnlockAppLock update every row, so this one row is the flag.
                    Cmd.CommandText = "INSERT INTO Security (Lock) VALUES (0);";
                    Cmd.ExecuteNonQuery();
                    return true;
                }
            }
            catch (Exception ex)
            {
                // The full exception text goes to aaa.tx in the working directory before fx and sx
                // are set.
                System.IO.File.WriteAllText("aaa.tx", ex.ToString());
                Reset(ex.Message, ex.ToString());
                return false;
            }
        }

        private bool Open()
        {
            try
            {
                // Runs first so any command, reader or connection left by an earlier call is
                // closed before Conn is replaced; it also clears fx and sx to empty strings.
                Reset("", "");
                Conn = new System.Data.SQLite.SQLiteConnection("Data Source=srt.db");
                Conn.Open();
                return true;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                return false;
            }
        }

        public string[] Privilegies()
        {
            // Callers rely on the order: Add treats index 2 as the privilege that only one user
            // may hold.
            string[] privilegies = new string[3] { "Leitura e Edicao", "Leitura", "Administrador" };
            return privilegies;
        }

        public bool Add(String userName, String password1, String password2, String privilegies)
        {
            try
            {
                // Rejects mismatched confirmations before any database access.
                if (string.Compare(password1, password2) != 0)
                {
                    fx = "Senhas diferentes";
                    return false;
                }
                else
                {
                    Open();
                    Cmd = Conn.CreateCommand();
                    Cmd.CommandText = "SELECT * FROM Users WHERE Privilegies='" + Privilegies()[2] + "'";
                    loader = Cmd.ExecuteReader();
                    // The privilege test comes first, so the reader is advanced only when the new
                    // user asks for index 2; one existing row with that privilege then blocks the
                    // insert.
                    if (privilegies == Privilegies()[2] && loader.Read())
                    {
                        fx = "Apenas pode existir um Administrador";
                        return false;
                    }
                    Cmd = Conn.CreateCommand();
                    Cmd.CommandText = "SELECT * FROM Users WHERE UserName=@userName";
                    Cmd.Parameters.AddWithValue("@userName", userName);
                    loader = Cmd.ExecuteReader();
                    if (loader.Read())
                    {
                        fx = "O Usuario '" + userName + "' ja existe no sistema";
                        return false;
                    }
                    Cmd = Conn.CreateCommand();
                    // A null Id lets SQLite assign the INTEGER PRIMARY KEY; TryTimes starts at 0,
                    // and the password is stored as a new salted hash.
                    Cmd.CommandText = "INSERT INTO Users (Id,UserName,Password,Privilegies,TryTimes)VALUES(null,@userName,@password,@privilegies,0);";
                    Cmd.Parameters.AddWithValue("@userName", userName);
                    Cmd.Parameters.AddWithValue("@password", Hash(password1, null));
                    Cmd.Parameters.AddWithValue("@privilegies", privilegies);
                    Cmd.ExecuteNonQuery();
                }
                return true;
            }
            catch (Exception ex)
            {
                System.IO.File.WriteAllText("aaa.tx", ex.ToString());
                Reset(ex.Message, ex.ToString());
                return false;
            }
        }

        public bool Login(String user, String password)
        {
            try
            {
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT Password FROM Users WHERE UserName=@user";
                Cmd.Parameters.AddWithValue("@user", user);
                loader = Cmd.ExecuteReader();
                // The stored value's salt is reused, so the same password re-derives the identical
                // "salt:key" string; an unknown user makes Read false and skips the comparison.
                if (loader.Read() && Hash(password, loader.GetString(0)) == loader.GetString(0))
                {
                    Reset("", "");
                    return true;
                }
                // Reset runs before fx is set, otherwise it would overwrite the refusal message.
                Reset("", "");
                fx = "Acesso recusado";
                return false;
            }
            catch (Exception ex)
            {
                // Errors fall through to the final false, with exception text in sx and fx.
                Reset(ex.Message, ex.ToString());
            }

            return false;
        }

        public bool AppLock()
        {
            try
            {
                Open();
                Cmd = Conn.CreateCommand();
                // bool.ToString() puts the word True into the SQL text; there is no WHERE clause,
                // so every Security row is updated.
                Cmd.CommandText = "UPDATE Security SET Lock = " + true.ToString();
                Cmd.ExecuteNonQuery();

                // Passing null leaves fx and sx null rather than empty on success.
                Reset(null, null);
                return true;
            }
            catch (Exception ex)
            {
                System.IO.File.WriteAllText("aaa.tx", ex.ToString());
                Reset(ex.Message, ex.ToString());
                return false;
            }
        }

        public bool IsLocked()
        {
            try
            {
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Security";
                loader = Cmd.ExecuteReader();
                loader.Read();
                // Column 0 is Lock. Any exception, including one from an empty table, ends in the
                // catch and the method returns false.
                if (loader.GetBoolean(0))
                {
                    Reset("", "");
                    return true;
                }
                else
                    Reset("", "");
                return false;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
            }
            return false;
        }

        public bool UnlockAppLock()
        {
            try
            {
                Open();
                Cmd = Conn.CreateCommand();
                // Same form as AppLock, with the word False written into every Security row.
                Cmd.CommandText = "UPDATE Security SET Lock = " + false.ToString();
                Cmd.ExecuteNonQuery();

                Reset(null, null);
                return true;
            }
            catch (Exception ex)
            {
                System.IO.File.WriteAllText("aaa.tx", ex.ToString());
                Reset(ex.Message, ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Flips the flag and returns the label for the next action. For example, when the flag is
        /// set, it unlocks and returns "Activar Protecao", which matches what SecurityState would
        /// now return.
        /// </summary>
        public string ActivateOrDeactivate()
        {
            if (IsLocked())
            {
                UnlockAppLock();
                return "Activar Protecao";
            }
            else
            {
                AppLock();
                return "Desativar Protecao";

            }
        }

        /// <summary>
        /// Returns the label for the action that would flip the current state, without changing
        /// anything.
        /// </summary>
        public string SecurityState()
        {
            if (IsLocked())
            {
                return "Desativar Protecao";
            }
            else
                return "Activar Protecao";

        }

        public void LogOut()
        {
            try
            {

            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Leaves the connection and the reader open on purpose so the caller can iterate loader;
        /// the caller must call Reset afterwards.
        /// </summary>
        private void Load()
        {
            try
            {
                Open();

                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Users";
                loader = Cmd.ExecuteReader();
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
            }
        }

        public bool Reativation(String user)
        {
            try
            {
                Open();

                Cmd = Conn.CreateCommand();
                // Clears the counter that Canselation raises, for the named user only; no matching
                // user still returns true.
                Cmd.CommandText = "UPDATE Users SET TryTimes = 0 WHERE UserName = @user";
                Cmd.Parameters.AddWithValue("@user", user);
                Cmd.ExecuteNonQuery();
                Reset("", "");
                return true;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
            }
            return false;
        }

        public bool Canselation(String user)
        {
            try
            {
                Open();
                Cmd = Conn.CreateCommand();

                Cmd.CommandText = "SELECT TryTimes FROM Users WHERE UserName = @user";
                Cmd.Parameters.AddWithValue("@user", user);
                loader = Cmd.ExecuteReader();
                loader.Read();
                // Read-then-write increment. For example, a stored 2 becomes 3. For an unknown
                // user Read returns false, GetInt32 throws, and the method returns false.
                int atemp = loader.GetInt32(0) + 1;

                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "UPDATE Users SET TryTimes = @atemp WHERE UserName = @user";
                Cmd.Parameters.AddWithValue("@atemp", atemp);
                Cmd.Parameters.AddWithValue("@user", user);
                Cmd.ExecuteNonQuery();
                Reset("", "");
                return true;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
            }
            return false;
        }

        public bool Remove(int target)
        {
            try
            {
                Open();

                Cmd = Conn.CreateCommand();
                // Deletes by Id, the NR value returned by Users; an Id with no row still returns
                // true.
                Cmd.CommandText = "DELETE FROM Users WHERE Id = @target";
                Cmd.Parameters.AddWithValue("@target", target);
                Cmd.ExecuteNonQuery();
                Reset("", "");

                return true;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
            }
            return false;
        }
        public bool Erase()
        {
            try
            {
                Open();
                Cmd = Conn.CreateCommand();

                // Removes every account; the Security row is untouched.
                Cmd.CommandText = "DELETE FROM Users";
                Cmd.ExecuteNonQuery();
                Reset("", "");

                return true;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());

            }
            return false;
        }

        // Passwords are kept as "salt:key" (Base64) of PBKDF2; a new salt is made when there is no stored value to check
        private static string Hash(String password, String stored)
        {
            // With no stored value, a random 16-byte salt is made. Otherwise the salt is the
            // Base64 part before ':' in the stored value. Both paths use 10000 iterations.
            using (var key = stored == null ? new System.Security.Cryptography.Rfc2898DeriveBytes(password, 16, 10000)
                : new System.Security.Cryptography.Rfc2898DeriveBytes(password, Convert.FromBase64String(stored.Split(':')[0]), 10000))
            {
                // A 32-byte key is produced, so the output always has the form "salt:key", with
                // each part in Base64.
                return Convert.ToBase64String(key.Salt) + ":" + Convert.ToBase64String(key.GetBytes(32));
            }
        }

        /// <summary>
        /// Stores the short and full texts, then releases Cmd, loader and Conn. Each release has
        /// its own try, so a failure in one step does not skip the later ones.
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
        #endregion

        #region
        public class Security_
        {
            /// <summary>
            /// Filled from the Id column, the value Remove expects.
            /// </summary>
            public int NR { get; set; }
            public String Usuario { get; set; }
            public String Privilegio { get; set; }
        }

        public List<Security_> Users()
        {
            try
            {
                // Password and TryTimes are not copied into the result rows.
                var storeExpence = new List<Security_>();
                generalTools.Tools tools = new generalTools.Tools();
                Property property = new Property();
                tools.decimalSeparator();
                // Load leaves loader positioned before the first Users row; column indexes come
                // from Position.Security.Index.
                Load();
                while (loader.Read())
                {
                    storeExpence.Add(new Security_
                    {
                        NR = loader.GetInt32((int)Position.Security.Index.Id),
                        Usuario = loader.GetString((int)Position.Security.Index.UserName),
                        Privilegio = loader.GetString((int)Position.Security.Index.Privilegies),
                    });
                }

                // Closes the reader and the connection that Load left open.
                Reset(null, null);

                return storeExpence;

            }
            catch (Exception ex)
            {
                // Reset runs first so that fx holds the full exception text written to
                // Data_Error.txt; the caller then gets null instead of a list.
                Reset(ex.Message, ex.ToString());
                System.IO.File.WriteAllText("Data_Error.txt", fx);
            }
            return null;
        }
        #endregion
    }
}
