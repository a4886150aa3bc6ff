using System;
using System.IO;
using generalTools;

namespace Example
{
    // Uses the library as a calling program does: settings first, then the logs kept in the financial-year folder.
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
        }
    }
}
