/*
 * Builds the transfer date filter as a vertical stack of two bordered frames, a date picker and
 * search and clear buttons. None of the bindings set a source, so every path resolves against the
 * binding context the returned layout inherits once placed in the page.
 */
using System;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using MobileTAv4.Services.API.Renewed;
using CloudTAAPIv4.Models;
using MobileTAv4.Models;
using MobileTAv4.Views.AssetTransfer;
using Xamarin.CommunityToolkit.Extensions;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetTransferListPage : ContentPage
    {
        private View CreateTransferDateFilter()
        {
            var dateFromFrame = new Frame { Padding = 0, HasShadow = false };
            dateFromFrame.SetBinding(Frame.BorderColorProperty, new Binding("TransferDateFromColor", BindingMode.TwoWay));

            var dateToPicker = new DatePicker();
            // If TransferDateTo is null, the picker shows today's date instead.
            dateToPicker.SetBinding(DatePicker.DateProperty, new Binding("TransferDateTo", BindingMode.TwoWay) { TargetNullValue = DateTime.Today });

            var dateToFrame = new Frame { Padding = 0, HasShadow = false, Content = dateToPicker };
            // TwoWay also writes the frame's border color back to TransferDateToColor.
            dateToFrame.SetBinding(Frame.BorderColorProperty, new Binding("TransferDateToColor", BindingMode.TwoWay));

            var searchButton = new Button();
            searchButton.SetBinding(Button.CommandProperty, new Binding("SearchCommand"));

            var clearButton = new Button();
            clearButton.SetBinding(Button.CommandProperty, new Binding("ClearCommand"));

            // StackLayout defaults to vertical, so children appear top to bottom in this order.
            return new StackLayout
            {
                Children = { dateFromFrame, dateToFrame, searchButton, clearButton }
            };
        }
    }
}
