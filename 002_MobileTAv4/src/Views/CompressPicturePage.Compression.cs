/*
 * Keeps a picture quality value, 100 by default, and copies it into the shared SQLiteHelper
 * instance when CompressCommand runs. The page is its own binding context, so bindings resolve
 * against these properties.
 */
using MobileTAv4.Helpers;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CompressPicturePage : ContentPage
    {
        private int _quality = 100;
        public int Quality
        {
            get { return _quality; }
            set
            {
                // Notifies bindings only when the value actually changes.
                if (_quality != value)
                {
                    _quality = value;
                    OnPropertyChanged(nameof(Quality));
                }
            }
        }

        /// <summary>
        /// Each read of this property builds a new Command. Its parameter is ignored.
        /// </summary>
        public ICommand CompressCommand => new Command((o) =>
        {
            SQLiteHelper.Instance.QualityOfPicture = _quality;
        });
        public CompressPicturePage()
        {
            InitializeComponent();
            BindingContext = this;
        }
    }
}
