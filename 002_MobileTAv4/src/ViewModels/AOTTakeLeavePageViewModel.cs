namespace MobileTAv4.ViewModels
{
    /// <summary>
    /// The AOT leave request page's view model: the approving manager line, either the first
    /// manager's name or every manager's name.
    /// </summary>
    public class AOTTakeLeavePageViewModel : BaseViewModel
    {
        string _managerName;
        public string ManagerName { get => _managerName; set => SetProperty(ref _managerName, value); }

        string _allManagerName;
        public string AllManagerName { get => _allManagerName; set => SetProperty(ref _allManagerName, value); }
    }
}
