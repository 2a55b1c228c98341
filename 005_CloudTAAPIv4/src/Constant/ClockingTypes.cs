/*
 * Numbers each kind of clocking. Finger0 to Finger9 take 0 to 9, and the other kinds run without
 * gaps from 10 (Password) to 40 (EmpTempReading). WIFI is an alias of Wifi, so both names mean 14,
 * and ToString on 14 can return either name.
 */
namespace CloudTAAPIv4.Constant
{
    public enum ClockingTypes
    {
        Finger0 = 0,
        Finger1 = 1,
        Finger2 = 2,
        Finger3 = 3,
        Finger4 = 4,
        Finger5 = 5,
        Finger6 = 6,
        Finger7 = 7,
        Finger8 = 8,
        Finger9 = 9,
        Password = 10,
        Card = 11,
        GPS = 12,
        BLE = 13,
        Wifi = 14,
        TimeEntry = 15,
        Manual = 16,
        Onsite = 17,
        Face = 18,
        QRCode = 19,
        VirtualMeeting = 20,
        WebClocking = 21,
        CheckIn = 22,
        CheckOut = 23,
        BreakIn = 24,
        BreakOut = 25,
        OTIn = 26,
        OTOut = 27,
        BackHome = 28,
        BackHomeReimbursement = 29,
        DinnerAllowance = 30,
        DinnerAllowanceReimbursement = 31,
        InStation = 32,
        InStationReimbursement = 33,
        OutStation = 34,
        OutStationReimbursement = 35,
        IdleTravel = 36,
        Overtime = 37,
        CheckInTemp = 38,
        TempChecking = 39,
        EmpTempReading = 40,
        WIFI = Wifi
    }
}
