using System.Collections.Generic;

namespace MobileTAv4.Views
{
    /// <summary>
    /// The overtime rounds that the server sends to TimeEntryPage on clock-out, as JSON text.
    /// </summary>
    public class my_viewlist_timeround
    {
        public List<my_view_timeround> List { get; set; }
    }

    public class my_view_timeround
    {
        public string OTStart { get; set; }
        public string OTEnd { get; set; }
        public string OTHour { get; set; }
        public string OTMin { get; set; }
        public string OTDay { get; set; }
        public string OTHourRound { get; set; }
        public string ReasonWork { get; set; }
    }
}
