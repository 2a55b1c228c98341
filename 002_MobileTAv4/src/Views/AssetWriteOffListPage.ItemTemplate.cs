/*
 * Builds the row template for a list of asset write-offs: each row stacks five labels bound to one
 * write-off's code, date text, reference, type and status, and a tap on the row runs a command on
 * the page's binding context with that write-off as its parameter.
 */
using MobileTAv4.Models;
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace MobileTAv4.Views
{
    public partial class AssetWriteOffListPage : ContentPage
    {
        private DataTemplate CreateWriteOffItemTemplate()
        {
            // The factory runs once for each row that is created, so every row gets its own labels
            // and tap recognizer, bound to that row's item.
            return new DataTemplate(() =>
            {
                var codeLabel = new Label { FontAttributes = FontAttributes.Bold };
                codeLabel.SetBinding(Label.TextProperty, nameof(ERPAssetWriteOff.Code));

                var dateLabel = new Label();
                dateLabel.SetBinding(Label.TextProperty, nameof(ERPAssetWriteOff.WriteOffDateDisplay));

                var referenceLabel = new Label();
                referenceLabel.SetBinding(Label.TextProperty, nameof(ERPAssetWriteOff.ReferenceDocument));

                var typeLabel = new Label();
                typeLabel.SetBinding(Label.TextProperty, nameof(ERPAssetWriteOff.TypeName));

                var statusLabel = new Label();
                statusLabel.SetBinding(Label.TextProperty, nameof(ERPAssetWriteOff.StatusName));

                // A tap on the row opens the write-off, as the page's markup has it.
                var tap = new TapGestureRecognizer();
                // Using the page as the source makes the path resolve through the page's
                // BindingContext rather than the row item, which has no such command.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.AssetWriteOffSelectedCommand", source: this));
                // The path "." passes the row's whole bound item as the command parameter.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

                return new StackLayout
                {
                    GestureRecognizers = { tap },
                    Padding = new Thickness(10),
                    Children =
                    {
                        codeLabel,
                        dateLabel,
                        referenceLabel,
                        typeLabel,
                        statusLabel
                    }
                };
            });
        }
    }
}
