/*
 * Shows a caller-supplied list of organizations with the page as its own binding context. Choosing
 * one through the command raises OrganizationSelected with that organization and then pops the
 * page off the navigation stack.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using MobileTAv4.Models.CyraRo;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
	#pragma warning disable XFF006
	[XamlCompilation(XamlCompilationOptions.Compile)]
	#pragma warning restore XFF006

    public partial class AssetTrackingOrganizationListPage : ContentPage
    {
		bool _isLoading = false;
		List<ERPOrganization> _trackingOrganizationLists = null;

		public bool IsLoading
		{
			get { return _isLoading; }
			set
			{
				_isLoading = value;
				OnPropertyChanged("IsLoading");
			}
		}

		public List<ERPOrganization> TrackingOrganizationLists
		{
			get { return _trackingOrganizationLists; }
			set
			{
				_trackingOrganizationLists = value;
				OnPropertyChanged("TrackingOrganizationLists");
			}
		}

		public event EventHandler<ERPOrganization> OrganizationSelected;

		public ICommand OrganizationSelectedCommand
		{
			get
			{
				// A new Command is built on each read; subscribers run before PopAsync, which is
				// not awaited.
				return new Command<ERPOrganization>((organization) =>
				{
					OrganizationSelected?.Invoke(this, organization);
					Navigation.PopAsync(); // This will navigate back to the previous page
				});
			}
		}

		public AssetTrackingOrganizationListPage (List<ERPOrganization> organizations)
        {
			InitializeComponent();
			// Brings the loading layout to the front so it draws above the other children.
			absLayout.RaiseChild(loading_layout);
			BindingContext = this;
			// Set after BindingContext, so the change notice reaches the existing bindings.
			TrackingOrganizationLists = organizations;
        }
    }
}
