/*
 * Pairs a device serial and enrollment number with one numbered data string.
 */
using CloudTAAPIv4.Constant;

namespace CloudTAAPIv4.Models
{
    public class EnrollDataViewDTO
    {
        public string serialNo { get; set; }
        public string enrollNo { get; set; }
        public int itemNo { get; set; }
        public string data { get; set; }
    }
}
