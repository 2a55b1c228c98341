/*
 * Lists the given ERPType items so the user can pick one; a pick raises AssetTypeSelected with
 * that item, then pops this page. The page is its own BindingContext, so property setters notify
 * the XAML.
 */
using MobileTAv4.Models.CyraRo;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetTypeListPage : ContentPage
    {
        bool _isLoading;
        List<ERPType> _typeList;


        public bool IsLoading { get => _isLoading; set { _isLoading = value; OnPropertyChanged("IsLoading"); } }

        public List<ERPType> AssetTypeList { get => _typeList; set { _typeList = value; OnPropertyChanged("AssetTypeList"); } }

        public ICommand AssetTypeSelectedCommand =>
        new Command<ERPType>((ERPType room) =>
        {
            // Listeners get the item before the page leaves the stack.
            AssetTypeSelected?.Invoke(this, room);
            Navigation.PopAsync();
        });

        public event EventHandler<ERPType> AssetTypeSelected;

        public AssetTypeListPage(List<ERPType> assetTypes)
        {
            InitializeComponent();
            // Puts loading_layout on top of absLayout's other children.
            absLayout.RaiseChild(loading_layout);

            BindingContext = this;
            AssetTypeList = assetTypes;
        }
    }
}
