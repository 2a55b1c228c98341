/*
 * Builds, in code, the row template for a selectable asset list. Each row is a ViewCell with a
 * checkbox and two labels, all bound to the row's item, plus a small class holding filter values.
 */
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Models.MinozoMa;
using Plugin.Media.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetMaintenanceFormAddItemsPage : ContentPage
    {
        /// <summary>
        /// Holds filter criteria; the nullable flags start true and the text fields start empty.
        /// </summary>
        sealed class SelectorFilter
        {
            public bool? selected = true;
            public bool? unselected = true;
            public string assetCode = "";
            public string name = "";
            public string brandModel = "";
        }

        static DataTemplate CreateAssetSelectorItemTemplate()
        {
            // The factory runs once per created cell, so each row gets its own controls bound to
            // its own item.
            return new DataTemplate(() =>
            {
                var checkBox = new CheckBox();
                // TwoWay means ticking the box writes back to the item's IsSelected, not just
                // shows it.
                checkBox.SetBinding(CheckBox.IsCheckedProperty, nameof(ERPAssetSelector.IsSelected), BindingMode.TwoWay);

                var codeLabel = new Label();
                // Dotted paths reach into the item's ERPAsset and are resolved at runtime, so a
                // renamed property fails silently.
                codeLabel.SetBinding(Label.TextProperty, "ERPAsset.code");

                var brandLabel = new Label();
                brandLabel.SetBinding(Label.TextProperty, "ERPAsset.assetSpecBrandDisplay");

                var tap = new TapGestureRecognizer();
                // Passes the row's asset as the tap's parameter.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, nameof(ERPAssetSelector.ERPAsset));

                var details = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Children = { codeLabel, brandLabel }
                };

                var row = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children = { checkBox, details }
                };
                // Attached to the whole row rather than a single label.
                row.GestureRecognizers.Add(tap);

                return new ViewCell { View = row };
            });
        }
    }
}
