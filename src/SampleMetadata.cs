using System.Windows;
namespace SOLVEZA
{
    /// <summary>
    /// This class holds a sample's metadata.
    /// </summary>
    public class SampleMetadata : FrameworkPropertyMetadata
    {
       #region Construction

       /// <summary>
       /// Initializes a new instance of the <see cref="SampleMetadata"/> class.
       /// </summary>
       /// <param name="defaultValue">
       /// The default value.
       /// </param>
       /// <param name="options">
       /// Determines how samples are saved/restored.
       /// </param>
       public SampleMetadata(object defaultValue, SampleMetadataOptions options)
          : base(defaultValue)
       {
          // The option is fixed at construction and exposed read-only through Options.
          _options = options;
       }

       #endregion // Construction

       #region Properties

       /// <summary>
       /// Determines how samples are saved/restored.
       /// </summary>
       public SampleMetadataOptions Options
       {
          get { return _options; }
       }

       #endregion // Properties

       #region Data

       private SampleMetadataOptions _options;

       #endregion // Data
    }

}
