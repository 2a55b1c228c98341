/*
 * Shows a caller-supplied list of ERPTracking items, bound to the page itself. Picking one through
 * TrackingSelectedCommand raises TrackingSelected with that item, then pops the page.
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
    public partial class AssetTrackingListPage : ContentPage
    {
		private bool _isLoading;
		public bool IsLoading
		{
			get { return _isLoading; }
			set
			{
				_isLoading = value;
				// Notifies on every set, even when the value is unchanged.
				OnPropertyChanged(nameof(IsLoading));
			}
		}

		private List<ERPTracking> _trackingLists;
		public List<ERPTracking> TrackingLists
        {
            get
            {
				return _trackingLists;
			}
            set
            {
				_trackingLists = value;
				OnPropertyChanged(nameof(TrackingLists));
			}
        }

		public event EventHandler<ERPTracking> TrackingSelected;

		/// <summary>
		/// Each read builds a new Command. Subscribers run synchronously before PopAsync starts,
		/// which is not awaited.
		/// </summary>
		public ICommand TrackingSelectedCommand => new Command<ERPTracking>((t) =>
		{
			TrackingSelected?.Invoke(this, t);
			Navigation.PopAsync();
		});

		public AssetTrackingListPage(List<ERPTracking> trackings)
        {
            InitializeComponent();

			// Draws loading_layout above absLayout's other children.
			absLayout.RaiseChild(loading_layout);
			// Bindings resolve against this page's properties and command.
			BindingContext = this;
			TrackingLists = trackings;
		}
    }
}
