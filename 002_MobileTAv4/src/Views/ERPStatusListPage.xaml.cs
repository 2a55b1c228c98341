/*
 * Shows a bindable list of ERPStatus items and reports the one the user picks. Callers subscribe
 * to StatusSelected; the selection command raises that event and then pops the page off the
 * navigation stack.
 */
using MobileTAv4.Models.CyraRo;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ERPStatusListPage : ContentPage
    {
        #region Properties
        /// <summary>
        /// Starts as the localized Status resource string; the two-argument constructor replaces it
        /// with the caller's title.
        /// </summary>
        string _pageTitle = MobileTAv4.Resources.AppResource.Status;
        public string PageTitle
        {
            get { return _pageTitle; }
            set
            {
                _pageTitle = value;
                OnPropertyChanged(nameof(PageTitle));
            }
        }

        bool _isLoading = false;
        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                OnPropertyChanged(nameof(IsLoading));
            }
        }

        List<ERPStatus> _statusLists;
        public List<ERPStatus> StatusLists
        {
            get => _statusLists;
            set
            {
                _statusLists = value;
                OnPropertyChanged(nameof(StatusLists));
            }
        }
        #endregion

        #region Event
        public event EventHandler<ERPStatus> StatusSelected;
        #endregion

        #region Command for binding

        /// <summary>
        /// The getter builds a new Command on each read. The event is raised before PopAsync, so
        /// handlers run while this page is still on the stack, and PopAsync is not awaited.
        /// </summary>
        public ICommand StatusSelectedCommand => new Command<ERPStatus>((room) =>
        {
            StatusSelected?.Invoke(this, room);
            Navigation.PopAsync();
        });
        #endregion

        public ERPStatusListPage(List<ERPStatus> status)
        {
            InitializeComponent();
            // Moves loading_layout to the top of absLayout's child order, so it is drawn above its
            // siblings.
            absLayout.RaiseChild(loading_layout);
            // Binding to the page itself lets the XAML read PageTitle, IsLoading and StatusLists
            // directly.
            BindingContext = this;
            StatusLists = status;
        }

        public ERPStatusListPage(string title, List<ERPStatus> status)
        {
            InitializeComponent();
            absLayout.RaiseChild(loading_layout);
            BindingContext = this;
            StatusLists = status;
            PageTitle = title;
        }
    }
}
