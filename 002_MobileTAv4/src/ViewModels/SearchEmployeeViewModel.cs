/*
 * Loads the signed-in user's team members once, when the view model is built, and keeps a filtered
 * copy for the search list. Setting FilterText and finishing the load both run ApplyFilter, which
 * replaces FilteredEmp with a new list so that the bound list refreshes.
 */
using CloudTAAPIv4;
using MobileTAv4.API;
using System.Collections.Generic;
using System.Linq;

namespace MobileTAv4.ViewModels
{
    /// <summary>
    /// The signed-in manager's members to pick from, filtered on id or name as the text is typed.
    /// </summary>
    public class SearchEmployeeViewModel : BaseViewModel
    {
        /// <summary>
        /// Full member list from the last successful load; it stays empty until then, or if the
        /// load fails.
        /// </summary>
        List<TeamMemberData> _employees = new List<TeamMemberData>();

        public SearchEmployeeViewModel()
        {
            LoadEmployeesAsync();
        }

        private List<TeamMemberData> _filteredEmp = new List<TeamMemberData>();
        public List<TeamMemberData> FilteredEmp
        {
            get
            {
                return _filteredEmp;
            }
            set
            {
                _filteredEmp = value;
                OnPropertyChanged("FilteredEmp");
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

        private async void LoadEmployeesAsync()
        {
            IsLoading = true;
            var r = await APIv4.GetMembers(App.UserProfile?.employeeId, null, true);
            IsLoading = false;
            if (r.IsSuccess && r.ResultDatas != null)
            {
                // Only the id, first name, last name and position are copied into the new
                // TeamMemberData items.
                _employees = r.ResultDatas.Select(x => new TeamMemberData { employeeId = x.employeeId, firstName = x.firstName, lastName = x.lastName, position = x.position }).ToList();
                ApplyFilter();
            }
        }

        private void ApplyFilter()
        {
            // Trimming means that text made only of spaces, like null or empty text, shows every
            // member.
            var text = FilterText?.Trim();
            if (string.IsNullOrEmpty(text))
            {
                FilteredEmp = _employees.ToList();
            }
            else
            {
                // Case-insensitive substring match on either the id or the full name, with null
                // fields treated as empty; for example, text "00" matches an id "E0012".
                FilteredEmp = _employees.Where(x =>
                    (x.employeeId ?? "").IndexOf(text, System.StringComparison.OrdinalIgnoreCase) >= 0 ||
                    (x.FullName ?? "").IndexOf(text, System.StringComparison.OrdinalIgnoreCase) >= 0).ToList();
            }
        }
    }
}
