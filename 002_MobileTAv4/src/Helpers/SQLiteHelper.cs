namespace MobileTAv4.Helpers
{
    /// <summary>
    /// The local store that CompressPicturePage saves its picture quality to; nothing reads it back yet.
    /// </summary>
    public class SQLiteHelper
    {
        public static SQLiteHelper Instance { get; } = new SQLiteHelper();

        public int QualityOfPicture { get; set; } = 100;
    }
}
