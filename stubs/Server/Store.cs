// Stand-in for the data behind the CloudTA v4 API and the ERP API: everything lives in memory,
// loaded once from seed.json. Dates in the seed are relative (a day offset from today and a time
// of day in the company's time zone), so the seed stays current whenever the server starts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Server
{
    public class Company
    {
        public string code;
        public string name;
        public string timezoneId;
        public string timezoneName;
        public string country;
        public string countryCode;
        public int offsetMinutes;
        public string shiftName;
        public string shiftStart;
        public string shiftEnd;
        public List<int> daysOff = new List<int>();
        public string latestVersion;
        public string minVersion;
        public string storeUrl;
        public List<string> languages = new List<string>();
        public List<string> roles = new List<string>();
        public int tokenMinutes = 480;
    }

    public class Employee
    {
        public string id;
        public string userName;
        public string password;
        public string firstName;
        public string lastName;
        public string localFirstName;
        public string localLastName;
        public byte gender;
        public string position;
        public string email;
        public string mobileNo;
        public int organizationId;
        public List<string> roles = new List<string>();
        public string preferLanguage;
        public bool enableMobileApp = true;
        public bool useProject;
        public bool requireGPSPicture;
        public bool onlyPresetLocation;
        public int faceVerificationMode;
        public string picture;
        /// <summary>The picture as sent when the employee's picture is a crop of it.</summary>
        public string fullPicture;
        public DateTimeOffset? pictureTime;
        public DateTime? startWorkingDate;
        public List<int> acceptedPolicies = new List<int>();
        public Dictionary<string, string> settings = new Dictionary<string, string>();
        public List<JObject> devices = new List<JObject>();
        public bool isActive = true;

        [JsonIgnore] public string fullName => $"{firstName} {lastName}";
        [JsonIgnore] public string localFullName => $"{localFirstName} {localLastName}";
    }

    public class Organization
    {
        public int id;
        public string name;
        public string leaderId;
        public int? parentId;
    }

    public class Preset
    {
        public int id;
        public string name;
        public double latitude;
        public double longitude;
        public double radius;
        public string location;
    }

    public class Project
    {
        public int id;
        public string projectCode;
        public string projectName;
        public bool isActive = true;
    }

    public class Clocking
    {
        public int logId;
        public string employeeId;
        public int day;
        public int? workday;
        public string time;
        public DateTimeOffset dateTime;
        public string inoutMode;
        public string clockingType = "GPS";
        public string deviceId;
        public double? latitude;
        public double? longitude;
        public string location;
        public string timezoneId;
        public int? projectId;
        public int? presetLocationId;
        public string picture;
        public string remark;
        public double? temperature;
        public bool isWfh;
        public bool isOnsite;
    }

    public class FlowAction
    {
        public int id;
        public string employeeId;
        public int code;
        public string remark;
        public int level;
        public DateTimeOffset time;
    }

    public class Flow
    {
        public int id;
        public int type = 4;
        public string employeeId;
        public int leaveTypeId;
        public int fromDay;
        public int? fromWorkday;
        public string fromTime;
        public int toDay;
        public int? toWorkday;
        public string toTime;
        public DateTimeOffset from;
        public DateTimeOffset to;
        public string detail;
        public int status = 1;
        public List<FlowAction> actions = new List<FlowAction>();
    }

    public class LeaveType
    {
        public int id;
        public string name;
        public string localName;
        public int quotaDays;
    }

    public class Notice
    {
        public int id;
        public string employeeId;
        public int sourceType;
        public int? subType;
        public int? sourceId;
        public int notificationType;
        public string title;
        public string body;
        public bool seen;
        public bool deleted;
        public int minutesAgo;
        public DateTimeOffset createdTime;
    }

    public class Agreement
    {
        public int policyId;
        public int type;
        public string name;
        public string html;
    }

    public class SettingDef
    {
        public int id;
        public string key;
        public string description;
        public string localDescription;
        public byte type;
        public string defaultValue;
        public bool selfEditable = true;
        public int displayOrder;
    }

    public class Holiday
    {
        public int day;
        public string name;
    }

    public class Session
    {
        public string token;
        public Employee user;
        public DateTimeOffset expires;
    }

    public class Store
    {
        public readonly object Lock = new object();

        public Company company;
        public List<Employee> employees = new List<Employee>();
        public List<Organization> organizations = new List<Organization>();
        public List<Preset> presets = new List<Preset>();
        public List<Project> projects = new List<Project>();
        public List<Clocking> clockings = new List<Clocking>();
        public List<Flow> flows = new List<Flow>();
        public List<LeaveType> leaveTypes = new List<LeaveType>();
        public List<Notice> notifications = new List<Notice>();
        public List<Agreement> agreements = new List<Agreement>();
        public List<SettingDef> settings = new List<SettingDef>();
        public List<Holiday> holidays = new List<Holiday>();
        /// <summary>The ERP part of the seed, kept as JSON in the shapes the ERP client reads.</summary>
        public JObject erp;

        [JsonIgnore] public Dictionary<string, Session> sessions = new Dictionary<string, Session>();
        [JsonIgnore] public Dictionary<string, JObject> erpSessions = new Dictionary<string, JObject>();
        int _nextId = 1000;

        public static Store Load(string path)
        {
            var store = JsonConvert.DeserializeObject<Store>(File.ReadAllText(path));
            store.erp = store.erp ?? new JObject();
            var today = store.Today;
            foreach (var c in store.clockings)
                c.dateTime = store.At(c.workday != null ? store.WorkDay(c.workday.Value) : today.AddDays(c.day), c.time);
            foreach (var f in store.flows)
            {
                f.from = store.At(f.fromWorkday != null ? store.WorkDay(f.fromWorkday.Value) : today.AddDays(f.fromDay), f.fromTime ?? store.company.shiftStart);
                f.to = store.At(f.toWorkday != null ? store.WorkDay(f.toWorkday.Value) : today.AddDays(f.toDay), f.toTime ?? store.company.shiftEnd);
                foreach (var a in f.actions)
                    a.time = f.from.AddDays(-3) < store.Now ? f.from.AddDays(-3) : store.Now.AddHours(-1);
            }
            foreach (var n in store.notifications)
                n.createdTime = store.Now.AddMinutes(-n.minutesAgo);
            return store;
        }

        public TimeSpan Offset => TimeSpan.FromMinutes(company.offsetMinutes);
        /// <summary>The server's clock; SERVER_CLOCK_SKEW_MINUTES sets it off from the true time (a server clock that is wrong).</summary>
        public DateTimeOffset Now => DateTimeOffset.UtcNow.AddMinutes(double.TryParse(Environment.GetEnvironmentVariable("SERVER_CLOCK_SKEW_MINUTES"), out var skew) ? skew : 0).ToOffset(Offset);
        public DateTime Today => Now.Date;

        public DateTimeOffset At(DateTime date, string hhmm)
        {
            var t = TimeSpan.Parse(string.IsNullOrEmpty(hhmm) ? "00:00" : hhmm);
            return new DateTimeOffset(date.Date + t, Offset);
        }

        /// <summary>The n-th working day after (n &gt; 0) or before (n &lt; 0) today; today for 0.</summary>
        public DateTime WorkDay(int n)
        {
            var d = Today;
            for (var step = Math.Sign(n); n != 0; n -= step)
            {
                do d = d.AddDays(step); while (IsDayOff(d));
            }
            return d;
        }

        public int NextId()
        {
            return ++_nextId;
        }

        public Employee Employee(string id) => employees.FirstOrDefault(e => string.Equals(e.id, id, StringComparison.OrdinalIgnoreCase));

        public Organization OrgOf(Employee e) => organizations.FirstOrDefault(o => o.id == e.organizationId);

        /// <summary>The approver of an employee is the leader of his organisation; for that leader,
        /// the leader of the parent organisation (none at the top).</summary>
        public Employee ApproverOf(Employee e)
        {
            var org = OrgOf(e);
            if (org != null && org.leaderId == e.id)
                org = organizations.FirstOrDefault(o => o.id == org.parentId);
            return org == null || org.leaderId == e.id ? null : Employee(org.leaderId);
        }

        public bool IsLeader(Employee e) => organizations.Any(o => o.leaderId == e.id);

        /// <summary>Employees of the organisations this employee leads.</summary>
        public List<Employee> MembersOf(Employee leader, bool includeSelf)
        {
            var orgIds = organizations.Where(o => o.leaderId == leader.id).Select(o => o.id).ToList();
            return employees.Where(e => e.isActive && (orgIds.Contains(e.organizationId) && e.id != leader.id || includeSelf && e.id == leader.id)).ToList();
        }

        public bool IsDayOff(DateTime date) => company.daysOff.Contains((int)date.DayOfWeek) || HolidayName(date) != null;

        public string HolidayName(DateTime date) => holidays.FirstOrDefault(h => Today.AddDays(h.day) == date.Date)?.name;

        public string Setting(Employee e, string key)
        {
            if (e != null && e.settings.TryGetValue(key, out var v))
                return v;
            return settings.FirstOrDefault(s => s.key == key)?.defaultValue;
        }
    }
}
