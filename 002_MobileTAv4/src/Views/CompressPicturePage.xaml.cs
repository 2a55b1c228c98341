/*
 * Exposes a bindable quality value and a command that starts compression, for a XAML-compiled
 * page.
 */
using System.Windows.Input;
using SkiaSharp;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CompressPicturePage : ContentPage
    {
        #region --Properties--
        public int Quality
        {
            get => _quality;
            set
            {
                _quality = value;
                // Raised on every set, even when the value is unchanged, so bound views reread
                // Quality.
                OnPropertyChanged(nameof(Quality));
            }
        }

        /// <summary>
        /// Each read builds a new Command whose action calls CompressAsync without awaiting it.
        /// </summary>
        public ICommand CompressCommand
            => new Command(() => { CompressAsync(); });
        #endregion
    }
}
