using System.Text;
using System.IO;


/// <summary>
/// This class stores useful information, including the source of the method conversions.
/// </summary>
internal sealed class ConvertedFileInfo
{
    /// <summary>
    /// Encoding used for reading the input file.
    /// </summary>
    public Encoding InputEncoding { get; }

    /// <summary>
    /// The path storing the source Java file.
    /// </summary>
    public string SourcePath { get; }

    /// <summary>
    /// The name of the source java file.
    /// </summary>
    public string SourceFileName { get; }

    /// <summary>
    /// The path of the destination C# file.
    /// </summary>
    public string DestinationPath { get; }

    /// <summary>
    /// The name of the destination C# file.
    /// </summary>
    public string DestinationFileName { get; }

    /// <summary>
    /// The converted code.
    /// </summary>
    public string ConvertedCode { get; private set; }

    /// <param name="convertedCode">(Required) The converted code is stored here.</param>
    /// <param name="sourcePath">The path to the source file.</param>
    /// <param name="destinationPath">The path to the destination file.</param>
    public ConvertedFileInfo(
        string convertedCode, //converted code
        Encoding inputEncoding,
        string sourcePath,
        string destinationPath)
    {
        // File names are taken from the paths once, here, so SourceFileName and
        // DestinationFileName always match the paths given at construction.
        InputEncoding = inputEncoding;
        SourcePath = sourcePath;
        SourceFileName = Path.GetFileName(sourcePath);
        ConvertedCode = convertedCode;
        DestinationPath = destinationPath;
        DestinationFileName = Path.GetFileName(destinationPath);
    }

    /// <summary>
    /// Replaces the stored code; the paths and encoding cannot be changed after construction.
    /// </summary>
    public void SetConvertedCode(string convertedCode)
    {
        ConvertedCode = convertedCode;
    }
}
