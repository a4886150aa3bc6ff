/*
 * Keeps user accounts, login state and an application lock in a SQLite file named srt.db, inside
 * the folder read from the FinancialYear setting. StartUP creates that file and its two tables
 * first. Every other method opens its own short-lived connection through OpenConnection, runs its
 * queries and catches any exception, returning false, null or 0. Add, UpdateUser, Password, Remove
 * and the privilege editors first call IsAdmin, and IsAdmin passes anyone while Users is empty.
 * Login marks a row active and stores the name under key.CurrentUser; CurrentUser, Validate and
 * Privilegies read that name back, and LogOut clears it. Failure messages for the caller are left
 * in fx or sx.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Windows;
using generalTools;

namespace LocalLibrary
{
    public class Security
    {
        /// <summary>
        /// Builds the connection string from the FinancialYear setting each time it is called, so a
        /// change to that setting takes effect on the next query. When the setting is blank it
        /// returns null instead of a string.
        /// </summary>
        private string OpenConnection()
        {
            var FinancialYear = Prt2.Get_String(key.FinancialYear);
            if (string.IsNullOrWhiteSpace(FinancialYear))
                return null;
            // For a setting of "FY1" this gives "Data Source = FY1/srt.db". The path is relative,
            // so it resolves against the process's current directory.
            return "Data Source = " + FinancialYear + "/srt.db";
        }

        /// <summary>
        /// Returns true at once when srt.db already exists and is not empty. Otherwise it creates
        /// the schema and the single Security row, then switches the file to WAL journaling. Any
        /// exception along the way makes it return false.
        /// </summary>
        public bool StartUP()
        {
            try
            {
                var file = new FileInfo(Prt2.Get_String(key.FinancialYear) + "/srt.db");
                // && short-circuits, so Length is read only after Exists is confirmed true.
                if (file.Exists && file.Length > 0)
                    return true;

                // FileInfo.Length throws when the file does not exist, and this inner catch
                // swallows that case so creation can go on. A zero-length file is deleted, so the
                // tables below are created in a fresh database.
                try
                { 
                    if(file.Length<=0) 
                      file.Delete();
                }
                catch (Exception) { }

                var conexao = "Data Source=" + Prt2.Get_String(key.FinancialYear) + "/srt.db";

                // Opening this connection creates the file if it is missing. The two CREATE TABLE
                // statements below fail if the tables already exist, and the outer catch then
                // returns false.
                using (var myConnection = new SQLiteConnection(conexao + ";Version=3;New=True;Compress=True;"))
                {
                    myConnection.Open();

                    // creating Table
                    var CreateTable = "CREATE TABLE " + "Users" + " ("
                                      + "Id INTEGER UNIQUE ON CONFLICT FAIL PRIMARY KEY NOT NULL, "
                                      + "UserName VARCHAR UNIQUE ON CONFLICT FAIL, " + "Password VARCHAR, "
                                      + "Privilegies VARCHAR, " + "TryTimes INT, " + "IsActive BOOLEAN);";

                    // Column order matters: Users() reads Id, UserName and IsActive by position
                    // (0, 1 and 5). Because Id is the integer primary key, inserting null gives it
                    // the next row id. The unique UserName makes a duplicate insert fail.
                    using (var cmd = new SQLiteCommand(CreateTable, myConnection))
                    {
                        cmd.ExecuteNonQuery();
                    }

                    // creating Table
                    CreateTable = "CREATE TABLE " + "Security" + " (" + "Lock BOOLEAN, " + "A VARCHAR, " + "B VARCHAR, "
                                  + "C VARCHAR);";
                    // Security is meant to hold one row, seeded just below. LockApp and UnlockApp
                    // update it without a WHERE clause, and IsAppLocked reads only the first row
                    // returned.
                    using (var cmd = new SQLiteCommand(CreateTable, myConnection))
                    {
                        cmd.ExecuteNonQuery();
                    }

                    string Field = "Lock" + "," + "'A'" + "," + "'B'" + "," + "'C'";
                    // A C# bool concatenated into a string becomes "False" or "True", so the SQL
                    // text here reads False,'-','-','-'. The same rendering is used wherever true
                    // or false is concatenated into a query further down.
                    string Values = false + "," + "'-'" + "," + "'-'" + "," + "'-'";

                    var RecordOp = "INSERT INTO " + "Security" + " (" + Field + ") VALUES" + "(" + Values + ");";
                    using (var cmd = new SQLiteCommand(RecordOp, myConnection))
                    {
                        cmd.ExecuteNonQuery();
                    }
                }

                // The journal mode is set after the creation connection is closed. WAL mode is
                // stored in the database file itself, so every later connection opened by
                // OpenConnection uses it.
                using (var connection = new SQLiteConnection(conexao))
                {
                    connection.Open();

                    using (var cmd = new SQLiteCommand("PRAGMA journal_mode=WAL;", connection))
                    {
                        cmd.ExecuteScalar();
                    }
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns a fixed set of minute values in ascending order, starting with 0. A new array is
        /// built on each call, so a caller that changes it does not affect other callers.
        /// </summary>
        public int[] TimeOutMinuts()
        {
            return new[] { 0, 3, 5, 10, 15, 20, 25, 30 };
        }

        /// <summary>
        /// True only when Users has no rows. An error opening or reading the database yields false,
        /// so a broken database does not grant the first-user shortcut in IsAdmin or Add.
        /// </summary>
        private bool IsTheFirstUser()
        {
            try
            {
                using (var myconnection = new SQLiteConnection(OpenConnection()))
                {
                    myconnection.Open();

                    var Read = "SELECT * FROM " + "Users";

                    using (var cmd = new SQLiteCommand(Read, myconnection))
                    using (var data = cmd.ExecuteReader())
                    {
                        if (!data.Read())
                            return true;

                        return false;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Admin-only lookup of a user's stored password. A non-admin caller gets null and the
        /// refusal text in fx. An unknown userName makes Read return false, GetString then throws,
        /// and the catch also returns null.
        /// </summary>
        public string Password(string userName)
        {
            try
            {
                if (!IsAdmin())
                {
                    fx = "Sory dear user!  Only Admin have permision to add users and make changes";
                    return null;
                }

                using (var myconnection = new SQLiteConnection(OpenConnection()))
                {
                    myconnection.Open();

                    var PW = "SELECT Password FROM Users WHERE UserName = @userName";

                    using (var cmd = new SQLiteCommand(PW, myconnection))
                    {
                        cmd.Parameters.AddWithValue("@userName", userName);
                        using (var data = cmd.ExecuteReader())
                        {
                            data.Read();
                            return data.GetString(0);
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
        /// Reads every row of Users and returns the reader's StepCount, which after the drain
        /// equals the number of rows read. For example, three accounts give 3. Any error gives 0.
        /// </summary>
        private int CounttUsers()
        {
            try
            {
                using (var myconnection = new SQLiteConnection(OpenConnection()))
                {
                    myconnection.Open();

                    var Read = "SELECT * FROM Users";

                    using (var cmd = new SQLiteCommand(Read, myconnection))
                    using (var data = cmd.ExecuteReader())
                    {
                        // The empty loop only advances the reader to the end so that StepCount
                        // covers every row.
                        while (data.Read())
                        {
                        }

                        return data.StepCount;
                    }
                }
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Checks the logged-in user. An empty Users table returns true, so the very first account
        /// can be added. Otherwise the name comes from CurrentUser, which requires IsActive to be
        /// true. The user counts as admin if the privilege string contains "Adm;" or, failing that,
        /// "FullAccess;". A user who is not logged in matches neither query and gets false.
        /// </summary>
        public bool IsAdmin()
        {
            try
            {
                if (IsTheFirstUser())
                    return true;

                var User = CurrentUser();

                using (var myconnection = new SQLiteConnection(OpenConnection()))
                {
                    myconnection.Open();

                    // Only the user name is a parameter; the token is a fixed field pasted into a
                    // '%…%' pattern, so the match is a substring test. SQLite's LIKE ignores ASCII
                    // case, so "adm;" would also match.
                    var Select = "SELECT * FROM " + "Users" + " WHERE " + "UserName" + " = " + "@user" + " AND "
                                 + "Privilegies" + " LIKE " + "'%" + isAdministrator + "%'";
                    using (var cmd = new SQLiteCommand(Select, myconnection))
                    {
                        cmd.Parameters.AddWithValue("@user", User);
                        using (var data = cmd.ExecuteReader())
                        {
                            if (data.Read())
                                return true;
                        }
                    }

                    Select = "SELECT * FROM " + "Users" + " WHERE " + "UserName" + " = " + "@user" + " AND "
                             + "Privilegies" + " LIKE " + "'%" + haveFullAcess + "%'";
                    using (var cmd = new SQLiteCommand(Select, myconnection))
                    {
                        cmd.Parameters.AddWithValue("@user", User);
                        using (var data = cmd.ExecuteReader())
                        {
                            if (data.Read())
                                return true;
                        }
                    }
                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Same admin test for a named user, done as one query with OR. It does not require that
        /// user to be active. The empty-table shortcut still returns true for any name.
        /// </summary>
        public bool IsAdmin(string user)
        {
            try
            {
                if (IsTheFirstUser())
                    return true;

                using (var myconnection = new SQLiteConnection(OpenConnection()))
                {
                    myconnection.Open();

                    // The parentheses make the OR apply to the two LIKE tests only, so the
                    // UserName condition holds for both.
                    var Select = "SELECT * FROM " + "Users" + " WHERE " + "UserName" + " = " + "@user" + " AND ("
                                 + "Privilegies" + " LIKE " + "'%" + isAdministrator + "%'" + " OR " + "Privilegies"
                                 + " LIKE " + "'%" + haveFullAcess + "%')";
                    using (var cmd = new SQLiteCommand(Select, myconnection))
                    {
                        cmd.Parameters.AddWithValue("@user", user);
                        using (var data = cmd.ExecuteReader())
                        {
                            if (data.Read())
                                return true;
                        }
                    }
                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Checks one row by Id and accepts only the "Adm;" token, not "FullAccess;".
        /// string.Contains is case-sensitive, unlike the LIKE tests above. A missing Id makes
        /// GetString throw, which returns false. The id is an int, so concatenating it adds only
        /// digits to the SQL.
        /// </summary>
        private bool IsAdmin(int id)
        {
            try
            {
                using (var myconnection = new SQLiteConnection(OpenConnection()))
                {
                    myconnection.Open();

                    var Select = "SELECT Privilegies FROM " + "Users" + " WHERE " + "Id" + " = " + id;

                    using (var cmd = new SQLiteCommand(Select, myconnection))
                    using (var data = cmd.ExecuteReader())
                    {
                        data.Read();
                        return data.GetString(0).Contains(isAdministrator);
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Checks run in this order: admin rights, matching passwords, the single-admin rule, the
        /// first-user upgrade, a duplicate name, then the insert and its History entry. Each
        /// refusal sets fx and returns false; a thrown exception also returns false, without
        /// setting fx.
        /// </summary>
        public bool Add(string userName, string password1, string password2, string privilegies)
        {
            try
            {
                if (!IsAdmin())
                {
                    fx = "Sory dear user!  Only Admin have permision to add users and make changes";
                    return false;
                }

                // string.Compare is culture-sensitive and case-sensitive. It returns 0 only for
                // equal strings, and two nulls also compare equal.
                if (string.Compare(password1, password2) != 0)
                {
                    fx = "Senhas diferentes. As senhas devem ser iguais.";
                    return false;
                }

                // Enforces one holder of "Adm;": if the requested privileges include it and any
                // existing row already has it, the add is refused. A null privilegies throws here
                // and the method returns false.
                if (privilegies.Contains(isAdministrator))
                {
                    using (var myconnection = new SQLiteConnection(OpenConnection()))
                    {
                        myconnection.Open();

                        var Select = "SELECT * FROM " + "Users" + " WHERE " + "Privilegies" + " LIKE " + "'%"
                                     + isAdministrator + "%'";
                        using (var cmd = new SQLiteCommand(Select, myconnection))
                        using (var data = cmd.ExecuteReader())
                        {
                            while (data.Read())
                            {
                            }

                            // After the drain, StepCount is the number of rows that already carry
                            // "Adm;". Any value above 0 blocks a second admin.
                            if (data.StepCount > 0)
                            {
                                fx = "It's only allowed one (1) Admin";
                                return false;
                            }
                        }
                    }
                }

                // The first account always gets both tokens in front of whatever was asked for.
                // For example, "Sales;" becomes "Adm;FullAccess;Sales;".
                if (IsTheFirstUser())
                    privilegies = isAdministrator + haveFullAcess + privilegies;

                using (var myconnection = new SQLiteConnection(OpenConnection()))
                {
                    myconnection.Open();
                    { 
                    // Looking for the name first gives a readable fx message. Otherwise the unique
                    // UserName constraint would make the insert throw, and the method would return
                    // false silently.
                    var Select = "SELECT * FROM " + "Users" + " WHERE " + "UserName" + "=" + "@userName";
                    using (var cmd = new SQLiteCommand(Select, myconnection))
                        {
                            cmd.Parameters.AddWithValue("@userName", userName);
                            using (var data = cmd.ExecuteReader())
                            {
                                if (data.Read())
                                {
                                    fx = "The user '" + userName + "' already exists in the system";
                                    return false;
                                }
                            }
                        }
                    }
                    {
                        // Id is null so SQLite assigns it, TryTimes starts at 0 and IsActive at
                        // False. A new account stays inactive until it logs in through Login.
                        var Record = "INSERT INTO " + "Users" + " (" + "Id" + "," + "UserName" + "," + "Password" + ","
                                     + "Privilegies" + "," + "TryTimes" + "," + "IsActive"
                                     + ") VALUES (null,@userName,@password,@privilegies," + 0
                                     + "," + false + ");";
                        using (var cmd = new SQLiteCommand(Record, myconnection))
                        {
                            cmd.Parameters.AddWithValue("@userName", userName);
                            cmd.Parameters.AddWithValue("@password", password1);
                            cmd.Parameters.AddWithValue("@privilegies", privilegies);
                            cmd.ExecuteNonQuery();

                            // The entry is written only after ExecuteNonQuery succeeds. It records
                            // the new name, the FinancialYear folder and the acting user as
                            // returned by CurrentUser.
                            History.Add("Operação- Segurança- [Usuário " + userName + " foi adicionado]",
                                Prt2.Get_String(key.FinancialYear), CurrentUser());
                            return true;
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
        /// Admin-only password change. The admin refusal writes its message to sx, while a password
        /// mismatch writes fx. The update is then tried up to six times. An UPDATE that matches no
        /// user name is not an error, so it still commits and returns true.
        /// </summary>
        public bool UpdateUser(string userName, string password1, string password2)
        {
            try
            {
                if (!IsAdmin())
                {
                    sx = "Apenas os Administradores tem permição para executar esta acção";
                    return false;
                }

                if (string.Compare(password1, password2) != 0)
                {
                    fx = "Senhas diferentes. As senhas devem ser iguais.";
                    return false;
                }

                // x counts attempts from 1 to s. Each failure increments x and waits 500 ms, so
                // six failures take about 3 seconds before the loop ends and false is returned.
                var x = 1;
                var s = 6;
                while (x <= s)
                {
                    // Each attempt opens a new connection and transaction, so a failed attempt
                    // leaves no open handle behind for the next one.
                    using (var myconnection = new SQLiteConnection(OpenConnection()))
                    {
                        myconnection.Open();
                        var Update = "UPDATE " + "Users" + " SET " + "Password" + " = " + "@password" + " WHERE "
                                     + "UserName" + " = " + "@userName";
                        using (var transaction = myconnection.BeginTransaction())
                        {
                            try
                            {
                                using (var cmd = new SQLiteCommand(Update, myconnection))
                                {
                                    cmd.Parameters.AddWithValue("@password", password1);
                                    cmd.Parameters.AddWithValue("@userName", userName);
                                    cmd.ExecuteNonQuery();
                                    // Commit runs before the History entry, so the new password is
                                    // stored even if logging then throws; the outer catch would
                                    // still return false in that case.
                                    transaction.Commit();
                                    History.Add("Operação- Segurança- [Senha do Usuário " + userName + " foi alterada]",
                                        Prt2.Get_String(key.FinancialYear), CurrentUser());
                                    return true;
                                }
                            }
                            catch (Exception)
                            {
                                if (x > s)
                                {
                                    transaction.Rollback();
                                    return false;
                                }

                                x++;
                                System.Threading.Thread.Sleep(500);
                            }
                        }
                    }
                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Uses the caller's open connection, the one Login is already using, instead of opening
        /// its own. IsActive becomes true only on the row whose name and password both match. The
        /// name is stored under key.CurrentUser only after the commit, so a failed update leaves
        /// the stored login unchanged.
        /// </summary>
        private bool SetActiveUser(SQLiteConnection connection, string user, string password)
        {
            try
            {
                var x = 1;
                var s = 6;
                while (x <= s)
                {
                    var Update = "UPDATE " + "Users" + " SET " + "IsActive" + " = " + true + " WHERE " + "UserName"
                                 + " = " + "@user" + " AND " + "Password" + " = " + "@password";
                    using (var transaction = connection.BeginTransaction())
                    {
                        try
                        {
                            using (var cmd = new SQLiteCommand(Update, connection))
                            {
                                cmd.Parameters.AddWithValue("@user", user);
                                cmd.Parameters.AddWithValue("@password", password);
                                cmd.ExecuteNonQuery();
                                transaction.Commit(); 
                                Prt2.Set_String(key.CurrentUser, user);

                                return true;
                            }
                        }
                        catch (Exception)
                        {
                            if (x > s)
                            {
                                transaction.Rollback();
                                return false;
                            }

                            x++;
                            System.Threading.Thread.Sleep(500);
                        }
                    }
                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Clears IsActive for the given name, retrying up to six times like UpdateUser. A null or
        /// unknown name matches no row, yet the commit still returns true.
        /// </summary>
        private bool UnsetCurrentUser(string user)
        {
            try
            {
                var x = 1;
                var s = 6;
                while (x <= s)
                {
                    using (var myconnection = new SQLiteConnection(OpenConnection()))
                    {
                        myconnection.Open();
                        using (var transaction = myconnection.BeginTransaction())
                        {
                            try
                            {
                                var Update = "UPDATE " + "Users" + " SET " + "IsActive" + " = " + false + " WHERE "
                                             + "UserName" + " = " + "@user";
                                using (var cmd = new SQLiteCommand(Update, myconnection))
                                {
                                    cmd.Parameters.AddWithValue("@user", user);
                                    cmd.ExecuteNonQuery();
                                    transaction.Commit();
                                    return true;
                                }
                            }
                            catch (Exception)
                            {
                                if (x > s)
                                {
                                    transaction.Rollback();
                                    return false;
                                }

                                x++;
                                System.Threading.Thread.Sleep(500);
                            }
                        }
                    }
                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the stored name and confirms that its row has IsActive true, then returns the name
        /// as the database holds it. It returns null when no name is stored, the row is inactive,
        /// the row is missing or any error occurs. So a user still stored locally but marked
        /// inactive counts as logged out.
        /// </summary>
        public string CurrentUser()
        {
            try
            {
                var Username = Prt2.Get_String(key.CurrentUser);

                using (var myconnection = new SQLiteConnection(OpenConnection()))
                {
                    myconnection.Open();

                    var Select = "SELECT " + "UserName" + " FROM " + "Users" + " WHERE " + "UserName" + " = "
                                 + "@user" + " AND " + "IsActive" + " = " + true;

                    using (var cmd = new SQLiteCommand(Select, myconnection))
                    {
                        cmd.Parameters.AddWithValue("@user", Username);
                        using (var data = cmd.ExecuteReader())
                        {
                            data.Read();

                            return data.GetString(0);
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
        /// Returns the IsActive column for the stored name. When no row matches, Read returns false
        /// and GetBoolean throws, so the result is false.
        /// </summary>
        public bool Validate()
        {
            try
            { 
                var Username = Prt2.Get_String(key.CurrentUser);

                using (var myconnection = new SQLiteConnection(OpenConnection()))
                {
                    myconnection.Open();

                    var Select = "SELECT " + "IsActive" + " FROM " + "Users" + " WHERE " + "UserName" + " = "
                                 + "@user";
                    using (var cmd = new SQLiteCommand(Select, myconnection))
                    {
                        cmd.Parameters.AddWithValue("@user", Username);
                        using (var data = cmd.ExecuteReader())
                        {
                            data.Read();
                            return data.GetBoolean(0) != false;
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
        /// Admin-only. Appends one token and its terminating ";" to the user's current privilege
        /// string. The read and the update run in the same transaction, so both happen on one
        /// connection. This is retried up to six times with 500 ms pauses.
        /// </summary>
        public bool AddNewPrivilegies(string user, string newPrivilegies)
        {
            try
            {
                if (!IsAdmin())
                {
                    fx = "Invalid operation";
                    return false;
                }

                var x = 1;
                var s = 6;
                while (x <= s)
                {
                    using (var myconnection = new SQLiteConnection(OpenConnection()))
                    {
                        myconnection.Open();
                        using (var transaction = myconnection.BeginTransaction())
                        {
                            try
                            {
                                var Select = "SELECT " + "Privilegies" + " FROM " + "Users" + " WHERE " + "UserName"
                                             + " = " + "@user";
                                using (var cmd = new SQLiteCommand(Select, myconnection))
                                {
                                    cmd.Parameters.AddWithValue("@user", user);
                                    using (var data = cmd.ExecuteReader())
                                    {
                                        data.Read();
                                        // The caller passes the token without its semicolon. For
                                        // example, an existing "Sales;" plus "Stock" gives
                                        // "Sales;Stock;". From here on, newPrivilegies holds the
                                        // whole combined string.
                                        newPrivilegies = data.GetString(0) + newPrivilegies + ";";
                                    }
                                }

                                var Update = "UPDATE " + "Users" + " SET " + "Privilegies" + " = " + "@privilegies"
                                             + " WHERE " + "UserName" + " = " + "@user";

                                using (var cmd = new SQLiteCommand(Update, myconnection))
                                {
                                    cmd.Parameters.AddWithValue("@privilegies", newPrivilegies);
                                    cmd.Parameters.AddWithValue("@user", user);
                                    cmd.ExecuteNonQuery();
                                    transaction.Commit();
                                    // Because newPrivilegies was reassigned above, the log line
                                    // shows the user's full privilege string, not only the token
                                    // that was added.
                                    History.Add("Operação- Segurança- [Privilegio de " + newPrivilegies
                                                + " foram consedidos ao usuário " + user + "]",
                                        Prt2.Get_String(key.FinancialYear), CurrentUser());
                                    return true;
                                }
                            }
                            catch (Exception)
                            {
                                if (x > s)
                                {
                                    transaction.Rollback();
                                    return false;
                                }

                                x++;
                                System.Threading.Thread.Sleep(500);
                            }
                        }
                    }
                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Admin-only. Removes every occurrence of the token followed by ";" from the user's
        /// privilege string. Unlike AddNewPrivilegies, it writes no History entry.
        /// </summary>
        public bool RemovePrivilegy(string user, string privilegy)
        {
            try
            {
                if (!IsAdmin())
                {
                    fx = "Invalid operation";
                    return false;
                }

                string newPrivilegies = null;
                var x = 1;
                var s = 6;
                while (x <= s)
                {
                    using (var myconnection = new SQLiteConnection(OpenConnection()))
                    {
                        myconnection.Open();
                        using (var transaction = myconnection.BeginTransaction())
                        {
                            try
                            {
                                var Select = "SELECT " + "Privilegies" + " FROM " + "Users" + " WHERE " + "UserName"
                                             + " = " + "@user";
                                using (var cmd = new SQLiteCommand(Select, myconnection))
                                {
                                    cmd.Parameters.AddWithValue("@user", user);
                                    using (var data = cmd.ExecuteReader())
                                    {
                                        data.Read();
                                        // Replace matches plain substrings. For example, removing
                                        // "Sales" from "Adm;Sales;" leaves "Adm;". A token that is
                                        // not present leaves the string as it was, and the update
                                        // still commits.
                                        newPrivilegies = data.GetString(0).Replace(privilegy + ";", "");
                                    }
                                }

                                var Update = "UPDATE " + "Users" + " SET " + "Privilegies" + " = " + "@privilegies"
                                             + " WHERE " + "UserName" + " = " + "@user";

                                using (var cmd = new SQLiteCommand(Update, myconnection))
                                {
                                    cmd.Parameters.AddWithValue("@privilegies", newPrivilegies);
                                    cmd.Parameters.AddWithValue("@user", user);
                                    cmd.ExecuteNonQuery();
                                    transaction.Commit();
                                    return true;
                                }
                            }
                            catch (Exception)
                            {
                                if (x > s)
                                {
                                    transaction.Rollback();
                                    return false;
                                }

                                x++;
                                System.Threading.Thread.Sleep(500);
                            }
                        }
                    }
                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the privilege string of the logged-in user as resolved by CurrentUser. It
        /// returns null when nobody is active or on any error.
        /// </summary>
        public string Privilegies()
        {
            try
            {
                var User = CurrentUser();

                using (var myconnection = new SQLiteConnection(OpenConnection()))
                {
                    myconnection.Open();

                    var Select = "SELECT Privilegies FROM " + "Users" + " WHERE " + "UserName" + " = " + "@user";
                    using (var cmd = new SQLiteCommand(Select, myconnection))
                    {
                        cmd.Parameters.AddWithValue("@user", User);
                        using (var data = cmd.ExecuteReader())
                        {
                            data.Read();

                            return data.GetString(0);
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
        /// Returns the privilege string of any named user, active or not. An unknown name gives
        /// null.
        /// </summary>
        public string Privilegies(string user)
        {
            try
            {
                using (var myconnection = new SQLiteConnection(OpenConnection()))
                {
                    myconnection.Open();

                    var Select = "SELECT Privilegies FROM " + "Users" + " WHERE " + "UserName" + " = " + "@user";
                    using (var cmd = new SQLiteCommand(Select, myconnection))
                    {
                        cmd.Parameters.AddWithValue("@user", user);
                        using (var data = cmd.ExecuteReader())
                        {
                            data.Read();

                            return data.GetString(0);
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
        /// Requires an exact match on both name and password; SQLite's default = comparison on text
        /// is case-sensitive. On success it writes History and then returns SetActiveUser's result.
        /// On failure it sets fx and logs the attempted user name.
        /// </summary>
        public bool Login(string user, string password)
        {
            try
            {
                using (var myconnection = new SQLiteConnection(OpenConnection()))
                {
                    myconnection.Open();
                    var Select = "SELECT * FROM " + "Users" + " WHERE " + "UserName" + "=" + "@user" + " AND "
                                 + "Password"
                                 + "=" + "@password";

                    using (var cmd = new SQLiteCommand(Select, myconnection))
                    {
                        cmd.Parameters.AddWithValue("@user", user);
                        cmd.Parameters.AddWithValue("@password", password);
                        using (var data = cmd.ExecuteReader())
                        {
                            if (data.Read())
                            {
                                // This runs before SetActiveUser, so the acting user recorded here
                                // is whoever was active before this login, or null.
                                History.Add("Logged Into the system", Prt2.Get_String(key.FinancialYear), CurrentUser());
                                return SetActiveUser(myconnection, user, password);
                            }

                            fx = "Access denied";
                            History.Add("Tryed to Log Into the system using USER: " + user,
                                Prt2.Get_String(key.FinancialYear), CurrentUser());
                            return false;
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
        /// Sets Lock on every Security row. It returns true even if the table has no row to update.
        /// </summary>
        public bool LockApp()
        {
            try
            {
                using (var myconnection = new SQLiteConnection(OpenConnection()))
                {
                    myconnection.Open();

                    var Update = "UPDATE " + "Security" + " SET " + "Lock" + " = " + true;
                    using (var cmd = new SQLiteCommand(Update, myconnection))
                    {
                        cmd.ExecuteNonQuery();
                        return true;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Turns IsAppLocked into a display label.
        /// </summary>
        public string SecurityStatus()
        {
            return IsAppLocked() ? "Security Activated" : "Security Deactivated";
        }

        /// <summary>
        /// Builds a new Properts instance just to check that FinancialYear is set; without it the
        /// result is false. A database with no accounts is unlocked and reported as unlocked, so it
        /// can never stay locked with nobody able to log in. Otherwise the result is the Lock value
        /// of the first Security row.
        /// </summary>
        public bool IsAppLocked()
        {
            try
            {
                generalTools.Properts prt = new generalTools.Properts();

                if (string.IsNullOrWhiteSpace(prt.Get_String(key.FinancialYear)))
                    return false;

                using (var myconnection = new SQLiteConnection(OpenConnection()))
                {
                    myconnection.Open();
                    var Select = "SELECT * FROM " + "Users";
                    using (var cmd = new SQLiteCommand(Select, myconnection))
                    using (var data = cmd.ExecuteReader())
                    {
                        if (!data.Read())
                        {
                            UnlockApp();
                            return false;
                        }
                    }

                    // Reached only when at least one account exists. A missing Security row makes
                    // GetBoolean throw, and the catch returns false.
                    Select = "SELECT Lock FROM " + "Security";
                    using (var cmd = new SQLiteCommand(Select, myconnection))
                    using (var data = cmd.ExecuteReader())
                    {
                        data.Read();
                        if (data.GetBoolean(0))
                            return true;

                        return false;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Clears Lock on every Security row. It is called from IsAppLocked and Remove whenever
        /// Users turns out to be empty.
        /// </summary>
        public bool UnlockApp()
        {
            try
            {
                using (var myconnection = new SQLiteConnection(OpenConnection()))
                {
                    myconnection.Open();

                    var Update = "UPDATE " + "Security" + " SET " + "Lock" + " = " + false;
                    using (var cmd = new SQLiteCommand(Update, myconnection))
                    {
                        cmd.ExecuteNonQuery();
                        return true;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Same mapping as SecurityStatus, but its inactive label is spelled differently. A caller
        /// comparing the returned text must use the matching method.
        /// </summary>
        public string SecurityState()
        {
            return IsAppLocked() ? "Security Activated" : "Security Deativated";
        }

        /// <summary>
        /// The name has to be read before the key is removed, because CurrentUser looks it up
        /// through that key. If the user was not active, loggedUser is null and the database update
        /// matches no row.
        /// </summary>
        public bool LogOut()
        {
            var loggedUser = CurrentUser();
            Prt2.Remove(key.CurrentUser); 
            return UnsetCurrentUser(loggedUser);
        }

        /// <summary>
        /// Resets TryTimes to 0 for the named user. It returns true even when no row matches.
        /// </summary>
        public bool Reativation(string user)
        {
            try
            {
                using (var myconnection = new SQLiteConnection(OpenConnection()))
                {
                    myconnection.Open();
                    var Update = "UPDATE " + "Users" + " SET " + "TryTimes" + " = " + 0 + " WHERE " + "UserName" + " = "
                                 + "@user";

                    using (var cmd = new SQLiteCommand(Update, myconnection))
                    {
                        cmd.Parameters.AddWithValue("@user", user);
                        cmd.ExecuteNonQuery();

                        return true;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Increments TryTimes by one within a single transaction, for example 2 to 3, retrying up
        /// to six times. An unknown user makes Read return false and GetInt32 throw on every
        /// attempt, so false comes back after about 3 seconds of pauses.
        /// </summary>
        public bool Canselation(string user)
        {
            try
            {
                var tryTimes = 0;

                var x = 1;
                var s = 6;
                while (x <= s)
                {
                    using (var myconnection = new SQLiteConnection(OpenConnection()))
                    {
                        myconnection.Open();
                        using (var transaction = myconnection.BeginTransaction())
                        {
                            try
                            {
                                var Select = "SELECT " + "TryTimes" + " FROM " + "Users" + " WHERE " + "UserName"
                                             + " = " + "@user";
                                using (var cmd = new SQLiteCommand(Select, myconnection))
                                {
                                    cmd.Parameters.AddWithValue("@user", user);
                                    using (var data = cmd.ExecuteReader())
                                    {
                                        data.Read();
                                        tryTimes = data.GetInt32(0) + 1;
                                    }
                                }

                                // tryTimes is an int computed above, so concatenating it puts only
                                // a number into the SQL; the user name stays a parameter.
                                var Update = "UPDATE " + "Users" + " SET " + "TryTimes" + " = " + tryTimes + " WHERE "
                                             + "UserName" + " = " + "@user";

                                using (var cmd = new SQLiteCommand(Update, myconnection))
                                {
                                    cmd.Parameters.AddWithValue("@user", user);
                                    cmd.ExecuteNonQuery();
                                    transaction.Commit();
                                    return true;
                                }
                            }
                            catch (Exception)
                            {
                                if (x > s)
                                {
                                    transaction.Rollback();
                                    return false;
                                }

                                x++;
                                System.Threading.Thread.Sleep(500);
                            }
                        }
                    }
                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Admin-only delete by Id. An account holding "Adm;" cannot be removed while more than one
        /// account exists. After the delete, an empty Users table triggers UnlockApp.
        /// </summary>
        public bool Remove(int id)
        {
            try
            {
                if (!IsAdmin())
                {
                    fx = "Sory dear user! Only Admin have permision to add users and make changes";
                    return false;
                }

                // With three accounts, the admin's Id is refused. With one account left,
                // CounttUsers returns 1, so even the admin can be deleted, which empties the
                // table.
                if (IsAdmin(id) && CounttUsers() > 1)
                {
                    // Unlike the other refusals, this one shows a message box rather than setting
                    // fx. Its caption comes from system.PosWare.
                    MessageBox.Show("Operation dinied", system.PosWare.ToString(), MessageBoxButton.OK,
                        MessageBoxImage.Hand);
                    return false;
                }

                using (var myconnection = new SQLiteConnection(OpenConnection()))
                {
                    myconnection.Open();

                    // The Id is quoted as text, but SQLite applies the integer affinity of the Id
                    // column to the comparison, so '5' still matches row 5.
                    var Query = "DELETE FROM " + "Users" + " WHERE " + "Id" + " = " + "'" + id + "'";
                    using (var cmd = new SQLiteCommand(Query, myconnection))
                    {
                        cmd.ExecuteNonQuery();
                    }

                    Query = "SELECT * FROM " + "Users";
                    using (var cmd = new SQLiteCommand(Query, myconnection))
                    using (var data = cmd.ExecuteReader())
                    {
                        // Once no accounts remain, the lock is cleared so the next start is not
                        // blocked.
                        if (!data.Read())
                            UnlockApp();
                    }
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes every row in Users and leaves the Security row alone. The next IsAppLocked call
        /// then sees an empty table and unlocks the app itself.
        /// </summary>
        public bool Erase()
        {
            try
            {
                using (var myconnection = new SQLiteConnection(OpenConnection()))
                {
                    myconnection.Open();

                    var erase = "DELETE FROM " + "Users";

                    using (var cmd = new SQLiteCommand(erase, myconnection))
                    {
                        cmd.ExecuteNonQuery();
                        return true;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Builds one Security_ per Users row, reading columns by position: 0 for Id, 1 for
        /// UserName and 5 for IsActive. The IsActive flag becomes the label "ACTIVO" or "Inactivo".
        /// Any error returns null rather than a partial list.
        /// </summary>
        public List<Security_> Users()
        {
            try
            {
                var Lista = new List<Security_>();

                using (var myconnection = new SQLiteConnection(OpenConnection()))
                {
                    myconnection.Open();

                    var Select = "SELECT * FROM " + "Users";

                    using (var cmd = new SQLiteCommand(Select, myconnection))
                    using (var data = cmd.ExecuteReader())
                    {
                        while (data.Read())
                        {
                            string estado = null;

                            if (data.GetBoolean(5))
                                estado = "ACTIVO";
                            else
                                estado = "Inactivo";

                            Lista.Add(new Security_
                            {
                                Ordem = data.GetInt32(0),
                                Nomes__de__Usuários = data.GetString(1),
                                Estado__Atual = estado
                            });
                        }
                    }
                }

                return Lista;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Holds the last failure message set by Add, Password, UpdateUser, AddNewPrivilegies,
        /// RemovePrivilegy, Remove and Login. No method clears it on success, so it can still hold
        /// text from an earlier call.
        /// </summary>
        public string fx;
        /// <summary>
        /// Written only by UpdateUser's admin refusal.
        /// </summary>
        public string sx;

        /// <summary>
        /// Both tokens end in ";" to match how privilege strings are built, and every check on them
        /// is a substring test, whether LIKE or Contains.
        /// </summary>
        private string isAdministrator = "Adm;";
        private string haveFullAcess = "FullAccess;";
        /// <summary>
        /// Each Security instance has its own Properts object. It is used to read FinancialYear and
        /// to read, write and remove key.CurrentUser.
        /// </summary>
        private Properts Prt2 = new Properts();
        public SQLiteDataReader loader;
        private SQLiteCommand Cmd;
        private SQLiteConnection Conn;

        /// <summary>
        /// The row shape returned by Users(). Ordem carries the Id, Nomes__de__Usuários the user
        /// name and Estado__Atual the activity label.
        /// </summary>
        public class Security_
        {
            public int Ordem { get; set; }
            public string Nomes__de__Usuários { get; set; }
            public string Estado__Atual { get; set; }
        }
    }
}
