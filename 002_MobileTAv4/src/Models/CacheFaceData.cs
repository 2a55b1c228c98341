/*
 * Caches a face picture and face id with a time stamp; IsExpire reports true once that stamp is
 * more than 1400 minutes old, e.g. 1401 minutes.
 */
using System;

namespace MobileTAv4.Models
{
    public class CacheFaceData
    {
        public string facePicture { get; set; }
        public string faceId { get; set; }
        public DateTime faceTime { get; set; }
        public bool IsExpire
        {
            get
            {               
                TimeSpan span = (DateTime.Now.ToLocalTime() - this.faceTime);
                if (span.TotalMinutes > 1400) return true;
                return false;
            }
        }
    }
}
