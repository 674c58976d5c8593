/*
 * Detects from the registry whether a Word installation is registered. It scans the
 * version-numbered subkeys under the Office key and reports true as soon as one numbered 11 or
 * higher has a Word\InstallRoot subkey.
 */
using System;
using Microsoft.Win32;

namespace SOLVEZA
{
    public class LocalMachineOfficeInfo
    {
        /// <summary>
        /// 本机是否安装Office2007及其以后版本，可参考以下官方文章：
        /// http://support.microsoft.com/kb/982760/zh-cn
        /// </summary>
        /// <returns></returns>
        public static bool IsInstallOffice()
        {
            int nBenchVer = 11;
            RegistryKey rkOffice = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Office");
            if (rkOffice == null)
                return false;

            bool isinstalledOffice = false;
            foreach (String aSubKey in rkOffice.GetSubKeyNames())
            {
                Single fVer;
                // Subkey names that don't parse as numbers are skipped, and the first matching
                // version ends the scan.
                if (Single.TryParse(aSubKey, out fVer) && fVer >= nBenchVer)
                {
                    isinstalledOffice = IsInstallSpecifyVerWord(rkOffice, aSubKey);
                    if (isinstalledOffice)
                        break;
                }
            }
            rkOffice.Close();
            return isinstalledOffice;
        }

        private static bool IsInstallSpecifyVerWord(RegistryKey rkOffice, string subKeyName)
        {
            RegistryKey rkVerSub = rkOffice.OpenSubKey(subKeyName);
            if (rkVerSub == null)
                return false;
            // Only the presence of the InstallRoot key counts; its values are not read, and each
            // opened key is closed before returning.
            RegistryKey rk = rkVerSub.OpenSubKey("Word\\InstallRoot");
            if (rk != null)
            {
                rk.Close();
                rkVerSub.Close();
                return true;
            }
            rkVerSub.Close();
            return false;
        }
    }
}
