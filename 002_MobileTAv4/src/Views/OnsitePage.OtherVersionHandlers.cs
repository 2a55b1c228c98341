/*
 * Tap handlers for the onsite page's manager and project rows. Label and icon taps share the same
 * logic: the manager caret's own icon is the toggle state between ManagerName and AllManagerName,
 * and the search icon decides between clearing the selected project and opening a project search
 * page.
 */
using System;
using FFImageLoading;
using MobileTAv4.API;
using MobileTAv4.Services;
using MobileTAv4.ViewModels;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    public partial class OnsitePage : ContentPage, IMemoryCleaner
    {
        void ManagerName_Tapped(System.Object s, System.EventArgs e)
        {
            // Taps are ignored while the caret is hidden.
            if (icnManager.IsVisible)
            {
                // Caret-down means collapsed, so the tap shows the full name list and flips to
                // caret-up; any other icon value changes nothing.
                if (icnManager.Icon == "fa-caret-down")
                {
                    txtManagerName.Text = _vm.AllManagerName;
                    icnManager.Icon = "fa-caret-up";
                } else if (icnManager.Icon == "fa-caret-up")
                {
                    txtManagerName.Text = _vm.ManagerName;
                    icnManager.Icon = "fa-caret-down";
                }
            }
        }
        void ProjectName_Tapped(System.Object s, System.EventArgs e)
        {
            // An fa-close icon acts as a clear button, so the tap resets the icon to a grey search
            // glyph and blanks the code, the name and the view model's selection.
            if (icnSearch.Icon == "fa-close")
            {
                icnSearch.Icon = "fa-search";
                icnSearch.IconColor = Color.Gray;
                ProjectCode = "";
                ProjectName = "";
                _vm.SelectedProject = null;
            } else
            {
                var searchProjectPage = new SearchProjectPage();
                // Each tap builds a new search page, so the handler is attached to that instance.
                searchProjectPage.ProjectSelected += OnProjectSelected;
                Navigation.PushAsync(searchProjectPage);
            }
        }
        void ManagerIcon_Tapped(System.Object s, System.EventArgs e)
        {
            // Same toggle as the label tap.
            if (icnManager.IsVisible)
            {
                if (icnManager.Icon == "fa-caret-down")
                {
                    txtManagerName.Text = _vm.AllManagerName;
                    icnManager.Icon = "fa-caret-up";
                } else if (icnManager.Icon == "fa-caret-up")
                {
                    txtManagerName.Text = _vm.ManagerName;
                    icnManager.Icon = "fa-caret-down";
                }
            }
        }
        void SearchIcon_Tapped(System.Object s, System.EventArgs e)
        {
            // Same clear-or-search logic as the label tap.
            if (icnSearch.Icon == "fa-close")
            {
                icnSearch.Icon = "fa-search";
                icnSearch.IconColor = Color.Gray;
                ProjectCode = "";
                ProjectName = "";
                _vm.SelectedProject = null;
            } else
            {
                var searchProjectPage = new SearchProjectPage();
                searchProjectPage.ProjectSelected += OnProjectSelected;
                Navigation.PushAsync(searchProjectPage);
            }
        }
    }
}
