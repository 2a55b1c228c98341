/*
 * Shows an asset menu page whose entries are switched on and off by the signed-in user's ERP
 * roles, and which opens the matching asset page when an entry is tapped. The constructor builds
 * the layout, binds the page to itself, then sets each visibility flag from the role flags on App.
 * Each command reads one of those flags first and does nothing when it is false. Most commands
 * also pass a boolean built from the roles to the page they open.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetMenuPage : ContentPage
    {
        /// <summary>
        /// Backing fields for the bindable properties; the commands read the fields directly, so a
        /// flag that was never set stays false and blocks its command.
        /// </summary>
        bool _isLoading;
        bool _assetSearchVisible;
        bool _assetCountingVisible;
        bool _assetCountingReportVisible;
        bool _assetRequisitionFormVisible;
        bool _assetBorrowFormVisible;
        bool _assetReturnFormVisible;
        bool _assetTransferVisible;
        bool _assetReturnVisible;
        bool _assetMaintainanceFormVisible;
        bool _assetWriteOffVisible;

        /// <summary>
        /// Raises PropertyChanged on every set, even when the value is unchanged, so a bound
        /// loading indicator is refreshed each time.
        /// </summary>
        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                OnPropertyChanged("IsLoading");
            }
        }

        /// <summary>
        /// Each read of this getter builds a new Command instance; it holds no state of its own and
        /// acts on the flags as they stand when it runs.
        /// </summary>
        public ICommand AssetSearchCommand
        {
            get
            {
                return new Command(() =>
                {
                    // Repeats the visibility rule in code, so a call that bypasses the hidden menu
                    // item still opens nothing.
                    if (!_assetSearchVisible) { return; }
                    // Admins and asset officers get false (all results); any other user gets true.
                    // For example, a unit admin with no other role gets !(false || false) = true.
                    var onlyMe = !(App.IsERPAdmin || App.IsERPAssetOfficer);
                    Navigation.PushAsync(new AssetSearchResultPage(onlyMe));
                });
            }
        }

        public ICommand AssetCountingCommand
        {
            get
            {
                return new Command(() =>
                {
                    // This command and AssetCountingReportCommand are both gated on the report
                    // flag, and both push the same filter page, with false here and true there.
                    if (!_assetCountingReportVisible) { return; }
                    Navigation.PushAsync(new AssetCountingFilter(false));
                });
            }
        }

        public ICommand AssetCountingReportCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (!_assetCountingReportVisible) { return; }
                    Navigation.PushAsync(new AssetCountingFilter(true));
                });
            }
        }
        public ICommand AssetRequisitionCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (!_assetRequisitionFormVisible) { return; }
                    // Same role split as the search command, so a unit admin or director who can
                    // see this entry still gets true here.
                    var onlyMe = !(App.IsERPAdmin || App.IsERPAssetOfficer);
                    Navigation.PushAsync(new AssetRequisitionListPage(onlyMe));
                });
            }
        }

        public ICommand AssetTransferCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (!_assetTransferVisible) { return; }
                    // Here unit admins count with admins, so a unit admin with no other role gets
                    // !(false || true) = false, while an asset officer gets true.
                    var onlyMe = !(App.IsERPAdmin || App.IsERPUnitAdmin);
                    Navigation.PushAsync(new AssetTransferListPage(onlyMe));
                });
            }
        }

        public ICommand AssetReturnFormCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (!_assetReturnFormVisible) { return; }
                    var onlyMe = !(App.IsERPAdmin || App.IsERPUnitAdmin);
                    Navigation.PushAsync(new AssetReturnFormListPage(onlyMe));
                });
            }
        }

        public ICommand AssetReturnCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (!_assetReturnVisible) { return; }
                    var onlyMe = !(App.IsERPAdmin || App.IsERPUnitAdmin);
                    Navigation.PushAsync(new AssetReturnListPage(onlyMe));
                });
            }
        }

        public ICommand AssetMaintenanceFormCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (!_assetMaintainanceFormVisible) { return; }
                    // The sense is the reverse of onlyMe: admins and unit admins get true,
                    // everyone else false. The first argument is always false from this menu.
                    var onlyHandling = (App.IsERPAdmin || App.IsERPUnitAdmin);
                    Navigation.PushAsync(new AssetMaintenanceFormListPage(false, onlyHandling));
                });
            }
        }

        public ICommand AssetBorrowFormCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (!_assetBorrowFormVisible) { return; }
                    var onlyMe = !(App.IsERPAdmin || App.IsERPUnitAdmin);
                    Navigation.PushAsync(new AssetBorrowFormListPage(onlyMe));
                });
            }
        }

        public ICommand AssetWriteOffCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (!_assetWriteOffVisible) { return; }
                    // The write-off list page takes no role argument; only the visibility gate
                    // applies.
                    Navigation.PushAsync(new AssetWriteOffListPage());
                });
            }
        }

        /// <summary>
        /// Each visibility property pairs a field with a change notification, so XAML bindings on
        /// the menu items follow role changes made through these setters.
        /// </summary>
        public bool AssetSearchVisible
        {
            get { return _assetSearchVisible; }
            set
            {
                _assetSearchVisible = value;
                OnPropertyChanged("AssetSearchVisible");
            }
        }

        public bool AssetCountingVisible
        {
            get { return _assetCountingVisible; }
            set
            {
                _assetCountingVisible = value;
                OnPropertyChanged("AssetCountingVisible");
            }
        }

        public bool AssetCountingReportVisible
        {
            get { return _assetCountingReportVisible; }
            set
            {
                _assetCountingReportVisible = value;
                OnPropertyChanged("AssetCountingReportVisible");
            }
        }

        public bool AssetRequisitionFormVisible
        {
            get { return _assetRequisitionFormVisible; }
            set
            {
                _assetRequisitionFormVisible = value;
                OnPropertyChanged("AssetRequisitionFormVisible");
            }
        }

        public bool AssetBorrowFormVisible
        {
            get { return _assetBorrowFormVisible; }
            set
            {
                _assetBorrowFormVisible = value;
                OnPropertyChanged("AssetBorrowFormVisible");
            }
        }

        public bool AssetReturnFormVisible
        {
            get { return _assetReturnFormVisible; }
            set
            {
                _assetReturnFormVisible = value;
                OnPropertyChanged("AssetReturnFormVisible");
            }
        }

        public bool AssetTransferVisible
        {
            get { return _assetTransferVisible; }
            set
            {
                _assetTransferVisible = value;
                OnPropertyChanged("AssetTransferVisible");
            }
        }

        public bool AssetReturnVisible
        {
            get { return _assetReturnVisible; }
            set
            {
                _assetReturnVisible = value;
                OnPropertyChanged("AssetReturnVisible");
            }
        }

        /// <summary>
        /// The property name differs from its field and is the exact string passed to
        /// OnPropertyChanged, so XAML bindings must use this spelling.
        /// </summary>
        public bool AssetMaintainanceFromVisible
        {
            get { return _assetMaintainanceFormVisible; }
            set
            {
                _assetMaintainanceFormVisible = value;
                OnPropertyChanged("AssetMaintainanceFromVisible");
            }
        }

        public bool AssetWriteOffVisible
        {
            get { return _assetWriteOffVisible; }
            set
            {
                _assetWriteOffVisible = value;
                OnPropertyChanged("AssetWriteOffVisible");
            }
        }

        public AssetMenuPage()
        {
            // BuildLayout must run first so that absLayout and loading_layout exist before they
            // are used on the next line.
            BuildLayout();
            // Moves the loading layer to the top of the absolute layout's z-order so it covers the
            // menu when shown.
            absLayout.RaiseChild(loading_layout);           
            // The page is its own binding source, so the properties above are what the XAML binds
            // to.
            BindingContext = this;
            // Runs after the binding context is set, so each setter's change notification reaches
            // bindings that are already attached.
            BindingMenuDisplay();
        }

        /// <summary>
        /// Reads the role flags only once, at construction; a later change of user or roles does
        /// not update the menu unless this is called again.
        /// </summary>
        void BindingMenuDisplay()
        {
            // Search and maintenance need only a logged-in ERP user (ERPUser not null), with no
            // particular role.
            AssetSearchVisible = (App.ERPUser != null);
            // Counting and counting report share one rule: admin, asset officer or counting
            // officer.
            AssetCountingVisible = (App.IsERPAdmin || App.IsERPAssetOfficer || App.IsERPCountingOfficer);
            AssetCountingReportVisible = (App.IsERPAdmin || App.IsERPAssetOfficer || App.IsERPCountingOfficer);
            // Requisition, return and transfer share a five-role rule; the borrow and return-form
            // rules below add the general director to it.
            AssetRequisitionFormVisible = (App.IsERPAdmin || App.IsERPUnitAdmin || App.IsERPAssetOfficer || App.IsERPDivisionDirector || App.IsERPOrganizationDirector);
            AssetReturnVisible = (App.IsERPAdmin || App.IsERPUnitAdmin || App.IsERPAssetOfficer || App.IsERPDivisionDirector || App.IsERPOrganizationDirector);
            AssetMaintainanceFromVisible = (App.ERPUser != null);
            AssetTransferVisible = (App.IsERPAdmin || App.IsERPUnitAdmin || App.IsERPAssetOfficer || App.IsERPDivisionDirector || App.IsERPOrganizationDirector);
            AssetBorrowFormVisible = (App.IsERPAdmin || App.IsERPUnitAdmin || App.IsERPAssetOfficer || App.IsERPDivisionDirector || App.IsERPOrganizationDirector || App.IsERPGeneralDirector);
            AssetReturnFormVisible = (App.IsERPAdmin || App.IsERPUnitAdmin || App.IsERPAssetOfficer || App.IsERPDivisionDirector || App.IsERPOrganizationDirector || App.IsERPGeneralDirector);
            // Write-off is the narrowest rule: only admins and asset officers.
            AssetWriteOffVisible = (App.IsERPAdmin || App.IsERPAssetOfficer);
        }
    }
}
