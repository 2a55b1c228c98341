/*
 * Wraps each EmployeeCalendarEventViewDTO in a bindable object for the calendar page, and supplies
 * size presets for the page's controls. The constructor copies the DTO fields once. Every display
 * property is then computed on each read from those copies; the setters are plain auto-properties
 * and raise no notification themselves. Time texts show only hours and minutes when the instant
 * falls on calendarDate, and a fuller date-time otherwise. Colours, icons and fallback texts are
 * chosen by switches on eventAbbv and eventType.
 */
using CloudTAAPIv4.Models;
using MobileTAv4.Helpers;
using MobileTAv4.Resources;
using MobileTAv4.ViewModels;
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    public partial class Calendar2Page : ContentPage, Services.IPageManager
    {
        #region Binding data model

        public class CalendarEventForBinding : ViewModels.BaseViewModel
        {
            public DateTime calendarDate { get; set; }
            public DateTimeOffset fromTime { get; set; }
            public DateTimeOffset toTime { get; set; }
            public string eventType { get; set; }
            public string eventAbbv { get; set; }
            public int? eventId { get; set; }
            public int? subEventId { get; set; }
            public string description { get; set; }

            /// <summary>
            /// Copies the DTO field by field, so later changes to the DTO are not seen here. A null
            /// employeeCalendar throws NullReferenceException on the first member access.
            /// </summary>
            public CalendarEventForBinding(EmployeeCalendarEventViewDTO employeeCalendar)
            {
                this.calendarDate = employeeCalendar.calendarDate;
                this.fromTime = employeeCalendar.fromTime;
                this.toTime = employeeCalendar.toTime;
                this.eventType = employeeCalendar.eventType;
                this.eventAbbv = employeeCalendar.eventAbbv;
                this.eventId = employeeCalendar.eventId;
                this.subEventId = employeeCalendar.subEventId;
                this.description = employeeCalendar.description;
            }

            #region Conveted property

            /// <summary>
            /// Only onsite and overtime events get a time range appended; all other types return
            /// description unchanged, including null. Example: an onsite event "Visit" running from
            /// 08:00 on calendarDate to a time on the next day gives "Visit (08:00 - X)", where X
            /// is the end time formatted by ToDateTimeFormat with an empty format.
            /// </summary>
            public string displayDescription
            {
                get
                {
                    if (eventType == "OnsiteSubmitted" || eventType == "OnsiteApproved")
                    {
                        // DateTimeOffset.Date is the date part of the offset's own clock time, and
                        // it is compared with calendarDate as a whole. A calendarDate that carries
                        // a time of day therefore never matches, and the longer format is used.
                        var fromText = fromTime.Date == calendarDate ? fromTime.DateTime.ToString("HH:mm", CultureInfo.InvariantCulture) : fromTime.DateTime.ToDateTimeFormat("");
                        var toText = toTime.Date == calendarDate ? toTime.DateTime.ToString("HH:mm", CultureInfo.InvariantCulture) : toTime.DateTime.ToDateTimeFormat("");

                        return string.Format("{0} ({1} - {2})", description, fromText, toText);
                    }
                    // Onsite types have already returned above, so this else only separates
                    // overtime from every remaining type.
                    if (eventType == "OvertimeSubmitted" || eventType == "OvertimeApproved")
                    {
                        var fromText = fromTime.Date == calendarDate ? fromTime.DateTime.ToString("HH:mm", CultureInfo.InvariantCulture) : fromTime.DateTime.ToDateTimeFormat("");
                        var toText = toTime.Date == calendarDate ? toTime.DateTime.ToString("HH:mm", CultureInfo.InvariantCulture) : toTime.DateTime.ToDateTimeFormat("");
                        // An overtime entry with no description shows just the bare range, e.g.
                        // "18:00 - 20:00", instead of a range in parentheses.
                        if (string.IsNullOrEmpty(description))
                            return string.Format("{0} - {1}", fromText, toText);
                        else
                            return string.Format("{0} ({1} - {2})", description, fromText, toText);
                    }
                    else 
                        return description;
                }
            }

            /// <summary>
            /// Falls back to a localized label chosen by eventAbbv when description is null or
            /// empty. An unknown abbreviation yields "-".
            /// </summary>
            public string descriptionNotNull
            {
                get
                {
                    if (!string.IsNullOrEmpty(description))
                        return description;
                    else
                        return GetDefaultDescription(eventAbbv);
                }
            }

            /// <summary>
            /// Always hours and minutes of the offset's clock time, whatever the day. The invariant
            /// culture with HH keeps a 24-hour clock on every device locale.
            /// </summary>
            public string fromTimeText
            {
                get
                {
                    return fromTime.ToString("HH:mm", CultureInfo.InvariantCulture);
                }
            }

            public string toTimeText
            {
                get
                {
                    return toTime.ToString("HH:mm", CultureInfo.InvariantCulture);
                }
            }

            /// <summary>
            /// Switches to the "g" pattern through ToDateTimeFormat only when the start falls on
            /// another day than calendarDate, so cross-day starts show their date.
            /// </summary>
            public string fromTimeTextFull
            {
                get
                {
                    if (fromTime.Date != calendarDate)
                        return fromTime.DateTime.ToDateTimeFormat("g");
                    return fromTime.DateTime.ToString("HH:mm", CultureInfo.InvariantCulture);
                }
            }

            public string toTimeTextFull
            {
                get
                {
                    if (toTime.Date != calendarDate)
                        return toTime.DateTime.ToDateTimeFormat("g");
                    return toTime.DateTime.ToString("HH:mm", CultureInfo.InvariantCulture);
                }
            }

            /// <summary>
            /// DateTimeOffset equality compares UTC instants. Two times with different offsets that
            /// denote the same moment therefore count as no range.
            /// </summary>
            public bool isTimeRange { get { return fromTime != toTime; } }

            public string eventAbbvBackColor { get { return GetAbbvBackColor(eventAbbv); } }
            public string eventAbbvColor { get { return GetAbbvColor(eventAbbv); } }
            public string eventAbbvBorderColor { get { return GetAbbvBorderColor(eventAbbv); } }
            public string eventIcon { get { return GetIconByType(eventType); } }

            /// <summary>
            /// True only when eventId is set; subEventId plays no part.
            /// </summary>
            public bool hasNavigationId { get { return eventId.HasValue; } }

            /// <summary>
            /// Unlike the other comparisons, this one uses calendarDate.Date, so any time of day on
            /// calendarDate is ignored. Only the start time is checked; a range that ends on
            /// another day stays undecorated.
            /// </summary>
            public TextDecorations timeDecorations
            {
                get
                {
                    if (calendarDate.Date == fromTime.Date)
                        return TextDecorations.None;
                    else
                        return TextDecorations.Underline;
                }
            }
            #endregion

            #region Private
            /// <summary>
            /// For LV, SITE and OT, an eventType ending in "Approved" gets a filled colour, and
            /// anything else (e.g. submitted) gets white. These three cases call EndsWith on
            /// eventType, so a null eventType throws there.
            /// </summary>
            private string GetAbbvBackColor(string abbv)
            {
                switch (abbv)
                {
                    case "IN": return "#00a000";
                    case "OUT": return "#c00000";
                    case "LV": return eventType.EndsWith("Approved") ? "#0099FF" : "#FFFFFF";
                    case "SITE": return eventType.EndsWith("Approved") ? "#0099ff" : "#FFFFFF";
                    case "OT": return eventType.EndsWith("Approved") ? "#336699" : "#FFFFFF";
                    case "ENT": return "#336699";
                    default: return "#808080";
                }
            }

            /// <summary>
            /// Mirrors the background pairs, so approved items show white text on colour and other
            /// items show coloured text on white. The default grey equals the default background.
            /// </summary>
            private string GetAbbvColor(string abbv)
            {
                switch (abbv)
                {
                    case "IN":
                    case "OUT":
                    case "ENT": return "#FFFFFF";
                    case "LV": return eventType.EndsWith("Approved") ? "#FFFFFF" : "#0099FF";
                    case "SITE": return eventType.EndsWith("Approved") ? "#FFFFFF" : "#0099ff";
                    case "OT": return eventType.EndsWith("Approved") ? "#FFFFFF" : "#336699";
                    default: return "#808080";
                }
            }

            /// <summary>
            /// The border ignores approval status. This keeps an outline in the type's colour
            /// around the white background of non-approved LV, SITE and OT items.
            /// </summary>
            private string GetAbbvBorderColor(string abbv)
            {
                switch (abbv)
                {
                    case "IN": return "#00a000";
                    case "OUT": return "#c00000";
                    case "LV": return "#0099FF";
                    case "SITE": return "#0099ff";
                    case "OT":
                    case "ENT": return "#336699";
                    default: return "#808080";
                }
            }

            /// <summary>
            /// Maps eventType to an icon name string; several types share "fas-clock". Any unlisted
            /// or null type returns an empty string.
            /// </summary>
            private string GetIconByType(string type)
            {
                switch (type)
                {
                    case "Finger": return "fas-fingerprint";
                    case "Password": return "fas-key";
                    case "Card": return "fas-id-card";
                    case "GPS": return "fas-map-marker-alt";
                    case "BLE": return "fab-bluetooth-b";
                    case "Manual": return "fas-clock";
                    case "Face": return "fas-user-circle";
                    case "QRCode": return "fas-qrcode";
                    case "OnsiteSubmitted":
                    case "OnsiteApproved": return "fas-business-time";
                    case "TimeEntry": return "fas-envelope";
                    case "OvertimeSubmitted":
                    case "OvertimeApproved": return "fas-clock";
                    case "LeaveSubmitted":
                    case "LeaveApproved": return "fas-briefcase-medical";
                    case "Wifi": return "fas-wifi";
                    case "WebClocking": return "fas-clock";
                    default: return "";
                }
            }

            /// <summary>
            /// The switch on a null abbv falls through to default, so it returns "-" rather than
            /// throwing.
            /// </summary>
            private string GetDefaultDescription(string abbv)
            {
                switch (abbv)
                {
                    case "IN": return AppResource.ClockIn;
                    case "OUT": return AppResource.ClockOut;
                    case "LV": return AppResource.Leave;
                    case "SITE": return AppResource.Onsite;
                    case "OT": return AppResource.Overtime;
                    case "ENT": return AppResource.TimeEntry;
                    default: return "-";
                }
            }
            #endregion
        }
        #endregion

        #region PageFontSize
        /// <summary>
        /// Holds integer sizes that the page binds for images, fonts, rows and frames. The property
        /// initializers define the medium set.
        /// </summary>
        public class CalendarPageControlSize
        {
            public int MemberImageSize { get; set; } = 70;
            public int MemberTitleFontSize { get; set; } = 16;
            public int MemberDetailFontSize { get; set; } = 14;
            public int StatToggleIconSize { get; set; } = 24;
            public int DetailRowHeight { get; set; } = 24;
            public int DetailFontSize { get; set; } = 18;
            public int DetailIconSize { get; set; } = 16;
            public int EventTimeWidth { get; set; } = 60;
            public int EventTimeFontSize { get; set; } = 18;
            public int FrameInOutWidth { get; set; } = 55;
            public int FrameInOutHeight { get; set; } = 30;
            public int InoutFrameSize { get; set; } = 25;
            public int InoutFontSize { get; set; } = 17;
            public int EventIconSize { get; set; } = 18;
            public int EventDescSize { get; set; } = 15;

            /// <summary>
            /// Returns a fresh instance each call, so callers may modify it without affecting other
            /// users.
            /// </summary>
            public static CalendarPageControlSize MediumSize()
            {
                return new CalendarPageControlSize();
            }
            /// <summary>
            /// Overrides all fifteen properties with smaller values, e.g. MemberImageSize 70
            /// becomes 50 and EventTimeWidth 60 becomes 46. Any property added later keeps its
            /// medium default here unless it is listed.
            /// </summary>
            public static CalendarPageControlSize SmallSize()
            {
                return new CalendarPageControlSize
                {
                    MemberImageSize = 50,
                    MemberTitleFontSize = 13,
                    MemberDetailFontSize = 11,
                    StatToggleIconSize = 20,
                    DetailRowHeight = 20,
                    DetailFontSize = 14,
                    DetailIconSize = 12,
                    EventTimeWidth = 46,
                    EventTimeFontSize = 14,
                    FrameInOutWidth = 45,
                    FrameInOutHeight = 25,
                    InoutFrameSize = 22,
                    InoutFontSize = 14,
                    EventIconSize = 14,
                    EventDescSize = 13
                };
            }
        }
        #endregion
    }
}
