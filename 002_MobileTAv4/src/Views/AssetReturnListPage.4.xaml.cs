using MobileTAv4.Models.CyraRo;
using MobileTAv4.Models.General;
using MobileTAv4.Services;
using MobileTAv4.ViewModels.AssetReturn;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileTAv4.Helper;
using MobileTAv4.AppSettings;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using FFImageLoading.Svg.Platform;
using SaveOpenPDFPackage;
using static MobileTAv4.Services.LogManager;
using MobileTAv4.Views.TabPartialPage;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetReturnListPage : ContentPage
    {
        /// <summary>
        /// Builds the row template for the asset return list. Labels bind by property name, so the
        /// list's items must expose these ERPAssetReturn properties.
        /// </summary>
        private DataTemplate CreateAssetReturnItemTemplate()
        {
            // The factory runs once for each cell created, so rows never share label instances.
            return new DataTemplate(() =>
            {
                var documentCodeLabel = new Label { FontAttributes = FontAttributes.Bold };
                // nameof keeps the binding path matched to the property if it is renamed.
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

                // ListView row templates must produce a Cell, hence the ViewCell wrapper.
                return new ViewCell { View = layout };
            });
        }
    }
}
