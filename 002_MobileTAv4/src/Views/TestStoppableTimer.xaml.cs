/*
 * Test page that starts and stops a StoppableTimer set for ten seconds, using the page itself as
 * its binding context. Setting CountDownSpan also sets the CountDown text, so bound views get
 * change notices for both. The _IsTimerOn flag links the two button handlers: Start creates a
 * timer only while the flag is clear, and Stop acts only while it is set.
 */
using MobileTAv4.Helpers;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TestStoppableTimer : ContentPage
    {
        string _countDown;
        public string CountDown
        {
            get { return _countDown; }
            set
            {
                _countDown = value;
                OnPropertyChanged("CountDown");
            }
        }

        TimeSpan _countDownSpan;
        public TimeSpan CountDownSpan
        {
            get { return _countDownSpan; }
            set
            {
                _countDownSpan = value;
                // A ten-second span becomes the text "00:00:10".
                CountDown = _countDownSpan.ToString();
                OnPropertyChanged("CountDownSpan");
            }
        }

        bool _IsTimerOn;
        StoppableTimer _timer;

        public TestStoppableTimer()
        {
            InitializeComponent();
            // XAML bindings resolve against this page's own CountDown and CountDownSpan
            // properties.
            BindingContext = this;
            CountDownSpan = TimeSpan.FromSeconds(10);
        }

        private void BtnStart_Clicked(object sender, EventArgs e)
        {
            if (!_IsTimerOn)
            {
                _IsTimerOn = true;
                CountDownSpan = TimeSpan.FromSeconds(10);
                // The callback clears the flag, so a later Start click can create a fresh timer.
                _timer = new StoppableTimer(CountDownSpan, () =>
                {
                    DisplayAlert("TimeOut", "", "OK");
                    _IsTimerOn = false;
                });
                _timer.Start();
            }
        }

        private void BtnStop_Clicked(object sender, EventArgs e)
        {
            if (_IsTimerOn)
            {
                _IsTimerOn = false;
                _timer.Stop();
            }
        }
    }
}
