using System;

namespace MobileTAv4.Views
{
    /// <summary>
    /// One caught exception as the app keeps it under "APP_EXC_CACTH": when, a title and the text.
    /// </summary>
    public class ExceptionModel
    {
        public DateTime ExcTime { get; set; }

        public string Title { get; set; }

        public string ExcContent { get; set; }
    }
}
