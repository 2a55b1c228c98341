/*
 * Tap handlers for the overtime page's manager and project fields, where the name label and its
 * icon run the same logic. The manager caret glyph records whether the text shows the single or
 * the full manager names from the view model. The search glyph decides whether a tap clears the
 * chosen project or opens a project search page that reports its choice back here.
 */
using MobileTAv4.API;
using MobileTAv4.Services;
using MobileTAv4.ViewModels;
using System;
using Xamarin.Forms;

namespace MobileTAv4.Views
{
    public partial class OvertimePage : ContentPage, IMemoryCleaner
    {
        private void ManagerName_Tapped(object s, EventArgs e)
        {
            // A hidden caret disables the toggle, so taps do nothing.
            if (icnManager.IsVisible)
            {
                // A down caret shows all names and flips to up. Any other glyph leaves the text
                // unchanged.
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

        private void ProjectName_Tapped(object s, EventArgs e)
        {
            if (icnSearch.Icon == "fa-close")
            {
                icnSearch.IconColor = Color.Gray;
                icnSearch.Icon = "fa-search";
                _vm.SelectedProject = null;
            }
            else
            {
                var srcPrjPage = new SearchProjectPage();
                // Each tap creates a fresh search page and subscribes OnProjectSelected to its
                // selection event.
                srcPrjPage.ProjectSelected += OnProjectSelected;
                Navigation.PushAsync(srcPrjPage);
            }
        }

        private void ManagerIcon_Tapped(object s, EventArgs e)
        {
            if (icnManager.IsVisible)
            {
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

        private void SearchIcon_Tapped(object s, EventArgs e)
        {
            // With the fa-close glyph, a tap clears SelectedProject and restores the gray search
            // glyph instead of opening search.
            if (icnSearch.Icon == "fa-close")
            {
                icnSearch.IconColor = Color.Gray;
                icnSearch.Icon = "fa-search";
                _vm.SelectedProject = null;
            }
            else
            {
                var srcPrjPage = new SearchProjectPage();
                srcPrjPage.ProjectSelected += OnProjectSelected;
                Navigation.PushAsync(srcPrjPage);
            }
        }
    }
}
