/*
 * Stand-in for the licensing service that checks the add-in's registration keys. The real
 * service is not part of this project and is not rebuilt: it refuses every key.
 */
namespace Licensing
{
    public static class LicenseService
    {
        /// <summary>Checks a registration key; this stand-in accepts none.</summary>
        public static bool Validate(string key)
        {
            return false;
        }
    }
}
