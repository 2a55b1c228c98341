/*
 * Loads one leave request's approval flow from the cloud API and maps it into bindable labels,
 * visibility flags, an action timeline and approver lists for a detail page. What the page shows
 * depends on the access mode: MyLeave lists the approvers the request was sent to, while other
 * modes show the requester's position and picture, plus leave usage bars loaded in the background.
 * The approve, reject and cancel commands only choose a ConfirmType and open the remark panel. The
 * confirm command then sends that activity, with the remark, through UpdateFlowAsync and reports
 * back through the Successed, Errored and Warning events. Several loaders are async void and
 * started without awaiting, so their results reach the page only through property change
 * notifications.
 */
using MobileTAv4.Helpers;
using MobileTAv4.Models;
using MobileTAv4.Resources;
using MobileTAv4.Services;
using MobileTAv4.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using CloudTAAPIv4;
using CloudTAAPIv4.Constant;
using CloudTAAPIv4.Models;

namespace MobileTAv4.ViewModels
{
    /// <summary>
    /// Each constructor starts a fetch at once, so the bound values stay at their defaults until
    /// GetFlowDataAsync succeeds and SetViewData has run.
    /// </summary>
    public class HistoryLeavePageViewModel : BaseViewModel
    {
        /// <summary>
        /// Raised after UpdateFlows succeeds, carrying the server message and whether the acting
        /// user is one of the listed approvers or the request's owner.
        /// </summary>
        public event EventHandler<FlowUpdateArgs> Successed;
        /// <summary>
        /// Carries the server's result message when UpdateFlows reports failure.
        /// </summary>
        public event EventHandler<string> Errored;
        /// <summary>
        /// Raised when confirm is pressed for a reject or cancel while Remark is null or empty; no
        /// request is sent in that case.
        /// </summary>
        public event EventHandler<string> Warning;
        /// <summary>
        /// The view model never navigates itself; it builds an ImagePage and hands it to the
        /// subscriber, which is expected to show it modally.
        /// </summary>
        public event EventHandler<Page> PushModal;

        #region ::: Properties :::

        /// <summary>
        /// SetViewData first resets this to false, then sets it true only when the first attachment
        /// has non-null content.
        /// </summary>
        private bool _hasimage;
        public bool hasimage
        {
            get { return _hasimage; }
            set
            {
                _hasimage = value;
                OnPropertyChanged("hasimage");
            }
        }

        /// <summary>
        /// False from construction until data arrives; both the success path and every failure path
        /// set it true, so the page is not left hidden after an error.
        /// </summary>
        private bool _contentLayoutVisible;
        public bool contentLayoutVisible
        {
            get { return _contentLayoutVisible; }
            set
            {
                _contentLayoutVisible = value;
                OnPropertyChanged("contentLayoutVisible");
            }
        }

        /// <summary>
        /// Also serves as a re-entry guard in UpdateFlowAsync, so a second confirm press during an
        /// update does nothing.
        /// </summary>
        private bool _isLoading = false;
        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                OnPropertyChanged(nameof(IsLoading));
            }
        }
        /// <summary>
        /// True only when the request has at least one recorded action, which SetViewData uses to
        /// fill the last-action captions.
        /// </summary>
        private bool _panel_RequestInfor_visible;
        public bool panel_RequestInfor_visible
        {
            get { return _panel_RequestInfor_visible; }
            set
            {
                _panel_RequestInfor_visible = (bool)value;
                OnPropertyChanged("panel_RequestInfor_visible");
            }
        }
        /// <summary>
        /// SetViewData sets this true in both access-mode branches.
        /// </summary>
        private bool _panel_RequestDate_visible;
        public bool panel_RequestDate_visible
        {
            get { return _panel_RequestDate_visible; }
            set
            {
                _panel_RequestDate_visible = (bool)value;
                OnPropertyChanged("panel_RequestDate_visible");
            }
        }
        /// <summary>
        /// After SetViewData, exactly one of the two RequestTo panels is visible: this one in
        /// MyLeave mode and the second one in every other mode.
        /// </summary>
        private bool _panel_RequestTo_visible;
        public bool panel_RequestTo_visible
        {
            get { return _panel_RequestTo_visible; }
            set
            {
                _panel_RequestTo_visible = (bool)value;
                OnPropertyChanged("panel_RequestTo_visible");
            }
        }

        private bool _panel_RequestTo2_visible;
        public bool panel_RequestTo2_visible
        {
            get { return _panel_RequestTo2_visible; }
            set
            {
                _panel_RequestTo2_visible = (bool)value;
                OnPropertyChanged("panel_RequestTo2_visible");
            }
        }

        /// <summary>
        /// SetViewData always sets this false; the last-action date is shown through the "2"
        /// variant instead.
        /// </summary>
        private bool _lbApproveDate_visible;
        public bool lbApproveDate_visible
        {
            get { return _lbApproveDate_visible; }
            set
            {
                _lbApproveDate_visible = (bool)value;
                OnPropertyChanged("lbApproveDate_visible");
            }
        }

        private bool _lbApproveDate2_visible;
        public bool lbApproveDate2_visible
        {
            get { return _lbApproveDate2_visible; }
            set
            {
                _lbApproveDate2_visible = (bool)value;
                OnPropertyChanged("lbApproveDate2_visible");
            }
        }
        /// <summary>
        /// SetViewData always sets this false, like lbApproveDate_visible; the last actor is shown
        /// through lbApproveBy2_visible.
        /// </summary>
        private bool _lbApproveBy_visible;
        public bool lbApproveBy_visible
        {
            get { return _lbApproveBy_visible; }
            set
            {
                _lbApproveBy_visible = (bool)value;
                OnPropertyChanged("lbApproveBy_visible");
            }
        }
        private bool _btnApprove_visible;
        public bool btnApprove_visible
        {
            get { return _btnApprove_visible; }
            set
            {
                _btnApprove_visible = (bool)value;
                OnPropertyChanged("btnApprove_visible");
            }
        }

        private bool _btnDenial_visible;
        public bool btnDenial_visible
        {
            get { return _btnDenial_visible; }
            set
            {
                _btnDenial_visible = (bool)value;
                OnPropertyChanged("btnDenial_visible");
            }
        }

        private bool _btnCancel_visible;
        public bool btnCancel_visible
        {
            get { return _btnCancel_visible; }
            set
            {
                _btnCancel_visible = (bool)value;
                OnPropertyChanged("btnCancel_visible");
            }
        }

        /// <summary>
        /// Follows whether the request has a last action, together with lbApproveDate2_visible.
        /// </summary>
        private bool _lbApproveBy2_visible;
        public bool lbApproveBy2_visible
        {
            get { return _lbApproveBy2_visible; }
            set
            {
                _lbApproveBy2_visible = (bool)value;
                OnPropertyChanged("lbApproveBy2_visible");
            }
        }

        private bool _IncludeHoliday;
        public bool IncludeHoliday
        {
            get { return _IncludeHoliday; }
            set
            {
                _IncludeHoliday = (bool)value;
                OnPropertyChanged("IncludeHoliday");
            }
        }
        /// <summary>
        /// Caption before the names, built as "&lt;text&gt; : ". It uses RequestFor for a
        /// manager-side view and SendTo in MyLeave mode.
        /// </summary>
        private string _lbSendto;
        public string lbSendto
        {
            get { return _lbSendto; }
            set
            {
                _lbSendto = (string)value;
                OnPropertyChanged("lbSendto");
            }
        }

        private string _LeaveType;
        public string LeaveType
        {
            get { return _LeaveType; }
            set
            {
                _LeaveType = (string)value;
                OnPropertyChanged("LeaveType");
            }
        }

        /// <summary>
        /// Text produced by Utility.ToDateTimeFormat with the "g" pattern from the request's
        /// FromDateTime; RequestEndDate uses ToDateTime the same way.
        /// </summary>
        private string _RequestStartDate;
        public string RequestStartDate
        {
            get { return _RequestStartDate; }
            set
            {
                _RequestStartDate = (string)value;
                OnPropertyChanged("RequestStartDate");
            }
        }

        private string _RequestEndDate;
        public string RequestEndDate
        {
            get { return _RequestEndDate; }
            set
            {
                _RequestEndDate = (string)value;
                OnPropertyChanged("RequestEndDate");
            }
        }
        private Color _inOutColor;
        public Color inOutColor
        {
            get { return _inOutColor; }
            set
            {
                _inOutColor = (Color)value;
                OnPropertyChanged("inOutColor");
            }
        }

        /// <summary>
        /// SetViewData gives both date titles the same text, chosen from the kind of the last
        /// action.
        /// </summary>
        private string _lbApproveDateTitle2;
        public string lbApproveDateTitle2
        {
            get { return _lbApproveDateTitle2; }
            set
            {
                _lbApproveDateTitle2 = (string)value;
                OnPropertyChanged("lbApproveDateTitle2");
            }
        }

        private string _lbApproveDateTitle;
        public string lbApproveDateTitle
        {
            get { return _lbApproveDateTitle; }
            set
            {
                _lbApproveDateTitle = (string)value;
                OnPropertyChanged("lbApproveDateTitle");
            }
        }

        /// <summary>
        /// Caption for the last actor, such as approved, rejected, cancelled or requested by. Both
        /// lbApprove and lbApprove2 always receive the same value.
        /// </summary>
        private string _lbApprove;
        public string lbApprove
        {
            get { return _lbApprove; }
            set
            {
                _lbApprove = (string)value;
                OnPropertyChanged("lbApprove");
            }
        }

        private string _lbApprove2;
        public string lbApprove2
        {
            get { return _lbApprove2; }
            set
            {
                _lbApprove2 = (string)value;
                OnPropertyChanged("lbApprove2");
            }
        }

        /// <summary>
        /// Holds the time of the latest action of any kind, not only an approval. It is empty when
        /// the request has no actions.
        /// </summary>
        private string _ApproveDate;
        public string ApproveDate
        {
            get { return _ApproveDate; }
            set
            {
                _ApproveDate = (string)value;
                OnPropertyChanged("ApproveDate");
            }
        }

        /// <summary>
        /// Name of the latest actor. When that action is a completion in a flow with more than one
        /// approval level, " (level/max)" is appended.
        /// </summary>
        private string _ApproveBy;
        public string ApproveBy
        {
            get { return _ApproveBy; }
            set
            {
                _ApproveBy = (string)value;
                OnPropertyChanged("ApproveBy");
            }
        }

        /// <summary>
        /// Setting this also refreshes HasActionRemark, so the flag is true only for a non-empty
        /// remark. SetViewData passes null for a missing remark.
        /// </summary>
        private string _actionRemark;
        public string ActionRemark
        {
            get { return _actionRemark; }
            set
            {
                _actionRemark = (string)value;
                HasActionRemark = !string.IsNullOrEmpty(value);
                OnPropertyChanged("ActionRemark");
            }
        }

        private bool _hasActionRemark = false;
        public bool HasActionRemark
        {
            get { return _hasActionRemark; }
            set
            {
                _hasActionRemark = (bool)value;
                OnPropertyChanged("HasActionRemark");
            }
        }

        /// <summary>
        /// Holds approver names, one per line, in MyLeave mode, and the requester's localized full
        /// name otherwise.
        /// </summary>
        private string _RequestTo;
        public string RequestTo
        {
            get { return _RequestTo; }
            set
            {
                _RequestTo = (string)value;
                OnPropertyChanged("RequestTo");
            }
        }

        private string _RequestName;
        public string RequestName
        {
            get { return _RequestName; }
            set
            {
                _RequestName = (string)value;
                OnPropertyChanged("RequestName");
            }
        }

        /// <summary>
        /// Time of the first action whose code matches Create. It stays empty if no such action
        /// exists.
        /// </summary>
        private string _RequestDate;
        public string RequestDate
        {
            get { return _RequestDate; }
            set
            {
                _RequestDate = (string)value;
                OnPropertyChanged("RequestDate");
            }
        }

        /// <summary>
        /// Starts as the generic profile image. The cache lookup and the fresh-thumbnail lookup may
        /// each replace it, in whichever order they finish.
        /// </summary>
        private ImageSource _ImageMember;
        public ImageSource ImageMember
        {
            get { return _ImageMember; }
            set
            {
                _ImageMember = value;
                OnPropertyChanged("ImageMember");
            }
        }

        private string _Position;
        public string Position
        {
            get { return _Position; }
            set
            {
                _Position = (string)value;
                OnPropertyChanged("Position");
            }
        }

        /// <summary>
        /// Localized status text chosen in SetViewData from the request's Status and StatusLevel.
        /// </summary>
        private string _RequestStatus;
        public string RequestStatus
        {
            get { return _RequestStatus; }
            set
            {
                _RequestStatus = (string)value;
                OnPropertyChanged("RequestStatus");
            }
        }

        private string _InOutType;
        public string InOutType
        {
            get { return _InOutType; }
            set
            {
                _InOutType = (string)value;
                OnPropertyChanged("InOutType");
            }
        }

        /// <summary>
        /// Starts as an empty list. SetViewData replaces it with the request's approvers, which can
        /// be null, so readers check for null.
        /// </summary>
        List<FlowApproverViewDTO> _LstApprover = new List<FlowApproverViewDTO>();
        public List<FlowApproverViewDTO> LstApprover
        {
            get { return _LstApprover; }
            set
            {
                _LstApprover = (List<FlowApproverViewDTO>)value;
                OnPropertyChanged("LstApprover");
            }
        }
        private string _ProjectCode;
        public string ProjectCode
        {
            get { return _ProjectCode; }
            set
            {
                _ProjectCode = (string)value;
                OnPropertyChanged("ProjectCode");
            }
        }
        private string _ProjectName;
        public string ProjectName
        {
            get { return _ProjectName; }
            set
            {
                _ProjectName = (string)value;
                OnPropertyChanged("ProjectName");
            }
        }
        /// <summary>
        /// A new Command is created on every read. It opens the attachment decoded into img; the
        /// ImageMember profile picture is not used here.
        /// </summary>
        public ICommand img_Click
        {
            get
            {
                return new Command(() =>
                {
                    PushModal?.Invoke(this, new ImagePage(img));
                });
            }
        }
        /// <summary>
        /// Base64 text of the first attachment's bytes, set by SetViewData when that attachment has
        /// content.
        /// </summary>
        public string img { get; set; }
        private string _Detail;
        public string Detail
        {
            get { return _Detail; }
            set
            {
                _Detail = (string)value;
                OnPropertyChanged("Detail");
            }
        }

        /// <summary>
        /// Sent as the remark with every flow update. It must be non-empty for reject and cancel
        /// but may be empty for approve.
        /// </summary>
        private string _remark;
        public string Remark
        {
            get { return _remark; }
            set
            {
                _remark = value;
                OnPropertyChanged(nameof(Remark));
            }
        }

        /// <summary>
        /// Does not approve by itself. It selects Complete and opens the remark panel, and it is
        /// ignored while the panel is already open, so the pending choice cannot change until the
        /// panel is closed.
        /// </summary>
        public ICommand ApproveCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (!ShowRemark)
                    {
                        ConfirmType = FlowActivityTypes.Complete;
                        ShowRemark = true;
                    }
                });
            }
        }


        /// <summary>
        /// Selects Cancel and opens the remark panel. Like the other two choosers, it does nothing
        /// while the panel is open.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (!ShowRemark)
                    {
                        ConfirmType = FlowActivityTypes.Cancel;
                        ShowRemark = true;
                    }
                });
            }
        }

        /// <summary>
        /// Selects Reject and opens the remark panel. The confirm step then requires a remark
        /// before anything is sent.
        /// </summary>
        public ICommand RejectCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (!ShowRemark)
                    {
                        ConfirmType = FlowActivityTypes.Reject;
                        ShowRemark = true;
                    }
                });
            }
        }

        /// <summary>
        /// The default Reject matches the default red confirm color set on _confirmButtonBackColor.
        /// Setting ConfirmType also changes the confirm button text and color. Values other than
        /// Complete, Reject and Cancel leave both unchanged.
        /// </summary>
        private FlowActivityTypes _comfirmTypes = FlowActivityTypes.Reject;
        public FlowActivityTypes ConfirmType
        {
            get { return _comfirmTypes; }
            set
            {
                _comfirmTypes = value;
                switch (_comfirmTypes)
                {
                    case FlowActivityTypes.Complete:
                        ConfirmButtonName = AppResource.Approve;
                        ConfirmButtonBackColor = (Color)Application.Current.Resources["pixelGreen"];
                        break;
                    case FlowActivityTypes.Reject:
                        ConfirmButtonName = AppResource.Denial;
                        ConfirmButtonBackColor = (Color)Application.Current.Resources["pixelRed"];
                        break;
                    case FlowActivityTypes.Cancel:
                        ConfirmButtonName = AppResource.CancelRequest;
                        ConfirmButtonBackColor = (Color)Application.Current.Resources["pixelGray"];
                        break;
                }
                OnPropertyChanged(nameof(ConfirmType));
            }
        }

        private string _confirmButtonName;
        public string ConfirmButtonName
        {
            get { return _confirmButtonName; }
            set
            {
                _confirmButtonName = value;
                OnPropertyChanged(nameof(ConfirmButtonName));
            }
        }

        /// <summary>
        /// The field initializer reads Application.Current.Resources, so an instance can only be
        /// built while the application and its "pixelRed" resource exist.
        /// </summary>
        private Color _confirmButtonBackColor = (Color)Application.Current.Resources["pixelRed"];
        public Color ConfirmButtonBackColor
        {
            get { return _confirmButtonBackColor; }
            set
            {
                _confirmButtonBackColor = value;
                OnPropertyChanged(nameof(ConfirmButtonBackColor));
            }
        }

        /// <summary>
        /// Only hides the panel. Remark and ConfirmType are kept, so text already typed is still
        /// there when the panel opens again.
        /// </summary>
        public ICommand CloseRejectCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (ShowRemark)
                    {
                        ShowRemark = false;
                    }
                });
            }
        }


        /// <summary>
        /// Dispatches on the pending ConfirmType. Complete is sent at once. Reject and Cancel are
        /// sent only with a non-empty Remark, and both show the same reject-remark warning
        /// otherwise. A whitespace-only remark passes because the check is IsNullOrEmpty. This
        /// command does not close the remark panel.
        /// </summary>
        public ICommand ConfirmRejectCommand
        {
            get
            {
                return new Command(() =>
                {
                    switch (ConfirmType)
                    {
                        case FlowActivityTypes.Complete:
                            UpdateFlowAsync(FlowActivityTypes.Complete);
                            break;
                        case FlowActivityTypes.Reject:

                            if (string.IsNullOrEmpty(Remark))
                            {
                                Warning?.Invoke(this, AppResource.RemarkRequireForReject);
                            }
                            else
                                UpdateFlowAsync(FlowActivityTypes.Reject);

                            break;
                        case FlowActivityTypes.Cancel:
                            if (string.IsNullOrEmpty(Remark))
                            {
                                Warning?.Invoke(this, AppResource.RemarkRequireForReject);
                            }
                            else
                                UpdateFlowAsync(FlowActivityTypes.Cancel);
                            break;
                    }
                });
            }
        }

        /// <summary>
        /// Controls the remark panel. While it is true, the three chooser commands are ignored.
        /// </summary>
        private bool _showRemark;
        public bool ShowRemark
        {
            get { return _showRemark; }
            set
            {
                _showRemark = value;
                OnPropertyChanged(nameof(ShowRemark));
            }
        }

        /// <summary>
        /// Skips the call while IsLoading is set. The DTO uses the signed-in user's employeeId
        /// (null if there is no profile) and _flowID, which stays 0 until SetViewData has run. For
        /// example, with ActionId "E1", approvers ["E1","E2"] and owner "E9", the event reports
        /// IsApprover true and IsOwner false. Because the method is async void, callers cannot
        /// await it.
        /// </summary>
        private async void UpdateFlowAsync(FlowActivityTypes flowActivityTypes)
        {
            if (!IsLoading)
            {
                IsLoading = true;
                FlowModifyDTO dTO = new FlowModifyDTO
                {
                    ActionId = App.UserProfile?.employeeId,
                    Id = _flowID,
                    ActivityTypes = flowActivityTypes,
                    Remark = this.Remark,
                };
                var result = await APIv4.UpdateFlows(dTO);
                IsLoading = false;

                if (result.IsSuccess)
                {
                    Successed?.Invoke(this, new FlowUpdateArgs()
                    {
                        Message = result.ResultMessage,
                        IsApprover = !string.IsNullOrEmpty(dTO.ActionId) && LstApprover != null && LstApprover.Any(x => x.approverId == dTO.ActionId),
                        IsOwner = !string.IsNullOrEmpty(dTO.ActionId) && _flowEmployeeId == dTO.ActionId
                    });
                }
                else
                {
                    Errored?.Invoke(this, result.ResultMessage);
                }
            }
        }
        #endregion


        /// <summary>
        /// _accessMode is assigned before the fetch starts because GetFlowDataAsync and SetViewData
        /// read it. The fetch is not awaited, so the constructor returns before any data arrives.
        /// </summary>
        public HistoryLeavePageViewModel(int flowId, FlowAccessMode flowAccessMode, int? flowActionId)
        {
            contentLayoutVisible = false;
            _accessMode = flowAccessMode;
            GetFlowDataAsync(flowId, flowActionId);
        }

        /// <summary>
        /// A flow action id takes precedence over the flow id when both are given. The access mode
        /// is sent as the enum's name. On success, SetViewData clears IsLoading; on failure or an
        /// exception, an alert is shown and the content is revealed anyway.
        /// </summary>
        private async void GetFlowDataAsync(int flowId, int? flowActionId)
        {
            try
            {
                IsLoading = true;
                var flowAccessMode = _accessMode.ToString();
                SingleResultDTO<EmployeeHistoryViewModel> result;
                if (flowActionId.HasValue)
                    result = await APIv4.GetEmployeeReqHistoryByFlowActionId(flowActionId.Value, flowAccessMode);
                else
                    result = await APIv4.GetEmployeeReqHistoryByFlowId(flowId, flowAccessMode);


                if (result.IsSuccess)
                {
                    EmployeeHistoryViewModel en = result.ResultData;

                    SetViewData(en);
                }
                else
                {
                    IsLoading = false;
                    this.contentLayoutVisible = true;
                    await Application.Current.MainPage.DisplayAlert(
                        AppResource.DailogTitle, result.ResultMessage, AppResource.Close);
                }
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert(AppResource.Error, ex.Message, AppResource.Close);
                this.contentLayoutVisible = true;
                IsLoading = false;
            }
        }

        /// <summary>
        /// Only en.FlowId is used. The rest of the passed record is ignored and the flow is fetched
        /// again from the API.
        /// </summary>
        public HistoryLeavePageViewModel(EmployeeHistoryViewModel en, FlowAccessMode flowAccessMode)
        {
            contentLayoutVisible = false;
            _accessMode = flowAccessMode;
            GetFlowDataAsync(en.FlowId, null);
        }

        /// <summary>
        /// _flowID and _flowEmployeeId are filled by SetViewData. The employee id identifies the
        /// request's owner for the IsOwner check and the full-picture lookup.
        /// </summary>
        private int _flowID = 0;
        private FlowAccessMode _accessMode;
        private string _flowEmployeeId = string.Empty;
        /// <summary>
        /// Public, so it can be called again with another record. It collects most text into locals
        /// and assigns them to the bound properties at the end, apart from the leave dates,
        /// captions and collections, which are set as they are computed.
        /// </summary>
        public void SetViewData(EmployeeHistoryViewModel en)
        {
            try
            {
                _flowID = en.FlowId;
                _flowEmployeeId = en.EmployeeId;
                string leaveTypeName = string.Empty;
                string requestTo = string.Empty;
                string requestName = string.Empty;
                string requestDate = string.Empty;
                string reqStatus = string.Empty;
                string approveDate = string.Empty;
                string position = string.Empty;
                string approveBy = string.Empty;

                hasimage = false;
                IsLoading = false;

                this.contentLayoutVisible = true;

                // Only the first attachment is considered, and only when it has content bytes.
                if (en.attachment != null && en.attachment.Count > 0)
                {
                    var attch = en.attachment.First();
                    if (attch.Content != null)
                    {
                        hasimage = true;
                        img = Convert.ToBase64String(attch.Content);
                    }
                }


                // Any mode other than MyLeave is treated as someone else viewing the request:
                // requester details, position and leave usage are shown instead of the approver
                // list.
                if (_accessMode != FlowAccessMode.MyLeave)
                {
                    lbSendto = string.Format("{0} : ", AppResource.RequestFor);
                    ShowLeaveUsages = true;
                    panel_RequestDate_visible = true;
                    lbApproveDate_visible = false;
                    lbApproveBy_visible = false;
                    panel_RequestTo_visible = false;
                    panel_RequestTo2_visible = true;


                    // Started without awaiting; leave usage fills in later on the main thread.
                    LoadLeaceStatisticTask(en);

                    var fullname = Utility.FormatAndLocalizeEmployeeName(en.FirstName, en.LastName, en.LocalFirstName, en.LocalLastName, App.GetLang());
                    position = en.position;
                    requestTo = fullname;
                    LstApprover = en.approvers;

                    // The generic profile image is set first so something is shown while the
                    // cached and latest thumbnails load.
                    ImageMember = Utility.ImageBase64toImageSource(string.Empty, "profile_generic.png");

                    LoadEmployeeThumbnailAsync(en.EmployeeId);
                }
                else
                {
                    lbSendto = string.Format("{0} : ", AppResource.SendTo);
                    ShowLeaveUsages = false;
                    panel_RequestDate_visible = true;
                    lbApproveDate_visible = false;
                    lbApproveBy_visible = false;
                    panel_RequestTo_visible = true;
                    panel_RequestTo2_visible = false;
                    // Each approver name is followed by "\r\n". The Substring then drops the last
                    // two characters: for example, "Ann\r\nBo\r\n" becomes "Ann\r\nBo". An empty
                    // approver list gives "", which the length check leaves as is.
                    var names = "";
                    if (en.approvers != null)
                    {
                        foreach (var approver in en.approvers)
                        {
                            names += Utility.FormatAndLocalizeEmployeeName(approver.approverName, approver.ApproverLocalName, App.GetLang()) + "\r\n";
                        }
                        if (names.Length > 0)
                        {
                            names = names.Substring(0, (names.Length - 1 - 1));
                        }
                        requestTo = names;
                        LstApprover = en.approvers;
                        // Builds the SendTo list, ordered by approval level, from the same
                        // approvers.
                        if (LstApprover != null)
                        {
                            RaiseApproverChangeAsync(LstApprover);
                        }
                    }
                }

                // Uses the local leave type name only for the "th-TH" language, and the default
                // name for every other language.
                leaveTypeName = App.GetLang() == "th-TH" ? en.LeaveTypeLocalName : en.LeaveTypeName;
                RequestStartDate = Utility.ToDateTimeFormat(en.FromDateTime, "g");
                RequestEndDate = Utility.ToDateTimeFormat(en.ToDateTime, "g");

                // Statuses not matched below leave the status text empty.
                if (en.Status == FlowRequestStatus.Reject)
                {
                    reqStatus = AppResource.Rejected;
                }
                else if (en.Status == FlowRequestStatus.Waiting)
                {
                    // A waiting request that has passed at least one approval level is shown as
                    // Approved; at level 0 it is shown as Requested.
                    if (en.StatusLevel > 0)
                    {
                        reqStatus = string.Format("{0}", AppResource.Approved);
                    }
                    else
                    {
                        reqStatus = AppResource.Requested;
                    }
                }
                else if (en.Status == FlowRequestStatus.Success)
                {
                    reqStatus = AppResource.Approved;
                }
                else if (en.Status == FlowRequestStatus.Cancel)
                {
                    reqStatus = AppResource.Cancelled;
                }
                // The timeline is sorted by action time, oldest first. Null actions yield an empty
                // collection, and each item carries the flow's maximum approval level.
                this.FlowActions = new ObservableCollection<FlowActionItem>(en.actions
                    ?.OrderBy(x => x.actionTime).Select(x => new FlowActionItem()
                    {
                        ActorId = x.employeeId,
                        ActionCode = x.actionCode,
                        ActionLevel = x.Level,
                        ActionDate = Utility.ToDateTimeFormat(x.actionTime.DateTime, "g"),
                        ActorName = Utility.FormatAndLocalizeEmployeeName(x.employeeName, x.EmployeeLocalName, App.GetLang()),
                        ActionRemark = x.remark,
                        MaxApproveLevel = en.MaxApproveLevel
                    }) ?? Enumerable.Empty<FlowActionItem>());

                // actionCode is compared with the enum's GetHashCode. For an int-backed enum,
                // GetHashCode returns the underlying number, so this is a code comparison.
                var requestClause = en.actions?.FirstOrDefault(x => x.actionCode == FlowActivityTypes.Create.GetHashCode());
                if (requestClause != null)
                    requestDate = Utility.ToDateTimeFormat(requestClause.actionTime.DateTime, "g");
                // The latest action by time drives the captions, actor and remark. With equal
                // times, the stable OrderBy keeps the later one in the list's order.
                var lastAction = en.actions?.OrderBy(x => x.actionTime).LastOrDefault();

                if (lastAction != null)
                {
                    panel_RequestInfor_visible = true;
                    lbApproveBy2_visible = true;
                    lbApproveDate2_visible = true;
                    var level = string.Empty;
                    // Any code other than reject, complete or cancel, such as the create action,
                    // uses the "requested by" captions.
                    if (lastAction.actionCode == FlowActivityTypes.Reject.GetHashCode())
                    {
                        lbApprove = AppResource.RejectedBy;
                        lbApprove2 = AppResource.RejectedBy;
                        lbApproveDateTitle = AppResource.RejectedDate;
                        lbApproveDateTitle2 = AppResource.RejectedDate;
                    }
                    else if (lastAction.actionCode == FlowActivityTypes.Complete.GetHashCode())
                    {
                        lbApprove = AppResource.ApprovedBy;
                        lbApprove2 = AppResource.ApprovedBy;
                        lbApproveDateTitle = AppResource.ApprovedDate;
                        lbApproveDateTitle2 = AppResource.ApprovedDate;
                        // For example, a completion at Level 2 in a flow with MaxApproveLevel 3
                        // appends " (2/3)" to the actor's name. Single-level flows get no suffix.
                        if (en.MaxApproveLevel.HasValue && en.MaxApproveLevel.Value > 1)
                        {
                            level = $" ({lastAction.Level}/{en.MaxApproveLevel.Value})";
                        }
                    }
                    else if (lastAction.actionCode == FlowActivityTypes.Cancel.GetHashCode())
                    {
                        lbApprove = AppResource.CancelledBy;
                        lbApprove2 = AppResource.CancelledBy;
                        lbApproveDateTitle = AppResource.CancelledDate;
                        lbApproveDateTitle2 = AppResource.CancelledDate;
                    }
                    else
                    {
                        lbApprove = AppResource.RequestBy;
                        lbApprove2 = AppResource.RequestBy;
                        lbApproveDateTitle = AppResource.RequestDate;
                        lbApproveDateTitle2 = AppResource.RequestDate;
                    }

                    approveBy = Utility.FormatAndLocalizeEmployeeName(lastAction.employeeName, lastAction.EmployeeLocalName, App.GetLang()) + level;
                    approveDate = Utility.ToDateTimeFormat(lastAction.actionTime.DateTime, "g");

                    // An empty remark is stored as null, so HasActionRemark becomes false.
                    ActionRemark = !string.IsNullOrEmpty(lastAction.remark) ? lastAction.remark : null;
                }
                else
                {
                    panel_RequestInfor_visible = false;
                    lbApproveBy2_visible = false;
                    lbApproveDate2_visible = false;
                }

                // Approval needs a Manager or Actor access mode and the server's canApprove flag.
                // Cancelling needs MyLeave or AdminHR and canCancel. Each setter recomputes
                // IsBtnLayoutVisible from both flags.
                CanApprove = ((_accessMode == FlowAccessMode.Manager
                             || _accessMode == FlowAccessMode.Actor)
                             && en.canApprove);
                CanCancel = (_accessMode == FlowAccessMode.MyLeave
                            || _accessMode == FlowAccessMode.AdminHR) && en.canCancel;
                this.ApproveDate = approveDate;
                this.ApproveBy = approveBy;
                this.RequestTo = requestTo;
                this.RequestName = requestName;
                this.RequestDate = requestDate;
                this.Position = position;
                this.RequestStatus = reqStatus;
                this.LeaveType = leaveTypeName;
                this.RequestStartDate = RequestStartDate;
                this.RequestEndDate = RequestEndDate;
                // Trimmed detail text; it is null when the record has no detail.
                this.Detail = en.Detail?.Trim();
            }
            catch (Exception ex)
            {
                // The alert is started without awaiting because this method is synchronous. The
                // content is still revealed and loading cleared after a mapping error.
                Application.Current.MainPage.DisplayAlert(AppResource.Error, ex.Message, AppResource.Close);
                this.contentLayoutVisible = true;
                IsLoading = false;
            }
        }

        /// <summary>
        /// Orders approvers by level and formats each as "Name (level)", for example "Ann (1)", "Bo
        /// (2)". A null or empty list leaves SendTo unchanged.
        /// </summary>
        private void RaiseApproverChangeAsync(List<FlowApproverViewDTO> lstApprover)
        {
            if (lstApprover != null && lstApprover.Count > 0)
            {
                SendTo = new ObservableCollection<string>(lstApprover.OrderBy(l => l.approverLevel).Select(x => $"{Utility.FormatAndLocalizeEmployeeName(x.approverName, x.ApproverLocalName, App.GetLang())} ({x.approverLevel})"));
            }
        }

        /// <summary>
        /// Opens the overlay that lists every entry in FlowActions.
        /// </summary>
        public ICommand ShowFlowActorCommand
        {
            get
            {
                return new Command(() =>
                {
                    IsShowAllFlowAction = true;
                });
            }
        }

        /// <summary>
        /// Closes the full timeline overlay opened by ShowFlowActorCommand.
        /// </summary>
        public ICommand CloseFlowActorCommand
        {
            get
            {
                return new Command(() =>
                {
                    IsShowAllFlowAction = false;
                });
            }
        }

        /// <summary>
        /// Opens the owner's full-size picture, fetching it on first use.
        /// </summary>
        public ICommand ViewImageCommand
        {
            get
            {
                return new Command(() =>
                {
                    CheckAndLoadFullPictureAsync();
                });
            }
        }

        private string _imageBase64 = string.Empty;
        private bool _isBtnLayoutVisible;
        private bool _canApprove;
        private bool _canCancel;
        private bool _showLeaveUsage;
        private bool _isLeaveUsageLoading;
        private ObservableCollection<BarItem> _leaveUsages;
        private bool _isShowAllFlowAction;
        private bool _getImaged;
        private ObservableCollection<string> _sendTo;
        private ObservableCollection<FlowActionItem> _flowActions = new ObservableCollection<FlowActionItem>();

        /// <summary>
        /// The first successful fetch sets _getImaged and caches the base64 text, and later taps
        /// reuse it. A failed fetch leaves _getImaged false, so the next tap tries again. When no
        /// employee id is known and nothing is cached, the tap does nothing. A missing picture
        /// caches an empty string, so after the first empty page later taps show nothing.
        /// </summary>
        private async void CheckAndLoadFullPictureAsync()
        {
            if (!_getImaged && !string.IsNullOrEmpty(_flowEmployeeId))
            {
                IsLoading = true;
                var imageResult = await EmployeePictureServices.GetLastUpdatedFullPictureAsync(_flowEmployeeId);
                IsLoading = false;
                if (imageResult.IsSuccess)
                {
                    _getImaged = true;
                    _imageBase64 = imageResult.Picture != null ? Convert.ToBase64String(imageResult.Picture) : string.Empty;
                    PushModal?.Invoke(this, new ImagePage(_imageBase64));
                }
            }
            else if (!string.IsNullOrEmpty(_imageBase64))
            {
                PushModal?.Invoke(this, new ImagePage(_imageBase64));
            }
        }

        /// <summary>
        /// Both lookups start together without awaiting. Whichever finishes last decides
        /// ImageMember, so a slow cache read can overwrite a fresher thumbnail.
        /// </summary>
        private void LoadEmployeeThumbnailAsync(string employeeId)
        {
            SetPictureFromCacheAsync(employeeId);
            GetLastedPictureAsync(employeeId);
        }

        public bool IsBtnLayoutVisible
        {
            get { return _isBtnLayoutVisible; }
            set
            {
                _isBtnLayoutVisible = value;
                OnPropertyChanged(nameof(IsBtnLayoutVisible));
            }
        }

        /// <summary>
        /// Setting either CanApprove or CanCancel shows the button row when at least one of the two
        /// is true.
        /// </summary>
        public bool CanApprove
        {
            get { return _canApprove; }
            set
            {
                _canApprove = value;
                IsBtnLayoutVisible = _canApprove || _canCancel;
                OnPropertyChanged(nameof(CanApprove));
            }
        }

        public bool CanCancel
        {
            get
            {
                return _canCancel;
            }
            set
            {
                _canCancel = value;
                IsBtnLayoutVisible = _canApprove || _canCancel;
                OnPropertyChanged(nameof(CanCancel));
            }
        }

        public bool ShowLeaveUsages
        {
            get { return _showLeaveUsage; }
            set
            {
                _showLeaveUsage = value;
                OnPropertyChanged(nameof(ShowLeaveUsages));
            }
        }

        public bool IsLeaveUsageLoading
        {
            get { return _isLeaveUsageLoading; }
            set
            {
                _isLeaveUsageLoading = value;
                OnPropertyChanged(nameof(IsLeaveUsageLoading));
            }
        }

        public ObservableCollection<BarItem> LeaveUsages
        {
            get { return _leaveUsages; }
            set
            {
                _leaveUsages = value;
                OnPropertyChanged(nameof(LeaveUsages));
            }
        }

        public bool IsShowAllFlowAction
        {
            get { return _isShowAllFlowAction; }
            set
            {
                _isShowAllFlowAction = value;
                OnPropertyChanged(nameof(IsShowAllFlowAction));
            }
        }

        public ObservableCollection<FlowActionItem> FlowActions
        {
            get { return _flowActions; }
            set
            {
                _flowActions = value;
                OnPropertyChanged(nameof(FlowActions));
            }
        }

        /// <summary>
        /// Requests usage of completed leave for the requester over the request's own date range,
        /// then page data to learn whether half-day leave is used. If page data fails, half days
        /// are treated as off. Loading flags and the result are set on the main thread. Any failure
        /// or empty result gives an empty bar list.
        /// </summary>
        private async void LoadLeaceStatisticTask(EmployeeHistoryViewModel en)
        {
            Device.BeginInvokeOnMainThread(() => IsLeaveUsageLoading = true);
            var usageResult = await APIv4.GetLeaveUsage(new LeavesUsageFillterParam()
            {
                employeeId = new string[] { en.EmployeeId },
                fromDate = en.FromDateTime.Date.ToDateFormat(),
                toDate = en.ToDateTime.Date.ToDateFormat(),
                leaveStatus = new int[] { FlowActivityTypes.Complete.GetHashCode() }
            });

            var pageData = await APIv4.GetTakeLeavePageData(en.EmployeeId);
            var useHalfDay = (pageData.IsSuccess && pageData.ResultData != null && pageData.ResultData.UseHalfDayLeave) ? true : false;
            Device.BeginInvokeOnMainThread(() => IsLeaveUsageLoading = false);

            if (usageResult.IsSuccess && usageResult.ResultDatas != null && usageResult.ResultDatas.Count > 0)
            {
                List<BarItem> barItems = new List<BarItem>();
                // The bar for the request's own employee and leave type is placed first. The loop
                // skips every matching entry, so only the first match is kept, and the other bars
                // follow in server order.
                var current = usageResult.ResultDatas?.FirstOrDefault(x => x.employeeId == en.EmployeeId && x.leaveTypeId == en.LeaveType);
                if (current != null)
                {
                    barItems.Add(current.ToBarItem(en.FromDateTime.Date, useHalfDay));
                }
                foreach (var item in usageResult.ResultDatas)
                {
                    if (item.employeeId == en.EmployeeId && item.leaveTypeId == en.LeaveType)
                    {
                        continue;
                    }
                    barItems.Add(item.ToBarItem(en.FromDateTime.Date, useHalfDay));
                }

                Device.BeginInvokeOnMainThread(() => LeaveUsages = new ObservableCollection<BarItem>(barItems));
            }
            else
            {
                Device.BeginInvokeOnMainThread(() => LeaveUsages = new ObservableCollection<BarItem>());
            }
        }

        /// <summary>
        /// Replaces ImageMember only when the service succeeds with picture data; otherwise the
        /// current image stays.
        /// </summary>
        public async void GetLastedPictureAsync(string employeeId)
        {
            var thumbnial = await EmployeePictureServices.GetLastUpdatedThumbnailAsync(employeeId);
            if (thumbnial.IsSuccess && thumbnial.Picture != null)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    ImageMember = Utility.ImageBase64toImageSource(thumbnial.Picture, "profile_generic.png");
                });
            }
        }

        /// <summary>
        /// Uses the cached thumbnail when an entry exists, on the main thread. A missing entry
        /// leaves the current image as is.
        /// </summary>
        public async void SetPictureFromCacheAsync(string employeeId)
        {
            var employeePicture = await EmployeePictureServices.GetEmployeePictureCacheAsync(employeeId);
            if (employeePicture != null)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    ImageMember = Utility.ImageBase64toImageSource(employeePicture.Thumbnail, "profile_generic.png");
                });
            }
        }

        /// <summary>
        /// Stays null unless approvers are loaded in MyLeave mode and the list is non-empty.
        /// </summary>
        public ObservableCollection<string> SendTo
        {
            get { return _sendTo; }
            set
            {
                _sendTo = value;
                OnPropertyChanged(nameof(SendTo));
            }
        }
    }
}
