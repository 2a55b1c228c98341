using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileTAv4.Services;
using MobileTAv4.ViewModels;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssignSettingPage : ContentPage, IPageManager
    {
        AssignSettingViewModel _vm;

        public AssignSettingPage()
        {
            InitializeComponent();
            AssignSettingList.ItemTemplate = new DataTemplate(new hj { parentValues = new object[] { this } }.LoadDataTemplate);
            BindingContext = _vm = new AssignSettingViewModel();
        }

        void AssignSettingList_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            if (e.Item is EmployeeSettingBindingDTO item)
            {
                _vm.LoadEmployeePicture(item.EmployeeId);
            }
        }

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
    }
}
