/*
 * Gives the page typed access to its binding context as its view model.
 */
using MobileTAv4.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    public partial class AssetWriteOffGroupAddItemPage : ContentPage
    {
        /// <summary>
        /// Null whenever BindingContext is unset or holds a different type.
        /// </summary>
        AssetWriteOffGroupAddItemPageViewModel viewModel => BindingContext as AssetWriteOffGroupAddItemPageViewModel;
    }
}
