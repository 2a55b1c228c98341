/*
 * Shows a list of asset classes passed in by the caller, with the page as its own binding source;
 * running the selection command raises AssetClassSelected with the chosen item and then pops the
 * page.
 */
using System;
using System.Collections.Generic;
using MobileTAv4.Models.CyraRo;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetClassListPage : ContentPage
    {
        bool _isLoading;
        List<ERPClass> _classList;

        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                // Raising the change notification lets views bound to IsLoading update when it is
                // set.
                OnPropertyChanged(nameof(IsLoading));
            }
        }

        public List<ERPClass> AssetClassList
        {
            get => _classList;
            set
            {
                _classList = value;
                OnPropertyChanged(nameof(AssetClassList));
            }
        }

        /// <summary>
        /// Each read of this property builds a new Command. The event is raised before PopAsync, so
        /// subscribers get the choice while this page is still on the stack. PopAsync is not
        /// awaited.
        /// </summary>
        public ICommand AssetClassSelectedCommand => new Command<ERPClass>((ERPClass room) =>
        {
            AssetClassSelected?.Invoke(this, room);
            Navigation.PopAsync();
        });

        public event EventHandler<ERPClass> AssetClassSelected;

        public AssetClassListPage(List<ERPClass> assetClass)
        {
            InitializeComponent();
            // Moves loading_layout to the top of absLayout's drawing order so it is drawn over its
            // siblings.
            absLayout.RaiseChild(loading_layout);
            // The context is set before the list is assigned, so the AssetClassList notification
            // goes to bindings that already exist.
            BindingContext = this;
            AssetClassList = assetClass;
        }
    }
}
