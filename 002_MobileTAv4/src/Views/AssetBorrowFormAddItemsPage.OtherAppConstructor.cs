/*
 * Builds the page with its view model as binding context and, when the view model already holds a
 * search key, runs that search in the background. Then, on the main thread, it reselects the
 * assets stored in AppSetting in the result list, fills the search box and copies that selection
 * back into the view model.
 */
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Services;
using MobileTAv4.ViewModels;
using MobileTAv4.ViewModels.AssetsBorrowFormAddItems;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MobileTAv4.Views
{
    public partial class AssetBorrowFormAddItemsPage : ContentPage
    {
        AssetBorrowFormAddItemsViewModel _viewModel;

        public AssetBorrowFormAddItemsPage()
        {
            InitializeComponent();
            _viewModel = new AssetBorrowFormAddItemsViewModel();
            BindingContext = _viewModel;

            if (!string.IsNullOrWhiteSpace(_viewModel.searchkey))
            {
                _viewModel.IsLoading = true;
                // The search runs off the UI thread; every control change below is posted back
                // through MainThread.
                Task.Run(async () =>
                {
                    await _viewModel.Search(_viewModel.searchkey);

                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        _viewModel.IsLoading = false;

                        var listItemSearchResult = AppSetting.AssetsBorrowFormAddItemsParam_ITSelectedERPAssets;
                        if (listItemSearchResult != null)
                        {
                            // Each stored asset gets IsSelected set in place before becoming the
                            // list's selection.
                            searchResult.SelectedItems = listItemSearchResult.Select(o =>
                            {
                                o.IsSelected = true;
                                return o;
                            }).ToList();
                            searchResult.RefreshItems();
                        }

                        await Task.Delay(500);
                        searchBox.Text = _viewModel.searchkey;
                        await Task.Delay(400);
                        // Cast throws if any selected item is not an ERPAssetSelector.
                        _viewModel.SelectedItems = searchResult.SelectedItems.Cast<ERPAssetSelector>().ToList();
                    });
                });
            }
        }
    }
}
