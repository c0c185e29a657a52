/*
 * Checks on the account that runs Excel.
 */
using System.Security.Principal;

namespace ActuarialExcelAddin.Utilities
{
    internal static class RegistryExtractor
    {
        /// <summary>True when the current Windows identity is in the Administrators role.</summary>
        public static bool hasAdminRights()
        {
            using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
            {
                WindowsPrincipal principal = new WindowsPrincipal(identity);
                return principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
        }
    }
}
