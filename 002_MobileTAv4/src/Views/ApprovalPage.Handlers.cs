/*
 * Handles the approval page's UI events. Tapping the list hides the filter and hint panels, and
 * scrolling to the last item asks the view model for the next page of approvals. Label taps focus
 * the date pickers or toggle the employee filter. All state is shared through the view model _vm.
 */
using MobileTAv4.API;
using MobileTAv4.ViewModels;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace MobileTAv4.Views
{
    public partial class ApprovalPage : ContentPage, Services.IMemoryCleaner
    {
        private void onListTap(object s, EventArgs e)
        {
            _vm.ShowFilterPanel = false;
            _vm.ShowHintPanel = false;
        }

        private void ApprovalView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var p = (ViewModels.ApprovalViewModel.TeamApprovalForShow)e.Item;
            if (_vm.listApproval.Count != 0)
            {
                var lastItem = _vm.listApproval[_vm.listApproval.Count - 1];
                if (p == lastItem)//Check Last item
                {
                    // Paging starts only once at least 20 items are loaded, so a shorter list
                    // never triggers another request.
                    if (_vm.listApproval.Count >= 20)
                    {
                        // The IsLoading check keeps repeated appearances of the last item from
                        // starting overlapping calls. A CheckCount of zero also stops paging.
                        if (!_vm.IsLoading && _vm.CheckCount != 0)//Check Api is not calling 2 time
                        {
                            if (_vm.isFilter)
                            {

                                // Formatting with en-US culture keeps the yyyyMMdd text Gregorian
                                // whatever the device culture is.
                                _vm.bindList(true, _vm.StartDate.ToString("yyyyMMdd", new CultureInfo("en-US")), _vm.EndDate.ToString("yyyyMMdd", new CultureInfo("en-US")));

                            }
                            else
                            {
                                // Empty strings pass no date range.
                                _vm.bindList(true, "", "");
                            }
                        }
                    }
                }
            }

        }

        private void Label_Tapped_2(object s, EventArgs e)
        {
            startDate.Focus();
        }

        private void Label_Tapped_3(object s, EventArgs e)
        {
            endDate.Focus();
        }



        private void Label_Tapped_4(object s, EventArgs e)
        {
            // Acts as a toggle. With no employee filter active, it opens the member picker, and
            // the selection arrives through OnEmpSelected. Otherwise it greys the icon and clears
            // the filter fields.
            if (!_vm.EmployeeFilterVisible)
            {
                MemberPage mp = new MemberPage();
                mp.EmpSelected += OnEmpSelected;
                Navigation.PushAsync(mp);
            }
            else
            {
                icnEmployee.IconColor = Color.Gray;
                _vm.EmployeeFilterVisible = false;
                _vm.EmployeeFilter = "";
                _vm.selectedEmp = null;
            }
        }
    }
}
