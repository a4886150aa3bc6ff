/*
 * Keeps the privilege names for each role. Each nested enum lists one role's privileges, and each
 * static string array holds chosen enum members turned into their names with ToString, so
 * permissions can be compared as plain strings. The arrays are filled when the class is first
 * used.
 */
using System.Windows;
using System.Security.Cryptography;
using System.Data.SQLite;
using Microsoft.Win32;
using System.Windows.Controls;

namespace LocalLibrary
{
    public class Securit
    {
        // Typed string lists for permissions
        public static string[] administratorPrivileges = new[] { AdministratorPrivileges.FullAccess.ToString() };
        public static string[] managerPrivileges = new[] { ManagerPrivileges.ReportAccess.ToString() };
        /// <summary>
        /// Entries keep the order they are written in, giving "SalesOperations" then
        /// "InventoryManagement".
        /// </summary>
        public static string[] salesInventoryPrivileges = new[] { SalesInventoryPrivileges.SalesOperations.ToString(), SalesInventoryPrivileges.InventoryManagement.ToString() };
        public static string[] accountingPrivileges = new[] { AccountingPrivileges.PaymentProcessing.ToString() };
        public static string[] technicalSupportPrivileges = new[] { TechnicalSupportPrivileges.SystemMaintenance.ToString(), TechnicalSupportPrivileges.SystemBackups.ToString() };
        public static string[] guestPrivileges = new[] { GuestPrivileges.ReadOnlyAccess.ToString() };
        public static string[] customRolePrivileges = new[] { CustomRolePrivileges.CustomAccess1.ToString(), CustomRolePrivileges.CustomAccess2.ToString(), CustomRolePrivileges.CustomAccess3.ToString() };
        public static string[] auditorPrivileges = new[] { AuditorPrivileges.ReadOnlyAllData.ToString(), AuditorPrivileges.HistoricalDataAccess.ToString() };
        /// <summary>
        /// This is a zero-length array rather than null, so a loop over it runs no times instead of
        /// throwing.
        /// </summary>
        public static string[] remoteAccessPrivileges = new string[0];

        public enum Administrator { Adm }

        /// <summary>
        /// Members take implicit values starting at zero, so FullAccess is 0 and UserManagement is
        /// 1.
        /// </summary>
        public enum AdministratorPrivileges { FullAccess, UserManagement }
        public enum ManagerPrivileges { ReportAccess }
        public enum SalesInventoryPrivileges { SalesOperations, InventoryManagement }
        public enum AccountingPrivileges { PaymentProcessing }
        public enum TechnicalSupportPrivileges { SystemMaintenance, SystemBackups }
        public enum GuestPrivileges { ReadOnlyAccess, LimitedNavigation }
        public enum CustomRolePrivileges { CustomAccess1, CustomAccess2, CustomAccess3 }
        public enum AuditorPrivileges { ReadOnlyAllData, HistoricalDataAccess }
        public enum RemoteAccessPrivileges { RemoteReadOnlyAccess, RemoteLimitedModification }
    }
}
