/*
 * Runs the application's launch sequence: each component's StartUP is called in a fixed order,
 * then fixed settings are written, blank settings get fallback values, and a leftover update
 * executable is deleted. The property stores are started before the values are written, and
 * History starts after the system properties that hold the financial year it reads.
 */
using generalTools;
using System;
using System.Windows;

namespace LocalLibrary
{
    public class Default
    {
        public string fx = null;

        /// <summary>
        /// Returns true on every path. If an exception escapes, its full text is shown in a message
        /// box and true is still returned.
        /// </summary>
        public bool StartUp()
        {
            try
            {
                // The same instances are used for both StartUP and the later Get_String/Set_String
                // calls below.
                Security SecurityFunctions = new Security();
                Property SoftwareProperties = new Property();
                Properts SystemProperties = new Properts();
                Items ItemsProperties = new Items();
                Supliyers SupliyersProperties = new Supliyers();
                Customer CustomersProperties = new Customer();
                Registos RegistrationsProperties = new Registos();
                Costs SystemCosts = new Costs();
                KeshFlow KeshFlowProperties = new KeshFlow();

                // Start Software
                try { Lang.StartUp(); } catch (Exception) { }
                // Each component has its own try/catch, so a component that throws is skipped
                // silently and the remaining ones still start.
                try { SecurityFunctions.StartUP(); } catch (Exception) { }
                try { SoftwareProperties.StartUP(); } catch (Exception) { }
                try { SystemProperties.StartUP(); } catch (Exception) { }
                try { ItemsProperties.StartUP(); } catch (Exception) { }
                try { SupliyersProperties.StartUP(); } catch (Exception) { }
                try { CustomersProperties.StartUP(); } catch (Exception) { }
                try { RegistrationsProperties.StartUP(); } catch (Exception) { }
                try { SystemCosts.StartUP(); } catch (Exception) { }
                try { KeshFlowProperties.StartUP(); } catch (Exception) { }
                // History.StartUP reports failure by returning false, for example when no
                // financial year is stored yet. That result is ignored here.
                try { History.StartUP(); } catch (Exception) { }

                // Define Default Value
                SystemProperties.Set_String(system.SoftwareVersion, "2.5");
                // These values are overwritten on every launch. The ones below are written only
                // when the stored value is null, empty or whitespace.
                SoftwareProperties.Set_String("SoftwareHelpLine", "+000000000001");
                SoftwareProperties.Set_String("SoftwareWhatsApp", "+000000000002");
                SoftwareProperties.Set_String("SoftwareEmail", "support@vendor.example");
                SoftwareProperties.Set_String(system.SoftwareWebsite, "www.vendor.example");
                SoftwareProperties.Set_String("ReportPDF", "Microsoft Print to PDF");
                SoftwareProperties.Set_String("BackupFileName", "PosWare_BackupFile.pwb");
                SoftwareProperties.Set_String("BackupFileExtension", ".pwb");

                // Default values
                if (string.IsNullOrWhiteSpace(SoftwareProperties.Get_String(key.ReceiptPrintExceptionPrice))) { SoftwareProperties.Set_String(key.ReceiptPrintExceptionPrice, "0"); }
                // The fallback language is stored as the enum member's name text.
                if (string.IsNullOrWhiteSpace(SystemProperties.Get_String(key.Language))) { SystemProperties.Set_String(key.Language, Language.Eng.ToString()); }

                // Delete Temporary files
                DeleteTemporaryFiles();

                // Set Default time value for software
                if (string.IsNullOrWhiteSpace(SoftwareProperties.Get_String(key.LicenseActivationTime))) { string aa = SoftwareProperties.Get_String("NetworkTimeOut"); SoftwareProperties.Set_String(key.LicenseActivationTime, aa); }
                return true;
            }
            catch (Exception bug) { MessageBox.Show(bug.ToString()); return true; }
        }

        /// <summary>
        /// The stored update app name plus ".exe" is used as a relative path, so it resolves
        /// against the current working directory. Any error from the delete is ignored.
        /// </summary>
        private void DeleteTemporaryFiles()
        {
            Properts sys = new Properts();
            // Deleting update file if it exist
            try { System.IO.File.Delete(sys.Get_String("SoftwareUpdateAppName") + ".exe"); } catch (Exception) { }
        }
    }
}
