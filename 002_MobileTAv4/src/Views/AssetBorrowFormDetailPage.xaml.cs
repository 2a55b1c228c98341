/*
 * Shows an asset borrow form: a blank one for a new form, or an existing form given as an object
 * or an id, optionally read-only. Each constructor builds the form's sections in code, puts the
 * loading overlay on top, creates a view model and makes it the binding context. It then wires the
 * view model's events: requests to open a page are pushed onto navigation, and add or update
 * notices are passed on to this page's own subscribers.
 */
using MobileTAv4.Models.CyraRo;
using MobileTAv4.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetBorrowFormDetailPage  : ContentPage
    {
        /// <summary>
        /// The page's view model, also set as its binding context; it raises the events this page
        /// forwards.
        /// </summary>
        AssetBorrowFormDetailPageViewModel _vm;
        public event EventHandler OnBorrowFormUpdated;
        public event EventHandler OnBorrowFormAdded;

        public AssetBorrowFormDetailPage()
        {
            InitializeComponent();
            // Raising loading_layout to the top of absLayout's children draws the loading overlay
            // over the form.
            absLayout.RaiseChild(loading_layout);
            BuildSections();

            _vm = new AssetBorrowFormDetailPageViewModel();
            _vm.OnPushPage += _vm_OnPushPage;
            // Only the blank-form constructor listens for additions, while the other two listen
            // for updates, so each page raises just one of its two events.
            _vm.OnBorrowFormAdded += _vm_OnBorrowFormAdded;  
            BindingContext = _vm;
        }

        public AssetBorrowFormDetailPage(ERPAssetBorrowForm assetBorrowForm, bool readOnly = false)
        {
            InitializeComponent();
            absLayout.RaiseChild(loading_layout);
            BuildSections();

            _vm = new AssetBorrowFormDetailPageViewModel(assetBorrowForm, readOnly);
            _vm.OnPushPage += _vm_OnPushPage;
            _vm.OnBorrowFormUpdated += _vm_OnBorrowFormUpdated; 
            BindingContext = _vm;
        }

        public AssetBorrowFormDetailPage(int  assetBorrowFormId, bool readOnly = false)
        {
            InitializeComponent();
            absLayout.RaiseChild(loading_layout);
            BuildSections();

            _vm = new AssetBorrowFormDetailPageViewModel(assetBorrowFormId, readOnly);
            _vm.OnPushPage += _vm_OnPushPage;
            _vm.OnBorrowFormUpdated += _vm_OnBorrowFormUpdated;
            BindingContext = _vm;
        }

        private void _vm_OnBorrowFormUpdated(object sender, EventArgs e)
        {
            OnBorrowFormUpdated?.Invoke(sender,e);
        }

        private void _vm_OnBorrowFormAdded(object sender, EventArgs e)
        {
            OnBorrowFormAdded?.Invoke(sender, e);
            // Subscribers are told first, then the page is popped without awaiting to return to
            // the previous page.
            Navigation.PopAsync();
        }
        private void _vm_OnPushPage(object sender, Page e)
        {
            Navigation?.PushAsync(e);
        }

        // The form's sections are built in code (the Build*/Create* pieces) into their places in the XAML.
        void BuildSections()
        {
            transfer_section.Children.Add(BuildTransferSection());
            borrow_section.Children.Add(BuildBorrowSection());
            approval_section.Children.Add(CreateApprovalSection());
        }
    }
}
