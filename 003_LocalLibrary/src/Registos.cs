/*
 * Records attendance and absence entries per worker in a Registos table in reg.db, resolved
 * against the working directory, and reads them back as display rows. StartUP creates the file and
 * table; Add inserts an entry whose activity is marked by boolean columns, Remove deletes by Id,
 * and Display calls Load to run a filtered query and maps the reader into Presence_ objects. The
 * instance holds one connection, command and reader in fields: Open disposes the previous ones
 * through Reset before connecting, and Reset runs again at the end of each operation, recording
 * the last error text in sx and fx.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using generalTools;

namespace LocalLibrary
{
    /// <summary>
    /// Each instance runs one operation at a time, because Open and Reset replace and dispose the
    /// shared Conn, Cmd and loader fields.
    /// </summary>
    public class Registos
    {
        /// <summary>
        /// Full text of the last exception; empty after Open and null after an operation that
        /// succeeds.
        /// </summary>
        public string fx;
        /// <summary>
        /// Short message of the last exception; check it after a false or null result.
        /// </summary>
        public string sx;
        /// <summary>
        /// Reader left open by Load; usable only until the next Reset, which closes it.
        /// </summary>
        public SQLiteDataReader loader;

        /// <summary>
        /// Cmd and Conn are reused across calls. Reset disposes them but does not set the fields to
        /// null, so later Reset calls dispose the same objects again inside their try blocks.
        /// </summary>
        private SQLiteCommand Cmd;
        private SQLiteConnection Conn;

        /// <summary>
        /// Callers do not check the result. A failed open leaves Conn disposed, so their next use
        /// of it throws into their own catch.
        /// </summary>
        private bool Open()
        {
            try
            {
                // Clears the error fields to empty strings and disposes whatever the previous
                // operation left open, including a reader from Load.
                Reset("", "");
                Conn = new SQLiteConnection("Data Source=reg.db");
                Conn.Open();
                return true;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Copies the short and full error text into sx and fx, then resets and disposes Cmd,
        /// closes loader, and closes and disposes Conn. Each step has its own try, so a failure in
        /// one does not skip the rest.
        /// </summary>
        private void Reset(string xshort, string xfull)
        {
            fx = xfull;
            sx = xshort;

            try
            {
                if (Cmd != null)
                {
                    Cmd.Reset();
                }
            }
            catch (Exception exception)
            {
            }

            try
            {
                if (Cmd != null)
                {
                    Cmd.Dispose();
                }
            }
            catch (Exception exception)
            {
            }

            try
            {
                if (loader != null)
                {
                    loader.Close();
                }
            }
            catch (Exception exception)
            {
            }

            try
            {
                if (Conn != null)
                {
                    Conn.Close();
                }
            }
            catch (Exception exception)
            {
              
            }

            try
            {
                if (Conn != null)
                {
                    Conn.Dispose();
                }
            }
            catch (Exception exception)
            {
            }
        }

        /// <summary>
        /// Returns true at once when reg.db exists with content, without checking that the table is
        /// there. Otherwise it creates the file and table and returns true, or records the error
        /// and returns false.
        /// </summary>
        public Boolean StartUP()
        {
            try
            {
                FileInfo temp = new FileInfo("reg.db");

                //check if database exist
                if (temp.Exists && temp.Length > 0)
                {
                    return true;
                }

                // Removes an empty leftover file so it can be created again. When the file does
                // not exist, reading Length throws FileNotFoundException and the empty catch skips
                // the delete.
                try
                {
                    if (temp.Length == 0)
                    {
                        temp.Delete();
                    }
                }
                catch (Exception e)
                {
                }

                //Create database 
                Conn = new SQLiteConnection("Data Source=reg.db;Version=3;New=True;Compress=True;");
                Conn.Open();

                Cmd = Conn.CreateCommand();
                // Id is an INTEGER PRIMARY KEY, so it aliases the rowid and a null Id on insert
                // gets the next number. Display reads by ordinal: 0 Id, 1 WorkerCode, 11 and 12
                // start and end dates, 13 and 14 start and end times, 15 Justification.
                Cmd.CommandText = "CREATE TABLE Registos (" +
                                  "Id INTEGER UNIQUE ON CONFLICT FAIL    PRIMARY KEY NOT NULL," +
                                  "WorkerCode               VARCHAR," +
                                  "Presencas                BOOLEAN," +
                                  "Ferias                   BOOLEAN," +
                                  "Doensa                   BOOLEAN," +
                                  "Despensa                 BOOLEAN," +
                                  "HorasExtras              BOOLEAN," +
                                  "Bonus                    BOOLEAN," +
                                  "B                        BOOLEAN," +
                                  "C                        BOOLEAN," +
                                  "D                        BOOLEAN," +
                                  "MatterStartDate          VARCHAR," +
                                  "MatterEndDate            VARCHAR," +
                                  "StartTime                VARCHAR," +
                                  "EndTime                  VARCHAR," +
                                  "Justification            VARCHAR," +
                                  "SYSTEM_DETAILS           VARCHAR," +
                                  "RegistDate               VARCHAR," +
                                  "RegistDTime              VARCHAR);";
                Cmd.ExecuteNonQuery();

                // Closes the creating connection and sets sx and fx to null.
                Reset(null, null);
                return true;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Inserts one entry with a generated Id and the current date and time from Tools. A blank
        /// justification, end date, start time or end time becomes "-". matterStartDate gets no
        /// default, and a null there or in workerCode is stored as an empty string.
        /// </summary>
        public Boolean Add(string workerCode, bool presencas, bool ferias, bool doensa, bool despensa,
            bool horasExtras, bool Bonus, string matterStartDate, string matterEndDate,
            string StartTime, string EndTime, string justification)
        {
            try
            {

                Tools tool = new Tools();

                if (String.IsNullOrWhiteSpace(justification))
                {
                    justification = "-";
                }
                if (String.IsNullOrWhiteSpace(matterEndDate))
                {
                    matterEndDate = "-";
                }
                if (String.IsNullOrWhiteSpace(StartTime))
                {
                    StartTime = "-";
                }
                if (String.IsNullOrWhiteSpace(EndTime))
                {
                    EndTime = "-";
                }

                Open();

                Cmd = Conn.CreateCommand();
                // The six activity flags are concatenated into the SQL text as the C# strings True
                // or False rather than bound as parameters. B, C and D are always false and
                // SYSTEM_DETAILS is always '---'. Load filters these flag columns by comparing
                // them with true.
                Cmd.CommandText = "INSERT INTO Registos (" +
                                  "Id," +
                                  "WorkerCode," +
                                  "Presencas," +
                                  "Ferias," +
                                  "Doensa," +
                                  "Despensa," +
                                  "HorasExtras," +
                                  "Bonus," +
                                  "B," +
                                  "C," +
                                  "D," +
                                  "MatterStartDate," +
                                  "MatterEndDate," +
                                  "StartTime," +
                                  "EndTime," +
                                  "Justification," +
                                  "SYSTEM_DETAILS," +
                                  "RegistDate," +
                                  "RegistDTime)" +
                                  "VALUES(" +
                                  "null," +
                                  "@WorkerCode," +
                                  "" + presencas + "," +
                                  "" + ferias + "," +
                                  "" + doensa + "," +
                                  "" + despensa + "," +
                                  "" + horasExtras + "," +
                                  "" + Bonus + "," +
                                  "" + false + "," +
                                  "" + false + "," +
                                  "" + false + "," +
                                  "@MatterStartDate," +
                                  "@MatterEndDate," +
                                  "@StartTime," +
                                  "@EndTime," +
                                  "@Justification," +
                                  "'---'," +
                                  "@RegistDate," +
                                  "@RegistDTime" +
                                  ");";
                Cmd.Parameters.AddWithValue("@WorkerCode", workerCode ?? "");
                Cmd.Parameters.AddWithValue("@MatterStartDate", matterStartDate ?? "");
                Cmd.Parameters.AddWithValue("@MatterEndDate", matterEndDate);
                Cmd.Parameters.AddWithValue("@StartTime", StartTime);
                Cmd.Parameters.AddWithValue("@EndTime", EndTime);
                Cmd.Parameters.AddWithValue("@Justification", justification);
                Cmd.Parameters.AddWithValue("@RegistDate", tool.CurrentDate() ?? "");
                Cmd.Parameters.AddWithValue("@RegistDTime", tool.CurrentTime() ?? "");
                Cmd.ExecuteNonQuery();
                Reset(null, null);
                return true;
            }
            catch (Exception e)
            {
                Reset(e.Message, e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Maps the activity codes "1" to "5" used by Load and Display to display labels; any other
        /// code, including null, gives null.
        /// </summary>
        public string ActiveActivities(string activityNumber)
        {
            if (activityNumber == "1") { return "Presensas"; }
            else if (activityNumber == "2") { return "Férias"; }
            else if (activityNumber == "3") { return "Falta"; }
            else if (activityNumber == "4") { return "Despensas"; }
            else if (activityNumber == "5") { return "Horas extras"; }
            else { return null; }
        }

        /// <summary>
        /// Runs the filtered query and leaves the result in loader with Conn still open; the caller
        /// must read it and then call Reset, as Display does. Returns false and fills sx and fx on
        /// any error, including an unknown activity code, which throws ArgumentException before the
        /// database is touched.
        /// </summary>
        public bool Load(string workerCode, string MatterStartDate, string activity)
        {
            try
            {
                // Keeps the caller's date, because the parameter variable is reused below to hold
                // a SQL fragment.
                string startDate = MatterStartDate;

                // A blank date drops the date filter: != '.' matches every row whose
                // MatterStartDate is neither '.' nor NULL. A given date must match the stored text
                // exactly.
                if (String.IsNullOrWhiteSpace(MatterStartDate))
                {
                    MatterStartDate = "MatterStartDate != '.' AND ";
                }
                else
                {
                    MatterStartDate = "MatterStartDate = @MatterStartDate AND ";
                }

                // Only column names chosen from this fixed list reach the SQL text; caller values
                // go through parameters.
                string activityClause;
                switch (activity)
                {
                    case "1":
                        activityClause = "Presencas = true";
                        break;
                    case "2":
                        activityClause = "Ferias = true";
                        break;
                    case "3":
                        activityClause = "Doensa = true";
                        break;
                    case "4":
                        activityClause = "Despensa = true";
                        break;
                    case "5":
                        activityClause = "HorasExtras = true";
                        break;
                    default:
                        throw new ArgumentException("Unknown activity: " + activity, nameof(activity));
                }

                Open();
                Cmd = Conn.CreateCommand();
                // Example: Load("W1", "", "2") runs SELECT * FROM Registos WHERE WorkerCode =
                // @WorkerCode AND MatterStartDate != '.' AND Ferias = true.
                Cmd.CommandText = "SELECT * FROM Registos WHERE WorkerCode = @WorkerCode AND " +
                                  MatterStartDate + activityClause;
                Cmd.Parameters.AddWithValue("@WorkerCode", workerCode ?? "");
                // Bound in both cases; with a blank date the SQL contains no @MatterStartDate, so
                // the value goes unused.
                Cmd.Parameters.AddWithValue("@MatterStartDate", startDate ?? "");
                loader = Cmd.ExecuteReader();
                return true;
            }
            catch (Exception e)
            {
                Reset(e.Message, e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Deletes the entry with the given Id. The int is concatenated into the SQL directly, and
        /// the method returns true even when no row has that Id.
        /// </summary>
        public bool Remove(int target)
        {
            try
            {
                Open();
                Cmd = Conn.CreateCommand();
                Cmd.CommandText = "DELETE FROM Registos WHERE Id = " + target;
                Cmd.ExecuteNonQuery();
                Reset(null, null);
                return true;
            }
            catch (Exception ex)
            {
                Reset(ex.Message, ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Loads the matching entries for one worker and activity and shapes each row according to
        /// the activity. Load's result is not checked. With an unknown activity no branch reads, so
        /// an empty list is returned; if the query itself failed, reading loader throws and the
        /// method returns null.
        /// </summary>
        public List<Presence_> Display(string workerCode, string MatterStartDate, string activity)
        {
            try
            {
                List<Presence_> display = new List<Presence_>();
                Load(workerCode, MatterStartDate, activity);

                // Activities 1 and 5 are single-day rows. The start date is used as the date,
                // EfectiveTime receives it as both start and end date, and the two times give the
                // arrival and leaving hours.
                if (activity == "1" || activity == "5")
                {
                    while (loader.Read())
                    {
                        display.Add(new Presence_()
                        {
                            NR = loader.GetInt32(0),
                            Codigo_Trabalhador = loader.GetString(1),
                            Data = loader.GetString(11),
                            Dia_Semana = Tool.DayOfTheWeek(loader.GetString(11)),
                            Hora_Chegada = loader.GetString(13),
                            Hora_Saida = loader.GetString(14),
                            Tempo_Efectivo = Tool.EfectiveTime(loader.GetString(11), loader.GetString(11),
                                loader.GetString(13), loader.GetString(14))
                        });
                    }
                }

                // Activity 2 covers a period. Inicio and Termino join a date and a time, for
                // example start date D and time 08:00 give "D - H 08:00", and EfectiveDays
                // computes the total from both dates and times.
                if (activity == "2")
                {
                    while (loader.Read())
                    {
                        display.Add(new Presence_()
                        {
                            NR = loader.GetInt32(0),
                            Codigo_Trabalhador = loader.GetString(1),
                            Inicio = loader.GetString(11) + " - H " + loader.GetString(13),
                            Termino = loader.GetString(12) + " - H " + loader.GetString(14),
                            Total_Dias = Tool.EfectiveDays(loader.GetString(11), loader.GetString(12),
                                loader.GetString(13), loader.GetString(14))
                        });
                    }
                }

                // Activities 3 and 4 use the same period layout plus the justification column,
                // which Add stores as "-" when blank.
                if (activity == "3" || activity == "4")
                {
                    while (loader.Read())
                    {
                        display.Add(new Presence_()
                        {
                            NR = loader.GetInt32(0),
                            Codigo_Trabalhador = loader.GetString(1),
                            Inicio = loader.GetString(11) + " - H " + loader.GetString(13),
                            Termino = loader.GetString(12) + " - H " + loader.GetString(14),
                            Total_Dias = Tool.EfectiveDays(loader.GetString(11), loader.GetString(12),
                                loader.GetString(13), loader.GetString(14)),
                            Justif_Autorizacao = loader.GetString(15)
                        });
                    }
                }

                // Closes the reader and connection that Load left open before the list is
                // returned.
                Reset(null, null);
                return display;
            }
            catch (Exception e)
            {
                Reset(e.Message, e.ToString());
                return null;
            }
        }

        /// <summary>
        /// Helper for the weekday and duration calculations in Display, created together with the
        /// instance.
        /// </summary>
        private Tools Tool = new Tools();

        /// <summary>
        /// Flat display row. Each activity branch in Display fills a different subset, so the
        /// string properties it does not set stay null.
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
