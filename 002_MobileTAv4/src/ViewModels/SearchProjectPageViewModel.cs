/*
 * Loads active projects when the view model is built and again on pull-to-refresh, and keeps a
 * filtered copy for the search list. FilterText changes and each successful load run ApplyFilter,
 * which assigns a new FilteredProject list. A failed load shows the server message in an alert and
 * keeps the previously loaded projects.
 */
using CloudTAAPIv4;
using CloudTAAPIv4.Models;
using MobileTAv4.Resources;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace MobileTAv4.ViewModels
{
    /// <summary>
    /// Active projects to pick from, filtered on code or name as the text is typed.
    /// </summary>
    public class SearchProjectPageViewModel : BaseViewModel
    {
        List<ProjectViewDTO> _projects = new List<ProjectViewDTO>();

        public SearchProjectPageViewModel()
        {
            LoadProjectsAsync();
        }

        private List<ProjectViewDTO> _filteredProject = new List<ProjectViewDTO>();
        public List<ProjectViewDTO> FilteredProject
        {
            get
            {
                return _filteredProject;
            }
            set
            {
                _filteredProject = value;
                OnPropertyChanged("FilteredProject");
            }
        }

        private string _filterText;
        public string FilterText
        {
            get
            {
                return _filterText;
            }
            set
            {
                _filterText = value;
                OnPropertyChanged("FilterText");
                ApplyFilter();
            }
        }

        private bool _isRefreshing;
        public bool IsRefreshing
        {
            get
            {
                return _isRefreshing;
            }
            set
            {
                _isRefreshing = value;
                OnPropertyChanged("IsRefreshing");
            }
        }

        /// <summary>
        /// A new Command is created on each read of this property. IsRefreshing is cleared at once
        /// so the list's pull spinner stops, and no reload starts while one is still running, as
        /// tracked by IsLoading.
        /// </summary>
        public ICommand RefreshCommand => new Command(() =>
        {
            IsRefreshing = false;
            if (!IsLoading)
                LoadProjectsAsync();
        });

        private async void LoadProjectsAsync()
        {
            IsLoading = true;
            var r = await APIv4.GetProjectsAsync(isActive: true);
            IsLoading = false;
            if (r.IsSuccess)
            {
                // A successful response without data counts as no projects rather than null, so
                // ApplyFilter can always enumerate the list.
                _projects = r.ResultDatas ?? new List<ProjectViewDTO>();
                ApplyFilter();
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, r.ResultMessage, AppResource.Close);
            }
        }

        private void ApplyFilter()
        {
            // Blank or whitespace text shows every project. Otherwise the match is a
            // case-insensitive substring test on code or name, and a null field never matches.
            var text = FilterText?.Trim();
            if (string.IsNullOrEmpty(text))
            {
                FilteredProject = _projects.ToList();
            }
            else
            {
                FilteredProject = _projects.Where(x =>
                    (x.projectCode != null && x.projectCode.IndexOf(text, System.StringComparison.OrdinalIgnoreCase) >= 0) ||
                    (x.projectName != null && x.projectName.IndexOf(text, System.StringComparison.OrdinalIgnoreCase) >= 0)).ToList();
            }
        }
    }
}
