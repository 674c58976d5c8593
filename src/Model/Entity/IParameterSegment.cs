/*
 * Interface for segments that initialize from bytes plus a version string, write into a byte array
 * and reset to defaults.
 */
namespace SOLVEZA.Model.Entity
{
    public interface IParameterSegment
    {
        bool Initialized(byte[] bytes, string strVersion);
        bool GetBytes(ref byte[] bytes);
        void SetDefault();
    }
}
