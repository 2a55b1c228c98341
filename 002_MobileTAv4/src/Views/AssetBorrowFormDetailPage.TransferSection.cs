/*
 * Builds the transfer part of the asset borrow form detail page in code and returns it as one
 * vertical stack. Every control is tied by property name to the page's view model, so text,
 * colours, visibility, enabled state and tap commands all follow that view model. Bindings here
 * carry only a path, so they take effect only once the returned view sits under an element whose
 * binding context is that view model. Officer and organization rows pair a tappable name area with
 * a separately tappable icon.
 */
using MobileTAv4.Resources;
using MobileTAv4.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views;

using AssetBorrowFormDetailPageViewModel = ViewModels.AssetBorrowFormDetailPageViewModel;

public partial class AssetBorrowFormDetailPage : ContentPage
{
    /// <summary>
    /// Creates new controls on each call, so calling it twice yields two independent sections bound
    /// to the same view model. The two named elements it touches are bound here but are not placed
    /// in the returned stack.
    /// </summary>
    private View BuildTransferSection()
    {
        // The same IsLoading flag drives this existing layout and the spinner below, so both
        // appear and hide together.
        loading_layout.SetBinding(IsVisibleProperty, nameof(AssetBorrowFormDetailPageViewModel.IsLoading));

        var loadingIndicator = new ActivityIndicator();
        // Binding IsRunning and IsVisible to one flag keeps the spinner from taking up space while
        // it is idle.
        loadingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, nameof(AssetBorrowFormDetailPageViewModel.IsLoading));
        loadingIndicator.SetBinding(IsVisibleProperty, nameof(AssetBorrowFormDetailPageViewModel.IsLoading));

        var codeLabel = new Label();
        codeLabel.SetBinding(Label.TextProperty, nameof(AssetBorrowFormDetailPageViewModel.Code));

        // Enabled state follows IsEdit, so the date filter can only be used while the form is in
        // edit mode.
        TransferDateFilter.SetBinding(BackgroundColorProperty, nameof(AssetBorrowFormDetailPageViewModel.TransferDateBackColor));
        TransferDateFilter.SetBinding(IsEnabledProperty, nameof(AssetBorrowFormDetailPageViewModel.IsEdit));

        var transferDateLabel = new Label();
        transferDateLabel.SetBinding(Label.TextProperty, nameof(AssetBorrowFormDetailPageViewModel.TransferDate));
        transferDateLabel.SetBinding(Label.TextColorProperty, nameof(AssetBorrowFormDetailPageViewModel.TransferDateTextColor));

        var statusLabel = new Label();
        statusLabel.SetBinding(Label.TextProperty, nameof(AssetBorrowFormDetailPageViewModel.StatusText));

        var transferTypeLabel = new Label();
        transferTypeLabel.SetBinding(Label.TextProperty, nameof(AssetBorrowFormDetailPageViewModel.TransferType));

        var officerLayout = new Grid();
        // When IsEdit is false the whole officer row is disabled, which also stops its tap
        // gestures from running either command.
        officerLayout.SetBinding(IsEnabledProperty, nameof(AssetBorrowFormDetailPageViewModel.IsEdit));
        officerLayout.SetBinding(BackgroundColorProperty, nameof(AssetBorrowFormDetailPageViewModel.SourceOfficerFullNameBackColor));
        var officerSelectTap = new TapGestureRecognizer();
        // A tap on the row area runs the select command; the icon inside has its own toggle
        // command bound below.
        officerSelectTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(AssetBorrowFormDetailPageViewModel.SourceOfficerFullNameSelectCommand));
        officerLayout.GestureRecognizers.Add(officerSelectTap);

        var officerNameLabel = new Label();
        officerNameLabel.SetBinding(Label.TextProperty, nameof(AssetBorrowFormDetailPageViewModel.SourceOfficerFullNameText));
        officerNameLabel.SetBinding(Label.TextColorProperty, nameof(AssetBorrowFormDetailPageViewModel.SourceOfficerFullNameTextColor));

        var officerIconLayout = new ContentView();
        // Sharing the row's back-colour property keeps the icon cell the same colour as the name
        // cell.
        officerIconLayout.SetBinding(BackgroundColorProperty, nameof(AssetBorrowFormDetailPageViewModel.SourceOfficerFullNameBackColor));
        var officerIconLabel = new Label();
        officerIconLabel.SetBinding(Label.TextProperty, nameof(AssetBorrowFormDetailPageViewModel.SourceOfficerFullNameIcon));
        officerIconLabel.SetBinding(Label.TextColorProperty, nameof(AssetBorrowFormDetailPageViewModel.SourceOfficerFullNameIconColor));
        var officerToggleTap = new TapGestureRecognizer();
        officerToggleTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(AssetBorrowFormDetailPageViewModel.SourceOfficerFullNameToggleCommand));
        officerIconLayout.GestureRecognizers.Add(officerToggleTap);
        officerIconLayout.Content = officerIconLabel;

        // The name goes in column 0 and the icon in column 1 of the grid's first row, placing the
        // icon to the right of the name.
        officerLayout.Children.Add(officerNameLabel, 0, 0);
        officerLayout.Children.Add(officerIconLayout, 1, 0);

        var positionLabel = new Label();
        positionLabel.SetBinding(Label.TextProperty, nameof(AssetBorrowFormDetailPageViewModel.PositionName));

        // Unlike the officer row, this row has no IsEnabled binding, so its taps follow only the
        // command bound to it.
        var organizationLayout = new Grid();
        organizationLayout.SetBinding(BackgroundColorProperty, nameof(AssetBorrowFormDetailPageViewModel.SourceOrganizationBackColor));
        var organizationSelectTap = new TapGestureRecognizer();
        organizationSelectTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(AssetBorrowFormDetailPageViewModel.SourceOrganizationSelectCommand));
        organizationLayout.GestureRecognizers.Add(organizationSelectTap);

        var organizationLabel = new Label();
        organizationLabel.SetBinding(Label.TextProperty, nameof(AssetBorrowFormDetailPageViewModel.SourceOrganizationText));
        organizationLabel.SetBinding(Label.TextColorProperty, nameof(AssetBorrowFormDetailPageViewModel.SourceOrganizationTextColor));

        var organizationIconLayout = new ContentView();
        organizationIconLayout.SetBinding(BackgroundColorProperty, nameof(AssetBorrowFormDetailPageViewModel.SourceOrganizationBackColor));
        var organizationIconLabel = new Label();
        organizationIconLabel.SetBinding(Label.TextProperty, nameof(AssetBorrowFormDetailPageViewModel.SourceOrganizationIcon));
        organizationIconLabel.SetBinding(Label.TextColorProperty, nameof(AssetBorrowFormDetailPageViewModel.SourceOrganizationIconColor));
        var organizationToggleTap = new TapGestureRecognizer();
        organizationToggleTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(AssetBorrowFormDetailPageViewModel.SourceOrganizationToggleCommand));
        organizationIconLayout.GestureRecognizers.Add(organizationToggleTap);
        organizationIconLayout.Content = organizationIconLabel;

        organizationLayout.Children.Add(organizationLabel, 0, 0);
        organizationLayout.Children.Add(organizationIconLayout, 1, 0);

        var divisionLayout = new StackLayout();
        // The division block shows or hides as a whole through this flag. While hidden, a
        // StackLayout parent gives it no space.
        divisionLayout.SetBinding(IsVisibleProperty, nameof(AssetBorrowFormDetailPageViewModel.IsSourceOrganizationDivisionDisplay));
        var divisionNameLayout = new ContentView();
        divisionNameLayout.SetBinding(BackgroundColorProperty, nameof(AssetBorrowFormDetailPageViewModel.SourceDivisionNameBackColor));
        divisionLayout.Children.Add(divisionNameLayout);

        // Child order here sets the top-to-bottom order on screen: spinner, code, date, status,
        // type, officer, position, organization, then division.
        var section = new StackLayout();
        section.Children.Add(loadingIndicator);
        section.Children.Add(codeLabel);
        section.Children.Add(transferDateLabel);
        section.Children.Add(statusLabel);
        section.Children.Add(transferTypeLabel);
        section.Children.Add(officerLayout);
        section.Children.Add(positionLabel);
        section.Children.Add(organizationLayout);
        section.Children.Add(divisionLayout);
        return section;
    }
}
