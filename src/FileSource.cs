namespace SOLVEZA
{
    /// <summary>
    /// Source number of a data file: the major part of the version field in its header
    /// ("5.0.0" for files written by this program).
    /// </summary>
    public enum FileSource
    {
        SOURCE_PST = 5,
    }
}
