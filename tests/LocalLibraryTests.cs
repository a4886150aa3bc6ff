/*
 * Exercises LocalLibrary classes inside the financial year 2026 that InFinancialYear writes into
 * generalTools' settings, checking that each store is created in that year's folder. Per-year
 * settings, users and privileges, language texts, the local history, attendance records and the
 * licence state are each driven through their public methods. Results are read back through the
 * same class or straight from the SQLite file.
 */
using System.Data.SQLite;
using System.IO;
using System.Linq;
using generalTools;
using LocalLibrary;
using Xunit;

namespace Tests
{
    public class PropertyTests : InFinancialYear
    {
        [Fact]
        public void Per_year_settings_are_kept_in_the_financial_year_folder()
        {
            Property settings = new Property();
            settings.StartUP();
            Assert.True(File.Exists("2026/Prt.db"));

            Assert.True(settings.Set_String(key.Tax, "IVA 16%"));
            Assert.True(settings.Set_Int("Copies", 2));
            Assert.True(settings.Set_Bool(key.SubtractStock, true));
            Assert.Equal("IVA 16%", settings.Get_String("Tax"));
            Assert.Equal(2, settings.Get_Int("Copies"));
            Assert.True(settings.Get_Bool(key.SubtractStock));
            // The per-year store is separate: the general settings do not see the Tax written
            // here.
            Assert.Null(new Properts().Get_String(key.Tax));

            Assert.True(settings.Remove(key.Tax));
            Assert.Null(settings.Get_String(key.Tax));
        }
    }

    public class SecurityTests : InFinancialYear
    {
        [Fact]
        public void The_first_user_is_the_admin_who_logs_in_and_manages_the_others()
        {
            Security security = new Security();
            Assert.True(LocalLibrary.History.StartUP());
            Assert.True(security.StartUP());
            // A password that differs from its confirmation is refused.
            Assert.False(security.Add("admin", "pw", "px", ""));
            // With no users yet, the first one added becomes the admin, Adm;FullAccess; placed
            // before the privileges given.
            Assert.True(security.Add("admin", "pw", "pw", "Reports;"));
            Assert.False(security.Add("ana", "a1", "a1", "Sales;"));   // nobody logged in: not an admin

            Assert.False(security.Login("admin", "wrong"));
            Assert.Equal("Access denied", security.fx);
            Assert.True(security.Login("admin", "pw"));
            Assert.Equal("admin", security.CurrentUser());
            Assert.True(security.Validate() && security.IsAdmin());
            Assert.Equal("Adm;FullAccess;Reports;", security.Privilegies());   // each privilege ends with ";"

            Assert.True(security.Add("ana", "a1", "a1", "Sales;"));
            Assert.True(security.IsAdmin("admin"));
            Assert.False(security.IsAdmin("ana"));   // the admin's FullAccess is not ana's
            // A second user with Adm is refused, and fx holds the reason.
            Assert.False(security.Add("bob", "b", "b", "Adm;"));
            Assert.Equal("It's only allowed one (1) Admin", security.fx);
            Assert.True(security.AddNewPrivilegies("ana", "Reports"));
            Assert.False(security.AddNewPrivilegies("nobody", "Reports"));   // no such user: nothing is granted
            Assert.True(security.RemovePrivilegy("ana", "Sales"));
            Assert.Equal("Reports;", security.Privilegies("ana"));
            Assert.True(security.UpdateUser("ana", "a2", "a2"));
            Assert.Equal("a2", security.Password("ana"));
            Assert.True(security.Canselation("ana") && security.Reativation("ana"));

            // The lock state is read back through both SecurityStatus and SecurityState texts.
            Assert.True(security.LockApp());
            Assert.True(security.IsAppLocked());
            Assert.Equal("Security Activated", security.SecurityStatus());
            Assert.True(security.UnlockApp());
            Assert.Equal("Security Deativated", security.SecurityState());

            // The listing reports admin, who is logged in, as ACTIVO and ana as Inactivo.
            Assert.Equal(new[] { "admin ACTIVO", "ana Inactivo" }, security.Users().Select(u => u.Nomes__de__Usuários + " " + u.Estado__Atual));
            Assert.True(security.LogOut());
            Assert.Null(security.CurrentUser());
            Assert.True(security.Login("ana", "a2"));
            Assert.False(security.IsAdmin());
            Assert.False(security.AddNewPrivilegies("ana", "Adm"));   // only the admin grants privileges
            // A user who is not the admin gets null for another user's password.
            Assert.Null(security.Password("admin"));
            // Erase removes every user, so the listing afterwards is empty.
            Assert.True(security.Erase());
            Assert.Empty(security.Users());
        }
    }

    public class LangTests : InFinancialYear
    {
        [Fact]
        public void Value_gives_the_text_in_the_language_of_the_settings()
        {
            // Lang.StartUp names WPF and can't run here: a one-row table in its place
            using (var conn = new SQLiteConnection("Data Source=Langconf.db"))
            {
                conn.Open();
                // Lang.Value picks the English or Portugues column by the Language setting that
                // Properts holds.
                new SQLiteCommand("CREATE TABLE Language (Id INTEGER PRIMARY KEY, KeyWord, English, Portugues); INSERT INTO Language VALUES (null, 'Items', 'Items', 'Itens');", conn).ExecuteNonQuery();
            }
            Properts settings = new Properts();
            settings.Set_String(key.Language, Language.Pt.ToString());
            Assert.Equal("Itens", Lang.Value("Items"));
            settings.Set_String(key.Language, Language.Eng.ToString());
            Assert.Equal("Items", Lang.Value("Items"));
            // A key word with no row answers null.
            Assert.Null(Lang.Value("NoSuchWord"));
        }
    }

    public class LocalHistoryTests : InFinancialYear
    {
        [Fact]
        public void History_is_written_to_the_financial_year_archive()
        {
            Assert.True(LocalLibrary.History.StartUP());
            // User and action come from the arguments, while ComputerName is filled from the
            // machine's name.
            Assert.True(LocalLibrary.History.Add("Sold 3 items", "2026", "ana"));
            using (var conn = new SQLiteConnection("Data Source=2026/systemarchive.db"))
            {
                conn.Open();
                using (var reader = new SQLiteCommand("SELECT User, Action, ComputerName FROM History", conn).ExecuteReader())
                {
                    Assert.True(reader.Read());
                    Assert.Equal("ana|Sold 3 items|" + System.Environment.MachineName, reader.GetString(0) + "|" + reader.GetString(1) + "|" + reader.GetString(2));
                }
            }
        }
    }

    public class RegistosTests : InFinancialYear
    {
        [Fact]
        public void Attendance_is_added_shown_by_activity_and_removed()
        {
            Registos registos = new Registos();
            Assert.True(registos.StartUP());
            // The six flags choose the activity: the first marks a presence with arrival and
            // leaving times, the second an activity spanning a start and an end date.
            Assert.True(registos.Add("W1", true, false, false, false, false, false, "2/3/2026", "", "08:00", "16:30", ""));
            Assert.True(registos.Add("W1", false, true, false, false, false, false, "5/3/2026", "9/3/2026", "", "", ""));

            // Dates are day first: 2/3/2026 is a Monday, and 08:00 to 16:30 gives 8:30 of
            // effective time.
            Registos.Presence_ day = Assert.Single(registos.Display("W1", "", "1"));
            Assert.Equal("2/3/2026 Monday 08:00-16:30 8:30", day.Data + " " + day.Dia_Semana + " " + day.Hora_Chegada + "-" + day.Hora_Saida + " " + day.Tempo_Efectivo);
            // Activity 2 spans 5/3 to 9/3, counted with both ends as 5 days.
            Assert.Equal("5", Assert.Single(registos.Display("W1", "", "2")).Total_Dias);
            Assert.True(registos.Add("W1", false, false, true, false, false, false, "10/3/2026", "11/3/2026", "08:00", "16:30", "Gripe"));
            Assert.Equal("Gripe", Assert.Single(registos.Display("W1", "", "3")).Justif_Autorizacao);
            // Activity code 2, used by the second Add, is named Férias.
            Assert.Equal("Férias", registos.ActiveActivities("2"));
            // Load with activity 9, for which nothing was added, answers false.
            Assert.False(registos.Load("W1", "", "9"));

            // The row is removed by the NR read back from Display.
            Assert.True(registos.Remove(day.NR));
            Assert.Empty(registos.Display("W1", "", "1"));
        }
    }

    public class LicenseStateTests : InFinancialYear
    {
        [Fact]
        public void With_no_licence_installed_the_state_is_inactive()
        {
            Property settings = new Property();
            settings.StartUP();
            // With no licence found, SetState leaves LicenseActivationTime empty; RemainingDays
            // then answers -80 and IsActive false.
            LicenseState.SetState();
            Assert.Equal("", settings.Get_String(key.LicenseActivationTime));
            Assert.Equal(-80, LicenseState.RemainingDays());
            Assert.False(LicenseState.IsActive());
        }
    }
}
