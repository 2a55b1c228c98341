/*
 * Backs a page that shows the history of a leave flow, built either from a flow id or from an
 * employee history view model. Both constructors make a HistoryLeavePageViewModel the binding
 * context, route its error, warning, success and modal events to dialogs and navigation, and stack
 * the overlay layouts. As rows of the action list appear, the page starts a picture load once per
 * actor id and forces each row's cell to remeasure once. The two lists hold that per-id and
 * per-row state for the page's lifetime.
 */
using CloudTAAPIv4.Models;
using MobileTAv4.Models;
using MobileTAv4.Resources;
using MobileTAv4.Services;
using MobileTAv4.ViewModels;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class HistoryLeavePage : ContentPage, IPageManager
    {
        FlowAccessMode _accessMode;
        HistoryLeavePageViewModel _vm;
        EmployeeHistoryViewModel EnTEmployeeHistory;

        /// <summary>
        /// Actor ids whose picture load has started; guarded by a lock, and an id is removed again
        /// when the latest-thumbnail request fails.
        /// </summary>
        private readonly List<string> _loadedEmployeeId = new List<string>();
        /// <summary>
        /// Row indexes whose cell has already been resized, so each row is resized at most once.
        /// </summary>
        private readonly List<int> _updateRowIndex = new List<int>();
        public HistoryLeavePage(int flowID, FlowAccessMode flowAccessMode, int? flowActionId = null)
        {
            InitializeComponent();
            BindingContext = _vm = new HistoryLeavePageViewModel(flowID, flowAccessMode, flowActionId);

            _accessMode = flowAccessMode;
            _vm.Errored += _vm_Errored;
            _vm.Successed += _vm_Successed;
            _vm.Warning += _vm_Warning;
            _vm.PushModal += _vm_PushModal;

            // Each RaiseChild moves the view to the top of the stack, so the loading layout,
            // raised last, ends up above the content, remark and action layers.
            absLayout.RaiseChild(contentLayout);
            absLayout.RaiseChild(IsShowRemark_layout);
            IsShowRemark_layout.RaiseChild(IsShowRemark);
            absLayout.RaiseChild(allActions_Layout);
            absLayout.RaiseChild(IsLoadingData_Layout);
            // The page itself is handed in through parentValues when the template is created.
            actionListView.ItemTemplate = new DataTemplate(new lv { parentValues = new object[] { this } }.LoadDataTemplate);
            BindableLayout.SetItemTemplate(lstSendTo, CreateActionItemTemplate());
        }

        /// <summary>
        /// Same setup as the flow-id constructor, but the view model is built from an existing
        /// employee history entry, which is also kept in a field.
        /// </summary>
        public HistoryLeavePage(EmployeeHistoryViewModel en, FlowAccessMode flowAccessMode)
        {

            InitializeComponent();
            EnTEmployeeHistory = en;
            _accessMode = flowAccessMode;
            BindingContext = _vm = new HistoryLeavePageViewModel(en, flowAccessMode);

            _vm.Errored += _vm_Errored;
            _vm.Successed += _vm_Successed;
            _vm.Warning += _vm_Warning;
            _vm.PushModal += _vm_PushModal;

            absLayout.RaiseChild(contentLayout);
            absLayout.RaiseChild(IsShowRemark_layout);
            IsShowRemark_layout.RaiseChild(IsShowRemark);
            absLayout.RaiseChild(allActions_Layout);
            absLayout.RaiseChild(IsLoadingData_Layout);
            actionListView.ItemTemplate = new DataTemplate(new lv { parentValues = new object[] { this } }.LoadDataTemplate);
            BindableLayout.SetItemTemplate(lstSendTo, CreateActionItemTemplate());
        }

        void _vm_PushModal(object sender, Page e)
        {
            Navigation?.PushModalAsync(e);
        }

        /// <summary>
        /// The page is popped only after the user closes the success alert, because both calls are
        /// awaited in order.
        /// </summary>
        async void _vm_Successed(object sender, FlowUpdateArgs args)
        {
            await DisplayAlert(AppResource.DailogTitle, args.Message, AppResource.Close);
            await Navigation.PopAsync();
        }

        void _vm_Errored(object sender, string msg)
        {
            // The alert is not awaited, so the handler returns while the dialog is still open.
            DisplayAlert(AppResource.DailogTitle, msg, AppResource.OK);
        }

        void _vm_Warning(object sender, string msg)
        {
            DisplayAlert(AppResource.Warning, msg, AppResource.OK);
        }

        /// <summary>
        /// Only the first request for an id starts work; the cache read and the latest-thumbnail
        /// fetch then run side by side and neither is awaited.
        /// </summary>
        public void LoadEmployeePicture(string employeeId)
        {
            if (NeedRequestEmployeePic(employeeId))
            {
                SetFromCacheAsync(employeeId);
                GetLastedAsync(employeeId);
            }
        }

        bool NeedRequestEmployeePic(string employeeId)
        {
            // The lock makes the check and the add one step, so two callers asking for the same id
            // cannot both get true.
            lock (_loadedEmployeeId)
            {
                if (!_loadedEmployeeId.Contains(employeeId))
                {
                    _loadedEmployeeId.Add(employeeId);
                    return true;
                }
                return false;
            }
        }

        void RemoveLoadedEmployeePic(string employeeId)
        {
            lock (_loadedEmployeeId)
            {
                if (_loadedEmployeeId.Contains(employeeId))
                {
                    _loadedEmployeeId.Remove(employeeId);
                }
            }
        }

        /// <summary>
        /// When the request fails, the id is removed so the next appearance of that actor's row
        /// retries. When it succeeds, the id stays and later appearances do nothing.
        /// </summary>
        public async void GetLastedAsync(string employeeId)
        {
            var thumbnial = await EmployeePictureServices.GetLastUpdatedThumbnailAsync(employeeId);
            if (thumbnial.IsSuccess)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                });
                return;
            }

            // Init failed
            RemoveLoadedEmployeePic(employeeId);
        }

        async void SetFromCacheAsync(string employeeId)
        {
            var employeePicture = await EmployeePictureServices.GetEmployeePictureCacheAsync(employeeId);
            if (employeePicture != null)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                });
            }
        }



        /// <summary>
        /// The picture load applies only to FlowActionItem rows, but every appearing row gets its
        /// height update.
        /// </summary>
        void ListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            if (e.Item is FlowActionItem item)
            {
                LoadEmployeePicture(item.ActorId);
            }
            UpdateListViewCellHeight(e.ItemIndex);
        }

        void ediRemark_Focused(object sender, FocusEventArgs e)
        {
            AbsoluteLayout.SetLayoutBounds(IsShowRemark, _focusRemarkEntryBound);
        }

        void ediRemark_Unfocused(object sender, FocusEventArgs e)
        {
            AbsoluteLayout.SetLayoutBounds(IsShowRemark, _unfocusRemarkEntryBound);
        }

        /// <summary>
        /// Reports not loading while no view model is set.
        /// </summary>
        public bool IsPageLoading()
        {
            return _vm != null && _vm.IsLoading;
        }

        public void SetPageLoading(bool flag)
        {
            if (_vm != null)
            {
                _vm.IsLoading = flag;
            }
        }

        void flowActionViews_Closed(object sender, System.EventArgs e)
        {
            if (_vm != null)
            {
                _vm.IsShowAllFlowAction = false;
            }
        }

        /// <summary>
        /// The list's TemplatedItems property is found by name through reflection. If it is absent,
        /// nothing happens and the index is not recorded, so a later appearance tries again. For
        /// example, when row 3 appears a second time after a successful resize, it is skipped.
        /// </summary>
        void UpdateListViewCellHeight(int index)
        {
            if (!_updateRowIndex.Contains(index))
            {
                var property = actionListView.GetType().GetRuntimeProperties().FirstOrDefault(info => info.Name == "TemplatedItems");
                if (property != null)
                {
                    var items = property.GetValue(actionListView) as ITemplatedItemsList<Cell>;
                    var cell = items?[index] as ViewCell;
                    cell?.ForceUpdateSize();
                    _updateRowIndex.Add(index);
                }
            }
        }

        /// <summary>
        /// Unlike the per-row method, this resizes every cell in the templated list and records
        /// nothing in the resized-row list.
        /// </summary>
        void UpdateListViewCellsHeight()
        {
            var property = actionListView.GetType().GetRuntimeProperties().FirstOrDefault(info => info.Name == "TemplatedItems");
            if (property != null)
            {
                var items = property.GetValue(actionListView) as ITemplatedItemsList<Cell>;
                foreach (ViewCell item in items)
                {
                    item.ForceUpdateSize();
                }
            }
        }
    }
}
