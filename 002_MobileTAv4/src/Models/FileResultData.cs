namespace MobileTAv4.Models
{
    /// <summary>
    /// The default value is Pdf (0), so a new FileResultData reports Pdf until ResultType is set.
    /// Unknown is -1.
    /// </summary>
    public enum FileResultType
    {
        Pdf = 0,
        Image = 1,
        Unknown = -1
    }
    /// <summary>
    /// encapulate the file picker result
    /// </summary>
    public class FileResultData
    {
        public FileResultType ResultType { get; set; }
        /// <summary>
        /// File content as a Base64 string.
        /// </summary>
        public string Base64 { get; set; }
        public string ErrorMessage { get; set; }
        public string FileName { get; set; }
        public string Extension { get; set; }
        public int FileSize { get; set; }
    }

    /// <summary>
    /// Outcome of opening a file; ErrorMessage explains a false Success.
    /// </summary>
    public class OpenFileResultData
    {
        public bool Success { get; set; }
        public string ErrorMessage { get; set; }
    }
}
