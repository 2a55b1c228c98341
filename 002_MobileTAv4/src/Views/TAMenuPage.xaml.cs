/*
 * A menu page that is its own binding context: it exposes commands that push the calendar, GPS
 * clocking, clocking history and member pages, plus IsLoading and IsLeader flags that notify
 * bindings when set.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileTAv4.Resources;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TAMenuPage : ContentPage
    {
        bool _isLoading;
        bool _isLeader;

        public bool IsLoading {
            get { return _isLoading; }
            set { _isLoading = value; OnPropertyChanged(nameof(IsLoading)); }
        }

        public bool IsLeader { get => _isLeader; set { _isLeader = value; OnPropertyChanged(nameof(IsLeader)); } }
        /// <summary>
        /// Each read of these command properties builds a new Command, and the PushAsync result is
        /// not awaited.
        /// </summary>
        public System.Windows.Input.ICommand CalendarCommand => new Command(() =>
        {
            Navigation.PushAsync(new Calendar2Page());
        });
        public System.Windows.Input.ICommand GPSCommand => new Command(() =>
        {
            Navigation.PushAsync(new GPSClockingPage());
        });
        public System.Windows.Input.ICommand ClockingHistoryCommand => new Command(() =>
        {
            Navigation.PushAsync(new ClockingHistoryPage());
        });

        public System.Windows.Input.ICommand MemberCommand => new Command(() =>
        {
            Navigation.PushAsync(new MemberPage());
        });


        public TAMenuPage()
        {
            InitializeComponent();

            // Moves loading_layout to the top of absLayout so it draws above the menu.
            absLayout.RaiseChild(loading_layout);

            BindingContext = this;

            // A null profile or null roles gives false, not an exception; only a "Manager" role
            // sets it true.
            IsLeader = App.UserProfile != null && App.UserProfile.roles != null && App.UserProfile.roles.Contains("Manager"); 
        }

        
    }
}
