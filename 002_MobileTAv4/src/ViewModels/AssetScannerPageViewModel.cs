/*
 * Runs an asset QR scanning page. It builds a camera view on demand, drops detections that repeat
 * or come too soon, and sends each accepted code to the ERP API service. Built with a tracking,
 * organization and room (update mode), a scanned or typed code is posted as a tracked item, the
 * returned item becomes ScannedItem and AssetTrackItemUpdated is raised. Built without them, a
 * scanned code is looked up as an asset, and a hit closes the camera and raises AssetFounded.
 * OnSendQRCode is the shared busy flag that blocks scans and searches while a request runs, and
 * DisplayQRInfo shows a timed banner with each outcome.
 */
using MobileTAv4.CustomCamera;
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Resources;
using MobileTAv4.Services;
using MobileTAv4.Views;
using MobileTAv4.Views.CustomCamera;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace MobileTAv4.ViewModels
{
    public class AssetScannerPageViewModel : BaseViewModel
    {
        private bool _isLoading = false;
        private string _pageTitle = MobileTAv4.Resources.AppResource.AssetCounting;
        private View _cameraContent = null;
        private bool _isCameraOpen = false;
        private string _cameraIcon = "fas-camera";
        private bool _qrInfoVisible = false;
        private Color _qrInfoColor;
        private string _qrInfo;
        private string _AssetCode = "";
        private string _assetDetail = "";
        private Color _assetTrackingStatus = Color.Transparent;
        private bool _hasAsset = false;
        private bool _showStatus = false;
        private CameraView _cameraView = null;
        private string _searchText;
        private ERPAssetTrackItem _scannedItem = null;
        private Color _usableColor = Color.LightGray;
        private Color _damagedColor = Color.LightGray;
        private Color _unusedColor = Color.LightGray;
        private bool _currentItemStatusIsY = false;
        private bool _currentItemStatusIsN = false;
        private bool _currentItemStatusIsE = false;
        private bool _onSendQR = false;
        private bool _encodeThai = true;
        private bool _encodeSwithEnable = false;
        private bool _isUpdateMode = false;
        /// <summary>
        /// These three are set only by the update-mode constructor. The post and status-update
        /// calls read their Id values, and the status update also reads the room name.
        /// </summary>
        private ERPTracking _assetTrack = null;
        private ERPOrganization _currentOrganization = null;
        private ERPRoom _currentAssetRoom = null;

        /// <summary>
        /// Makes the check-and-record of the throttle fields in the detection handler one step, so
        /// two detections cannot both pass it before either records itself.
        /// </summary>
        private readonly object _lockDetected = new object();
        /// <summary>
        /// Last accepted code. It is reset to null on every open and close of the camera, so after
        /// reopening, the same code can be accepted again.
        /// </summary>
        private string _lastScannedCode = null;
        private DateTime _lastUpdate = DateTime.MinValue;
        /// <summary>
        /// Minimum gap between accepted detections. Example: a code accepted at 0 ms blocks every
        /// detection until 1000 ms; a different code arriving at 1200 ms is accepted.
        /// </summary>
        private int _intervalMS = 1000;

        public event EventHandler<ERPAssetTrackItem> AssetTrackItemUpdated;
        public event EventHandler<ERPAsset> AssetFounded;

        public bool IsLoading { get { return _isLoading; } set { _isLoading = value; OnPropertyChanged(nameof(IsLoading)); } }
        public string PageTitle { get { return _pageTitle; } set { _pageTitle = value; OnPropertyChanged(nameof(PageTitle)); } }
        /// <summary>
        /// The null-ness of CameraContent is the open state. Setting it also swaps the toggle icon
        /// between camera and close and keeps IsCameraOpen in step, so open and close only need to
        /// assign this property.
        /// </summary>
        public View CameraContent { get { return _cameraContent; } set { _cameraContent = value; CameraIcon = value != null ? "fas-times" : "fas-camera"; IsCameraOpen = value != null; OnPropertyChanged(nameof(CameraContent)); } }        
        public bool IsCameraOpen { get { return _isCameraOpen; } set { _isCameraOpen = value; OnPropertyChanged(nameof(IsCameraOpen)); } }
        public string CameraIcon { get { return _cameraIcon; } set { _cameraIcon = value; OnPropertyChanged(nameof(CameraIcon)); } }
        public bool QRInfoInfoVisible { get { return _qrInfoVisible; } set { _qrInfoVisible = value;  OnPropertyChanged(nameof(QRInfoInfoVisible)); } }
        public Color QRInfoColor { get { return _qrInfoColor; } set { _qrInfoColor = value; OnPropertyChanged(nameof(QRInfoColor)); } }
        public string QRInfo { get { return _qrInfo; } set { _qrInfo = value; OnPropertyChanged(nameof(QRInfo)); } }
        public string AssetCode { get { return _AssetCode; } set { _AssetCode = value; OnPropertyChanged(nameof(AssetCode)); } }
        public string AssetDetail { get { return _assetDetail; } set { _assetDetail = value; OnPropertyChanged(nameof(AssetDetail)); } }
        public Color AssetTrackingStatusColor { get { return _assetTrackingStatus; } set { _assetTrackingStatus = value; OnPropertyChanged(nameof(AssetTrackingStatusColor)); } }
        public bool HasAsset { get { return _hasAsset; } set { _hasAsset = value; OnPropertyChanged(nameof(HasAsset)); } }
        public bool ShowStatus { get { return _showStatus; } set { _showStatus = value; OnPropertyChanged(nameof(ShowStatus)); } }

        /// <summary>
        /// Update-mode constructor. Setting IsUpdateMode to true also sets PageTitle to the asset
        /// counting title.
        /// </summary>
        public AssetScannerPageViewModel(ERPTracking assetTrack, ERPOrganization currentOrganization, ERPRoom currentAssetRoom)
        {
            _assetTrack = assetTrack;
            _currentOrganization = currentOrganization;
            _currentAssetRoom = currentAssetRoom;
            IsUpdateMode = true;
        }

        /// <summary>
        /// Search-mode constructor. Setting IsUpdateMode to false makes PageTitle the asset search
        /// title.
        /// </summary>
        public AssetScannerPageViewModel()
        {
            IsUpdateMode = false;
        }

        public ICommand CameraToggleCommand
        {
            get
            {
                return new Command(() =>
                {
                    // The toggle decides between open and close from CameraContent, not from
                    // IsCameraOpen, which OnFocused and OnUnFocused can change on their own.
                    if (CameraContent != null) CloseCamera();
                    else OpenCamera();
                });
            }
        }

        public void OpenCamera()
        {
            // A new view is created on every open, with back camera, QR detection at 12
            // recognitions per second, and the view's own duplicate control off; repeats are
            // filtered by the interval and _lastScannedCode in the detection handler.
            _cameraView = new CameraView()
            {
                CameraOptions = CameraOptions.Back,
                ImageProcessingMode = ImageProcessingMode.QRCodeDetection,
                QRCodeDetectionEnabled = true,
                ControlBarcodeResultDuplicate = false,
                QRCodeRecognitionFrameRate = 12
            };
            EncodeSwitchEnable = true;
            _cameraView.QRCodeDetected += _cameraView_QRCodeDetected;
            CameraContent = _cameraView;
            _lastScannedCode = null;
        }

        public void CloseCamera()
        {
            // The setter of CameraContent also resets the icon and IsCameraOpen. Dropping
            // _cameraView and disabling the encoding switch follow.
            CameraContent = null;
            _cameraView = null;
            EncodeSwitchEnable = false;
            _lastScannedCode = null;
        }

        public ICommand ToggleAssetStatusMenuCommand
        {
            get
            {
                return new Command(() =>
                {
                    // The status menu toggles only while an item is loaded; with no item the press
                    // does nothing.
                    if (ScannedItem != null)
                    {
                        ShowStatus = !ShowStatus;
                    }
                });
            }
        }

        public ICommand OpenSubMenuVisibilityCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (ScannedItem != null)
                    {
                        // Opens the status menu only when an item is loaded.
                        ShowStatus = true;
                    }
                });
            }
        }

        public ICommand CloseSubMenuVisibilityCommand
        {
            get
            {
                return new Command(() =>
                {
                    // Closing the menu needs no loaded item.
                    ShowStatus = false;
                });
            }
        }

        public ICommand UpdateAssetTrackStatusCommand
        {
            get
            {
                // The string parameter is sent to the API as the new usable value. UpdateStatus
                // later compares it to y, n or e without case.
                return new Command<string>((usable) =>
                {
                    if (ScannedItem != null)
                    {
                        UpdateAssetTrackedItem(ScannedItem, usable);
                    }
                });
            }
        }

        public ICommand SearchCommand
        {
            get
            {
                return new Command(() =>
                {
                    // Ignored while a scan or search request is in flight.
                    if (OnSendQRCode) return;

                    // Null or empty text shows an alert with a fixed message, and nothing is sent.
                    if (string.IsNullOrEmpty(SearchText))
                    {
                        Application.Current.MainPage.DisplayAlert(MobileTAv4.Resources.AppResource.DailogTitle, "กรุณากรอกเลขครุภัณฑ์", MobileTAv4.Resources.AppResource.Close);
                        return;
                    }

                    // Typed text takes the same path as a scanned code in update mode: it is
                    // posted as a tracked item for the current tracking and room.
                    SearchTrackedItem(SearchText);
                });
            }
        }

        public string SearchText { get { return _searchText; } set { _searchText = value; OnPropertyChanged(nameof(SearchText)); } }

        /// <summary>
        /// Every display field derives from this one assignment. Null sets HasAsset false,
        /// AssetCode and AssetDetail null and the colour Transparent, and UpdateStatus clears all
        /// three status flags. Newlines in AssetSpecBrand become the platform newline.
        /// </summary>
        public ERPAssetTrackItem ScannedItem { get { return _scannedItem; } set { _scannedItem = value; HasAsset = value != null; AssetCode = value?.AssetCode; AssetDetail = value?.AssetSpecBrand?.Replace("\n", Environment.NewLine); AssetTrackingStatusColor = value?.TrackStatusColor ?? Color.Transparent; UpdateStatus(); OnPropertyChanged(nameof(ScannedItem)); } }

        private void UpdateStatus()
        {
            // Each flag is true only when Usable equals its letter, ignoring case, so at most one
            // is true. Example: Usable "N" gives Y false, N true, E false; a null item or an empty
            // Usable gives all false.
            CurrentItemStatusIsY = _scannedItem == null ? false : !string.IsNullOrEmpty(_scannedItem.Usable) && _scannedItem.Usable.ToLower() == "y" ? true : false;
            CurrentItemStatusIsN = _scannedItem == null ? false : !string.IsNullOrEmpty(_scannedItem.Usable) && _scannedItem.Usable.ToLower() == "n" ? true : false;
            CurrentItemStatusIsE = _scannedItem == null ? false : !string.IsNullOrEmpty(_scannedItem.Usable) && _scannedItem.Usable.ToLower() == "e" ? true : false;
        }

        /// <summary>
        /// Each flag setter also colours its status button: a fixed colour when true, LightGray
        /// when false.
        /// </summary>
        public bool CurrentItemStatusIsY { get { return _currentItemStatusIsY; } set { _currentItemStatusIsY = value; UsableColor = value ? Color.FromHex("#00a000") : Color.LightGray; OnPropertyChanged(nameof(CurrentItemStatusIsY)); } }
        public bool CurrentItemStatusIsN { get { return _currentItemStatusIsN; } set { _currentItemStatusIsN = value; DamagedColor = value ? Color.FromHex("#c00000") : Color.LightGray; OnPropertyChanged(nameof(CurrentItemStatusIsN)); } }
        public bool CurrentItemStatusIsE { get { return _currentItemStatusIsE; } set { _currentItemStatusIsE = value; UnusedColor = value ? Color.FromHex("#808080") : Color.LightGray; OnPropertyChanged(nameof(CurrentItemStatusIsE)); } }
        public Color UsableColor { get { return _usableColor; } set { _usableColor = value; OnPropertyChanged(nameof(UsableColor)); } }
        public Color DamagedColor { get { return _damagedColor; } set { _damagedColor = value; OnPropertyChanged(nameof(DamagedColor)); } }
        public Color UnusedColor { get { return _unusedColor; } set { _unusedColor = value; OnPropertyChanged(nameof(UnusedColor)); } }

        public bool OnSendQRCode { get { return _onSendQR; } set { _onSendQR = value; OnPropertyChanged(nameof(OnSendQRCode)); } }
        public bool EncodeThai { get { return _encodeThai; } set { _encodeThai = value; OnPropertyChanged(nameof(EncodeThai)); } }
        public bool EncodeSwitchEnable { get { return _encodeSwithEnable; } set { _encodeSwithEnable = value; OnPropertyChanged(nameof(EncodeSwitchEnable)); } }       
        /// <summary>
        /// Mode and page title change together: counting title in update mode, search title
        /// otherwise.
        /// </summary>
        public bool IsUpdateMode { get { return _isUpdateMode; } set { _isUpdateMode = value; PageTitle = _isUpdateMode ? MobileTAv4.Resources.AppResource.AssetCounting : MobileTAv4.Resources.AppResource.AssetSearch; OnPropertyChanged(nameof(IsUpdateMode)); } }

        private void _cameraView_QRCodeDetected(object sender, ZXing.Result e)
        {
            // The text is decoded before taking the lock. EncodeThai chooses between the extension
            // result and the raw ZXing text, so a switch change affects later detections only.
            string ss = EncodeThai ? e.GetThaiEncoindTextResult(): e.Text;

            lock (_lockDetected)
            {
                // Three rejections in order: inside the interval, same as the last accepted code,
                // or a request in flight. Example: "A" accepted at 0 ms, "A" at 1500 ms is
                // rejected as a repeat, and "B" at 1600 ms is accepted.
                var elapsedMs = DateTime.Now - _lastUpdate;
                if (elapsedMs < TimeSpan.FromMilliseconds(_intervalMS))
                {                    
                    return;
                }
                // A repeated code stays rejected however much time passes, until another code is
                // accepted or the camera is reopened.
                if (_lastScannedCode != null && _lastScannedCode == ss)
                {                   
                    return;
                }
                if (OnSendQRCode)
                {
                    return;
                }

                // Time and code are recorded only for an accepted detection, so rejected ones do
                // not extend the interval.
                _lastUpdate = DateTime.Now;
                _lastScannedCode = ss;
            }

            // The dispatch runs outside the lock. Both targets are async void, so the handler
            // returns at once, and OnSendQRCode set inside them blocks later detections.
            if (IsUpdateMode)
            {
                PostAssetTrackedItem(ss);
            }
            else
            {
                FindAssetItemAsync(ss);
            }
        }

        private void PostAssetTrackedItem(string assetCode)
        {
            PostAssetTrackedItemAsync(assetCode);
        }

        private void SearchTrackedItem(string assetCode)
        {
            PostAssetTrackedItemAsync(assetCode);
        }

        /// <summary>
        /// Marks busy, posts the code with the tracking, organization and room ids, beeps, then
        /// clears busy. A null result changes nothing on screen. Otherwise ScannedItem takes Data,
        /// even when it is null. The event fires only for a non-null item. The banner is green when
        /// Result is 0, red otherwise, with the message and code. Any exception clears busy and the
        /// item, and shows a red banner.
        /// </summary>
        private async void PostAssetTrackedItemAsync(string assetCode)
        {
            try
            {
                OnSendQRCode = true;
                var updateResult = await ErpApiServices.PostAssetTrackItemAsync(assetCode, _assetTrack.Id, _currentOrganization.Id, _currentAssetRoom.Id);
                // The beep is awaited before busy is cleared, so detections stay rejected while it
                // plays.
                await DependencyService.Get<ISoundEffect>()?.PlayBeepSound();
                OnSendQRCode = false;
                if (updateResult != null)
                {
                    ScannedItem = updateResult.Data;

                    if (ScannedItem != null)
                    {
                        AssetTrackItemUpdated?.Invoke(this, ScannedItem);
                    }
                    var backColor = updateResult.Result == 0 ? Color.Green : Color.Red;
                    var info = $"{updateResult.Message} (Code : {assetCode})";
                    DisplayQRInfo(info, backColor, 3500);
                }
            }
            catch(Exception ex)
            {
                OnSendQRCode = false;
                ScannedItem = null;
                string i1 = ($"{MobileTAv4.Resources.AppResource.ScanQRError} (Code : {assetCode})");
                string i2 = ($"Exception : {ex.Message}");
                var info = string.Join(Environment.NewLine, i1, i2);
                DisplayQRInfo(info, Color.Red, 3500);
            }            
        }

        /// <summary>
        /// Static, so the counter is shared by every instance. Each banner call takes the next id,
        /// and only the latest call may hide the banner.
        /// </summary>
        private static int _lastInfoId = 0;

        private async void DisplayQRInfo(string info, Color backColor, int milliseconds = 3500)
        {
            // Example: call A gets id 1 at 0 ms and call B gets id 2 at 2000 ms. At 3500 ms A sees
            // 1 ≠ 2 and leaves B's banner shown; B hides it at 5500 ms.
            var currentId = _lastInfoId + 1;
            _lastInfoId = currentId;

            // Banner properties are set on the main thread, because this can run after an await in
            // a detection path.
            Device.BeginInvokeOnMainThread(() =>
            {
                QRInfo = info;
                QRInfoColor = backColor;
                QRInfoInfoVisible = true;
            });
            await Task.Delay(milliseconds);

            if (currentId == _lastInfoId)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    QRInfo = string.Empty;
                    QRInfoColor = Color.Gray;
                    QRInfoInfoVisible = false;
                });
            }
            
        }

        private void UpdateAssetTrackedItem(ERPAssetTrackItem item, string usable)
        {
            UpdateAssetTrackedItemAsync(item, usable);
        }

        /// <summary>
        /// IsLoading brackets the API call. On Result 0 with data, TrackStatus and Usable from the
        /// response are copied into the current item. A non-zero Result shows the message in an
        /// alert. A null result does nothing.
        /// </summary>
        private async void UpdateAssetTrackedItemAsync(ERPAssetTrackItem item, string usable)
        {
            IsLoading = true;
            var result = await ErpApiServices.UpdateAssetTrackItemAsync(item.Id, 
                _assetTrack.Id, 
                item.AssetId, 
                item.ReferenceId,
                _currentOrganization.Id,
                _currentAssetRoom.Id,
                _currentAssetRoom.RoomName,
                usable);
            IsLoading = false;
            if (result != null)
            {
                if (result.Result == 0)
                {
                    if (result.Data != null && _scannedItem != null)
                    {
                        var prevItem = _scannedItem;
                        prevItem.TrackStatus = result.Data.TrackStatus;
                        prevItem.Usable = result.Data.Usable;
                        // Assigning the same object again reruns the setter, so the tracking
                        // colour, status flags and button colours are recomputed from the copied
                        // values.
                        ScannedItem = prevItem;
                        AssetTrackItemUpdated?.Invoke(this, ScannedItem);
                    }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert(MobileTAv4.Resources.AppResource.DailogTitle, result.Message, MobileTAv4.Resources.AppResource.Close);
                }
            }            
        }

        /// <summary>
        /// Looks up an asset by code and beeps. On a hit the camera is closed on the main thread,
        /// and after 500 ms AssetFounded is raised; busy stays set on this path, so later scans and
        /// searches are ignored. With no data, busy is cleared and, if a response came back, its
        /// message is shown.
        /// </summary>
        private async void FindAssetItemAsync(string assetCode)
        {
            try
            {
                OnSendQRCode = true;
                var updateResult = await ErpApiServices.GetAssetDetailAsync(assetCode);
                await DependencyService.Get<ISoundEffect>()?.PlayBeepSound();
                
                var assetFounded = updateResult?.Data;
                if (assetFounded != null)
                {
                    Device.BeginInvokeOnMainThread(()=>
                    {
                        CloseCamera();
                    });
                    await Task.Delay(500);
                    AssetFounded?.Invoke(this, assetFounded);
                }
                else
                {
                    OnSendQRCode = false;
                    if (updateResult != null)
                    {
                        // Reached only when Data is null, so the banner reports the service's
                        // message for the code.
                        var backColor = updateResult.Result == 0 ? Color.Green : Color.Red;
                        var info = $"{updateResult.Message} (Code : {assetCode})";
                        DisplayQRInfo(info, backColor, 3500);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception clears busy and shows a red banner with the code and exception
                // message; ScannedItem is left as it was.
                OnSendQRCode = false;
                string i1 = ($"{MobileTAv4.Resources.AppResource.ScanQRError} (Code : {assetCode})");
                string i2 = ($"Exception : {ex.Message}");
                var info = string.Join(Environment.NewLine, i1, i2);
                DisplayQRInfo(info, Color.Red, 3500);
            }
        }

        /// <summary>
        /// Stores the camera open flag and hides it. Only IsCameraOpen changes; CameraContent and
        /// the view stay in place.
        /// </summary>
        public void OnFocused()
        {
            _oldCameraOpen = IsCameraOpen;
            IsCameraOpen = false;
        }
        
        /// <summary>
        /// Starts false, so OnUnFocused without an earlier OnFocused leaves the camera flag false.
        /// </summary>
        private bool _oldCameraOpen = false;

        /// <summary>
        /// Restores the flag stored by the last OnFocused.
        /// </summary>
        public void OnUnFocused()
        {
            IsCameraOpen = _oldCameraOpen;
        }
    }
}
