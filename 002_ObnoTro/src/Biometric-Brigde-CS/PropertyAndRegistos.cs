/*
 * Keeps two SQLite-file stores in the working directory: prt.db holds named settings in one
 * Properties table with a string, an integer and a boolean column per name, and reg.db holds dated
 * worker records flagged by activity kind. Both classes follow one pattern: most methods call
 * Open, which first runs Reset to close the previous command, reader and connection, then opens a
 * fresh connection, runs one statement and ends with Reset, which records the outcome in sx and
 * fx. Failures are caught and reported by a false, null, 0 or empty result, with the exception
 * message in sx and its full text in fx. Queries on a new machine fail until StartUP has created
 * the table.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using generalTools;

namespace GeneralLibrary
{
    /// <summary>
    /// Settings store keyed by PropertyName. The Set methods delete any rows with the name before
    /// inserting, so a name written through them has one row, and its value sits in the column that
    /// matches the setter that wrote it.
    /// </summary>
    public class Property
    {
        /// <summary>
        /// Full exception text, from ToString and including the stack trace, of the last failed
        /// call; null after a success and an empty string while Open runs.
        /// </summary>
        public string fx;
        /// <summary>
        /// Short exception message of the last failed call, under the same rules as fx; callers
        /// check it to tell a real 0, false or null result from a failure.
        /// </summary>
        public string sx;
        /// <summary>
        /// Reader of the last Get query. Reset closes it but keeps the reference, so it can only be
        /// read between ExecuteReader and the following Reset.
        /// </summary>
        public SQLiteDataReader loader;

        private Tools Tool = new Tools();
        /// <summary>
        /// Shared by all methods of the instance and replaced on each call; Reset disposes whatever
        /// they hold at that moment.
        /// </summary>
        private SQLiteCommand Cmd;
        private SQLiteConnection Conn;

        /// <summary>
        /// Closes the previous command, reader and connection through Reset and clears sx and fx to
        /// empty strings before connecting. Callers ignore its return value.
        /// </summary>
        private bool Open()
        {
            try
            {
                Reset("", "");
                Conn = new SQLiteConnection(@"Data Source=prt.db");
                Conn.Open();
                return true;
            }
            catch (System.Exception Erro)
            {
                Reset(Erro.Message, Erro.ToString());
                return false;
            }
        }
        /// <summary>
        /// Returns true at once when prt.db exists and is non-empty, without checking that the
        /// Properties table is inside. Otherwise it removes a zero-length file, creates the
        /// database and the table, and writes the default settings. The defaults are also attempted
        /// when creation throws.
        /// </summary>
        public bool StartUP()
        {
            try
            {
                FileInfo file = new FileInfo(@"prt.db");

                if (file.Exists && file.Length > 0)
                {
                    return true;
                }

                // FileInfo.Length throws FileNotFoundException when the file is absent, so the
                // empty catch covers the missing case and only a zero-length file is deleted.
                try { if (!(file.Length > 0)) file.Delete(); } catch (System.Exception) { }

                Conn = new SQLiteConnection(@"Data Source=prt.db;Version=3;New=True;Compress=True;");
                Conn.Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "CREATE TABLE Properties (PropertyName VARCHAR, ValueString VARCHAR, ValueInt INT, ValueBoolean BOOLEAN);";
                Cmd.ExecuteNonQueryAsync();
                Reset(null, null);

                SetDefaultsProperties();

                return true;
            }
            catch (System.Exception Erro)
            {
                SetDefaultsProperties();
                Reset(Erro.Message, Erro.ToString());
                return false;
            }
        }

        /// <summary>
        /// Writes the initial settings through Set_String, so each one replaces any row of the same
        /// name, and null values are stored as empty strings. When this returns, sx and fx reflect
        /// only the last write. Any exception is swallowed.
        /// </summary>
        private void SetDefaultsProperties()
        {
            try
            {
                LocalTools tool = new LocalTools();

                Set_String("AutoBackUp", null);
                Set_String("Token", null);

                Set_String("Currency", "MT ");
                Set_String("SelCode", tool.TagNumber("S"));
                Set_String("CotactionCode", tool.TagNumber("C"));
                Set_String("CompanyName", null);
                Set_String("Nuit", null);
                Set_String("Address", null);
                Set_String("Tel", null);
                Set_String("Email", null);
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// Deletes any row with this name, then inserts a fresh one holding the string in
        /// ValueString, -999 in ValueInt and null in ValueBoolean. The delete and the insert run on
        /// separate connections, so the old value is already gone if the insert fails. A null name
        /// or value is stored as an empty string.
        /// </summary>
        public bool Set_String(string name, string value)
        {
            try
            {
                Remove(name);
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "INSERT INTO Properties (PropertyName,ValueString,ValueInt,ValueBoolean)" +
                                                 "VALUES(@name,@value,-999,null);";
                Cmd.Parameters.AddWithValue("@name", name ?? "");
                Cmd.Parameters.AddWithValue("@value", value ?? "");
                Cmd.ExecuteNonQuery();
                Reset(null, null);
                return true;
            }
            catch (System.Exception Erro)
            {
                Reset(Erro.Message, Erro.ToString());
                return false;
            }
        }
        public bool Set_Int(string name, int value)
        {
            try
            {
                Remove(name);
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "INSERT INTO Properties (PropertyName,ValueString,ValueInt,ValueBoolean)" +
                                                "VALUES(@name,'-'," + value + ",null);";
                Cmd.Parameters.AddWithValue("@name", name ?? "");
                Cmd.ExecuteNonQuery();
                Reset(null, null);
                return true;
            }
            catch (System.Exception Erro) { File.WriteAllText("aaa.tx", Erro.ToString()); Reset(Erro.Message, Erro.ToString()); return false; }
        }
        public bool Set_Bool(string name, bool value)
        {
            try
            {
                Remove(name);
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "INSERT INTO Properties (PropertyName,ValueString,ValueInt,ValueBoolean)" +
                                                "VALUES(@name,null,-999," + value + ");";
                Cmd.Parameters.AddWithValue("@name", name ?? "");
                Cmd.ExecuteNonQuery();
                Reset(null, null);
                return true;
            }
            catch (System.Exception Erro) { Reset(Erro.Message, Erro.ToString()); return false; }
        }

        /// <summary>
        /// Reads ValueString (column 1) of the first row whose name matches. With no match there is
        /// no current row, so reading the column fails and null is returned with sx set. A stored
        /// empty string comes back as "", which is how null values written by Set_String return.
        /// </summary>
        public string Get_String(string property)
        {
            try
            {
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Properties WHERE PropertyName = @property";
                Cmd.Parameters.AddWithValue("@property", property ?? "");
                loader = Cmd.ExecuteReader();
                loader.Read();
                string output = loader.GetString(1);
                // Reset runs only after the value has been copied, because it closes loader and
                // the connection.
                Reset(null, null);
                return output;
            }
            catch (System.Exception erro)
            {
                Reset(erro.Message, erro.ToString());
                return null;
            }
        }
        /// <summary>
        /// Reads ValueInt (column 2). A missing name yields 0 with sx set, and a property written
        /// by Set_String or Set_Bool yields the -999 placeholder. Callers can tell these apart from
        /// real values only by sx and by that sentinel.
        /// </summary>
        public int Get_Int(string property)
        {
            try
            {
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Properties WHERE PropertyName = @property";
                Cmd.Parameters.AddWithValue("@property", property ?? "");
                loader = Cmd.ExecuteReader();
                loader.Read();
                int output = loader.GetInt32(2);
                Reset(null, null);
                return output;
            }
            catch (System.Exception erro)
            {
                Reset(erro.Message, erro.ToString());
                return 0;
            }
        }
        /// <summary>
        /// Reads ValueBoolean (column 3). It returns false both for a stored false and for any
        /// failure, so a non-null sx is the only sign of a missing property.
        /// </summary>
        public bool Get_Bool(string property)
        {
            try
            {
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Properties WHERE PropertyName = @property";
                Cmd.Parameters.AddWithValue("@property", property ?? "");
                loader = Cmd.ExecuteReader();
                loader.Read();
                bool output = loader.GetBoolean(3);
                Reset(null, null);
                return output;
            }
            catch (System.Exception erro)
            {
                Reset(erro.Message, erro.ToString());
                return false;
            }
        }

        /// <summary>
        /// Changes ValueString only on existing rows. When no row has the name, nothing is inserted
        /// and the method still returns true. Unlike Set_String it keeps the other columns, and it
        /// changes every row that has the name.
        /// </summary>
        public bool Update_String(string name, string value)
        {
            try
            {
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "UPDATE Properties SET ValueString = @value WHERE PropertyName = @name";
                Cmd.Parameters.AddWithValue("@value", value ?? "");
                Cmd.Parameters.AddWithValue("@name", name ?? "");
                Cmd.ExecuteNonQuery();
                Reset(null, null);
                return true;
            }
            catch (System.Exception Erro) { Reset(Erro.Message, Erro.ToString()); return false; }
        }
        /// <summary>
        /// value is written into the SQL text, so 7 gives SET ValueInt = 7. As with Update_String,
        /// a missing name changes nothing and still returns true.
        /// </summary>
        public bool Update_Int(string name, int value)
        {
            try
            {
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "UPDATE Properties SET ValueInt = " + value + " WHERE PropertyName = @name";
                Cmd.Parameters.AddWithValue("@name", name ?? "");
                Cmd.ExecuteNonQuery();
                Reset(null, null);
                return true;
            }
            catch (System.Exception Erro) { Reset(Erro.Message, Erro.ToString()); return false; }
        }
        /// <summary>
        /// The bool is written as True or False in the SQL text, and ValueString and ValueInt keep
        /// their values.
        /// </summary>
        public bool Update_Bool(string name, bool value)
        {
            try
            {
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "UPDATE Properties SET ValueBoolean = " + value + " WHERE PropertyName = @name";
                Cmd.Parameters.AddWithValue("@name", name ?? "");
                Cmd.ExecuteNonQuery();
                Reset(null, null);
                return true;
            }
            catch (System.Exception Erro) { Reset(Erro.Message, Erro.ToString()); return false; }
        }

        /// <summary>
        /// Deletes every row with the name, and deleting an absent name succeeds. The Set methods
        /// call this first, so each of them opens two connections in turn.
        /// </summary>
        public bool Remove(string name)
        {
            try
            {
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "DELETE FROM Properties WHERE PropertyName = @name";
                Cmd.Parameters.AddWithValue("@name", name ?? "");
                Cmd.ExecuteNonQuery();
                Reset(null, null);
                return true;
            }
            catch (System.Exception Erro) { Reset(Erro.Message, Erro.ToString()); return false; }
        }
        /// <summary>
        /// Empties the Properties table but keeps the table itself, so later Get calls report
        /// failure until values are set again.
        /// </summary>
        public bool Erase()
        {
            try
            {
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "DELETE FROM Properties";
                Cmd.ExecuteNonQuery();
                Reset(null, null);
                return true;
            }
            catch (System.Exception Erro) { Reset(Erro.Message, Erro.ToString()); return false; }
        }

        /// <summary>
        /// Records the outcome, then closes the command, reader and connection in that order, each
        /// in its own try so one failure does not skip the rest. Passing null, null marks success,
        /// while Open passes empty strings. The fields keep their references after disposal until
        /// the next call replaces them.
        /// </summary>
        private void Reset(string xshort, string xfull)
        {
            this.fx = xfull;
            this.sx = xshort;
            try { if (Cmd != null) Cmd.Reset(); } catch (System.Exception) { }
            try { if (Cmd != null) Cmd.Dispose(); } catch (System.Exception) { }
            try { if (loader != null) loader.Close(); } catch (System.Exception) { }
            try { if (Conn != null) Conn.Close(); } catch (System.Exception) { }
            try { if (Conn != null) Conn.Dispose(); } catch (System.Exception) { }
        }
    }
    /// <summary>
    /// Stores one row per record in reg.db, identified by an Id that SQLite assigns when Add
    /// inserts null into the INTEGER PRIMARY KEY column. Activity kinds are separate boolean
    /// columns. The same codes "1" to "5" select the column in Load, the row layout in Display and
    /// the label in ActiveActivities.
    /// </summary>
    public class Registos
    {
        public string fx;
        public string sx;
        public SQLiteDataReader loader;

        private Tools Tool = new Tools();
        private Property Prt = new Property();
        private SQLiteCommand Cmd;
        private SQLiteConnection Conn;

        /// <summary>
        /// Uses the same connect pattern as Property.Open, on reg.db.
        /// </summary>
        private bool Open()
        {
            try
            {
                Reset("", "");
                Conn = new SQLiteConnection(@"Data Source=reg.db");
                Conn.Open();
                return true;
            }
            catch (System.Exception Erro)
            {
                Reset(Erro.Message, Erro.ToString());
                return false;
            }
        }

        /// <summary>
        /// Does the same cleanup as Property.Reset. It is also what closes the reader that Load
        /// leaves open.
        /// </summary>
        private void Reset(string xshort, string xfull)
        {
            this.fx = xfull;
            this.sx = xshort;
            try { if (Cmd != null) Cmd.Reset(); } catch (System.Exception) { }
            try { if (Cmd != null) Cmd.Dispose(); } catch (System.Exception) { }
            try { if (loader != null) loader.Close(); } catch (System.Exception) { }
            try { if (Conn != null) Conn.Close(); } catch (System.Exception) { }
            try { if (Conn != null) Conn.Dispose(); } catch (System.Exception) { }
        }
        /// <summary>
        /// Creates reg.db and its table only when the file is missing or empty, and returns true at
        /// once otherwise. A failure also overwrites exception/StartUP.txt with the exception text.
        /// Unlike Property.StartUP, it writes no default rows.
        /// </summary>
        public bool StartUP()
        {
            try
            {
                FileInfo file = new FileInfo(@"reg.db");

                if (file.Exists && file.Length > 0)
                {
                    return true;
                }

                try { if (!(file.Length > 0)) file.Delete(); } catch (System.Exception) { }

                Conn = new SQLiteConnection(@"Data Source=reg.db;Version=3;New=True;Compress=True;");
                Conn.Open();
                Cmd = Conn.CreateCommand();
                // The column order fixes the reader indices used in Display: 0 Id, 1 WorkerCode,
                // 11 MatterStartDate, 12 MatterEndDate, 13 StartTime, 14 EndTime, 15
                // Justification.
                Cmd.CommandText = "CREATE TABLE Registos (Id INTEGER UNIQUE ON CONFLICT FAIL PRIMARY KEY NOT NULL, WorkerCode VARCHAR, Presencas BOOLEAN, Ferias BOOLEAN, Doensa BOOLEAN, Despensa BOOLEAN, HorasExtras BOOLEAN, Bonus BOOLEAN, B BOOLEAN, C BOOLEAN, D BOOLEAN, MatterStartDate VARCHAR, MatterEndDate VARCHAR, StartTime VARCHAR, EndTime VARCHAR, Justification VARCHAR, SYSTEM_DETAILS VARCHAR, RegistDate VARCHAR, RegistDTime VARCHAR);";
                Cmd.ExecuteNonQuery();
                Reset(null, null);
                return true;
            }
            catch (System.Exception Erro)
            {
                Reset(Erro.Message, Erro.ToString());
                File.WriteAllText("exception/StartUP.txt", Erro.ToString());
                return false;
            }
        }
        /// <summary>
        /// Inserts one record with a new Id. The six flags are written as True or False in the SQL
        /// text, B, C and D are always False, and SYSTEM_DETAILS is always '---'. Blank
        /// justification, end date and times become "-", while matterStartDate only changes from
        /// null to an empty string. A failure returns false and overwrites exception/Add.txt.
        /// </summary>
        public bool Add(string workerCode, bool presencas, bool ferias, bool doensa, bool despensa, bool horasExtras, bool Bonus, string matterStartDate, string matterEndDate, string StartTime, string EndTime, string justification)
        {
            try
            {
                // This local Tools instance hides the Tool field for the rest of the method; it
                // supplies the registration date and time at insert.
                Tools Tool = new Tools();

                if (string.IsNullOrWhiteSpace(justification))
                {
                    justification = "-";
                }
                if (string.IsNullOrWhiteSpace(matterEndDate))
                {
                    matterEndDate = "-";
                }
                if (string.IsNullOrWhiteSpace(StartTime))
                {
                    StartTime = "-";
                }
                if (string.IsNullOrWhiteSpace(EndTime))
                {
                    EndTime = "-";
                }

                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "INSERT INTO Registos (Id,WorkerCode,Presencas,Ferias,Doensa,Despensa,HorasExtras,Bonus,B,C,D,MatterStartDate,MatterEndDate,StartTime,EndTime,Justification,SYSTEM_DETAILS,RegistDate,RegistDTime)" +
                                              "VALUES" +
                                              "(null,@workerCode," + presencas.ToString() + "," + ferias.ToString() + "," + doensa.ToString() + "," + despensa.ToString() + "," + horasExtras.ToString() + "," + Bonus.ToString() + "," + false.ToString() + "," + false.ToString() + "," + false.ToString() + ",@matterStartDate,@matterEndDate,@startTime,@endTime,@justification,'---',@registDate,@registTime);";
                Cmd.Parameters.AddWithValue("@workerCode", workerCode ?? "");
                Cmd.Parameters.AddWithValue("@matterStartDate", matterStartDate ?? "");
                Cmd.Parameters.AddWithValue("@matterEndDate", matterEndDate);
                Cmd.Parameters.AddWithValue("@startTime", StartTime);
                Cmd.Parameters.AddWithValue("@endTime", EndTime);
                Cmd.Parameters.AddWithValue("@justification", justification);
                Cmd.Parameters.AddWithValue("@registDate", Tool.CurrentDate() ?? "");
                Cmd.Parameters.AddWithValue("@registTime", Tool.CurrentTime() ?? "");
                Cmd.ExecuteNonQuery();
                Reset(null, null);
                return true;
            }
            catch (System.Exception Erro)
            {
                Reset(Erro.Message, Erro.ToString());
                File.WriteAllText("exception/Add.txt", Erro.ToString());
                return false;
            }
        }
        /// <summary>
        /// Maps an activity code to its display label, and any code outside "1" to "5", null
        /// included, gives null. Code "3" is labelled Falta, while Load matches it against the
        /// Doensa column.
        /// </summary>
        public string ActiveActivities(string activityNumber)
        {
            if (activityNumber == "1")
            {
                return "Presensas";
            }
            else if (activityNumber == "2")
            {
                return "Férias";
            }
            else if (activityNumber == "3")
            {
                return "Falta";
            }
            else if (activityNumber == "4")
            {
                return "Despensas";
            }
            else if (activityNumber == "5")
            {
                return "Horas extras";
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Runs the record query and, on success, leaves the connection and loader open for the
        /// caller to read; the next Open or Reset closes them. An unknown activity code throws
        /// before any connection opens, so the method returns false with the text in sx, fx and
        /// exception/Load.txt.
        /// </summary>
        public bool Load(string workerCode, string MatterStartDate, string activity)
        {
            try
            {
                // The raw date is kept because MatterStartDate is overwritten below with a SQL
                // fragment, and the parameter may only be added when that fragment uses it.
                string startDateValue = MatterStartDate;

                // For a blank date, the filter MatterStartDate != '.' lets every start date
                // through except the literal '.' and NULL. For example, Load("W1", "", "2") runs
                // SELECT * FROM Registos WHERE WorkerCode = @workerCode AND MatterStartDate != '.'
                // AND Ferias = true.
                if (string.IsNullOrWhiteSpace(MatterStartDate))
                {
                    MatterStartDate = "MatterStartDate != '.' AND ";
                }
                else
                {
                    MatterStartDate = "MatterStartDate = @matterStartDate AND ";
                }

                // Only column names from this fixed list enter the SQL text; the worker code and
                // the date go in as parameters.
                if (activity == "1") { activity = "Presencas = true"; }
                else if (activity == "2") { activity = "Ferias = true"; }
                else if (activity == "3") { activity = "Doensa = true"; }
                else if (activity == "4") { activity = "Despensa = true"; }
                else if (activity == "5") { activity = "HorasExtras = true"; }
                else { throw new System.ArgumentException("Unknown activity.", nameof(activity)); }
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT * FROM Registos WHERE WorkerCode = @workerCode AND " + MatterStartDate + activity;
                Cmd.Parameters.AddWithValue("@workerCode", workerCode ?? "");
                if (!string.IsNullOrWhiteSpace(startDateValue))
                {
                    Cmd.Parameters.AddWithValue("@matterStartDate", startDateValue);
                }
                loader = Cmd.ExecuteReader();
                return true;
            }
            catch (System.Exception Erro)
            {
                Reset(Erro.Message, Erro.ToString());
                File.WriteAllText("exception/Load.txt", Erro.ToString());
                return false;
            }
        }
        /// <summary>
        /// Deletes the record whose Id equals target, with the number written into the SQL text. An
        /// Id that has no row still returns true.
        /// </summary>
        public bool Remove(int target)
        {
            try
            {
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "DELETE FROM Registos WHERE Id = " + target + "";
                Cmd.ExecuteNonQuery();
                Reset(null, null);
                return true;
            }
            catch (System.Exception Erro) { Reset(Erro.Message, Erro.ToString()); return false; }
        }

        /// <summary>
        /// Loads the matching records and maps each row to a Presence_ whose filled properties
        /// depend on the activity. Load's result is not checked: for an unknown code none of the
        /// branches below matches, Reset(null, null) then clears the error Load recorded, and an
        /// empty list is returned. Exceptions from reading rows return null.
        /// </summary>
        public List<Presence_> Display(string workerCode, string MatterStartDate, string activity)
        {
            try
            {
                List<Presence_> output = new List<Presence_>();
                Load(workerCode, MatterStartDate, activity);

                // Presence and overtime rows show a single day with arrival and departure times.
                // Tempo_Efectivo comes from Tools.EfectiveTime given MatterStartDate (column 11)
                // with StartTime and EndTime.
                if (activity == "1" || activity == "5")
                {
                    while (this.loader.Read())
                    {
                        output.Add(
                            new Presence_()
                            {
                                NR = this.loader.GetInt32(0),
                                Codigo_Trabalhador = this.loader.GetString(1),
                                Data = this.loader.GetString(11),
                                Dia_Semana = Tool.DayOfTheWeek(this.loader.GetString(11)),
                                Hora_Chegada = this.loader.GetString(13),
                                Hora_Saida = this.loader.GetString(14),
                                Tempo_Efectivo = Tool.EfectiveTime(this.loader.GetString(11), this.loader.GetString(11), this.loader.GetString(13), this.loader.GetString(14))
                            }
                        );
                    }
                }

                // Holiday rows show a period. Inicio and Termino each join a date and a time, so
                // start date D with time T gives "D - H T", and Total_Dias comes from
                // Tools.EfectiveDays over both dates and both times.
                if (activity == "2")
                {
                    while (this.loader.Read())
                    {
                        output.Add(
                            new Presence_()
                            {
                                NR = this.loader.GetInt32(0),
                                Codigo_Trabalhador = this.loader.GetString(1),
                                Inicio = this.loader.GetString(11) + " - H " + this.loader.GetString(13),
                                Termino = this.loader.GetString(12) + " - H " + this.loader.GetString(14),
                                Total_Dias = Tool.EfectiveDays(this.loader.GetString(11), this.loader.GetString(12), this.loader.GetString(13), this.loader.GetString(14))
                            }
                        );
                    }
                }

                // Absence and dispensation rows use the holiday layout plus the Justification
                // column, which Add sets to "-" when it is left blank.
                if (activity == "3" || activity == "4")
                {
                    while (this.loader.Read())
                    {
                        output.Add(
                            new Presence_()
                            {
                                 NR = this.loader.GetInt32(0),
                                 Codigo_Trabalhador = this.loader.GetString(1),
                                 Inicio = this.loader.GetString(11) + " - H " + this.loader.GetString(13),
                                 Termino = this.loader.GetString(12) + " - H " + this.loader.GetString(14),
                                 Total_Dias = Tool.EfectiveDays(this.loader.GetString(11), this.loader.GetString(12), this.loader.GetString(13), this.loader.GetString(14)),
                                 Justif_Autorizacao = this.loader.GetString(15)
                            }
                        );
                    }
                }

                // Closes the reader and the connection that Load left open.
                Reset(null, null);
                return output;
            }
            catch (System.Exception Erro) { Reset(Erro.Message, Erro.ToString()); return null; }
        }
        /// <summary>
        /// Row shape for display. Each activity layout fills only some properties and leaves the
        /// rest null, and NR carries the database Id that Remove takes.
        /// </summary>
        public class Presence_
        {
            public int NR { get; set; }
            public string Codigo_Trabalhador { get; set; }
            public string Data { get; set; }
            public string Dia_Semana { get; set; }
            public string Hora_Chegada { get; set; }
            public string Hora_Saida { get; set; }
            public string Tempo_Efectivo { get; set; }
            public string Inicio { get; set; }
            public string Termino { get; set; }
            public string Total_Dias { get; set; }
            public string Justif_Autorizacao { get; set; }
        }
    }
}
