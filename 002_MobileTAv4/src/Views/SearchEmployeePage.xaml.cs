/*
 * Lets the user pick an employee from a list bound to its own view model, reports the tapped entry
 * through EmpSelected, then pops itself.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using MobileTAv4.API;
using MobileTAv4.ViewModels;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchEmployeePage : ContentPage
    {
        SearchEmployeeViewModel _vm;
        public EventHandler<TeamMemberData> EmpSelected;
        public SearchEmployeePage()
        {
            InitializeComponent();

            BindingContext = _vm = new SearchEmployeeViewModel();

        }

        private void ListEmp_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var emp = e.Item as TeamMemberData;

            // Subscribers run before the page is popped; emp is null if the tapped item is not a
            // TeamMemberData.
            EmpSelected?.Invoke(sender, emp);
            Navigation.PopAsync();
        }
    }
}
