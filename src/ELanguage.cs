/*
 * Defines the ELanguage enum, with Chinese as 0 and English implicitly as 1.
 */
using System.Windows;
using Microsoft.Win32;

namespace SOLVEZA
{
    public enum ELanguage
    {
        Chinese = 0,
        English,
    }
}
