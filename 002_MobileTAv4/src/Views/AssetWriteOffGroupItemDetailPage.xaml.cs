/*
 * Shows one asset write-off group item for editing and sends the changes back to the ERP service.
 * The constructor binds the page to itself, loads the write-off status list once and copies the
 * item's fields into bindable properties. Three money fields hold their text in display form,
 * switch to an edit format on focus and back to a two-decimal form on blur, and their numeric
 * getters parse that text for saving. Status is picked on a separate list page whose
 * StatusSelected event sets SelectedStatus. Saving calls the update service and, on success,
 * writes the values back into the item and raises ItemUpdated.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Windows.Input;
using MobileTAv4.Models;
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Services;
using MobileTAv4.Resources;
using MobileTAv4.Helpers;

namespace MobileTAv4.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AssetWriteOffGroupItemDetailPage : ContentPage
	{
        /// <summary>
        /// Drives the loading overlay, and SaveCommand checks it so a second save can't start while
        /// any request runs.
        /// </summary>
        private bool _isLoading = false;
        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                OnPropertyChanged(nameof(IsLoading));
            }
        }

        private string _assetCode;
        public string AssetCode
        {
            get => _assetCode;
            set
            {
                _assetCode = value;
                OnPropertyChanged(nameof(AssetCode));
            }
        }

        private string _assetGFMIS;
        public string AssetGFMIS
        {
            get => _assetGFMIS;
            set
            {
                _assetGFMIS = value;
                OnPropertyChanged(nameof(AssetGFMIS));
            }
        }

        private string _assetSpecBrand;
        public string AssetSpecBrand
        {
            get => _assetSpecBrand;
            set
            {
                _assetSpecBrand = value;
                OnPropertyChanged(nameof(AssetSpecBrand));
            }
        }

        private DateTime? _approveDate;
        public DateTime? ApproveDate
        {
            get => _approveDate;
            set
            {
                _approveDate = value;
                OnPropertyChanged(nameof(ApproveDate));
            }
        }

        private string _accountValueDisplay;
        public string AccountValueDisplay
        {
            get => _accountValueDisplay;
            set
            {
                // Compares the incoming raw text with the stored, already formatted text, so
                // assigning identical text raises no change notification.
                if (_accountValueDisplay == value)
                    return;

                // Null stays null and shows a blank field. Any other text goes through
                // Utility.NurmericToCurrencyFormat before it is stored.
                if (value != null)
                    value = Utility.NurmericToCurrencyFormat(value, 2);

                _accountValueDisplay = value;
                OnPropertyChanged(nameof(AccountValueDisplay));
            }
        }

        public double? AccountValue
        {
            get
            {
                double val;
                // Double.TryParse by default accepts thousands separators, so stored text such as
                // "1,234.50" parses. Null, empty or unparsable text yields 0, not null, so a blank
                // field is saved as 0.
                return Double.TryParse(_accountValueDisplay, out val) ? val : (double?)0;
            }
        }

        public void AccountValueFocus()
        {
            // set value to show
            double val;
            // On focus the text becomes an edit form without trailing zeros, so 1234.50 becomes
            // "1,234.5" before the setter formats it. Zero, negative or unparsable values clear
            // the field.
            if (Double.TryParse(_accountValueDisplay, out val))
            {
                AccountValueDisplay = val > 0 ? $"{val:#,0.##}" : "";
            }
            else
            {
                AccountValueDisplay = "";
            }
        }

        public void AccountValueUnFocus()
        {
            // set value to store
            double val;
            // Writes the backing field directly, skipping the setter's formatting and equality
            // check, so the stored text is exactly the N2 form: 1234.5 becomes "1,234.50". Zero,
            // negative or unparsable input becomes null.
            if (Double.TryParse(_accountValueDisplay, out val) && val > 0)
                _accountValueDisplay = val.ToString("N2");
            else
                _accountValueDisplay = null;

            // Raised by hand because the setter was bypassed. Without it the entry would keep
            // showing the edit form.
            OnPropertyChanged(nameof(AccountValueDisplay));
        }

        private string _costEstimateDisplay;
        /// <summary>
        /// Follows the same display, focus and store cycle as AccountValueDisplay, for the cost
        /// estimate.
        /// </summary>
        public string CostEstimateDisplay
        {
            get => _costEstimateDisplay;
            set
            {
                if (_costEstimateDisplay == value)
                    return;

                if (value != null)
                    value = Utility.NurmericToCurrencyFormat(value, 2);

                _costEstimateDisplay = value;
                OnPropertyChanged(nameof(CostEstimateDisplay));
            }
        }

        public double? CostEstimateValue
        {
            get
            {
                double val;
                return Double.TryParse(_costEstimateDisplay, out val) ? val : (double?)0;
            }
        }

        public void CostEstimateValueFocus()
        {
            // set value to show
            double val;
            if (Double.TryParse(_costEstimateDisplay, out val))
            {
                CostEstimateDisplay = val > 0 ? $"{val:#,0.##}" : "";
            }
            else
            {
                CostEstimateDisplay = "";
            }
        }

        public void CostEstimateValueUnFocus()
        {
            // set value to store
            double val;
            if (Double.TryParse(_costEstimateDisplay, out val) && val > 0)
                _costEstimateDisplay = val.ToString("N2");
            else
                _costEstimateDisplay = null;

            OnPropertyChanged(nameof(CostEstimateDisplay));
        }

        private string _priceDisplay;
        /// <summary>
        /// Follows the same display, focus and store cycle as AccountValueDisplay, for the price.
        /// </summary>
        public string PriceDisplay
        {
            get => _priceDisplay;
            set
            {
                if (_priceDisplay == value)
                    return;

                if (value != null)
                    value = Utility.NurmericToCurrencyFormat(value, 2);

                _priceDisplay = value;
                OnPropertyChanged(nameof(PriceDisplay));
            }
        }

        public double? PriceValue
        {
            get
            {
                double val;
                return Double.TryParse(_priceDisplay, out val) ? val : (double?)0;
            }
        }

        public void PriceValueFocus()
        {
            // set value to show
            double val;
            if (Double.TryParse(_priceDisplay, out val))
            {
                PriceDisplay = val > 0 ? $"{val:#,0.##}" : "";
            }
            else
            {
                PriceDisplay = "";
            }
        }

        public void PriceValueUnFocus()
        {
            // set value to store
            double val;
            if (Double.TryParse(_priceDisplay, out val) && val > 0)
                _priceDisplay = val.ToString("N2");
            else
                _priceDisplay = null;

            OnPropertyChanged(nameof(PriceDisplay));
        }

        private string _statusText = AppResource.PleaseSelect;
        public string StatusText
        {
            get => _statusText;
            set
            {
                _statusText = value;
                OnPropertyChanged(nameof(StatusText));
            }
        }

        private Color _statusTextColor = Color.Gray;
        public Color StatusTextColor
        {
            get => _statusTextColor;
            set
            {
                _statusTextColor = value;
                OnPropertyChanged(nameof(StatusTextColor));
            }
        }

        private Color _statusBackColor = Color.WhiteSmoke;
        public Color StatusBackColor
        {
            get => _statusBackColor;
            set
            {
                _statusBackColor = value;
                OnPropertyChanged(nameof(StatusBackColor));
            }
        }

        private string _StatusIcon = "fas-chevron-down";
        public string StatusIcon
        {
            get => _StatusIcon;
            set
            {
                _StatusIcon = value;
                OnPropertyChanged(nameof(StatusIcon));
            }
        }

        private Color _statusIconColor = Color.Gray;
        public Color StatusIconColor
        {
            get => _statusIconColor;
            set
            {
                _statusIconColor = value;
                OnPropertyChanged(nameof(StatusIconColor));
            }
        }

        /// <summary>
        /// Raised only after a successful save, once the item already holds the new values.
        /// </summary>
        public event EventHandler ItemUpdated;

        private ERPStatus _selectedStatus;
        public ERPStatus SelectedStatus
        {
            get => _selectedStatus;
            set
            {
                // Null restores the placeholder look with grey text and a chevron. A selection
                // shows its name in black with a red cross, which ToggleStatusCommand then uses to
                // clear it.
                _selectedStatus = value;
                StatusText = value != null ? value.Name : AppResource.PleaseSelect;
                StatusTextColor = value != null ? Color.Black : Color.Gray;
                StatusIcon = value != null ? "fas-times" : "fas-chevron-down";
                StatusIconColor = value != null ? Color.Red : Color.Gray;
                OnPropertyChanged(nameof(SelectedStatus));
            }
        }

        public int? SelectedStatusInt
        {
            get
            {
                int val;
                // ERPStatus.Value is text, so Value "3" gives 3. No selection or non-numeric text
                // sends 0.
                return _selectedStatus != null && Int32.TryParse(_selectedStatus.Value, out val) ? val : (int?)0;
            }
        }

        /// <summary>
        /// Filled by the first successful status request and reused by both loading methods.
        /// _statusLoaded stays false after a failed request, so the next call retries.
        /// </summary>
        private List<ERPStatus> _statusList = new List<ERPStatus>();
        private bool _statusLoaded = false;

        public ICommand SelectStatusCommand => new Command(() => CheckLoadStatusAndPushPage());
        /// <summary>
        /// The same control clears a chosen status, or opens the picker when none is set.
        /// </summary>
        public ICommand ToggleStatusCommand => new Command(() => { if (_selectedStatus != null) SelectedStatus = null; else CheckLoadStatusAndPushPage(); });

        private ERPAssetWriteOffGroupItemData _item;

        public ICommand SaveCommand => new Command(() =>
        {
            // Ignored while a request is in flight or when there is no item.
            if (!_isLoading && _item != null)
                UpdateGroupItemAsync();
        });

        public AssetWriteOffGroupItemDetailPage (ERPAssetWriteOffGroupItemData item)
		{
			InitializeComponent ();
            // Keeps the loading overlay above the other children of absLayout.
            absLayout.RaiseChild(loading_layout);
            _item = item;
            // The page is its own view model, so the XAML bindings resolve to the properties
            // above.
            this.BindingContext = this;
            CheckLoadStatusAndSetDataFromModel();
        }

        #region Methods

        /// <summary>
        /// The status list is loaded before SetDataFromModel runs, because the item's status is
        /// matched against it. If the request fails, the list stays empty and no status is
        /// preselected.
        /// </summary>
        private async void CheckLoadStatusAndSetDataFromModel()
        {
            // load and cache status
            IsLoading = true;
            if (!_statusLoaded)
            {
                var result = await ErpApiServices.GetAssetStatusListForAssetWriteOffAsync();
                if (result.Result == 0)
                {
                    _statusLoaded = true;
                    _statusList = result.Data;
                }
            }
            IsLoading = false;

            SetDataFromModel();
        }

        private async void CheckLoadStatusAndPushPage()
        {
            // load and cache status
            IsLoading = true;
            if (!_statusLoaded)
            {
                var result = await ErpApiServices.GetAssetStatusListForAssetWriteOffAsync();
                if (result.Result == 0)
                {
                    _statusLoaded = true;
                    _statusList = result.Data;
                }
            }
            IsLoading = false;

            // A new list page is created and subscribed to on every open, and the user's pick
            // comes back through StatusPage_StatusSelected.
            var statusPage = new ERPStatusListPage(_statusList);
            statusPage.StatusSelected += StatusPage_StatusSelected;

            await Navigation.PushAsync(statusPage);
        }

        private void StatusPage_StatusSelected(object sender, ERPStatus e)
        {
            SelectedStatus = e;
        }

        private void SetDataFromModel()
        {
            AssetCode = _item?.Code;
            AssetGFMIS = _item?.AssetNumberGFMIS;
            AssetSpecBrand = _item?.AssetSpecBrandDisplay;
            ApproveDate = _item?.ApproveDate;
            AccountValueDisplay = _item?.AccountValueDisplay;
            CostEstimateDisplay = _item?.CostEstimateDisplay;
            PriceDisplay = _item?.PriceDisplay;
            // AssetStatus is compared as text with each ERPStatus.Value, so 3 matches Value "3".
            // No match leaves the status unselected.
            SelectedStatus = _item.AssetStatus == null ? null : _statusList?.FirstOrDefault(x => x.Value == _item.AssetStatus.Value.ToString());
        }

        private async void UpdateGroupItemAsync()
        {
            IsLoading = true;

            // The identifiers come from the item. The four edited values are parsed from the
            // current display text, with blank fields sent as 0.
            var result = await ErpApiServices.UpdateAssetWriteOffItemAsync(_item.Id, _item.AssetWriteOffId, _item.AssetWriteOffGroupId, _item.AssetId,
                                                                           AccountValue, CostEstimateValue, PriceValue, SelectedStatusInt);
            IsLoading = false;

            // A null result shows nothing, and a non-zero Result shows the server's message.
            if (result != null && result.Result == 0)
            {
                // success
                await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, AppResource.UpdateAssetWriteOffGroupItemSuccessfully, AppResource.Close);
                // The item is changed only after the server accepts the update, so a failed save
                // leaves it as it was.
                _item.AccountValue = AccountValue;
                _item.CostEstimate = CostEstimateValue;
                _item.Price = PriceValue;
                _item.AssetStatus = SelectedStatusInt;
                ItemUpdated?.Invoke(this, EventArgs.Empty);
            }
            else if (result != null)
            {
                // error
                await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, result.Message, AppResource.Close);
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Wired from the XAML entries: focusing a field switches it to its edit form, and leaving
        /// it stores the two-decimal form.
        /// </summary>
        private void accountValue_Focused(object sender, FocusEventArgs e)
        {
            AccountValueFocus();
        }

        private void accountValue_Unfocused(object sender, FocusEventArgs e)
        {
            AccountValueUnFocus();
        }

        private void costEstimate_Focused(object sender, FocusEventArgs e)
        {
            CostEstimateValueFocus();
        }

        private void costEstimate_Unfocused(object sender, FocusEventArgs e)
        {
            CostEstimateValueUnFocus();
        }

        private void price_Focused(object sender, FocusEventArgs e)
        {
            PriceValueFocus();
        }

        private void price_Unfocused(object sender, FocusEventArgs e)
        {
            PriceValueUnFocus();
        }

        #endregion
    }
}
