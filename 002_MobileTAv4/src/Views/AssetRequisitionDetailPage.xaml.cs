/*
 * Shows a single asset requisition form, either an existing one (passed as an object or looked up
 * by id, optionally read-only) or a new one. Each constructor raises the loading overlay, builds
 * the form sections, creates the view model and makes it the binding context. The view model's
 * page-push requests go onto this page's navigation stack, and its save events are re-raised as
 * this page's own events.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileTAv4.Models;
using MobileTAv4.Models.CyraRo;
using MobileTAv4.ViewModels;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetRequisitionDetailPage : ContentPage
    {
        #region Properties
        /// <summary>
        /// viewmodel
        /// </summary>
        AssetRequisitionDetailPageViewModel _vm = null;
        #endregion

        public event EventHandler OnRequisitionUpdated;
        public event EventHandler OnRequisitionAdded;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="requisition"></param>
        /// <param name="readOnly"></param>
        public AssetRequisitionDetailPage(ERPAssetRequisition requisition, bool readOnly = false)
        {
            InitializeComponent();

            // Puts the loading overlay above the other children of the absolute layout.
            absLayout.RaiseChild(loading_layout);
            // The sections are added before BindingContext is set, so they inherit the view model
            // when it is assigned.
            BuildSections();
            _vm = new AssetRequisitionDetailPageViewModel(requisition, readOnly);
            _vm.OnPushPage += _vm_OnPushPage;
            _vm.OnRequisitionUpdated += _vm_OnRequisitionUpdated;
            BindingContext = _vm;
        }

        public AssetRequisitionDetailPage()
        {
            InitializeComponent();

            absLayout.RaiseChild(loading_layout);
            BuildSections();
            _vm = new AssetRequisitionDetailPageViewModel();
            _vm.OnPushPage += _vm_OnPushPage;
            // Only this constructor, for a new requisition, listens for OnRequisitionAdded; the
            // other two listen only for OnRequisitionUpdated.
            _vm.OnRequisitionAdded += _vm_OnRequisitionAdded;
            BindingContext = _vm;
        }
        public AssetRequisitionDetailPage(int requisitionId, bool readOnly = false)
        {
            InitializeComponent();

            absLayout.RaiseChild(loading_layout);
            BuildSections();
            _vm = new AssetRequisitionDetailPageViewModel(requisitionId, readOnly);
            _vm.OnPushPage += _vm_OnPushPage;
            _vm.OnRequisitionUpdated += _vm_OnRequisitionUpdated;
            BindingContext = _vm;
        }

        private void _vm_OnRequisitionUpdated(object sender, EventArgs e)
        {
            OnRequisitionUpdated?.Invoke(sender, e);
        }
        private void _vm_OnRequisitionAdded(object sender, EventArgs e)
        {
            OnRequisitionAdded?.Invoke(sender, e);
            // Once the new requisition is reported, the page removes itself from the stack; the
            // pop is not awaited.
            Navigation.PopAsync();
        }

        private void _vm_OnPushPage(object sender, Page e)
        {
            // If Navigation is null, the push request is dropped.
            Navigation?.PushAsync(e);
        }

        // The form's sections are built in code (the Build*/Create* pieces) into their places in the XAML.
        void BuildSections()
        {
            detail_section.Children.Add(CreateRequisitionDetailLayout());
            approval_section.Children.Add(CreateApprovalSection());
        }
    }
}
