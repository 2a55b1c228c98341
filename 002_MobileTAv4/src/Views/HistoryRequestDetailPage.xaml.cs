/*
 * Shows one past request (leave, onsite, overtime or entry) and lets the user approve, reject or
 * cancel its approval flow. The constructor hides the action controls and stacks the overlay views
 * in the absolute layout. It then queues getData on the main thread with the loading overlay
 * shown; getData fetches the detail, stores the flow id and type, lists the managers and, for a
 * leave, builds a balance list that expands and collapses. The three button handlers work the same
 * way: they show the busy overlay, call UpdateApproval with the stored flow id and type, show the
 * server message only while this page is still current, and on success replace the main detail
 * page. Reject takes two taps: the first opens the remark panel, and the second sends only if a
 * remark was typed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
using MobileTAv4.Resources;
using MobileTAv4.Models;
using MobileTAv4.ViewModels;
using MobileTAv4.API;
using FFImageLoading;
using System.Runtime.CompilerServices;
using MobileTAv4.Services;
using Plugin.Media.Abstractions;
using static MobileTAv4.API.MobileTA_API_Service;
using static MobileTAv4.API.MobileTA_API_Model;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HistoryRequestDetailPage : ContentPage, IMemoryCleaner
    {
        private string _GetFlowId;

        /// <summary>
        /// The flow id sent with every UpdateApproval call. The constructor's flowID argument sets
        /// it first, and getData then overwrites it with the loaded request's flowId, so a caller's
        /// value only lasts until the load succeeds.
        /// </summary>
        public string GetFlowId
        {
            get { return _GetFlowId; }
            set { _GetFlowId = value; }
        }
        private bool _isStatLeaveLayoutOpen;
        /// <summary>
        /// Whether the leave balance list is expanded. Only the tap handler built in SetLeaveType
        /// reads and flips it, and the list starts collapsed because a bool defaults to false.
        /// </summary>
        public bool isStatLeaveLayoutOpen
        {
            get { return _isStatLeaveLayoutOpen; }
            set { _isStatLeaveLayoutOpen = value; }
        }
        private List<ManagerData> _RequestTo;
        /// <summary>
        /// The managers listed under the request. SetRequest loops over this list when
        /// isHistoryRequestPage is true, so it must be set by the time getData runs in that case; a
        /// null list throws inside getData, which shows the error alert and pops the page.
        /// </summary>
        public List<ManagerData> RequestTo
        {
            get { return _RequestTo; }
            set { _RequestTo = value; }
        }

        private string _GetFlowType;

        /// <summary>
        /// Paired with GetFlowId: set from the constructor and then replaced by the loaded
        /// request's flowType before any approval call uses it.
        /// </summary>
        public string GetFlowType
        {
            get { return _GetFlowType; }
            set { _GetFlowType = value; }
        }

        /// <summary>
        /// The remark panel's bounds in the absolute layout. Both bounds have the same 250 by 170
        /// size and differ only in the Y value, 0.5 here against 0.1 when focused, so focusing the
        /// editor moves the panel higher.
        /// </summary>
        private static Xamarin.Forms.Rectangle _unfocusRemarkEntryBound =
            new Xamarin.Forms.Rectangle(0.5, 0.5, 250, 170);
        private static Xamarin.Forms.Rectangle _focusRemarkEntryBound =
            new Xamarin.Forms.Rectangle(0.5, 0.1, 250, 170);

        /// <summary>
        /// Backing fields for IsLoadingData and IsBtnLayoutVisible. _vm is not read or written
        /// anywhere in this class.
        /// </summary>
        private bool _isLoadingData;
        private bool _isBtnLayoutVisible;
        private RequestHistoryDataItemViewModel _vm;

        #region : Set Visible :
        /// <summary>
        /// Shows or hides the remark panel and its backdrop layout together, so the two always
        /// match.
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
        /// The busy overlay for the approval calls. It also toggles IsShowRemark_layout, the remark
        /// panel's backdrop, so the backdrop covers the page while a call runs. Setting it to false
        /// hides that backdrop even if the remark panel were still open.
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
        /// <summary>
        /// The full-page loading state used while the detail is fetched. It swaps
        /// IsLoadingData_Layout for contentLayout, so the content is hidden exactly while loading
        /// is true, and it raises a property change for bindings.
        /// </summary>
        public bool IsLoadingData
        {
            get { return _isLoadingData; }
            set
            {
                _isLoadingData = value;

                this.IsBusy = value;
                loading.IsVisible = _isLoadingData;
                loading.IsRunning = _isLoadingData;

                IsLoadingData_Layout.IsVisible = _isLoadingData;
                contentLayout.IsVisible = !_isLoadingData;

                OnPropertyChanged("IsLoadingData");
            }
        }
        public bool OnsiteLocation
        {
            set
            {
                Layout_OnsiteLocation.IsVisible = value;
                Layout_OnsiteLocation1.IsVisible = value;
            }
        }
        /// <summary>
        /// Despite the name, this changes only btn_layout's padding and not its visibility. False
        /// gives zero padding, so the layout takes no extra space; true gives 15 horizontal and 12
        /// vertical.
        /// </summary>
        public bool IsBtnLayoutVisible
        {
            get { return _isBtnLayoutVisible; }
            set
            {
                _isBtnLayoutVisible = value;

                if (!_isBtnLayoutVisible)
                {
                    btn_layout.Padding = 0;
                }
                else
                {
                    btn_layout.Padding = new Thickness(15, 12);
                }

                OnPropertyChanged("IsBtnLayoutVisible");
            }
        }
        #endregion

        #region : get data :

        /// <summary>
        /// Loads the request's detail by its type (leave, onsite, overtime or entry) and keeps its
        /// flow id and type for the action buttons; a leave also gets its balance rows. A request
        /// that is not found, or any error, shows an alert and goes back.
        /// </summary>
        private async Task getData(string logDetailId, string type, bool isHistoryRequestPage)
        {
            try
            {
                Title = type;
                // An unknown type matches no branch and gives null, which takes the same "Not
                // Found" path as a missing record. Every loader is called with the same second
                // argument, 1.
                RequestDetailData data = type == "leave" ? await GetLeaveData(logDetailId, 1)
                    : type == "onsite" ? await GetOnSiteData(logDetailId, 1)
                    : type == "overtime" ? await GetOvertimeData(logDetailId, 1)
                    : type == "entry" ? await GetEntryData(logDetailId, 1) : null;
                if (data == null)
                {
                    await DisplayAlert("", "Not Found", "OK");
                    await Navigation.PopAsync();
                    return;
                }
                // These overwrite the flow id and type passed to the constructor, so approve,
                // reject and cancel act on the loaded request's flow.
                GetFlowType = data.flowType;
                GetFlowId = data.flowId;
                // The requestTo string that SetRequest returns is discarded here; only its side
                // effect of filling lbManager matters.
                SetRequest(isHistoryRequestPage, "", data.requestBy);
                // leaveId is compared against the summary names in SetLeaveType, so it has to hold
                // a leave type name to find a match.
                if (type == "leave")
                    await SetLeaveType(data.employeeId, data.checkDate, data.leaveId);
            }
            catch (Exception)
            {
                await DisplayAlert("", "Error", "OK");
                await Navigation.PopAsync();
            }
        }

        /// <summary>
        /// Builds the leave balance block in statLeave_Data. It shows a header and the one row
        /// whose type name equals leaveType, and icnMoreLeave expands it to list every other type.
        /// If the summaries call fails, or no summary matches leaveType, nothing is added and the
        /// icon gets no handler.
        /// </summary>
        private async Task SetLeaveType(string employeeId, string checkDate, string leaveType)
        {
            var getData = await GetLeaveSummaries(employeeId, checkDate);

            if (getData.Success)
            {
                // Data is cast straight to a list of summaries, so a successful response is
                // expected to carry exactly that type.
                var leaveSummariesDataEn = (List<LeaveSummariesData>)getData.Data;

                var leaveTypeList = await RequestLeaveType.LoadType();
                foreach (var en in leaveSummariesDataEn)
                {
                    // Each summary takes its time unit from the leave type with the same name. A
                    // HALF unit renames the summary with a " (Half)" suffix. For example, "Sick"
                    // with unit HALF becomes "Sick (Half)", and the filter below then matches only
                    // if leaveType is that renamed text.
                    var typeItem = leaveTypeList.FirstOrDefault(x => x.name == en.LeaveTypeName);
                    en.TimeUnit = typeItem.timeUnit;
                    if (en.TimeUnit == "HALF")
                        en.LeaveTypeName = typeItem.name + " (Half)";
                    else
                        en.LeaveTypeName = typeItem.name;
                }

                // Both names refer to the same renamed list at this point. The next line then
                // points leaveSummariesDataEn at a new filtered list, while
                // allLeaveSummariesDataEn keeps every type for the expanded view.
                var allLeaveSummariesDataEn = leaveSummariesDataEn;
                leaveSummariesDataEn = leaveSummariesDataEn.Where(x => x.LeaveTypeName == leaveType).ToList();

                if (leaveSummariesDataEn.Count != 0)
                {
                    Label laHeader = new Label();
                    StackLayout lineHeaderIn = new StackLayout();

                    laHeader = new Label
                    {
                        Text = AppResource.Leave + " / " + AppResource.Limit,
                        TextColor = Color.Gray,
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalTextAlignment = TextAlignment.Center,
                        VerticalTextAlignment = TextAlignment.Center,
                        FontSize = 14,
                    };
                    lineHeaderIn = new StackLayout
                    {
                        BackgroundColor = Color.FromHex("EFEFEF"),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Spacing = 0,
                        HeightRequest = 1

                    };
                    statLeave_Data.Children.Add(laHeader);
                    statLeave_Data.Children.Add(lineHeaderIn);

                    // Only the first match is shown collapsed. Any further summary with the same
                    // name never appears, because the expanded view lists only names that differ
                    // from leaveType.
                    var enFirst = leaveSummariesDataEn.First();
                    var laLeaveFirst = new Label();


                    // The Thai branch differs from the other one only for count-based leave, where
                    // it appends a fixed Thai unit word instead of AppResource.Times. The
                    // time-unit texts in both branches are built the same way.
                    if (App.ProfileData.language == "th-TH")
                    {
                        if (!enFirst.IsTimeUnit)
                        {
                            laLeaveFirst = new Label
                            {
                                Text = $"{AppResource.Leave} {enFirst.Leaves} / {enFirst.Limits} ครั้ง",
                                TextColor = Color.Gray,
                                HorizontalTextAlignment = TextAlignment.End,
                                VerticalTextAlignment = TextAlignment.Center,
                                FontSize = 14,
                            };
                        }
                        else
                        {
                            // Zero hours are left out, but minutes always print. For example,
                            // Leaves 2, LeaveHours 0, LeaveMinutes 30, Limits 10 and LimitHours 4
                            // give "Leave 2 Days 30 Minutes / 10 Days 4 Hours " in the resource
                            // wording.
                            var leaveHour = enFirst.LeaveHours != 0 ? $" {enFirst.LeaveHours} " + AppResource.Hours : "";
                            var limitHour = enFirst.LimitHours != 0 ? $"{enFirst.LimitHours} " + AppResource.Hours + " " : "";
                            laLeaveFirst = new Label
                            {
                                Text = $"{AppResource.Leave} {enFirst.Leaves} " + AppResource.Days + leaveHour +
                                       $" {enFirst.LeaveMinutes} " + AppResource.Minutes +
                                       " / " + $"{enFirst.Limits} " + AppResource.Days + " " + limitHour,
                                TextColor = Color.Gray,
                                HorizontalTextAlignment = TextAlignment.End,
                                VerticalTextAlignment = TextAlignment.Center,
                                FontSize = 14,
                            };
                        }
                    }
                    else
                    {
                        if (!enFirst.IsTimeUnit)
                        {
                            laLeaveFirst = new Label
                            {
                                Text = $"{AppResource.Leave} {enFirst.Leaves} / {enFirst.Limits} " +
                                       AppResource.Times,
                                TextColor = Color.Gray,
                                HorizontalTextAlignment = TextAlignment.End,
                                VerticalTextAlignment = TextAlignment.Center,
                                FontSize = 14,
                            };
                        }
                        else
                        {
                            var leaveHour = enFirst.LeaveHours != 0 ? $" {enFirst.LeaveHours} " + AppResource.Hours : "";
                            var limitHour = enFirst.LimitHours != 0 ? $"{enFirst.LimitHours} " + AppResource.Hours + " " : "";
                            laLeaveFirst = new Label
                            {
                                Text = $"{AppResource.Leave} {enFirst.Leaves} " + AppResource.Days + leaveHour +
                                       $" {enFirst.LeaveMinutes} " + AppResource.Minutes + " / " +
                                       $"{enFirst.Limits} " + AppResource.Days + " " + limitHour,
                                TextColor = Color.Gray,
                                HorizontalTextAlignment = TextAlignment.End,
                                VerticalTextAlignment = TextAlignment.Center,
                                FontSize = 14,
                            };
                        }
                    }
                    
                    // The collapse step reuses lineFirst and laLeaveFirst, so these instances must
                    // stay alive for the handler's closure.
                    var lineFirst = new StackLayout
                    {
                        BackgroundColor = Color.FromHex("EFEFEF"),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Spacing = 0,
                        HeightRequest = 1
                    };
                    statLeave_Data.Children.Add(laLeaveFirst);
                    statLeave_Data.Children.Add(lineFirst);

                    var tapGestLeave = new TapGestureRecognizer();

                    // The handler captures both lists, enFirst, the first row and its line, and
                    // uses isStatLeaveLayoutOpen to choose between expanding and collapsing.
                    tapGestLeave.Tapped += (s, e) =>
                    {
                        if (!isStatLeaveLayoutOpen)
                        {
                            if (leaveSummariesDataEn.Count != 0)
                            {
                                statLeave_Data.Children.Add(lineFirst);


                                // Expanding appends one row and one separator for every other
                                // leave type after the first row. These rows use hard-coded
                                // English or Thai unit words instead of AppResource strings, and
                                // for count-based types the numbers printed come from enFirst.
                                foreach (var en in allLeaveSummariesDataEn.Where(x => x.LeaveTypeName != leaveType).ToList())
                                {
                                    Label laLeave = new Label();
                                    StackLayout lineIn = new StackLayout();


                                    if (App.ProfileData.language == "th-TH")
                                    {
                                        if (!en.IsTimeUnit)
                                        {
                                            laLeave = new Label
                                            {
                                                Text =
                                                    $"{en.LeaveTypeName} : {enFirst.Leaves}  ครั้ง / {enFirst.Limits} ครั้ง",
                                                TextColor = Color.Gray,
                                                HorizontalTextAlignment = TextAlignment.End,
                                                VerticalTextAlignment = TextAlignment.Center,
                                                FontSize = 14,
                                                Margin = new Thickness(0, 5, 0, 0)
                                            };
                                        }
                                        else
                                        {
                                            var leaveHour = en.LeaveHours != 0 ? $" {en.LeaveHours} ชม." : "";
                                            var limitHour = en.LimitHours != 0 ? $"{en.LimitHours} ชม. " : "";
                                            laLeave = new Label
                                            {
                                                Text = $"{en.LeaveTypeName} : {en.Leaves} " + " วัน" + leaveHour +
                                                       $" {en.LeaveMinutes} นาที" + " / " +
                                                       $"{en.Limits} " + " วัน" + " " + limitHour,
                                                TextColor = Color.Gray,
                                                HorizontalTextAlignment = TextAlignment.End,
                                                VerticalTextAlignment = TextAlignment.Center,
                                                FontSize = 14,
                                                Margin = new Thickness(0, 5, 0, 0)
                                            };
                                        }
                                    }
                                    else
                                    {
                                        if (!en.IsTimeUnit)
                                        {
                                            laLeave = new Label
                                            {
                                                Text =
                                                    $"{en.LeaveTypeName} : {enFirst.Leaves} Times / {enFirst.Limits} Times",
                                                TextColor = Color.Gray,
                                                HorizontalTextAlignment = TextAlignment.End,
                                                VerticalTextAlignment = TextAlignment.Center,
                                                FontSize = 14,
                                                Margin = new Thickness(0, 5, 0, 0)
                                            };
                                        }
                                        else
                                        {
                                            var leaveHour = en.LeaveHours != 0 ? $" {en.LeaveHours} Hours" : "";
                                            var limitHour = en.LimitHours != 0 ? $"{en.LimitHours} Hours " : "";
                                            laLeave = new Label
                                            {
                                                Text = $"{en.LeaveTypeName} : {en.Leaves} Days" + leaveHour +
                                                       $" {en.LeaveMinutes} Minutes" + " / " +
                                                       $"{en.Limits} Days" + " " + limitHour,
                                                TextColor = Color.Gray,
                                                HorizontalTextAlignment = TextAlignment.End,
                                                VerticalTextAlignment = TextAlignment.Center,
                                                FontSize = 14,
                                                Margin = new Thickness(0, 5, 0, 0)
                                            };
                                        }
                                    }


                                    lineIn = new StackLayout
                                    {
                                        Margin = new Thickness(0, 5, 0, 0),
                                        BackgroundColor = Color.FromHex("EFEFEF"),
                                        HorizontalOptions = LayoutOptions.FillAndExpand,
                                        Spacing = 0,
                                        HeightRequest = 1,
                                        Padding = new Thickness(0, 0, 0, 0)
                                    };

                                    statLeave_Data.Children.Add(laLeave);
                                    statLeave_Data.Children.Add(lineIn);

                                    // Minus one clears any fixed HeightRequest, so the grid can
                                    // grow to fit the added rows.
                                    statLeave_grid.HeightRequest = -1;
                                }

                                icnMoreLeave.Icon = "fa-caret-up";
                                isStatLeaveLayoutOpen = true;
                            }
                        }
                        else
                        {
                            if (leaveSummariesDataEn.Count != 0)
                            {
                                // Collapsing clears everything, including the header, then puts
                                // back only the first row and its line and pins the grid to 36
                                // units high. A later expand therefore starts from those two
                                // views.
                                statLeave_Data.Children.Clear();
                                statLeave_Data.Children.Add(laLeaveFirst);
                                statLeave_Data.Children.Add(lineFirst);
                                statLeave_grid.HeightRequest = 36;
                                isStatLeaveLayoutOpen = false;
                                icnMoreLeave.Icon = "fa-caret-down";
                            }
                        }
                    };

                    

                    icnMoreLeave.GestureRecognizers.Add(tapGestLeave);

                }
            }
        }

        /// <summary>
        /// When the page is not opened from history, this only returns requestBy as the recipient
        /// text and builds no views. Otherwise it adds a 30-high name label and a one-unit
        /// separator to lbManager for each manager, using FullNameTH for the Thai profile language
        /// and FullName for every other language. requestTo is returned unchanged in that case.
        /// </summary>
        private string SetRequest(bool isHistoryRequestPage, string requestTo, string requestBy)
        {
            if (!isHistoryRequestPage)
            {
                requestTo = requestBy;
            }
            else
            {
                foreach (var manager in RequestTo)
                {
                    Label laManager = new Label();
                    StackLayout lineIn = new StackLayout();

                    if (App.ProfileData.language == "th-TH")
                    {
                        laManager = new Label
                        {
                            Text = manager.FullNameTH,
                            TextColor = Color.Gray,
                            HorizontalTextAlignment = TextAlignment.Start,
                            VerticalTextAlignment = TextAlignment.Center,
                            FontSize = 14,
                            HeightRequest = 30
                        };
                        lineIn = new StackLayout
                        {
                            BackgroundColor = Color.FromHex("EFEFEF"),
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Spacing = 0,
                            HeightRequest = 1
                        };
                    }
                    else
                    {
                        laManager = new Label
                        {
                            Text = manager.FullName,
                            TextColor = Color.Gray,
                            HorizontalTextAlignment = TextAlignment.Start,
                            VerticalTextAlignment = TextAlignment.Center,
                            FontSize = 14,
                            HeightRequest = 30
                        };
                        lineIn = new StackLayout
                        {
                            BackgroundColor = Color.FromHex("EFEFEF"),
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Spacing = 0,
                            HeightRequest = 1
                        };
                    }

                    lbManager.Children.Add(laManager);
                    lbManager.Children.Add(lineIn);
                }
            }

            return requestTo;
        }
        #endregion

        #region : Constructor :
        /// <summary>
        /// The buttons and image label start hidden, and IsBtnLayoutVisible false removes the
        /// button padding. The load runs through BeginInvokeOnMainThread, so the constructor
        /// returns first and the data fills in later. Any exception thrown while building the page
        /// is caught and dropped.
        /// </summary>
        public HistoryRequestDetailPage(string logDetailId, string type, bool isHistoryRequestPage = false, string flowID = "", string flowType = "")
        {
            try
            {
                InitializeComponent();

                IsShowRemarkPanel = false;
                IsBtnLayoutVisible = false;
                btnApprove.IsVisible = false;
                btnDenial.IsVisible = false;
                btnCancel.IsVisible = false;
                lbImgLeave.IsVisible = false;

                GetFlowId = flowID;
                GetFlowType = flowType;

                // Each RaiseChild moves a view to the top of the absolute layout. After these four
                // calls the spinner is topmost, the loading layout is beneath it, and the remark
                // panel and its backdrop are lower still.
                absLayout.RaiseChild(IsShowRemark);
                absLayout.RaiseChild(IsShowRemark_layout);
                absLayout.RaiseChild(IsLoadingData_Layout);
                absLayout.RaiseChild(loading);
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // IsLoadingData is reset after getData even when getData has shown an alert
                    // and popped the page.
                    IsLoadingData = true;
                    await getData(logDetailId, type, isHistoryRequestPage);
                    IsLoadingData = false;
                });
            }
            catch (Exception exception)
            {

            }
        }
        #endregion

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
        #region : Set Function Button :
        /// <summary>
        /// Sends "approve" for the stored flow. The three raises leave the remark panel topmost,
        /// its backdrop beneath, then the spinner.
        /// </summary>
        private async void btnApprove_Clicked(object sender, EventArgs e)
        {
            try
            {
                absLayout.RaiseChild(loading);
                absLayout.RaiseChild(IsShowRemark_layout);
                absLayout.RaiseChild(IsShowRemark);
                IsLoading = true;
                var result = await UpdateApproval(GetFlowId, GetFlowType, "approve");
                if (result.Success)
                {
                    App.UpdateRequestBadge();
                    // The await may finish after the user has left this page, so the message is
                    // shown only while this page is still current.
                    if (App.CurrentPageIs(typeof(HistoryRequestDetailPage)))
                    {
                        await DisplayAlert("", result.Message, "OK");
                    }
                    // On success the main detail page is replaced with a new ApprovalPage.
                    // IsLoading is not reset because this page is being replaced.
                    IsBusy = false;
                    ((MainPage)Application.Current.MainPage).SetDetailPage(new ApprovalPage());
                }
                else
                {
                    if (App.CurrentPageIs(typeof(HistoryRequestDetailPage)))
                    {
                        await DisplayAlert("", result.Message, "OK");
                    }
                    IsLoading = false;
                    IsBusy = false;
                }
            }
            catch (Exception exception)
            {
                if (App.CurrentPageIs(typeof(HistoryRequestDetailPage)))
                {
                    await DisplayAlert("", "Error", "OK");
                }
                IsLoading = false;
            }
        }
        /// <summary>
        /// The first tap only opens the remark panel. The next tap, with the panel still open,
        /// checks the remark. A null or empty remark shows a Thai prompt and sends nothing, while a
        /// remark of only spaces passes the check and is sent with "reject".
        /// </summary>
        private async void btnDenial_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (!IsShowRemark.IsVisible)
                {
                    absLayout.RaiseChild(loading);
                    absLayout.RaiseChild(IsShowRemark_layout);
                    absLayout.RaiseChild(IsShowRemark);
                    lbRemark.IsVisible = true;
                    ediRemark.IsVisible = true;
                    iconClose.IsVisible = true;
                    IsShowRemarkPanel = true;
                }
                else
                {
                    if (ediRemark.Text == "" || ediRemark.Text == null)
                    {
                        if (App.CurrentPageIs(typeof(HistoryRequestDetailPage)))
                        {
                            await DisplayAlert("", "กรุณาใส่หมายเหตุเมื่อต้องการ Reject", "OK");
                        }
                    }
                    else
                    {
                        absLayout.RaiseChild(loading);
                        absLayout.RaiseChild(IsShowRemark_layout);
                        absLayout.RaiseChild(IsShowRemark);
                        // The panel is hidden before the call and not reopened on failure. The
                        // typed text stays in ediRemark, so the next tap reopens the panel with
                        // it.
                        IsShowRemarkPanel = false;
                        IsLoading = true;
                        var result = await UpdateApproval(GetFlowId, GetFlowType, "reject", ediRemark.Text);
                        if (result.Success)
                        {
                            App.UpdateRequestBadge();
                            if (App.CurrentPageIs(typeof(HistoryRequestDetailPage)))
                            {
                                await DisplayAlert("", result.Message, "OK");
                            }
                            IsBusy = false;
                            ((MainPage)Application.Current.MainPage).SetDetailPage(new ApprovalPage());
                        }
                        else
                        {
                            if (App.CurrentPageIs(typeof(HistoryRequestDetailPage)))
                            {
                                await DisplayAlert("", result.Message, "OK");
                            }
                            IsLoading = false;
                            IsBusy = false;
                            // Returning here skips the IsLoading reset below, which the failure
                            // branch has already done.
                            return;
                        }
                        // This is reached only after a successful reject, once the detail page has
                        // been replaced.
                        IsLoading = false;
                    }
                }
            }
            catch (Exception exception)
            {
                if (App.CurrentPageIs(typeof(HistoryRequestDetailPage)))
                {
                    await DisplayAlert("", "Error", "OK");
                }
                IsLoading = false;
                IsBusy = false;
            }

        }
        /// <summary>
        /// Uses the focused bounds, which move the panel up while the editor has focus. Unfocusing
        /// restores the centred bounds below.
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
        /// Closes the remark panel and its parts without clearing ediRemark, so the next reject tap
        /// reopens the panel with the earlier text.
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            lbRemark.IsVisible = false;
            ediRemark.IsVisible = false;
            iconClose.IsVisible = false;
            IsShowRemarkPanel = false;
        }
        /// <summary>
        /// Sends "cancel" for the stored flow. It follows the same steps as approve, but success
        /// returns to a new HistoryRequestPage instead of the approval list.
        /// </summary>
        private async void btnCancel_Clicked(object sender, EventArgs e)
        {
            try
            {
                absLayout.RaiseChild(loading);
                absLayout.RaiseChild(IsShowRemark_layout);
                absLayout.RaiseChild(IsShowRemark);
                IsLoading = true;
                var result = await UpdateApproval(GetFlowId, GetFlowType, "cancel");
                if (result.Success)
                {
                    App.UpdateRequestBadge();
                    if (App.CurrentPageIs(typeof(HistoryRequestDetailPage)))
                    {
                        await DisplayAlert("", result.Message, "OK");
                    }
                    IsBusy = false;
                    ((MainPage)Application.Current.MainPage).SetDetailPage(new HistoryRequestPage());
                }
                else
                {
                    if (App.CurrentPageIs(typeof(HistoryRequestDetailPage)))
                    {
                        await DisplayAlert("", result.Message, "OK");
                    }
                    IsLoading = false;
                    IsBusy = false;
                }
            }
            catch (Exception exception)
            {
                if (App.CurrentPageIs(typeof(HistoryRequestDetailPage)))
                {
                    await DisplayAlert("", "Error", "OK");
                }
                IsLoading = false;
            }

        }
        #endregion

        /// <summary>
        /// The IMemoryCleaner hook. It only forces a full garbage collection and does not detach
        /// handlers or clear any of this page's views.
        /// </summary>
        public void CleanupPage()
        {
            GC.Collect();
        }
    }
}
