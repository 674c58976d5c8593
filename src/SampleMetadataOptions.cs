namespace SOLVEZA
{
    /// <summary>
    /// 采样率选项
    /// </summary>
    public enum SampleMetadataOptions
    {
        /// <summary>
        /// None is zero, the default value, and means no option.
        /// </summary>
        None = 0,
        SampleOption = 1
    }
}
