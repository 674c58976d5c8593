namespace SOLVEZA
{
    /// <summary>
    /// Index into DisplaySetting.CurveStyleItems for the wave-train view: the wave (KWZ), the
    /// separator line under each trace, and the arrival-time marker.
    /// </summary>
    public enum CurveStyleIndex
    {
        KWZ = 0,
        PhaseSeparator = 1,
        Trigger = 2,
    }
}
