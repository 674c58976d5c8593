#define DLLIMPORT

using RSMACQ;
using IXREMEXRead;
using RSMIO;
using System.Windows;
using IXREMEXDataAccess.DB;
using IXREMEXDataAccess.Config;
using IXREMEXDataAccess.DB.ORMapping;
using IXREMEXDataAccess;

namespace SOLVEZA
{
    public class ConfigManage
    {
        /// <summary>
        /// This always returns "Black" and has no setter, so the theme cannot be switched through
        /// this class.
        /// </summary>
        public static string CurrentTheme
        {
            get { return "Black"; }
        }
        public static bool IsLoadTheme { get; set; }
        public static ELanguage AppLanguage { get; set; }
    }
}
