/*
 * Holds application-wide settings as static members: a fixed theme name, a theme-loading flag and
 * the current language.
 */
#define DLLIMPORT

using System.Windows;

namespace SOLVEZA
{
    public class ConfigManage
    {
        public static string CurrentTheme
        {
            get { return "Black"; }
        }
        public static bool IsLoadTheme { get; set; }
        public static ELanguage AppLanguage { get; set; }
    }
}
