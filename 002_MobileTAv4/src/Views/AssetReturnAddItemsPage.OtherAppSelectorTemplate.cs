/*
 * Builds the row layout that shows each asset selector item in a list on the asset return page,
 * and holds page-level fields shared with the page's other partial parts. The template creates
 * fresh views for each row and binds them to the item's selection flag and to fields of its nested
 * asset.
 */
using MobileTAv4.Helpers;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using Xamarin.CommunityToolkit.UI;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileTAv4.Models.CyraRo;
using Plugin.Clipboard;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Behaviors.Interfaces;
using FFImageLoading;
using MobileTAv4.Other;
using MobileTAv4.Models;

namespace MobileTAv4.Views
{    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetReturnAddItemsPage : ContentPage
    {
        #region "Lokal class/var"  
        WaitProcessView WaitProcessLocal = new WaitProcessView();
        enumStatusAssetMoving constStatus;
        Boolean isRefeshScan;
        int XINT0;
        #endregion        

        #region "Item template"
        DataTemplate CreateAssetSelectorTemplate()
        {
            // The factory lambda runs once for each displayed row, so every row gets its own
            // controls, and its bindings resolve against that row's binding context.
            return new DataTemplate(() =>
            {
                var chkSelected = new CheckBox { VerticalOptions = LayoutOptions.Center };
                // IsChecked binds two-way by default, so ticking the box writes back to
                // IsSelected.
                chkSelected.SetBinding(CheckBox.IsCheckedProperty, nameof(ERPAssetSelector.IsSelected));

                var lblCode = new Label { FontAttributes = FontAttributes.Bold };
                // Dotted paths reach into the nested asset object of the item.
                lblCode.SetBinding(Label.TextProperty, "ERPAsset.code");

                var lblBrand = new Label();
                lblBrand.SetBinding(Label.TextProperty, "ERPAsset.assetSpecBrandDisplay");

                var tapItem = new TapGestureRecognizer();
                // A tap on the row passes that row's whole asset object as the command parameter.
                tapItem.SetBinding(TapGestureRecognizer.CommandParameterProperty, nameof(ERPAssetSelector.ERPAsset));

                var info = new StackLayout
                {
                    VerticalOptions = LayoutOptions.Center,
                    Children = { lblCode, lblBrand }
                };

                var row = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children = { chkSelected, info }
                };
                // The recognizer sits on the outer row, so taps on either the checkbox area or the
                // labels reach it.
                row.GestureRecognizers.Add(tapItem);

                return row;
            });
        }
        #endregion
    }
}
