using System;
using System.IO;
using generalTools;
using LocalLibrary;

namespace Example
{
    // Uses the library as a calling program does: settings first, then the logs kept in the financial-year folder,
    // then LocalLibrary's start as far as Mono runs it (Default.StartUp names WPF, which Mono can't load).
    class Program
    {
        static void Main(string[] args)
        {
            string workFolder = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "posware-example");
            Directory.CreateDirectory(workFolder);
            Directory.SetCurrentDirectory(workFolder);

            Properts settings = new Properts();
            Console.WriteLine("Settings started: " + settings.StartUP());
            settings.Set_String("CompanyName", "Loja Exemplo");
            Console.WriteLine("CompanyName: " + settings.Get_String("CompanyName"));
            Console.WriteLine("Currency (default): " + settings.Get_String("Currency"));

            Directory.CreateDirectory("2026");
            settings.Set_String("FinancialYear", "2026");
            Console.WriteLine("Logs started: " + Logs.StartUP());
            Console.WriteLine("Log added: " + Logs.Add("Info", "Example started", "", "example program"));
            foreach (Logs.Log log in Logs.LoadLoags("Info"))
                Console.WriteLine("Log: " + log.TimeStamp + " " + log.Level + " " + log.Message);

            // Property.StartUP makes 2026/Prt.db, then answers false here: its defaults need WPF's MessageBox
            Console.WriteLine("Per-year settings started: " + new Property().StartUP());
            Security security = new Security();
            Console.WriteLine("Users started: " + security.StartUP());
            Console.WriteLine("History started: " + LocalLibrary.History.StartUP());
            Console.WriteLine("Attendance started: " + new Registos().StartUP());
            Console.WriteLine("Admin added: " + security.Add("admin", "1234", "1234", ""));
            Console.WriteLine("Login with a wrong password: " + security.Login("admin", "0000") + " (" + security.fx + ")");
            Console.WriteLine("Login: " + security.Login("admin", "1234") + ", current user: " + security.CurrentUser() + ", admin: " + security.IsAdmin());
        }
    }
}
