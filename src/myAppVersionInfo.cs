/*
 * Static identity values for the application. The display name is looked up as a localized
 * resource, and the other strings are fixed.
 */
namespace SOLVEZA
{
    public class myAppVersionInfo
    {
        /// <summary>
        /// Read from the resource dictionary on every access, so it follows whichever language
        /// resources are loaded.
        /// </summary>
        public static string AppName
        {
            get
            {
                return CLanguageHelper.FromResourceDictionary("WinTilte");
            }
        }

        public static string AppVersion = "5.0.1";
        public static string AppVersionDate = "20221101";
        public static string AppVersionString = "1.1.221101";
        public static string AppShortName = "SOLVEZA";
    }
}
