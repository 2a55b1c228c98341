/*
 * Builds the row template for the asset return list: each row stacks five labels bound to
 * properties of its item and carries a tap gesture that invokes a command on the page, passing
 * that item.
 */
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Services;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    public partial class AssetReturnListPage : ContentPage
    {
        private DataTemplate CreateAssetReturnItemTemplate()
        {
            // Xamarin.Forms runs this factory once per created row, so every row gets its own
            // labels and gesture recognizer rather than sharing instances.
            return new DataTemplate(() =>
            {
                var documentCodeLabel = new Label { FontAttributes = FontAttributes.Bold };
                // Bindings use plain property names, so they resolve against the row's binding
                // context, which the layout sets to the item.
                documentCodeLabel.SetBinding(Label.TextProperty, nameof(ERPAssetReturn.DocumentCode));

                var documentDateLabel = new Label();
                documentDateLabel.SetBinding(Label.TextProperty, nameof(ERPAssetReturn.DocumentDateDisplay));

                var documentDateDetailLabel = new Label();
                documentDateDetailLabel.SetBinding(Label.TextProperty, nameof(ERPAssetReturn.DocumentDateDisplay));

                var sendOrganizationLabel = new Label();
                sendOrganizationLabel.SetBinding(Label.TextProperty, nameof(ERPAssetReturn.SendOrganizationAbb));

                var statusLabel = new Label();
                statusLabel.SetBinding(Label.TextProperty, nameof(ERPAssetReturn.DisplayStatus));

                var layout = new StackLayout
                {
                    Padding = new Thickness(10),
                    Children =
                    {
                        documentCodeLabel,
                        documentDateLabel,
                        documentDateDetailLabel,
                        sendOrganizationLabel,
                        statusLabel
                    }
                };

                // A tap on the row opens it: the command is the page's, the parameter the row item.
                var tap = new TapGestureRecognizer();
                // Setting source to the page makes the path resolve against the page itself,
                // reaching the page's BindingContext. Without it, the path would resolve against
                // the row item.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.AssetReturnSelectedCommand", source: this));
                // The path "." binds the whole row item rather than one of its properties.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                layout.GestureRecognizers.Add(tap);

                // The list is a BindableLayout, whose template must produce a View.
                return layout;
            });
        }
    }
}
