/*
 * Shows the signed-in employee's QR code, built from the server's clock. Construction shows a
 * loading overlay and starts GenerateQRCodeAsync. That method fetches the company code and server
 * time, encrypts a pipe-separated payload and puts it in a QRCodeView, then StartTimer runs a
 * 15-second on-screen countdown. The refresh button repeats the whole process. Seven quick taps on
 * the code, or the decrypt button, decrypt lastCode and show the plain payload in an alert.
 */
using MobileTAv4.API;
using MobileTAv4.Helpers;
using MobileTAv4.Resources.Language;
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MyQRCodePage : ContentPage, Services.IMemoryCleaner
    {
        /// <summary>
        /// Time of the previous tap. It stays null until the first tap, which only starts the
        /// count.
        /// </summary>
        DateTime? _DecryptTapTimeStamp = null;
        int _DecryptTapCount = 0;
        /// <summary>
        /// Taps needed to show the decrypted payload. Each tap must come within _DecryptTapInterval
        /// of the one before it.
        /// </summary>
        int _RequireDecryptTapCount = 7;
        TimeSpan _DecryptTapInterval = TimeSpan.FromMilliseconds(1000);
        /// <summary>
        /// Only forces a garbage collection. It releases no fields or views of its own.
        /// </summary>
        public void CleanupPage() {

            GC.Collect();
        }

        public bool IsLoading
        {

            get { return _IsLoading; }
            set {
                _IsLoading = value;
                OnPropertyChanged("IsLoading");
            }
        }

        public string QRCountDownText
        {


            get { return _qrCountDownText; }
            set {
                _qrCountDownText = value;
                OnPropertyChanged("QRCountDownText");
            }
        }

        public Color QRCountDownTextColor
        {
            get
            {

                return _qrCountDownTextColor;
            }
            set
            {
                _qrCountDownTextColor = value;
                OnPropertyChanged("QRCountDownTextColor");
            }
        }
        
        /// <summary>
        /// Number of seconds before and after the server time that are written into the payload as
        /// a validity window.
        /// </summary>
        private int qrOffset = 15;
        /// <summary>
        /// Seconds left on the countdown. StartTimer resets it to 15, which matches qrOffset.
        /// </summary>
        int countDown = 15;
        Color _qrCountDownTextColor = Color.Gray;
        bool _IsLoading = false;
        string _qrCountDownText;
        QRCodeView qrcodeView;
        /// <summary>
        /// Encrypted payload currently shown. The decrypt handlers read it. It stays empty until a
        /// code has been generated.
        /// </summary>
        string lastCode = string.Empty;
        public MyQRCodePage()
        {
            InitializeComponent();

            // The page is its own binding source, so the XAML can bind to IsLoading and the
            // countdown properties.
            this.BindingContext = this;

            // Raises the loading views above the rest of absLayout, so the overlay covers the QR
            // area.
            this.absLayout.RaiseChild(this.loading);
            this.absLayout.RaiseChild(this.loading_layout);

            // The call is async void, so the constructor returns before the server call completes.
            GenerateQRCodeAsync();

        }



        async void GenerateQRCodeAsync()
        {
            IsLoading = true;

            string compCode = await App.GetPropertierDataAsync<string>("APP_PROP_COMPANYCODE");

            var serverTimeResult = await MobileTA_API_Service.GetServerTime();

            if (serverTimeResult.Success)
            {
                IsLoading = false;

                string localTime = (serverTimeResult.Data as ServerTimeData).localTime;

                DateTime Now = DateTime.Now;

                // Parsing uses the en-US culture, so the result does not depend on the device's
                // locale. If parsing fails, no code is built and the timer is not started.
                if (DateTime.TryParse(localTime, new CultureInfo("en-US"), DateTimeStyles.None, out Now)) {
                    var offsetNow = Now.AddSeconds(-qrOffset);
                    var offsetForFurthur = Now.AddSeconds(qrOffset);
                    // For example, a parsed time of 10:00:00 gives the fields …100000, …095945 and
                    // …100015, each in yyyyMMddHHmmss format.
                    string content = string.Format("{0}|{1}|{2}|{3}|{4}", compCode, App.ProfileData.employeeId, Now.ToString("yyyyMMddHHmmss", new CultureInfo("en-US")), offsetNow.ToString("yyyyMMddHHmmss", new CultureInfo("en-US")), offsetForFurthur.ToString("yyyyMMddHHmmss", new CultureInfo("en-US")));

                    if (!string.IsNullOrWhiteSpace(content))
                    {
                        lastCode = Utility.EncryptData(content);

                        // The view is created and added once. Later refreshes only swap its code.
                        if (qrcodeView == null)
                        {
                            qrcodeView = new QRCodeView(lastCode);
                            qrcodeView.HorizontalOptions = LayoutOptions.FillAndExpand;
                            qrcodeView.VerticalOptions = LayoutOptions.FillAndExpand;
                            qrcodeView.Padding = 0;
                            QRContainer.Children.Add(qrcodeView);
                        }
                        else
                        {
                            qrcodeView.ChangeCode(lastCode);
                        }
                    }

                    // This also runs after a refresh while the countdown is still going, which
                    // restarts the count at 15.
                    StartTimer();
                }
                else {
                    IsLoading = false;

                    if (App.CurrentPageIs(typeof(MyQRCodePage)))
                    {
                        // The alert appears only if this page is the one the app reports as
                        // current, so a page the user has left shows no error.
                        await DisplayAlert(LocaleResource.Error, LocaleResource.msgGetServerTimeFail, LocaleResource.msgClose);
                    };
                }

            }
            else
            {
                IsLoading = false;

                if (App.CurrentPageIs(typeof(MyQRCodePage)))
                {
                    await DisplayAlert(LocaleResource.Error, LocaleResource.msgGetServerTimeFail, LocaleResource.msgClose);
                }
            }
        }

        void StartTimer()
        {

            countDown = 15;
            QRCountDownText = LocaleResource.QrCodeWillExpire.Replace("{mm}", countDown.ToString());
            QRCountDownTextColor = Color.Gray;
            
            // The flag lets only one device timer run at a time. A refresh during a countdown
            // resets countDown, and the running timer keeps ticking from 15.
            if (!isTimerOn)
            {
                isTimerOn = true;

                Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                {
                    // Counting from 15, the 15th tick reaches 0. It shows the expired text in red
                    // and returns false, which stops the timer.
                    countDown--;

                    if (countDown > 0)
                    {
                        QRCountDownText = LocaleResource.QrCodeWillExpire.Replace("{mm}", countDown.ToString());

                    }
                    else
                    {
                        isTimerOn = false;
                        QRCountDownText = LocaleResource.QrCodeExpire;
                        QRCountDownTextColor = Color.Red;
                    }

                    return isTimerOn; // True = Repeat again, False = Stop the timer
                });
            }

        }

        bool isTimerOn = false;

        public void btnRefresh_Clicked(object sender, EventArgs e)
        {
            GenerateQRCodeAsync();
        }

        void DecryptQRcode_Tapped(object sender, EventArgs e)
        {        
               

            DateTime ts = DateTime.Now;

            if (_DecryptTapTimeStamp == null)
            {
                _DecryptTapCount = 1;
                _DecryptTapTimeStamp = ts;
                return;
            }

            TimeSpan timeSinceTap = ts - _DecryptTapTimeStamp.Value;

            _DecryptTapTimeStamp = ts;

            // Taps more than one second apart restart the count, with the current tap counted as
            // the first.
            if (timeSinceTap <= _DecryptTapInterval)
            {
                _DecryptTapCount++;

                // The modulo shows the alert on the 7th, 14th and so on of an unbroken run of
                // taps.
                if (_DecryptTapCount % _RequireDecryptTapCount == 0)
                {
                   string content =  Utility.DecryptData(lastCode);
                    DisplayAlert("Result", content, "OK");
                }
            }
            else {
                _DecryptTapCount =  1;
            }

        }

        private void btnDecrypt_Clicked(object sender, EventArgs e)
        {
            string content = Utility.DecryptData(lastCode);
            DisplayAlert("Result", content, "OK");
        }
    }
}
