namespace SOLVEZA
{
    /// <summary>
    /// How a trace's amplitude is scaled for display; compared with DisplaySetting.DisplayMode.
    /// 0 scales each trace by its own maximum, 1 by the section maximum (eByBulk), 2 by the
    /// trigger-relative factor (eByTrigger).
    /// </summary>
    public enum DataViewType
    {
        eByBulk = 1,
        eByTrigger = 2,
    }
}
