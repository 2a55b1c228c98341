namespace MobileTAv4.API
{
    /*
     * shiftTimeFromClocking(Read)
     * employeeId=0003
     * dateFrom : มีรูปแบบ yyyy-MM-dd เช่น "2018-12-01"
     * ไม่ระบุ dateFrom จะใช้ค่าวันที่ปัจจุบันของเครื่อง mobile device
     * และ schedule ของ weekend จะเริ่มที่ จันทร์-อาทิตย์  แทนที่จะเป็น อาทิตย์-เสาร์
     */

    public class ShiftTime
    {
        public string employeeId { get; set; }
        
        public string shiftDate { get; set; }

        public string startTime { get; set; }

        public string endTime { get; set; }

        public string weekend { get; set; }
    }
}
