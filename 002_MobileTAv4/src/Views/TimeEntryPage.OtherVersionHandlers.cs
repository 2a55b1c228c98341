/*
 * Handles taps on the time entry page's icons. The search icon either clears the chosen project or
 * opens a project search page whose choice is passed to OnProjectSelected. The date and time icons
 * focus their pickers, and the manager icon switches the shown manager text. Icon glyph strings
 * serve as the page's state.
 */
using MobileTAv4.ViewModels;
using System;
using MobileTAv4.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileTAv4.API;
using MobileTAv4.Helpers;

namespace MobileTAv4.Views
{
    public partial class TimeEntryPage : ContentPage , IMemoryCleaner
    {
        private void OnProjectSearchIconClicked(Object s, EventArgs e)
        {
            // The glyph is the only record of whether a project is set: "fa-close" means one is,
            // so a tap clears it and restores the gray search glyph.
            if (icnSearch.Icon == "fa-close")
            {
                icnSearch.Icon = "fa-search"; icnSearch.IconColor = Color.Gray;
                ProjectCode = ""; ProjectName = "";
                _vm.SelectedProject = null;
            }
            else
            {
                SearchProjectPage page = new SearchProjectPage();
                // Each tap creates a new search page, so only that page's selection reaches
                // OnProjectSelected.
                page.ProjectSelected +=
                    (object s1, ProjectData e1) =>
                    {
                        OnProjectSelected(s1, e1);
                    };
                Navigation.PushAsync(page);
            }
        }

        private void OnSearchIconClicked(Object s, EventArgs e)
        {
            if (icnSearch.Icon == "fa-close")
            {
                icnSearch.Icon = "fa-search"; icnSearch.IconColor = Color.Gray;
                ProjectCode = ""; ProjectName = "";
                _vm.SelectedProject = null; 
            }
            else 
            {
                SearchProjectPage page = new SearchProjectPage();
                page.ProjectSelected +=
                    (object s1, ProjectData e1) =>
                    {
                        OnProjectSelected(s1, e1);
                    };
                Navigation.PushAsync(page);
                // PushAsync is not awaited, so the date picker is reset to the view model's entry
                // date without waiting for the search page to close.
                dpDate.Date = _vm.EntryDate;
            }    
        }
        private void OnSelectedDateTypeIconClicked(Object s, EventArgs e)
        {
            dpDate.Focus();
        }
        private void OnSelectedTimeTypeIconClicked(Object s, EventArgs e)
        {
            tpTime.Focus();
        }
        private void OnSelectedManagerIconClicked(Object s, EventArgs e)
        {
            // "fa-caret-down" shows AllManagerName and "fa-caret-up" shows ManagerName, each
            // flipping the glyph. Any other glyph leaves the text as it is.
            if (icnManager.Icon == "fa-caret-down")
            {
                txtManagerName.Text = _vm.AllManagerName;
                icnManager.Icon = "fa-caret-up";
            }
            else if (icnManager.Icon == "fa-caret-up")
            {
                txtManagerName.Text = _vm.ManagerName;
                icnManager.Icon = "fa-caret-down";
            }
        }
    }
}
