/*
 * Shows a given list of rooms and lets the user pick one, binding the XAML to the page itself.
 * Choosing a room raises RoomSelected with that room to any subscriber, then pops the page from
 * the navigation stack.
 */
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Resources;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetTrackingRoomListPage : ContentPage
    {
        bool _isLoading;
        List<ERPRoom> _roomLists;
        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                // Change notification lets XAML bindings on IsLoading refresh.
                OnPropertyChanged();
            }
        }
        public List<ERPRoom> RoomLists
        {
            get { return _roomLists; }
            set
            {
                _roomLists = value;
                OnPropertyChanged();
            }
        }
        public event EventHandler<ERPRoom> RoomSelected;
        public ICommand RoomSelectedCommand
        {
            get
            {
                // Each read of the property builds a new Command; subscribers get the room before
                // the pop is started, and PopAsync is not awaited.
                return new Command<ERPRoom>((ERPRoom room) =>
                {
                    RoomSelected?.Invoke(this, room);
                    Navigation.PopAsync();
                });
            }
        }
        public AssetTrackingRoomListPage(List<ERPRoom> rooms)
        {
            InitializeComponent();
            // Moves loading_layout to the top of absLayout's children so it draws above the list.
            absLayout.RaiseChild(loading_layout);

            // Bindings in the XAML resolve against this page's own properties.
            BindingContext = this;
            RoomLists = rooms;
        }
    }
}
