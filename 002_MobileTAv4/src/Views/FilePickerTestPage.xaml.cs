/*
 * Lets the user pick a file, keeps the picked result in a field, and shows its name, Base64 length
 * and extension in a label. A second button passes the stored name and Base64 back to the helper
 * to open the file. A pick has to succeed first, because opening does nothing while no result is
 * stored.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FilePickerTestPage : ContentPage
    {
        Models.FileResultData fileResultData;

        public FilePickerTestPage() => this.InitializeComponent();

        void Button_Clicked(object sender, EventArgs e)
        {
            this.PickFileAsync();
        }
        async void PickFileAsync()
        {
            var fileResultData = await Helpers.Utility.PickFileAsync();
            // A null result returns early, so any earlier pick stays stored and shown.
            if (fileResultData == null)
                return;

            this.fileResultData = fileResultData;

            this.label.Text = $"FileName : {fileResultData.FileName} , FileLength : {fileResultData.Base64.Length} , Extension : {fileResultData.Extension}";
        }

        async void Button_Clicked_1(object sender, EventArgs e)
        {
            if (this.fileResultData == null)
                return;

            var openFileResult = await Helpers.Utility.OpenFileFromBase64Async(this.fileResultData.FileName, this.fileResultData.Base64);
            if (openFileResult.Success == false)
                await Application.Current.MainPage.DisplayAlert(MobileTAv4.Resources.AppResource.DailogTitle, openFileResult.ErrorMessage, MobileTAv4.Resources.AppResource.Close);
        }
    }
}
