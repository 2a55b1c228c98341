using CloudTAAPIv4.Constant;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// ได้สำหรับ การ View OT
    /// </summary>
    public class OvertimeViewModels: ModelBase
    {

        /// <summary>
        /// วัน เวลา เริ่มต้น
        /// </summary>
        public DateTime FromDatetime { get; set; }
        /// <summary>
        /// วัน เวลา สิ้นสุด
        /// </summary>
        public DateTime ToDatetime { get; set; }
        /// <summary>
        /// รายละเอียดการ OT
        /// </summary>
        public string Detail { get; set; }
        /// <summary>
        /// ระยะเวลา นาที OT
        /// </summary>
        public int Minutes { get; set; }

        /// <summary>
        /// Project Id
        /// </summary>
        public int? ProjectId { get; set; }
        /// <summary>
        /// ชื่อ Project Code
        /// </summary>
        public string ProjectCode { get; set; }
        /// <summary>
        /// ชื่อ Project Name
        /// </summary>
        public string ProjectName { get; set; }

        /// <summary>
        /// ส่วนระบุ รายละเอียด OT
        /// </summary>
        public ICollection<OvertimeDetailsViewModels> OvertimeDetailsViews { get; set; }
    }

    /// <summary>
    /// ใช้สำหรับ การ บันทึกข้อมูล OT
    /// </summary>
    public class OvertimeAddDTO
    {
        /// <summary>
        /// รหัสพนักงาน
        /// </summary>
        public string EmployeeId { get; set; }

        /// <summary>
        /// วัน เวลา เริ่มต้น OT
        /// </summary>
        public string FromDatetime { get; set; }

        /// <summary>
        /// วัน เวลา สิ้นสุด OT
        /// </summary>
        public string ToDatetime { get; set; }
        /// <summary>
        /// รายละเอียด OT
        /// </summary>
        public string Detail { get; set; }


        /// <summary>
        /// Project Id
        /// </summary>
        public int? ProjectId { get; set; }
    }
    /// <summary>
    /// ใช้สำหรับ การ Modify OT
    /// </summary>
    public class OvertimeModifyDTO
    { 
        /// <summary>
        /// รหัส Id ของ OT
        /// </summary>
        public int OvertimeId { get; set; }

        /// <summary>
        /// รหัส ของ Action 
        /// 4 = ขอยกเลิก 2 = อนุมัติ 3= ยกเลิก โดย ผู้มีอำนาจ
        /// </summary>
        public string ActionId { get; set; }
        //Flow Activity Action
        /// <summary>
        /// ContentApproveActivity =2,
        /// ContentCancelActivity =3
        /// </summary>
        public FlowActivityTypes ActivityTypes { get; set; }
        /// <summary>
        /// หมายเหตุ ประกอบการ Modify
        /// </summary>
        public string Remark { get; set; }
    }
    /// <summary>
    /// ใช้สำหรับ การ View OT Details
    /// </summary>
    public class OvertimeDetailsViewModels
    {
        /// <summary>
        /// Id 
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// รหัส OT
        /// </summary>
        public int OvertimeId { get; set; }
        /// <summary>
        /// เริ่มต้น OT
        /// </summary>
        public DateTime FromDatetime { get; set; }
        /// <summary>
        /// สิ้นสุด OT
        /// </summary>
        public DateTime ToDatetime { get; set; }
        /// <summary>
        /// ค่า OT
        /// </summary>
        public decimal OvertimeRate { get; set; }
        /// <summary>
        /// ระยะเวลา OT
        /// </summary>
        public int Minutes { get; set; }
    }
    /// <summary>
    /// ใช้สำหรับ Filter ข้อมูล
    /// </summary>
    public class OvertimeParameter
    {
        /// <summary>
        /// พนักงาน
        /// </summary>
        public string[] EmployeeId { get; set; }
        /// <summary>
        /// เวลาเริ่มต้น
        /// </summary>
        public DateTime FromDate { get; set; }
        /// <summary>
        /// เวลาสิ้นสุด
        /// </summary>
        public DateTime ToDate { get; set; }
        /// <summary>
        /// สถานะ
        /// </summary>
        public FlowActivityTypes[] status { get; set; }
    }

    /// <summary>
    /// Adds approval flow state to OvertimeAddDTO, including who acts and whether that person
    /// approves.
    /// </summary>
    public class OvertimeDTO : OvertimeAddDTO
    {
        /// <summary>
        /// ระบุ FlowType เพื่อนำเว้น Approval ทั้ง ต้นทาง และ ปลายทาง
        /// </summary>
        public FlowTypes flowTypes { get; set; }
        /// <summary>
        /// ระบุ Activity Type เพื่อ กำหนด ขั้นตอน เช่น ยืน ยันคำร้อง ยกเลิก เป็นต้น
        /// </summary>
        public FlowActivityTypes activityTypes { get; set; }

        /// <summary>
        /// Property  ในการระบุ รหัสพนักงาน ที่ตัวเอง กำลังใช้งาน
        /// </summary>
        public string agentId { get; set; }
        /// <summary>
        /// Property  ในการระบุว่า Agent เป็น Approver
        /// </summary>
        public bool isApprover { get; set; }
        /// <summary>
        /// ใช้ระบุ Id ของ OT ใน Approval
        /// </summary>
        public string actionId { get; set; }
    }

    /// <summary>
    /// Shift data for one overtime date; DailyshiftId is nullable, so a day may have no daily shift
    /// while a weekly shift is always set.
    /// </summary>
    public class OvertimeShift
    {
        /// <summary>
        /// Key of this overtime shift row.
        /// </summary>
        public int id { get; set; }
        public int WeeklyshiftId { get; set; }
        public int? DailyshiftId { get; set; }
        /// <summary>
        /// The overtime date; start and end times follow as full date-times and as times of day.
        /// </summary>
        public DateTime OvertimeDate { get; set; }
        public DateTime startDateTime { get; set; }
        public DateTime endDateTime { get; set; }
        /// <summary>
        /// Nullable, with dayTypeName giving its display text.
        /// </summary>
        public int? dayType { get; set; }
        public string dayTypeName { get; set; }
        public TimeSpan startTime { get; set; }
        public TimeSpan endTime { get; set; }
        /// <summary>
        /// Whether overtime applies, and at what overtimeRate.
        /// </summary>
        public bool isOverTime { get; set; }
        public decimal overTimeRate { get; set; }
        public bool isHoliday { get; set; }
    }

    /// <summary>
    /// Settings สำหรับ Mobile APP
    /// </summary>
    public class OvertimeSetting
    {
        /// <summary>
        /// บริษัท อนุญาต ให้ยื่น OT หรือไม่
        /// </summary>
        public bool AllowOvertime { get; set; }
        /// <summary>
        /// รบร้องขอ การลา ต้องการ การอนุมัติ ก่อน หรือไม่
        /// </summary>
        public bool RequiredApproval { get; set; }
        /// <summary>
        /// แจ้งเตือน ทาง Mobile ในขณะ ผู้มีอำนาจ
        /// อนุมัติ ปฎิเสทคำร้อง การลา
        /// </summary>
        public bool MobileNotification { get; set; }
        /// <summary>
        /// แจ้งเตือนทาง อีเมล in Phase 2
        /// </summary>
        public bool EmailNotification { get; set; }
        /// <summary>
        /// ระบบ ใช้งาน Project หรือไม่
        /// </summary>
        public bool UseProject { get; set; }
        /// <summary>
        /// Details of the employee the settings were loaded for.
        /// </summary>
        public string EmployeeId { get; set; }
        public string EmployeeName { get; set; }
        public string EmployeePosition { get; set; }
        /// <summary>
        /// ข้อมูล รายชื่อ ผู้อนุมัติ
        /// </summary>
        public List<FlowApproverViewDTO> Approvers { get; set; }
        /// <summary>
        /// ข้อมูล รายชื่อ ผู้รับแจ้ง การอนุมัติ
        /// </summary>
        public List<FlowNotifyViewDTO> Notifies { get; set; }
    }
    /// <summary>
    /// Start and end given both as dates and as times of day, held in separate fields.
    /// </summary>
    public class IntitialTime
    {
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public TimeSpan FromTime { get; set; }
        public TimeSpan ToTime { get; set; }
    }
    /// <summary>
    /// Overtime estimate: the estimated blocks plus weekly and monthly usage totals.
    /// </summary>
    public class OvertimeEstimedUsageDTO
    {
        /// <summary>
        /// One entry per block with its rate and day type.
        /// </summary>
        public List<OvertimeEstimatedDetail> overtimeEstimateds { get; set; }
        public List<OvertimeEstimatedUsageDetail> estimedWeeklyDetails { get; set; }
        public List<OvertimeEstimatedUsageDetail> estimedMonthlyDetails { get; set; }

    }
    /// <summary>
    /// ใช้สำหรับ การ คำนวณ โอที ประมาณการ
    /// </summary>
    public class OvertimeEstimatedDetail
    {

        /// <summary>
        /// เวลา เข้า
        /// </summary>
        public DateTime from { get; set; }
        /// <summary>
        /// เวลา ออก
        /// </summary>
        public DateTime to { get; set; }
        /// <summary>
        /// อัตราของ โอที
        /// </summary>
        public decimal rate { get; set; }
        /// <summary>
        /// เป็นวันหยุด หรือไม่
        /// </summary>
        public bool isWeekend { get; set; }
        /// <summary>
        /// เป็นวันหยุด หรือไม่
        /// </summary>
        public bool isHoliday { get; set; }

    }

    /// <summary>
    /// Minute usage within one period from fromDate to toDate.
    /// </summary>
    public class OvertimeEstimatedUsageDetail
    {

        public DateTime fromDate { get; set; }
        public DateTime toDate { get; set; }
        /// <summary>
        /// Minutes used now, estimated, and newly estimated, against the available and total
        /// minutes; the relation between them is worked out elsewhere.
        /// </summary>
        public int currentUsagedMinutes { get; set; }
        public int estimatedUsagedMinutes { get; set; }
        public int newEstimatedUsagedMinutes { get; set; }
        public int availableMinutes { get; set; }
        public int totalMinutes { get; set; }
    }
}
