/*
 * Backs a page that shows, edits or creates one group within an asset write-off, keeping entry
 * fields, their enabled state and their colors in bindable properties. The constructor given an
 * existing group loads its detail from ErpApiServices and copies it into the fields through
 * SetDataFromModel, starting read-only. The other constructor starts in add-and-edit mode with
 * empty fields. IsEdit and BidPriceType drive UpdateEnabledStyle and UpdateBidPriceEnabled, which
 * decide whether the price can be typed and how fields look. Commands check IsLoading first, then
 * save, add, cancel or navigate, while events tell the hosting page that a group was added or
 * updated or that a page should be pushed.
 */
using MobileTAv4.Helpers;
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Resources;
using MobileTAv4.Services;
using MobileTAv4.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace MobileTAv4.ViewModels
{
    public class AssetWriteOffGroupDetailPageViewModel : BaseViewModel
    {
        /// <summary>
        /// True while a server call runs; all five commands return early while it is set, so
        /// repeated taps do not start a second call.
        /// </summary>
        bool _isLoading;
        bool _isAdd;
        bool _isEdit;

        string _groupName;
        Color _groupNameColor = Color.Gray;
        Color _groupNameBackColor = Color.WhiteSmoke;
        string _bidderName;
        string _totalBidPriceDisplay;
        Color _totalBidPriceColor = Color.Gray;
        Color _totalBidPriceBackColor = Color.WhiteSmoke;
        /// <summary>
        /// Bid price type as text; "1" is the only value that lets the price be typed, and it is
        /// also the fallback when the group has none.
        /// </summary>
        string _bidPriceType = "1";
        Color _bidPriceTypeColor = Color.Gray;
        bool _bidPriceEnabled;
        string _billingNo;
        DateTime? _billingDate;

        /// <summary>
        /// Group being shown; null in add mode, and replaced by the fetched detail once
        /// LoadDetailAsync gets data back.
        /// </summary>
        ERPAssetWriteOffGroupData _groupData;

        private int _assetWriteOffId;

        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                OnPropertyChanged(nameof(IsLoading));
            }
        }

        public bool IsAdd
        {
            get => _isAdd;
            set
            {
                _isAdd = value;
                OnPropertyChanged(nameof(IsAdd));
            }
        }

        /// <summary>
        /// Setting this re-runs UpdateEnabledStyle, so field colors and price availability follow
        /// every change of mode, including those made by Cancel and by a successful update.
        /// </summary>
        public bool IsEdit
        {
            get => _isEdit;
            set
            {
                _isEdit = value;
                OnPropertyChanged(nameof(IsEdit));

                UpdateEnabledStyle();
            }
        }

        public string GroupName
        {
            get { return _groupName; }
            set
            {
                _groupName = value;
                OnPropertyChanged(nameof(GroupName));
            }
        }

        public Color GroupNameColor
        {
            get => _groupNameColor;
            set
            {
                _groupNameColor = value;
                OnPropertyChanged(nameof(GroupNameColor));
            }
        }

        public Color GroupNameBackColor
        {
            get => _groupNameBackColor;
            set
            {
                _groupNameBackColor = value;
                OnPropertyChanged(nameof(GroupNameBackColor));
            }
        }

        public string BidderName
        {
            get { return _bidderName; }
            set
            {
                _bidderName = value;
                OnPropertyChanged(nameof(BidderName));
            }
        }

        public string TotalBidPriceDisplay
        {
            get => _totalBidPriceDisplay;
            set
            {
                // Equal text returns before formatting, so assigning the current value raises no
                // change notification.
                if (_totalBidPriceDisplay == value) return;

                // Null is stored as is; any other text, including an empty string, passes through
                // Utility.NurmericToCurrencyFormat with two decimals before being stored.
                if (value != null)
                    value = Utility.NurmericToCurrencyFormat(value, 2);

                _totalBidPriceDisplay = value;
                OnPropertyChanged(nameof(TotalBidPriceDisplay));
            }
        }

        /// <summary>
        /// Number sent to the server as the total bid price, parsed back from the display text with
        /// the current culture; empty or unparsable text gives 0, so this never returns null.
        /// </summary>
        public double? TotalBidPriceValue
        {
            get
            {
                return string.IsNullOrEmpty(_totalBidPriceDisplay) 
                    || !double.TryParse(_totalBidPriceDisplay, out double number) 
                        ? 0 : number;
            }
        }

        public Color TotalBidPriceColor
        {
            get => _totalBidPriceColor;
            set
            {
                _totalBidPriceColor = value;
                OnPropertyChanged(nameof(TotalBidPriceColor));
            }
        }

        public Color TotalBidPriceBackColor
        {
            get => _totalBidPriceBackColor;
            set
            {
                _totalBidPriceBackColor = value;
                OnPropertyChanged(nameof(TotalBidPriceBackColor));
            }
        }

        /// <summary>
        /// Called when the price entry gains focus: rewrites the amount without trailing zeros,
        /// e.g. 1234.5 held as "1,234.50" becomes "1,234.5" under comma grouping; zero, negative or
        /// unparsable text empties the field. It goes through the setter, so the currency helper
        /// runs as well.
        /// </summary>
        public void CostFocus()
        {
            if (double.TryParse(_totalBidPriceDisplay, out double number))
                TotalBidPriceDisplay = number > 0 ? number.ToString("#,0.##") : "";
            else
                TotalBidPriceDisplay = "";
        }

        /// <summary>
        /// Called when the price entry loses focus: writes the field directly in "N2" form, e.g.
        /// 1234.5 becomes "1,234.50", skipping the setter's equality check and currency helper;
        /// zero, negative or unparsable text becomes null. The change is then raised by hand so the
        /// entry redraws.
        /// </summary>
        public void CostUnFocus()
        {
            if (double.TryParse(_totalBidPriceDisplay, out double number) && number > 0)
                _totalBidPriceDisplay = number.ToString("N2");
            else
                _totalBidPriceDisplay = null;

            OnPropertyChanged(nameof(TotalBidPriceDisplay));
        }

        public string BidPriceType
        {
            get => _bidPriceType;
            set
            {
                _bidPriceType = value;

                // Availability is refreshed before the price is cleared, so the cleared field
                // already shows as disabled.
                UpdateBidPriceEnabled();

                // Only while editing does a type other than "1" wipe the price; during loading or
                // cancelling IsEdit is false, so the stored price survives.
                if (_bidPriceType != "1" && _isEdit)
                {
                    TotalBidPriceDisplay = string.Empty;
                }
                OnPropertyChanged(nameof(BidPriceType));
            }
        }

        public bool BidPriceEnabled
        {
            get => _bidPriceEnabled;
            set
            {
                _bidPriceEnabled = value;
                OnPropertyChanged(nameof(BidPriceEnabled));
            }
        }

        public Color BidPriceTypeColor
        {
            get => _bidPriceTypeColor;
            set
            {
                _bidPriceTypeColor = value;
                OnPropertyChanged(nameof(BidPriceTypeColor));
            }
        }

        /// <summary>
        /// Price entry is enabled only when editing with type "1"; otherwise it is gray on
        /// WhiteSmoke, and when enabled the background goes back to default(Color).
        /// </summary>
        private void UpdateBidPriceEnabled()
        {
            bool enabled = _isEdit && _bidPriceType == "1";
            BidPriceEnabled = enabled;

            TotalBidPriceColor = enabled ? Color.Black : Color.Gray;
            TotalBidPriceBackColor = enabled ? default(Color) : Color.WhiteSmoke;
        }

        public string BillingNo
        {
            get { return _billingNo; }
            set
            {
                _billingNo = value;
                OnPropertyChanged(nameof(BillingNo));
            }
        }

        public DateTime? BillingDate
        {
            get { return _billingDate; }
            set
            {
                _billingDate = value;
                OnPropertyChanged(nameof(BillingDate));
            }
        }

        /// <summary>
        /// Each read of a command property builds a new Command. Save applies only to an existing
        /// group in edit mode; new groups go through AddCommand.
        /// </summary>
        public ICommand SaveCommand => new Command(() =>
        {
            if (IsLoading) return;

            if (_isEdit && _groupData != null)
            {
                UpdateGroupAsync();
            }
        });

        /// <summary>
        /// Edit mode is turned off before fields are reloaded from _groupData; otherwise a stored
        /// type other than "1" would make BidPriceType clear the price SetDataFromModel had just
        /// restored.
        /// </summary>
        public ICommand CancelCommand => new Command(() =>
        {
            if (IsLoading) return;

            if (_isEdit)
            {
                IsEdit = false;
                SetDataFromModel();
            }
        });

        public ICommand EditCommand => new Command(() =>
        {
            if (IsLoading) return;

            if (!_isEdit)
            {
                IsEdit = true;
            }
        });

        public ICommand AddCommand => new Command(() =>
        {
            if (IsLoading) return;

            if (_isAdd)
            {
                AddGroupAsync();
            }
        });

        /// <summary>
        /// Does nothing in add mode, where _groupData stays null; otherwise hands the group's item
        /// list page to OnPushPage for the hosting page to push.
        /// </summary>
        public ICommand AssetCommand => new Command(() =>
        {
            if (IsLoading) return;
            if (_groupData == null) return;

            var page = new AssetWriteOffGroupItemListPage(_groupData);
            OnPushPage?.Invoke(this, page);
        });

        public event EventHandler OnWriteOffGroupAdded;
        public event EventHandler OnWriteOffGroupUpdated;
        public event EventHandler<Page> OnPushPage;

        /// <summary>
        /// Opens an existing group read-only: IsEdit stays false and the gray colors come from the
        /// field initializers, since UpdateEnabledStyle runs only when IsEdit is set.
        /// LoadDetailAsync is not awaited, so the fields stay empty until the fetch completes.
        /// </summary>
        public AssetWriteOffGroupDetailPageViewModel(int assetWriteOffId, ERPAssetWriteOffGroupData groupData)
        {
            _groupData = groupData;
            _assetWriteOffId = assetWriteOffId;
            LoadDetailAsync();
        }

        public AssetWriteOffGroupDetailPageViewModel(int assetWriteOffId)
        {
            _groupData = null;
            _assetWriteOffId = assetWriteOffId;
            // The IsEdit setter styles the fields as editable; SetDataFromModel then leaves every
            // field empty and the bid price type at "1".
            IsAdd = true;
            IsEdit = true;

            SetDataFromModel();
        }

        /// <summary>
        /// A null _groupData gives empty fields and type "1". The price is assigned before
        /// BidPriceType, whose setter then recomputes price availability and may clear the price
        /// while editing.
        /// </summary>
        private void SetDataFromModel()
        {
            GroupName = _groupData?.GroupName;
            BidderName = _groupData?.SupplierName;
            TotalBidPriceDisplay = _groupData?.TotalBidPriceDisplay;
            BidPriceType = _groupData?.BidPriceType?.ToString() ?? "1";
            BillingNo = _groupData?.DocumentCode;
            BillingDate = _groupData?.DocumentDate;
        }

        private void UpdateEnabledStyle()
        {
            var enabled = _isEdit;
            GroupNameColor = enabled ? Color.Black : Color.Gray;
            GroupNameBackColor= enabled ? default(Color) : Color.WhiteSmoke;

            UpdateBidPriceEnabled();

            BidPriceTypeColor = enabled ? Color.Black : Color.Gray;
        }

        /// <summary>
        /// Fetches by _groupData.Id, so _groupData must be non-null when this runs. If the call
        /// returns no data, the group already held is kept and still copied into the fields.
        /// </summary>
        private async void LoadDetailAsync()
        {
            IsLoading = true;

            var result = await ErpApiServices.GetAssetWriteOffGroupDetailAsync(_groupData.Id);

            // Loading is cleared before the result is checked, so a failed fetch still unlocks the
            // commands.
            IsLoading = false;

            if (result != null && result.Data != null)
            {
                _groupData = result.Data;
            }

            SetDataFromModel();
        }

        private async void AddGroupAsync()
        {
            // Only the group name is required; the alert text starts with the PleaseInput header
            // followed by one "-" line per missing field, joined by newlines.
            List<string> errorMsgList = new List<string>();

            if (string.IsNullOrEmpty(_groupName))
                errorMsgList.Add($"-{AppResource.GroupName}");

            if (errorMsgList.Count > 0)
            {
                errorMsgList.Insert(0, AppResource.PleaseInput);
                var message = string.Join(Environment.NewLine, errorMsgList);
                await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, message, AppResource.Close);
                return;
            }

            IsLoading = true;

            // In add mode _groupData is null, so the bidder, supplier and cost-estimate arguments
            // go as null; the price comes from TotalBidPriceValue and the type as its text.
            var result = await ErpApiServices.AddAssetWriteOffGroupAsync(_assetWriteOffId, GroupName, _groupData?.AssetWriteOffBidderId, _groupData?.SupplierId, _groupData?.SupplierName, _groupData?.TotalCostEstimate, TotalBidPriceValue, _bidPriceType);

            IsLoading = false;

            // Result 0 means success; any other code shows the server's message, and a null result
            // shows nothing.
            if (result != null)
            {
                if (result.Result == 0)
                {
                    await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, AppResource.AddAssetWriteOffGroupSuccessfully, AppResource.Close);
                    // Raised after the alert is dismissed, so the host reacts to the new group.
                    OnWriteOffGroupAdded?.Invoke(this, EventArgs.Empty);
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, result.Message, AppResource.Close);
                }
            }
        }

        private async void UpdateGroupAsync()
        {
            List<string> errorMsgList = new List<string>();

            if (string.IsNullOrEmpty(_groupName))
                errorMsgList.Add($"-{AppResource.GroupName}");

            if (errorMsgList.Count > 0)
            {
                errorMsgList.Insert(0, AppResource.PleaseInput);
                var message = string.Join(Environment.NewLine, errorMsgList);
                await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, message, AppResource.Close);
                return;
            }

            IsLoading = true;

            // Sends the group's Id with the edited name, price and type; bidder, supplier and cost
            // estimate are passed back as held in _groupData.
            var result = await ErpApiServices.UpdateAssetWriteOffGroupAsync(_groupData?.Id, _assetWriteOffId, GroupName, _groupData?.AssetWriteOffBidderId, _groupData?.SupplierId, _groupData?.SupplierName, _groupData?.TotalCostEstimate, TotalBidPriceValue, _bidPriceType);

            IsLoading = false;

            if (result != null)
            {
                if (result.Result == 0)
                {
                    await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, AppResource.UpdateAssetWriteOffGroupSuccessfully, AppResource.Close);
                    // Leaving edit mode before reloading keeps BidPriceType from clearing the
                    // price while fetched data is copied in. LoadDetailAsync is not awaited, so
                    // OnWriteOffGroupUpdated fires before the reload completes.
                    IsEdit = false;
                    LoadDetailAsync();
                    OnWriteOffGroupUpdated?.Invoke(this, EventArgs.Empty);
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, result.Message, AppResource.Close);
                }
            }
        }
    }
}
