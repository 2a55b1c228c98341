using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileTAv4.Services;
using CloudTAv4DLL.Model;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssignSettingPage : ContentPage, IPageManager
    {
    }
}
