/*
 * Handles taps and list scrolling on the approval page by updating the view model `_vm`. Tapping
 * the overlay hides the filter and hint panels, and the date labels move focus to their pickers.
 * The employee tap either opens a member picker or clears the current employee filter. When the
 * last visible approval appears, the next page of approvals is requested.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using MobileTAv4.Services;
using MobileTAv4.ViewModels;

namespace MobileTAv4.Views
{
    public partial class AOTApprovalPage : ContentPage, IMemoryCleaner
    {
        private void FilterLayout_Tapped(object s, EventArgs e)
        {
            _vm.ShowFilterPanel = false;
            _vm.ShowHintPanel = false;
        }

        private void ApprovalView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var item = (AOTApprovalViewModel.AOTTeamApprovalForShow)e.Item;
            if (_vm.listApproval.Count != 0)
            {
                var lastItem = _vm.listApproval[_vm.listApproval.Count - 1];
                // The next page is requested only when the last row appears, at least 20 rows are
                // loaded, and IsLoading is false, so loads do not overlap.
                if (item == lastItem && _vm.listApproval.Count >= 20 && !_vm.IsLoading)
                {
                    if (_vm.CheckCount != 0)
                    {
                        if (_vm.isFilter)
                        {
                            // The fixed en-US culture keeps the yyyyMMdd digits in the Gregorian
                            // calendar whatever the device locale is.
                            _vm.bindList(true, _vm.StartDate.ToString("yyyyMMdd", new CultureInfo("en-US")), _vm.EndDate.ToString("yyyyMMdd", new CultureInfo("en-US")));
                        }
                        else
                        {
                            _vm.bindList(true, "", "");
                        }
                    }

                }
            }
        }

        private void lbFromDate_Tapped(object s, EventArgs e)
        {
            this.startDate.Focus();
        }

        private void lbToDate_Tapped(object s, EventArgs e)
        {
            this.endDate.Focus();
        }

        private void TapEmployee_Tapped(object s, EventArgs e)
        {
            // With no employee filter set, this opens MemberPage and handles the pick in
            // OnEmpSelected; otherwise the tap clears the filter and greys the icon.
            if (!_vm.EmployeeFilterVisible)
            {
                var pg = new MemberPage();
                pg.EmpSelected += OnEmpSelected;
                Navigation.PushAsync(pg);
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
