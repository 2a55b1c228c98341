/*
 * View-side models that turn server data into values ready for binding. OvertimeEstimateBindingDTO
 * reads one OvertimeEstimatedUsageDetail to build bar percentages, an hours-and-minutes caption
 * and a bar colour. It keeps that source object so GetSummaryDetail can later list the same
 * figures line by line. ProfileLeaveStats turns a leave usage summary into gauge bounds, a value
 * and a colour band. Several small bindable models (agreement checkbox, radio, switch) raise
 * change events so the UI follows their state. Colours are read from Application.Current.Resources
 * by key, so the app resources must be loaded before these objects are created.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using MobileTAv4.ViewModels;
using CloudTAAPIv4.Models;
using MobileTAv4.Helpers;
using MobileTAv4.Resources;
using System.Linq;
using System.Globalization;
using Xamarin.CommunityToolkit.Helpers;

namespace MobileTAv4.Models
{
    /// <summary>
    /// Binding model for one overtime quota period, shown as usage bars plus captions.
    /// </summary>
    public class OvertimeEstimateBindingDTO : BaseViewModel
    {
        string _description;
        string _valueDesc;
        string _SubDescription;
        double _currentUsagePercent = 0;
        double _EstimatedUsagePercent = 0;
        double _EstimatedUsageWithNewPercent = 0;
        OvertimeEstimatedUsageDetail _baseData;
        /// <summary>
        /// Read from application resources when the field is set up, so each instance needs the
        /// resources to be loaded at that time.
        /// </summary>
        Color _NewEstimatedColor = (Color)Application.Current.Resources["pixelBlue"];

        public string Description
        {
            get => _description;
            set
            {
                _description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        public string ValueDescription
        {
            get => _valueDesc;
            set
            {
                _valueDesc = value;
                OnPropertyChanged(nameof(ValueDescription));
            }
        }

        public string SubDescription
        {
            get => _SubDescription;
            set
            {
                _SubDescription = value;
                OnPropertyChanged(nameof(SubDescription));
            }
        }

        public double CurrentUsagePercent
        {
            get => _currentUsagePercent;
            set
            {
                _currentUsagePercent = value;
                OnPropertyChanged(nameof(CurrentUsagePercent));
            }
        }

        public double EstimatedUsagePercent
        {
            get => _EstimatedUsagePercent;
            set
            {
                _EstimatedUsagePercent = value;
                OnPropertyChanged(nameof(EstimatedUsagePercent));
            }
        }

        public double EstimatedUsageWithNewPercent
        {
            get => _EstimatedUsageWithNewPercent;
            set
            {
                _EstimatedUsageWithNewPercent = value;
                OnPropertyChanged(nameof(EstimatedUsageWithNewPercent));
            }
        }

        public Color NewEstimatedColor
        {
            get => _NewEstimatedColor;
            set
            {
                _NewEstimatedColor = value;
                OnPropertyChanged(nameof(NewEstimatedColor));
            }
        }

        /// <summary>
        /// Leaves _baseData null, so GetSummaryDetail can only be used on instances made with the
        /// other constructor.
        /// </summary>
        public OvertimeEstimateBindingDTO() { }

        public OvertimeEstimateBindingDTO(OvertimeEstimatedUsageDetail overtimeEstimedUsageDTO)
        {
            _baseData = overtimeEstimedUsageDTO;

            // mapping
            var fromstr = overtimeEstimedUsageDTO.fromDate.ToDateFormat();
            var tostr = overtimeEstimedUsageDTO.toDate.ToDateFormat();
            Description = $"{fromstr} - {tostr}";
            ValueDescription = string.Empty;
            // Share of the quota already used, as a percent: 90 of 600 minutes gives 15. Because
            // both sides are doubles, a zero totalMinutes gives Infinity or NaN rather than an
            // exception.
            CurrentUsagePercent      = (double)(overtimeEstimedUsageDTO.currentUsagedMinutes * 100) / (double)overtimeEstimedUsageDTO.totalMinutes;
            var estimatedUsagedPct = (double)(overtimeEstimedUsageDTO.estimatedUsagedMinutes * 100) / (double)overtimeEstimedUsageDTO.totalMinutes;
            // A zero or negative percent is raised to 0.00001, so the bound value is always
            // positive.
            if (estimatedUsagedPct <= 0) estimatedUsagedPct = 0.00001d;
            EstimatedUsagePercent    = estimatedUsagedPct;
            // Despite its name, this holds minutes, the estimate plus the new request; it becomes
            // a percent further down.
            var estimatedUsageWithNewPct = overtimeEstimedUsageDTO.estimatedUsagedMinutes + overtimeEstimedUsageDTO.newEstimatedUsagedMinutes;
            // Reaching the quota counts as over: 480 + 120 against 600 total is over, which later
            // selects the red colour.
            var overEstimated = estimatedUsageWithNewPct >= overtimeEstimedUsageDTO.totalMinutes;

            // sub des
            var estimatedhour = (int)overtimeEstimedUsageDTO.estimatedUsagedMinutes / 60;
            var estimateminute = (int)overtimeEstimedUsageDTO.estimatedUsagedMinutes % 60;
            var estimatetxt = new List<string>();
            if (estimatedhour > 0) estimatetxt.Add($"{estimatedhour} {AppResource.Hours}");
            if (estimateminute > 0) estimatetxt.Add($"{estimateminute} {AppResource.Minutes}");

            var hours = (int)overtimeEstimedUsageDTO.totalMinutes / 60;
            var minute = (int)overtimeEstimedUsageDTO.totalMinutes % 60;
            var ssmntxt = new List<string>();
            if (hours > 0) ssmntxt.Add($"{hours} {AppResource.Hours}");
            if (minute > 0) ssmntxt.Add($"{minute} {AppResource.Minutes}");
            
            var detail = new List<string>();
            // A zero amount is written as "0" plus the hours word, so the caption always has two
            // parts, for example "2 Hours 15 Minutes / 10 Hours".
            if (estimatetxt.Count > 0) 
                detail.Add(string.Join(" ", estimatetxt));
            else
                detail.Add($"0 {AppResource.Hours}");
            if (ssmntxt.Count > 0) detail.Add(string.Join(" ", ssmntxt));
            else
                detail.Add($"0 {AppResource.Hours}");
            SubDescription = detail.Count > 0 ? string.Join(" / ", detail) : string.Empty;

            // Only a positive new request adds a bracketed note with its own hours and minutes
            // after the caption.
            if (overtimeEstimedUsageDTO.newEstimatedUsagedMinutes > 0)
            {
                var _estimatedhour = (int)overtimeEstimedUsageDTO.newEstimatedUsagedMinutes / 60;
                var _estimateminute = (int)overtimeEstimedUsageDTO.newEstimatedUsagedMinutes % 60;
                var _estimateRequest = new List<string>();
                if (_estimatedhour > 0) _estimateRequest.Add($"{_estimatedhour} {AppResource.Hours}");
                if (_estimateminute > 0) _estimateRequest.Add($"{_estimateminute} {AppResource.Minutes}");

                var _estimate_Requesttxt = string.Join(" ", _estimateRequest);

                SubDescription = SubDescription + $" ({AppResource.OvertimeQuotaThisRequest} {_estimate_Requesttxt})";
            }
            
            // Percent of the quota including the new request, capped at 105: 700 of 600 minutes
            // gives 116.7, which is shown as 105.
            var estimatedPCTwithRequest = (double)estimatedUsageWithNewPct * 100 / (double)overtimeEstimedUsageDTO.totalMinutes;
            var pWEstimatedPCTwithRequest = estimatedPCTwithRequest > 105.0d ? 105.0d: estimatedPCTwithRequest;
            if (pWEstimatedPCTwithRequest <= 0) pWEstimatedPCTwithRequest = 0.00001d;
            EstimatedUsageWithNewPercent = pWEstimatedPCTwithRequest;

            // Red when the total with the request reaches the quota, yellow otherwise; this
            // replaces the default blue set by the field initializer.
            NewEstimatedColor = overEstimated ? (Color)Application.Current.Resources["pixelRed"] : (Color)Application.Current.Resources["pixelYellow"];
        }

        /// <summary>
        /// Builds one line per positive figure, in this order: total quota, estimated use, current
        /// use, then this request. The lines are joined with line breaks, and the result is empty
        /// when all four are zero. For example, 600 total and 90 current give two lines, one for 10
        /// hours and one for 1 hour 30 minutes.
        /// </summary>
        public string GetSummaryDetail()
        {
            var texts = new List<string>();

            if (_baseData.totalMinutes > 0)
            {
                var hour1 = (int)_baseData.totalMinutes / 60;
                var minute1 = (int)_baseData.totalMinutes % 60;
                var detailHourMinute = new List<string>();
                if (hour1 > 0) detailHourMinute.Add($"{hour1} {AppResource.Hours}");
                if (minute1 > 0) detailHourMinute.Add($"{minute1} {AppResource.Minutes}");
                var detailHourMinuteText = string.Join(" ", detailHourMinute);
                texts.Add($"{AppResource.OvertimeQuotaTotal} {detailHourMinuteText}");
            }

            if (_baseData.estimatedUsagedMinutes > 0)
            {
                var hour2 = (int)_baseData.estimatedUsagedMinutes / 60;
                var minute2 = (int)_baseData.estimatedUsagedMinutes % 60;
                var detailHourMinute = new List<string>();
                if (hour2 > 0) detailHourMinute.Add($"{hour2} {AppResource.Hours}");
                if (minute2 > 0) detailHourMinute.Add($"{minute2} {AppResource.Minutes}");
                var detailHourMinuteText = string.Join(" ", detailHourMinute);
                texts.Add($"{AppResource.OvertimeQuotaRequested} {detailHourMinuteText}");
            }

            if (_baseData.currentUsagedMinutes > 0)
            {
                var hour3 = (int)_baseData.currentUsagedMinutes / 60;
                var minute3 = (int)_baseData.currentUsagedMinutes % 60;
                var detailHourMinute = new List<string>();
                if (hour3 > 0) detailHourMinute.Add($"{hour3} {AppResource.Hours}");
                if (minute3 > 0) detailHourMinute.Add($"{minute3} {AppResource.Minutes}");
                var detailHourMinuteText = string.Join(" ", detailHourMinute);
                texts.Add($"{AppResource.OvertimeQuotaCompleted} {detailHourMinuteText}");
            }

            if (_baseData.newEstimatedUsagedMinutes > 0)
            {
                var hour4 = (int)_baseData.newEstimatedUsagedMinutes / 60;
                var minute4 = (int)_baseData.newEstimatedUsagedMinutes % 60;
                var detailHourMinute = new List<string>();
                if (hour4 > 0) detailHourMinute.Add($"{hour4} {AppResource.Hours}");
                if (minute4 > 0) detailHourMinute.Add($"{minute4} {AppResource.Minutes}");
                var detailHourMinuteText = string.Join(" ", detailHourMinute);
                texts.Add($"{AppResource.OvertimeQuotaThisRequest} {detailHourMinuteText}");
            }

            return texts.Count > 0 ? String.Join(Environment.NewLine, texts) : string.Empty;
        }
    }

   
    //Local DTO
    public class SuccessEventArgs
    {
        public string Message { get; set; }
        public bool PopPage { get; set; }
        /// <summary>
        /// PopPage defaults to false unless the caller asks for it.
        /// </summary>
        public SuccessEventArgs(string msg, bool pop = false)
        {
            Message = msg;
            PopPage = pop;
        }
    }

    public class EnrollView
    {
        public Color EnrollColor { get; set; }
        public string EnrollName { get; set; }
        public string EnrollIcon { get; set; }
    }

    /// <summary>
    /// Gauge data for one leave type: the range runs from 0 to the quota minutes, and the value is
    /// the minutes still remaining.
    /// </summary>
    public class ProfileLeaveStats
    {
        public string LeaveTypeName { get; set; }
        public string LeaveStatText { get; set; }
        public double GuageMin { get; set; }
        public double GuageMax { get; set; }
        public double GuageValue { get; set; }
        /// <summary>
        /// Colour band by percent of the range: zero or less is gray, up to 33.33 is red, up to
        /// 66.66 is yellow, and above that is green. For example, 1200 of 4800 is 25, which gives
        /// red. An empty range or a non-positive value stays at 0 and gives gray.
        /// </summary>
        public Color PointerColor
        {
            get
            {
                double percent = 0;
                if ((GuageMax - GuageMin) > 0 && GuageValue > 0)
                    percent = (GuageValue * 100) / (GuageMax - GuageMin);

                if (percent <= 0)
                    return (Color)Application.Current.Resources["pixelGray"];
                else if (percent <= 33.33)
                    return (Color)Application.Current.Resources["pixelRed"];
                else if (percent <= 66.66)
                    return (Color)Application.Current.Resources["pixelYellow"];
                else
                    return (Color)Application.Current.Resources["pixelGreen"];
            }
        }
        public ProfileLeaveStats(SumLeaveUsageViewModels leaveUsage, bool useDecimalDayformatOnly = false)
        {
            // Uses the local leave name when the preferred language starts with "th" in any case,
            // and the default name otherwise.
            LeaveTypeName = App.UserProfile.preferLanguage.StartsWith("th", StringComparison.InvariantCultureIgnoreCase) ? leaveUsage.leaveTypeLocalName : leaveUsage.leaveTypeName;
            GuageMin = 0;
            GuageMax = leaveUsage.quotaTotalMinutes;

            // Picks the first usage flagged as the current quota; null when the list is null,
            // empty or has no such entry, which leaves the gauge value at 0.
            var _usageData = (leaveUsage.usages != null && leaveUsage.usages.Count > 0 && leaveUsage.usages.Any(x => x.isCurrentQuota)) ? leaveUsage.usages.First(x => x.isCurrentQuota) : null;

            GuageValue = _usageData != null ? _usageData.remainTotalMinutes : 0;

            // The flag picks a text made only of decimal days, or one split into days, hours and
            // minutes from the quota parts.
            LeaveStatText = useDecimalDayformatOnly
                ? _usageData.GetUsageValueDescriptionInDecimalDayFormat(leaveUsage.quotaDecimalDays, false)
                : _usageData.GetUsageValueDescription(leaveUsage.quotaDays, leaveUsage.quotaHours, leaveUsage.quotaMinutes, false);
        }
    }

    /// <summary>
    /// One policy to accept, with its HTML text and a checkbox state.
    /// </summary>
    public class AgreementAcceptView : BaseViewModel
    {
        public int policyId { get; set; }
        public string name { get; set; }
        public string html { get; set; }

        bool _accept = false;
        public bool Accept
        {
            get => _accept;
            set
            {
                _accept = value;
                // The icon is updated before the Accept change event, so listeners of Accept
                // already see the matching icon.
                AcceptIcon = _accept ? "fas-check-square" : "far-square";
                OnPropertyChanged(nameof(Accept));
            }
        }

        string _acceptIcon = "far-square";

        public string AcceptIcon
        {
            get => _acceptIcon;
            set
            {
                _acceptIcon = value;
                OnPropertyChanged(nameof(AcceptIcon));
            }
        }
    }

    /// <summary>
    /// Radio option whose colour follows its enabled state.
    /// </summary>
    public class RadioModel : BaseViewModel
    {
        bool _isSelected, _isEnable;
        string _value, _text;

        bool _showToggleIcon;
        /// <summary>
        /// Starts gray, matching the default of not enabled.
        /// </summary>
        Color _radioColor = (Color)Application.Current.Resources["pixelGray"];

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        public bool IsEnable
        {
            get => _isEnable;
            set
            {
                SetProperty(ref _isEnable, value);
                // Blue when enabled, gray when disabled, updated on every assignment.
                RadioColor = value ? (Color)Application.Current.Resources["pixelBlue"] : (Color)Application.Current.Resources["pixelGray"];
            }
        }

        public Color RadioColor
        {
            get => _radioColor;
            set
            {
                _radioColor = value;
                OnPropertyChanged(nameof(RadioColor));
            }
        }

        public string Value
        {
            get => _value;
            set => SetProperty(ref _value, value);
        }

        public string Text
        {
            get => _text;
            set => SetProperty(ref _text, value);
        }

        public bool ShowToggleIcon
        {
            get => _showToggleIcon;
            set => SetProperty(ref _showToggleIcon, value);
        }
    }

    public class SwitchModel : BaseViewModel
    {
        string _text;

        /// <summary>
        /// A new switch is enabled and off by default.
        /// </summary>
        bool _toggle, _enabled = true;

        public string Text
        {
            get => _text;
            set
            {
                _text = value;
                OnPropertyChanged(nameof(Text));
            }
        }

        public bool IsToggled
        {
            get => _toggle;
            set
            {
                _toggle = value;
                OnPropertyChanged(nameof(IsToggled));
            }
        }

        public bool Enabled
        {
            get => _enabled;
            set
            {
                _enabled = value;
                OnPropertyChanged(nameof(Enabled));
            }
        }
    }

    /// <summary>
    /// Outcome flag with an optional message; the one-argument constructor leaves Message null.
    /// </summary>
    public class TaskResult
    {
        public bool Result { get; set; }
        public string Message { get; set; }

        public TaskResult(bool r)
        {
            Result = r;
        }

        public TaskResult(bool r, string msg)
        {
            Result = r;
            Message = msg;
        }
    }

    public class TimeItem
    {
        public int TimeValue { get; set; }
        public string TimeDisplay { get; set; }

        public TimeItem() { }

        public TimeItem(int v)
        {
            TimeValue = v;
            // Pads to two digits for clock-style display: 5 becomes "05", and 12 stays "12".
            TimeDisplay = TimeValue.ToString().PadLeft(2, '0');
        }

        public TimeItem(int v, string d)
        {
            TimeValue = v;
            TimeDisplay = d;
        }
    }

    public class TimeItemSort
    {
        /// <summary>
        /// Pairs an integer sort key with a TimeItem; nothing here fills either value.
        /// </summary>
        public int sumValue { get; set; }
        public TimeItem en { get; set; }

        public TimeItemSort() { }
    }

    //Wifi
    public class WifiModel
    {
        /// <summary>
        /// Defaults describe no connection: not connected, with empty name and address.
        /// </summary>
        public bool IsConnected { get; set; } = false;
        public string WifiName { get; set; } = string.Empty;
        public string AccsessPointMaccAddress { get; set; } = string.Empty;
    }
}
