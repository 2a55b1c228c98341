/*
 * Carries the outcome of a file pick, with the file content as base64 text, plus a smaller result
 * for opening a file.
 */
namespace MobileTAv4.Models
{
    /// <summary>
    /// encapulate the file picker result
    /// </summary>
    public class FileResultData
    {
        public FileResultType ResultType { get; set; }
        public string Base64 { get; set; }
        public string ErrorMessage { get; set; }
        public string FileName { get; set; }
        public string Extension { get; set; }
        public int FileSize { get; set; }
    }

    /// <summary>
    /// Simpler result holding only a success flag and an error message.
    /// </summary>
    public class OpenFileResultData
    {
        public bool Success { get; set; }
        public string ErrorMessage { get; set; }
    }
}
