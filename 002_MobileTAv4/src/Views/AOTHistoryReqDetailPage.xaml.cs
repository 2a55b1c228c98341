/*
 * Shows the details of one leave, onsite/workplace, overtime or entry request, and lets the user
 * allow, approve, reject or cancel it. The constructor wires up bindings and starts InitialData,
 * which wraps getData in the IsLoadingData overlay. getData fetches the history item, builds the
 * approver and quota lists, then fetches data for the request type, which replaces GetFlowId and
 * GetFlowType. The button handlers later send those two values through UpdateApproval, along with
 * IsPay and _isDoubleApproverLevel. For leave requests, SetLeaveType fills statLeave_Data with a
 * summary row that a tap can expand.
 */
using MobileTAv4.API;
using MobileTAv4.Services;
using MobileTAv4.Resources.Language;
using MobileTAv4.ViewModels;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AOTHistoryReqDetailPage : ContentPage, IMemoryCleaner
    {
        /// <summary>
        /// Bounds for the remark panel IsShowRemark inside absLayout. Both keep a 250 by 170 size;
        /// the focused version changes the Y component from 0.5 to 0.1, so the panel sits higher
        /// while ediRemark has focus.
        /// </summary>
        static Rectangle _unfocusRemarkEntryBound = new Rectangle(0.5, 0.5, 250, 170);
        static Rectangle _focusRemarkEntryBound = new Rectangle(0.5, 0.1f, 250, 170);
        /// <summary>
        /// Starts as the constructor's flowID argument, and getData replaces it with the fetched
        /// flowId. Every UpdateApproval call sends it.
        /// </summary>
        public string GetFlowId { get; set; }
        /// <summary>
        /// True while the leave summary has been expanded by a tap on statLeave_Data. The tap
        /// handler in SetLeaveType reads it and flips it.
        /// </summary>
        public bool isStatLeaveLayoutOpen { get; set; }

        /// <summary>
        /// Only SetRequest reads this, and only when isHistoryRequestPage is true. Nothing in this
        /// file assigns it.
        /// </summary>
        public List<ManagerData> RequestTo { get; set; }
        /// <summary>
        /// Like GetFlowId, it is seeded by the constructor and replaced by the fetched flowType.
        /// updateRequest lower-cases it to decide whether to send IsPay.
        /// </summary>
        public string GetFlowType { get; set; }
        /// <summary>
        /// Write-only. It shows or hides the remark panel and its backing layout together.
        /// </summary>
        public bool IsShowRemarkPanel
        {
            set
            {
                IsShowRemark.IsVisible = value;
                IsShowRemark_layout.IsVisible = value;
            }
        }
        /// <summary>
        /// Write-only. Besides the spinner and IsBusy, it also sets IsShowRemark_layout, so that
        /// layout stays visible while an action runs and is hidden again whenever loading is
        /// switched off.
        /// </summary>
        public bool IsLoading
        {
            set
            {
                IsBusy = value;
                loading.IsVisible = value;
                loading.IsRunning = value;
                IsShowRemark_layout.IsVisible = value;
            }
        }

        bool _isLoadingData;
        /// <summary>
        /// Unlike IsLoading, this swaps contentLayout with IsLoadingData_Layout, so the page
        /// content stays hidden until the first fetch ends. InitialData sets it true before getData
        /// and false after.
        /// </summary>
        public bool IsLoadingData
        {
            get { return _isLoadingData; }
            set
            {
                _isLoadingData = value;
                IsBusy = value;
                loading.IsVisible = _isLoadingData;
                loading.IsRunning = _isLoadingData;
                IsLoadingData_Layout.IsVisible = _isLoadingData;
                contentLayout.IsVisible = !_isLoadingData;
                OnPropertyChanged("IsLoadingData");
            }
        }
        /// <summary>
        /// Write-only. It shows both onsite location layouts together; only the onsite/workplace
        /// and overtime branches of getData set it.
        /// </summary>
        public bool OnsiteLocation
        {
            set
            {
                Layout_OnsiteLocation.IsVisible = value;
                Layout_OnsiteLocation1.IsVisible = value;
            }
        }

        /// <summary>
        /// The first item returned by GetRequestHistoryAsync for this request. getData reads its
        /// approver list, quotas, status and approval date.
        /// </summary>
        RequestHistoryDataItemViewModel _vm;

        bool _isBtnLayoutVisible;
        /// <summary>
        /// The bindable flags below raise PropertyChanged with their own names so the XAML can bind
        /// to them, since BindingContext is this page.
        /// </summary>
        public bool IsBtnLayoutVisible
        {
            get { return _isBtnLayoutVisible; }
            set
            {
                _isBtnLayoutVisible = value;
                OnPropertyChanged("IsBtnLayoutVisible");
            }
        }
        bool _isApproveMode;
        public bool IsApproveMode
        {
            get { return _isApproveMode; }
            set
            {
                _isApproveMode = value;
                OnPropertyChanged("IsApproveMode");
            }
        }
        bool _isAllowMode;
        public bool IsAllowMode
        {
            get { return _isAllowMode; }
            set
            {
                _isAllowMode = value;
                OnPropertyChanged("IsAllowMode");
            }
        }
        bool _isCancelMode;
        public bool IsCancelMode
        {
            get { return _isCancelMode; }
            set
            {
                _isCancelMode = value;
                OnPropertyChanged("IsCancelMode");
            }
        }
        private bool _isLeaveRequest;
        public bool IsLeaveRequest
        {
            get { return _isLeaveRequest; }
            set
            {
                _isLeaveRequest = value;
                OnPropertyChanged("IsLeaveRequest");
            }
        }
        /// <summary>
        /// True when the server lets the approver choose whether the leave is paid. In that case
        /// IsSelectPayable is also set true; otherwise IsPayText shows a fixed answer.
        /// </summary>
        bool _canSelectedLeavePay;
        public bool CanSelectedLeavePay
        {
            get { return _canSelectedLeavePay; }
            set
            {
                _canSelectedLeavePay = value;
                OnPropertyChanged("CanSelectedLeavePay");
            }
        }
        ObservableCollection<LeaveQuotaData> _QuotaList;
        public ObservableCollection<LeaveQuotaData> QuotaList
        {
            get { return _QuotaList; }
            set
            {
                _QuotaList = value;
                OnPropertyChanged("QuotaList");
            }
        }
        /// <summary>
        /// Fixed Thai or English text, chosen from isPay, that is shown when the pay choice cannot
        /// be changed.
        /// </summary>
        string _isPayText;
        public string IsPayText
        {
            get { return _isPayText; }
            set
            {
                _isPayText = value;
                OnPropertyChanged("IsPayText");
            }
        }
        /// <summary>
        /// Sent to UpdateApproval on allow, and on approve when the flow is leave with a single
        /// approver level.
        /// </summary>
        bool _isPay;
        public bool IsPay
        {
            get { return _isPay; }
            set
            {
                _isPay = value;
                OnPropertyChanged("IsPay");
            }
        }
        bool _isSelectPayable;
        public bool IsSelectPayable
        {
            get { return _isSelectPayable; }
            set
            {
                _isSelectPayable = value;
                OnPropertyChanged("IsSelectPayable");
            }
        }
        /// <summary>
        /// Bound through panel_RequestTo. getData builds it from _vm, and SetRequest can rebuild it
        /// from RequestTo afterwards.
        /// </summary>
        ObservableCollection<ManagerDisplayData> _managerList;
        public ObservableCollection<ManagerDisplayData> ManagerList
        {
            get { return _managerList; }
            set
            {
                _managerList = value;
                OnPropertyChanged("ManagerList");
            }
        }

        /// <summary>
        /// Loads everything shown on the page. It first fetches the request history item, then the
        /// data for the type. Any failure, or an unknown type, shows an alert and pops the page.
        /// The exception handler means the caller always resumes afterwards.
        /// </summary>
        private async Task getData(string logDetailId, string type, bool isHistoryRequestPage = false)
        {
            try
            {
                string prefix = "";
                // A single-element array asks for just this request. First() throws when Items is
                // empty, and the catch block below turns that into the Error alert and a pop.
                var omcReqResp = await RequestService.GetRequestHistoryAsync(prefix, new string[] { logDetailId });

                _vm = omcReqResp.Items.First();
                // Reset before each check so an earlier value cannot carry over. updateRequest
                // reads it to decide whether IsPay is sent on approve.
                _isDoubleApproverLevel = false;
                // With any level-2 approver, the list is grouped under headings. For example,
                // approvers A (no level), B (level 1) and C (level 2) give: Approver1 heading, A,
                // B, Approver2 heading, C.
                if (_vm._RequestTo != null && _vm._RequestTo.Any(x => x.approverLevel.HasValue && x.approverLevel.Value == 2))
                {
                    _isDoubleApproverLevel = true;
                    List<ManagerDisplayData> managerList = new List<ManagerDisplayData>();

                    // An approver with no level counts as level 1, so such entries are never
                    // dropped from the grouped list.
                    var level1 = _vm._RequestTo.Where(x => !x.approverLevel.HasValue || x.approverLevel.Value == 1);
                    if (level1 != null && level1.Count() > 0)
                    {
                        // Headings are black and names are gray, which tells the two kinds of rows
                        // apart in the same list.
                        managerList.Add(new ManagerDisplayData()
                        {
                            Color = Color.Black,
                            Text = LocaleResource.Approver1
                        });

                        // Each name is the Thai full name when the profile language is exactly
                        // "th-TH", and FullName otherwise.
                        managerList.AddRange(level1.Select(x =>
                        {
                            return new ManagerDisplayData()
                            {
                                Color = Color.Gray,
                                Text = App.ProfileData.language == "th-TH" ? x.FullNameTH : x.FullName
                            };
                        }));
                    }
                    // Only approvers with an explicit level of 2 land here. A group with no
                    // members gets no heading.
                    var level2 = _vm._RequestTo.Where(x => x.approverLevel.HasValue && x.approverLevel.Value == 2);
                    if (level2 != null && level2.Count() > 0)
                    {
                        managerList.Add(new ManagerDisplayData()
                        {
                            Color = Color.Black,
                            Text = LocaleResource.Approver2
                        });

                        managerList.AddRange(level2.Select(x =>
                        {
                            return new ManagerDisplayData()
                            {
                                Color = Color.Gray,
                                Text = App.ProfileData.language == "th-TH" ? x.FullNameTH : x.FullName
                            };
                        }));
                    }

                    ManagerList = new ObservableCollection<ManagerDisplayData>(managerList);
                }
                else
                {
                    // With no level-2 approver, the list is flat with no headings; a request with
                    // no approver list gives an empty list.
                    ManagerList = new ObservableCollection<ManagerDisplayData>((_vm._RequestTo ?? new List<ManagerData>()).Select(x =>
                    {
                        return new ManagerDisplayData()
                        {
                            Color = Color.Gray,
                            Text = App.ProfileData.language == "th-TH" ? x.FullNameTH : x.FullName
                        };
                    }));
                }

                // Quota rows with ShiftType None are dropped. Each row shows the request date as
                // dd/MM/yyyy with the shift name in parentheses, and a shift not covered by the
                // chain gets empty parentheses text. Every null count becomes 0, so
                // IsValidateQuota later treats a missing remaining quota as exhausted.
                QuotaList = new ObservableCollection<LeaveQuotaData>(_vm.Quota.Where(x => x.ShiftType != LeaveShift.None).Select(x => new LeaveQuotaData
                {
                    ShiftDetail = string.Format("{0} ({1})", x.RequestDate.ToString("dd/MM/yyyy"),
                    x.ShiftType == LeaveShift.Morning ? LocaleResource.MorningShift
                    : x.ShiftType == LeaveShift.Afternoon ? LocaleResource.AfternoonShift
                    : x.ShiftType == LeaveShift.Night ? LocaleResource.NightShift : ""),
                    WaitRequestText = string.Format(LocaleResource.WaitRequestText, x.CountWaitRequest.HasValue ? x.CountWaitRequest : 0),
                    WaitRequestNum = x.CountWaitRequest.HasValue ? x.CountWaitRequest : 0,
                    ApprovedRequestText = string.Format(LocaleResource.ApprovedRequestText, x.CountApproveRequest.HasValue ? x.CountApproveRequest : 0),
                    ApprovedRequestNum = x.CountApproveRequest.HasValue ? x.CountApproveRequest : 0,
                    RemainQuotaText = string.Format(LocaleResource.RemainRequestQuotaText, x.CountRemainQuota.HasValue ? x.CountRemainQuota : 0),
                    RemainQuotaNum = x.CountRemainQuota.HasValue ? x.CountRemainQuota : 0,
                    AllQuota = x.CountAllQuota.HasValue ? x.CountAllQuota : 0

                }).ToList());


                // The title is the raw type string, which is also what the switch below
                // matches.
                Title = type;
                var GetSendTo = "";
                // gDay is 0 only for a request approved or rejected more than seven whole days
                // ago, and 1 otherwise; it is passed to each type-specific fetch. For example, an
                // Approved request with approveDate 10 days ago gives Days 10 > 7, so gDay is 0.
                // The same request at exactly 7 days gives 1, and so does a pending one.
                int gDay = ((_vm.requestStatus == RequestStatus.Approved || _vm.requestStatus == RequestStatus.Rejected) &&
                    _vm.approveDate != null && DateTime.Now.Subtract(_vm.approveDate.Value).Days > 7) ? 0 : 1;
                // The raw type string chooses the endpoint. Any value not listed falls to default
                // and is treated as not found.
                switch (type)
                {
                    case "leave":
                        var data = await MobileTA_API_Service.GetLeaveData(logDetailId, gDay);
                        if (data != null)
                        {
                            // Only the leave branch sets IsLeaveRequest. The other types leave it
                            // false.
                            this.IsLeaveRequest = true;
                            GetSendTo = this.SetRequest(isHistoryRequestPage, GetSendTo, data.requestBy);

                            // These overwrite the flowID and flowType passed to the constructor,
                            // so the buttons always act on the fetched values.
                            GetFlowType = data.flowType;
                            GetFlowId = data.flowId;

                            // The attachment is loaded from the Leave file folder of the API.
                            // Tapping it opens ImagePage modally with the file name.
                            if (!string.IsNullOrEmpty(data.attachFile))
                            {
                                string url = $"{SharedConstants.BASE_API_URL}File/Leave/{data.attachFile}";
                                imgLeave.Source = ImageSource.FromUri(new Uri(url));
                                // A recognizer is added on every pass, but getData runs once per
                                // page, from the constructor.
                                var tapImage = new TapGestureRecognizer();
                                tapImage.Tapped += (s, e) =>
                                {
                                    Navigation.PushModalAsync(new ImagePage(data.attachFile.ToString()));
                                };
                                imgLeave.GestureRecognizers.Add(tapImage);
                            }

                            // Only an explicit false gives the fixed label. A null or true
                            // canSelectLeavePay takes the else branch and lets the user choose.
                            if (data.canSelectLeavePay == false)
                            {
                                CanSelectedLeavePay = false;
                                // The label text depends on the profile language and on isPay. A
                                // null isPay reads as not true, so it gets the negative text.
                                IsPayText = data.isPay == true ? App.ProfileData.language == "th-TH" ? "มีสิทธิ์เบิกได้" : "Request Paidvacation" :
                                    App.ProfileData.language == "th-TH" ? "ไม่มีสิทธิ์เบิกได้" : "No Paidvacation";
                                // A null isPay becomes false, so the value later sent with allow
                                // or approve is never null here.
                                IsPay = data.isPay == null ? false : data.isPay.Value;
                            }
                            else
                            {
                                CanSelectedLeavePay = true;
                                IsSelectPayable = true;
                            }
                            // Awaited so the leave summary rows exist before InitialData hides the
                            // loading layout.
                            await SetLeaveType(data.employeeId, data.checkDate, data.checkDate2, data.leaveId, data.requestLeaveId);
                        }
                        else
                        {
                            // The alert appears only if this page is in front, and the pop runs at
                            // the same time. WhenAll waits for both before returning.
                            await Task.WhenAll(App.CurrentPageIs(typeof(AOTHistoryReqDetailPage)) ? ((Page)this).DisplayAlert("", "Not Found", "OK") : Task.CompletedTask,
                                Navigation.PopAsync());
                            // Returning skips the rest of the switch. After this, InitialData
                            // still clears the loading state.
                            return;
                        }
                        break;
                    // Onsite and workplace share one endpoint and one handling path.
                    case "onsite":
                    case "workplace":
                        var data2 = await MobileTA_API_Service.GetOnSiteData(logDetailId, gDay);
                        if (data2 != null)
                        {
                            GetFlowType = data2.flowType;
                            GetFlowId = data2.flowId;
                            // Location layouts are shown when the requester is among the
                            // current-level employees. Otherwise they are shown unless
                            // cancelStatusDisplay equals "Pending", ignoring case. For example, a
                            // requester who is not current-level with status "pending" gets false,
                            // and both layouts are hidden.
                            var _GetEmp = data2.currentLevelEmployees.Any(x => x.employeeId == data2.employeeId);
                            var _OnLoc = _GetEmp ? true : !string.Equals(data2.cancelStatusDisplay, "Pending", StringComparison.OrdinalIgnoreCase);
                            OnsiteLocation = _OnLoc;
                            GetSendTo = this.SetRequest(isHistoryRequestPage, GetSendTo, data2.requestBy);
                            if (!string.IsNullOrEmpty(data2.attachFile))
                            {
                                // Same attachment handling as leave, but read from the Onsite
                                // folder.
                                string url = $"{SharedConstants.BASE_API_URL}File/Onsite/{data2.attachFile}";
                                imgLeave.Source = ImageSource.FromUri(new Uri(url));
                                var tapImage = new TapGestureRecognizer();
                                tapImage.Tapped += (s, e) =>
                                {
                                    Navigation.PushModalAsync(new ImagePage(data2.attachFile.ToString()));
                                };
                                imgLeave.GestureRecognizers.Add(tapImage);
                            }
                        }
                        else
                        {
                            await Task.WhenAll(App.CurrentPageIs(typeof(AOTHistoryReqDetailPage)) ? ((Page)this).DisplayAlert("", "Not Found", "OK") : Task.CompletedTask,
                                Navigation.PopAsync());
                            return;
                        }
                        break;
                    // Same as onsite, including the location rule, but this branch uses the
                    // overtime endpoint.
                    case "overtime":
                        var data3 = await MobileTA_API_Service.GetOvertimeData(logDetailId, gDay);
                        if (data3 != null)
                        {
                            GetFlowType = data3.flowType;
                            GetFlowId = data3.flowId;
                            var _GetEmp = data3.currentLevelEmployees.Any(x => x.employeeId == data3.employeeId);
                            var _OnLoc = _GetEmp ? true : !string.Equals(data3.cancelStatusDisplay, "Pending", StringComparison.OrdinalIgnoreCase);
                            OnsiteLocation = _OnLoc;
                            GetSendTo = this.SetRequest(isHistoryRequestPage, GetSendTo, data3.requestBy);

                            if (!string.IsNullOrEmpty(data3.attachFile))
                            {
                                // Overtime attachments are read from the AOT folder.
                                string url = $"{SharedConstants.BASE_API_URL}File/AOT/{data3.attachFile}";
                                imgLeave.Source = ImageSource.FromUri(new Uri(url));
                                var tapImage = new TapGestureRecognizer();
                                tapImage.Tapped += (s, e) =>
                                {
                                    Navigation.PushModalAsync(new ImagePage(data3.attachFile.ToString()));
                                };
                                imgLeave.GestureRecognizers.Add(tapImage);
                            }
                        }
                        else
                        {
                            await Task.WhenAll(App.CurrentPageIs(typeof(AOTHistoryReqDetailPage)) ? ((Page)this).DisplayAlert("", "Not Found", "OK") : Task.CompletedTask,
                                Navigation.PopAsync());
                            return;
                        }
                        break;
                    // Entry requests only set the flow values and the request target. They have no
                    // attachment, location or pay handling.
                    case "entry":
                        var data4 = await MobileTA_API_Service.GetEntryData(logDetailId, gDay);
                        if (data4 != null)
                        {
                            GetFlowType = data4.flowType;
                            GetFlowId = data4.flowId;
                            GetSendTo = this.SetRequest(isHistoryRequestPage, GetSendTo, data4.requestBy);
                        }
                        else
                        {
                            await Task.WhenAll(App.CurrentPageIs(typeof(AOTHistoryReqDetailPage)) ? ((Page)this).DisplayAlert("", "Not Found", "OK") : Task.CompletedTask,
                                Navigation.PopAsync());
                            return;
                        }
                        break;
                    default:
                        await Task.WhenAll(App.CurrentPageIs(typeof(AOTHistoryReqDetailPage)) ? ((Page)this).DisplayAlert("", "Not Found", "OK") : Task.CompletedTask,
                            Navigation.PopAsync());
                        return;
                }
            }
            catch (Exception ex)
            {
                // Any exception ends here with an Error alert and a pop. Examples are an empty
                // history result, a failed fetch, or an attachment name that does not form a valid
                // Uri.
                await Task.WhenAll(App.CurrentPageIs(typeof(AOTHistoryReqDetailPage)) ? ((Page)this).DisplayAlert("", "Error", "OK") : Task.CompletedTask,
                    Navigation.PopAsync());
            }
        }

        /// <summary>
        /// Fills statLeave_Data for a leave request. It draws a single gray "-" row when the
        /// holiday or day-type lookups fail, when the leave type is not found, when its unit is
        /// "hours", or when no summaries exist. For the "time" unit it shows the matching summary
        /// and attaches a tap that expands the other types.
        /// </summary>
        async Task SetLeaveType(string employeeId, string checkDate, string checkDate2, string leaveType, string leaveId)
        {
            try
            {
                var resp = await MobileTA_API_Service.getHolidays(employeeId, checkDate, checkDate2);
                var dayTypes = await MobileTA_API_Service.getEmpTypeDays(employeeId, checkDate, checkDate2);
                // The holiday and day-type results are used only for their Success flags. Both
                // must be true before any summary is shown.
                if (resp.Success == true && dayTypes.Success == true)
                {
                    var data = await RequestLeaveType.LoadType();
                    // The first type whose name equals the leaveType argument is used. When none
                    // matches, the else branch below draws the "-" row.
                    var leaveTypeData = data.FirstOrDefault(x => x.name == leaveType);
                    if (leaveTypeData != null)
                    {
                        if (leaveTypeData.leaveCheckUnit == "hours")
                        {
                            // The placeholder row is a full-width light-gray horizontal layout
                            // holding a gray "-" label. Every fallback path below builds the same
                            // row.
                            var lineFirst = new StackLayout()
                            {
                                BackgroundColor = Color.FromHex("EFEFEF"),
                                Orientation = StackOrientation.Horizontal,
                                HorizontalOptions = LayoutOptions.FillAndExpand
                            };
                            lineFirst.Children.Add(new Label() { Text = "-", VerticalTextAlignment = TextAlignment.Start, TextColor = Color.Gray, });
                            statLeave_Data.Children.Add(lineFirst);
                        }
                        else if (leaveTypeData.leaveCheckUnit == "time")
                        {
                            // The summaries are requested for the employeeId argument, which is
                            // the requester.
                            var leaveSummariesDataEn = MobileTA_API_Service.getLeaveSummariesDataEn(employeeId, checkDate, checkDate2, leaveId);

                            // With no summaries there is nothing to expand, so no tap handler is
                            // attached.
                            if (leaveSummariesDataEn.Count == 0)
                            {
                                var lineFirst = new StackLayout()
                                {
                                    BackgroundColor = Color.FromHex("EFEFEF"),
                                    Orientation = StackOrientation.Horizontal,
                                    HorizontalOptions = LayoutOptions.FillAndExpand
                                };
                                lineFirst.Children.Add(new Label() { Text = "-", VerticalTextAlignment = TextAlignment.Start, TextColor = Color.Gray, });
                                statLeave_Data.Children.Add(lineFirst);
                            }
                            else
                            {
                                // Here the "-" row acts as the divider under the first summary
                                // line, and it is re-added when the list expands or collapses.
                                var lineFirst = new StackLayout()
                                {
                                    BackgroundColor = Color.FromHex("EFEFEF"),
                                    Orientation = StackOrientation.Horizontal,
                                    HorizontalOptions = LayoutOptions.FillAndExpand
                                };
                                lineFirst.Children.Add(new Label() { Text = "-", VerticalTextAlignment = TextAlignment.Start, TextColor = Color.Gray, });

                                // The collapsed line shows the summary whose name equals
                                // leaveType. For example, Leaves 2 and Limits 5 give "2 Times / 5
                                // Times", or the Thai equivalent.
                                var enFirst = leaveSummariesDataEn.FirstOrDefault(x => x.LeaveTypeName == leaveType);
                                var laLeaveFirst = new Label();
                                if (App.ProfileData.language == "th-TH")
                                {
                                    laLeaveFirst.Text = enFirst.Leaves + " ครั้ง / " + enFirst.Limits + " ครั้ง";
                                }
                                else
                                {
                                    laLeaveFirst.Text = enFirst.Leaves + " Times / " + enFirst.Limits + " Times";
                                }
                                laLeaveFirst.Margin = new Thickness(0, 5, 0, 0);
                                laLeaveFirst.FontSize = 14;

                                // In the collapsed state there are two children: the first summary
                                // label, then the divider row.
                                statLeave_Data.Children.Add(laLeaveFirst);
                                statLeave_Data.Children.Add(lineFirst);

                                // Each tap toggles between expanded and collapsed, keyed on
                                // isStatLeaveLayoutOpen. leaveSummariesDataEn is captured by the
                                // closure, so it is not fetched again.
                                var tapLeave = new TapGestureRecognizer();
                                tapLeave.Tapped += (s, e) =>
                                {
                                    if (!isStatLeaveLayoutOpen)
                                    {
                                        if (leaveSummariesDataEn.Count != 0)
                                        {
                                            statLeave_Data.Children.Add(lineFirst);
                                            // Expanding lists every other leave type. Count-based
                                            // types read "Name : leaves Times / limits Times".
                                            // Time-based ones add hours and minutes only when they
                                            // are non-zero. For example, Leaves 3, LeaveHours 2,
                                            // LeaveMinutes 0, Limits 10 and LimitHours 0 give
                                            // "Name : 3 Days 2 Hours / 10 Days".
                                            foreach (var item in leaveSummariesDataEn.Where(x => x.LeaveTypeName != leaveType).ToList())
                                            {
                                                var laLeave = new Label();
                                                var lineLayout = new StackLayout();
                                                if (App.ProfileData.language == "th-TH")
                                                {
                                                    // Thai text follows the same structure and zero
                                                    // checks as the English branch below, with Thai unit
                                                    // words.
                                                    if (!item.IsTimeUnit)
                                                    {
                                                        laLeave.Text = item.LeaveTypeName + " : " + item.Leaves + "  ครั้ง / " + item.Limits + " ครั้ง";
                                                    }
                                                    else
                                                    {
                                                        laLeave.Text = item.LeaveTypeName + " : " + item.Leaves + " วัน" +
                                                        (item.LeaveHours != 0 ? " " + item.LeaveHours + " ชม." : string.Empty) +
                                                        (item.LeaveMinutes != 0 ? " " + item.LeaveMinutes + " นาที / " : " / ") +
                                                        item.Limits + " วัน" + (item.LimitHours != 0 ? item.LimitHours + " ชม. " : string.Empty);
                                                    }
                                                }
                                                else
                                                {
                                                    if (!item.IsTimeUnit)
                                                    {
                                                        laLeave.Text = item.LeaveTypeName + " : " + item.Leaves + " Times / " + item.Limits + " Times";
                                                    }
                                                    else
                                                    {
                                                        laLeave.Text = item.LeaveTypeName + " : " + item.Leaves + " Days" +
                                                        (item.LeaveHours != 0 ? " " + item.LeaveHours + " Hours" : string.Empty) +
                                                        (item.LeaveMinutes != 0 ? " " + item.LeaveMinutes + " Minutes / " : " / ") +
                                                         item.Limits + " Days" + (item.LimitHours != 0 ? item.LimitHours + " Hours " : string.Empty);
                                                    }
                                                }
                                                laLeave.Margin = new Thickness(0, 5, 0, 0);
                                                laLeave.FontSize = 14;

                                                // A 1-unit-high light-gray strip serves as the
                                                // separator under each listed type.
                                                lineLayout = new StackLayout
                                                {
                                                    Margin = new Thickness(0, 5, 0, 0),
                                                    BackgroundColor = Color.FromHex("EFEFEF"),
                                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                                    Spacing = 0,
                                                    HeightRequest = 1,
                                                    Padding = new Thickness(0, 0, 0, 0)
                                                };

                                                statLeave_Data.Children.Add(laLeave);
                                                statLeave_Data.Children.Add(lineLayout);
                                                // -1 clears the fixed height so the grid can grow to
                                                // fit the added rows.
                                                statLeave_grid.HeightRequest = -1;
                                            }
                                            // The caret icon reflects the state: up when expanded,
                                            // down when collapsed.
                                            icnMoreLeave.Icon = "fa-caret-up";
                                            isStatLeaveLayoutOpen = true;
                                        }
                                    }
                                    else
                                    {
                                        if (leaveSummariesDataEn.Count != 0)
                                        {
                                            // Collapsing removes every child, then restores the
                                            // first label and divider and pins the grid back to
                                            // 36.
                                            statLeave_Data.Children.Clear();
                                            statLeave_Data.Children.Add(laLeaveFirst);
                                            statLeave_Data.Children.Add(lineFirst);
                                            statLeave_grid.HeightRequest = 36;
                                            isStatLeaveLayoutOpen = false;
                                            icnMoreLeave.Icon = "fa-caret-down";
                                        }
                                    }
                                };
                                // The tap is attached to statLeave_Data itself, so tapping
                                // anywhere in the summary toggles it.
                                statLeave_Data.GestureRecognizers.Add(tapLeave);
                            }
                        }
                    }
                    else
                    {
                        // Reached when no loaded leave type has the given name.
                        var lineFirst = new StackLayout()
                        {
                            BackgroundColor = Color.FromHex("EFEFEF"),
                            Orientation = StackOrientation.Horizontal,
                            HorizontalOptions = LayoutOptions.FillAndExpand
                        };
                        lineFirst.Children.Add(new Label() { Text = "-", VerticalTextAlignment = TextAlignment.Start, TextColor = Color.Gray, });
                        statLeave_Data.Children.Add(lineFirst);
                    }
                }
                else
                {
                    var lineFirst = new StackLayout()
                    {
                        BackgroundColor = Color.FromHex("EFEFEF"),
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.FillAndExpand
                    };
                    lineFirst.Children.Add(new Label() { Text = "-", VerticalTextAlignment = TextAlignment.Start, TextColor = Color.Gray, });
                    statLeave_Data.Children.Add(lineFirst);
                }
            }
            catch (Exception)
            {
                // Any exception while loading the summary leaves just the "-" row instead of
                // failing the page.
                var lineFirst = new StackLayout()
                {
                    BackgroundColor = Color.FromHex("EFEFEF"),
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                lineFirst.Children.Add(new Label() { Text = "-", VerticalTextAlignment = TextAlignment.Start, TextColor = Color.Gray, });
                statLeave_Data.Children.Add(lineFirst);
            }
        }

        /// <summary>
        /// Returns requestBy when this is not the history-request page. On the history page it
        /// returns an empty string and rebuilds ManagerList from the RequestTo property instead.
        /// Because getData calls it after building ManagerList from _vm, the RequestTo list is the
        /// one shown on that path.
        /// </summary>
        private string SetRequest(bool isHistoryRequestPage, string requestTo, string requestBy)
        {
            if (!isHistoryRequestPage)
            {
                requestTo = requestBy;
            }
            else
            {
                requestTo = string.Empty;

                // Uses the same grouping rule as getData: any level-2 approver switches to headed
                // groups, and approvers with no level join level 1.
                if (RequestTo != null && RequestTo.Any(x => x.approverLevel.HasValue && x.approverLevel.Value == 2))
                {
                    List<ManagerDisplayData> managerList = new List<ManagerDisplayData>();

                    var level1 = RequestTo.Where(x => !x.approverLevel.HasValue || x.approverLevel.Value == 1);
                    if (level1 != null && level1.Count() > 0)
                    {
                        managerList.Add(new ManagerDisplayData()
                        {
                            Color = Color.Black,
                            Text = LocaleResource.Approver1
                        });

                        managerList.AddRange(level1.Select(x =>
                        {
                            return new ManagerDisplayData()
                            {
                                Color = Color.Gray,
                                Text = App.ProfileData.language == "th-TH" ? x.FullNameTH : x.FullName
                            };
                        }));
                    }
                    var level2 = RequestTo.Where(x => x.approverLevel.HasValue && x.approverLevel.Value == 2);
                    if (level2 != null && level2.Count() > 0)
                    {
                        managerList.Add(new ManagerDisplayData()
                        {
                            Color = Color.Black,
                            Text = LocaleResource.Approver2
                        });

                        managerList.AddRange(level2.Select(x =>
                        {
                            return new ManagerDisplayData()
                            {
                                Color = Color.Gray,
                                Text = App.ProfileData.language == "th-TH" ? x.FullNameTH : x.FullName
                            };
                        }));
                    }

                    ManagerList = new ObservableCollection<ManagerDisplayData>(managerList);
                }
                else
                {
                    // With no level-2 approver, the list is a flat, gray-only list of names
                    // without headings.
                    ManagerList = new ObservableCollection<ManagerDisplayData>(RequestTo.Select(x =>
                    {
                        return new ManagerDisplayData()
                        {
                            Color = Color.Gray,
                            Text = App.ProfileData.language == "th-TH" ? x.FullNameTH : x.FullName
                        };
                    }));
                }
            }
            return requestTo;
        }

        /// <summary>
        /// Set by getData when _vm has a level-2 approver. With it set, updateRequest leaves IsPay
        /// out of an approve call.
        /// </summary>
        bool _isDoubleApproverLevel;

        /// <summary>
        /// Binds the page and its panels to itself, hides the remark panel and buttons, and seeds
        /// the flow values. It then starts loading without waiting for it. Any exception during
        /// setup is swallowed, so the page is still returned.
        /// </summary>
        public AOTHistoryReqDetailPage(string logDetailId, string type, bool isHistoryRequestPage = false, string flowID = "", string flowType = "")
        {
            try
            {
                InitializeComponent();
                // The page and the three named panels all bind to this page, so the flags and
                // lists above drive them.
                BindingContext = this;
                quotaListView.BindingContext = this;
                Layout_LeaveCanPay.BindingContext = this;
                panel_RequestTo.BindingContext = this;

                IsShowRemarkPanel = false;
                IsBtnLayoutVisible = false;
                lbImgLeave.IsVisible = false;

                // These are defaults only. getData replaces them with the fetched flowId and
                // flowType once the type-specific fetch succeeds.
                GetFlowId = flowID;
                GetFlowType = flowType;

                // RaiseChild moves a child to the top of absLayout. Raising in this order leaves
                // loading topmost, with the loading layout and the remark panel beneath it, all
                // above the content.
                absLayout.RaiseChild(IsShowRemark);
                absLayout.RaiseChild(IsShowRemark_layout);
                absLayout.RaiseChild(IsLoadingData_Layout);
                absLayout.RaiseChild(loading);

                // InitialData is async void, so the constructor returns before any data arrives,
                // and its result is never awaited.
                InitialData(logDetailId, type, isHistoryRequestPage);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Keeps the loading layout up for the whole fetch. getData handles its own exceptions, so
        /// IsLoadingData is always reset to false afterwards.
        /// </summary>
        async void InitialData(string logDetailId, string type, bool isHistoryRequestPage)
        {
            IsLoadingData = true;

            await getData(logDetailId, type, isHistoryRequestPage);

            IsLoadingData = false;
        }

        /// <summary>
        /// Returns true when a quota row has no quota left, and puts that row's ShiftDetail into
        /// the ref argument for the alert. Rows are checked in order, and the first hit wins. For
        /// example, RemainQuotaNum 0 gives -1 &lt; 0, which blocks the action; a value of 1 gives
        /// 0, which passes. Rows with a null remaining or total quota are skipped.
        /// </summary>
        bool IsValidateQuota(ref string strValidateQuotaDate)
        {
            if (QuotaList != null && QuotaList.Count > 0)
            {
                for (int i = 0; i <= QuotaList.Count - 1; i++)
                {
                    if (QuotaList[i].RemainQuotaNum != null && QuotaList[i].AllQuota != null)
                    {
                        if ((QuotaList[i].RemainQuotaNum - 1) < 0)
                        {
                            strValidateQuotaDate = QuotaList[i].ShiftDetail;
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Allow is refused with the over-quota message when any shift has no quota left. Otherwise
        /// the request is sent.
        /// </summary>
        private async void btnAllow_Clicked(object sender, EventArgs e)
        {
            string strValidateQuotaDate = "";
            if (IsValidateQuota(ref strValidateQuotaDate))
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(LocaleResource.Error, string.Format(LocaleResource.msgOverQuotaDepartment, strValidateQuotaDate), LocaleResource.OK);
                return;
            }
            // updateRequest is async void, so this call starts the update and returns at once.
            updateRequest("allow");
        }

        /// <summary>
        /// Approve applies the same quota gate as allow before sending.
        /// </summary>
        private async void btnApprove_Clicked(object sender, EventArgs e)
        {
            string strValidateQuotaDate = "";
            if (IsValidateQuota(ref strValidateQuotaDate))
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(LocaleResource.Error, string.Format(LocaleResource.msgOverQuotaDepartment, strValidateQuotaDate), LocaleResource.OK);
                return;
            }
            updateRequest("approve");
        }

        /// <summary>
        /// Sends allow or approve for the current flow. On success it refreshes the request badge,
        /// shows the server message, and replaces the main detail page with AOTApprovalPage. On
        /// failure it shows the message and stays on the page with loading cleared.
        /// </summary>
        private async void updateRequest(string strEvent)
        {
            try
            {
                // The overlays are raised again so the spinner sits above the remark panel during
                // the call.
                absLayout.RaiseChild(loading);
                absLayout.RaiseChild(IsShowRemark_layout);
                absLayout.RaiseChild(IsShowRemark);

                IsLoading = true;

                // IsPay is sent only for leave flows, compared case-insensitively. For approve, it
                // is also dropped when there is a level-2 approver. For example, flowType "Leave"
                // on allow sends IsPay; the same flow on approve with a level-2 approver sends
                // null.
                var cond_1 = GetFlowType.ToLower() == "leave";
                if (strEvent == "approve")
                {
                    cond_1 = GetFlowType.ToLower() == "leave" && !_isDoubleApproverLevel;
                }

                var omcReqResp = await MobileTA_API_Service.UpdateApproval(GetFlowId, GetFlowType, strEvent, "", (cond_1 ? IsPay : (bool?)null));
                if (omcReqResp.Success)
                {
                    // The badge is refreshed before navigation so the pending count reflects this
                    // action.
                    App.UpdateRequestBadge();
                    if (App.CurrentPageIs(typeof(AOTHistoryReqDetailPage)))
                    {
                        // Alerts are shown only when this page is in front, which avoids popping
                        // up a dialog over another page.
                        await this.DisplayAlert("", omcReqResp.Message, "OK");
                    }
                    IsBusy = false;
                    (Xamarin.Forms.Application.Current.MainPage as MainPage).SetDetailPage(new AOTApprovalPage());
                }
                else
                {
                    if (App.CurrentPageIs(typeof(AOTHistoryReqDetailPage)))
                    {
                        await this.DisplayAlert("", omcReqResp.Message, "OK");
                    }
                    IsLoading = false;
                    IsBusy = false;
                }
            }
            catch (Exception ex)
            {
                // Exceptions show a generic Error alert and clear loading, so the buttons are
                // usable again.
                if (App.CurrentPageIs(typeof(AOTHistoryReqDetailPage)))
                {
                    await this.DisplayAlert("", "Error", "OK");
                }
                IsLoading = false;
            }
        }


        /// <summary>
        /// Reject takes two taps. The first opens the remark panel. A second tap with an empty or
        /// null remark shows a prompt and sends nothing. A second tap with a remark sends "reject"
        /// with that text.
        /// </summary>
        private async void btnDenial_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The panel's visibility is the state that tells the first tap from the second.
                if (!IsShowRemark.IsVisible)
                {
                    absLayout.RaiseChild(loading);
                    absLayout.RaiseChild(IsShowRemark_layout);
                    absLayout.RaiseChild(IsShowRemark);

                    lbRemark.IsVisible = true;
                    ediRemark.IsVisible = true;
                    iconClose.IsVisible = true;
                    IsShowRemarkPanel = true;
                    return;
                }
                else if (ediRemark.Text == "" || ediRemark.Text == null)
                {
                    // The prompt text is in Thai. The panel stays open so the user can enter a
                    // remark.
                    if (App.CurrentPageIs(typeof(AOTHistoryReqDetailPage)))
                    {
                        await this.DisplayAlert("", "กรุณาใส่หมายเหตุเมื่อต้องการ Reject", "OK");
                    }
                    return;
                }

                absLayout.RaiseChild(loading);
                absLayout.RaiseChild(IsShowRemark_layout);
                absLayout.RaiseChild(IsShowRemark);

                // The panel is hidden before IsLoading is set, because IsLoading makes
                // IsShowRemark_layout visible again while the spinner runs.
                IsShowRemarkPanel = false;
                IsLoading = true;

                // Unlike allow and approve, reject always sends the remark and never sends IsPay.
                var omcReqResp = await MobileTA_API_Service.UpdateApproval(GetFlowId, GetFlowType, "reject", ediRemark.Text);
                if (omcReqResp.Success)
                {
                    App.UpdateRequestBadge();
                    if (App.CurrentPageIs(typeof(AOTHistoryReqDetailPage)))
                    {
                        await this.DisplayAlert("", omcReqResp.Message, "OK");
                    }
                    IsBusy = false;
                    (Xamarin.Forms.Application.Current.MainPage as MainPage).SetDetailPage(new AOTApprovalPage());
                }
                else
                {
                    if (App.CurrentPageIs(typeof(AOTHistoryReqDetailPage)))
                    {
                        await this.DisplayAlert("", omcReqResp.Message, "OK");
                    }
                    IsLoading = false;
                    IsBusy = false;
                    return;
                }
                // Only the success path reaches this line, after the page has already been
                // replaced.
                IsLoading = false;
            }
            catch (Exception ex)
            {
                if (App.CurrentPageIs(typeof(AOTHistoryReqDetailPage)))
                {
                    await this.DisplayAlert("", "Error", "OK");
                }
                IsLoading = false;
                IsBusy = false;
            }
        }

        /// <summary>
        /// Moves the remark panel to the focused bounds while the editor has focus. Unfocused
        /// restores the centered bounds.
        /// </summary>
        private void ediRemark_Focused(object sender, FocusEventArgs e)
        {
            AbsoluteLayout.SetLayoutBounds(IsShowRemark, _focusRemarkEntryBound);
        }

        private void ediRemark_Unfocused(object sender, FocusEventArgs e)
        {
            AbsoluteLayout.SetLayoutBounds(IsShowRemark, _unfocusRemarkEntryBound);
        }

        /// <summary>
        /// The close icon hides the remark controls and the panel. The next reject tap then starts
        /// again at the first step.
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            lbRemark.IsVisible = false;
            ediRemark.IsVisible = false;
            iconClose.IsVisible = false;
            IsShowRemarkPanel = false;
        }

        /// <summary>
        /// Cancel needs no remark or quota check. On success it shows the history list page,
        /// AOTHistoryReqPage, not the approval page.
        /// </summary>
        private async void btnCancel_Clicked(object sender, EventArgs e)
        {
            try
            {
                absLayout.RaiseChild(loading);
                absLayout.RaiseChild(IsShowRemark_layout);
                absLayout.RaiseChild(IsShowRemark);

                IsLoading = true;

                var omcReqResp = await MobileTA_API_Service.UpdateApproval(GetFlowId, GetFlowType, "cancel", "");
                if (omcReqResp.Success)
                {
                    App.UpdateRequestBadge();
                    if (App.CurrentPageIs(typeof(AOTHistoryReqDetailPage)))
                    {
                        await this.DisplayAlert("", omcReqResp.Message, "OK");
                    }
                    IsBusy = false;
                    (Xamarin.Forms.Application.Current.MainPage as MainPage).SetDetailPage(new AOTHistoryReqPage());
                }
                else
                {
                    if (App.CurrentPageIs(typeof(AOTHistoryReqDetailPage)))
                    {
                        await this.DisplayAlert("", omcReqResp.Message, "OK");
                    }
                    IsLoading = false;
                    IsBusy = false;
                }
            }
            catch (Exception ex)
            {
                if (App.CurrentPageIs(typeof(AOTHistoryReqDetailPage)))
                {
                    await this.DisplayAlert("", "Error", "OK");
                }
                IsLoading = false;
            }
        }


        #region IMemoryCleaner implementation
        /// <summary>
        /// Page cleanup here only forces a garbage collection.
        /// </summary>
        public void CleanupPage()
        {
            GC.Collect();
        }
        #endregion
    }
}
