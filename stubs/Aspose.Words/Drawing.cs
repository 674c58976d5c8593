// Stand-in for Aspose.Words.Drawing (paid, not served here): Shape, the inline picture that
// DocumentBuilder.InsertImage returns (src/ExportToWord.cs; the namespace is also imported by
// src/Control/Report/ExportNormalToWord.cs and src/WinInsertNode.xaml.cs). Own code.
namespace Aspose.Words.Drawing
{
    public class Shape : Node
    {
        internal readonly byte[] ImageBytes;
        internal readonly double Width;
        internal readonly double Height;

        internal Shape(byte[] imageBytes, double width, double height)
        {
            ImageBytes = imageBytes;
            Width = width;
            Height = height;
        }

        internal override Node CloneSelf()
        {
            return new Shape(ImageBytes, Width, Height);
        }
    }
}
