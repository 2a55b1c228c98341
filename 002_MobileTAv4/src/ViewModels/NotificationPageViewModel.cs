/*
 * Drives the notification inbox. NotificationBindingDTO turns each API content item into a row
 * with an icon, a local time text and a seen flag that sets the row's tint. It can also rebuild
 * the push payload, so a row opens the same page its push would. NotificationPageViewModel loads
 * rows page by page from the constructor on, loads more when the view reports the last row, and
 * starts over through InitialNotification on refresh. Its commands reach the view through the
 * ToggledMenu, Alert and Navigated events, and a successful seen or delete updates the root page's
 * badge.
 */
using CloudTAAPIv4;
using CloudTAAPIv4.Constant;
using CloudTAAPIv4.Models;
using MobileTAv4.Models;
using MobileTAv4.Resources;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace MobileTAv4.ViewModels
{
    /// <summary>
    /// One row of the notification inbox, built from the API content.
    /// </summary>
    public class NotificationBindingDTO : BaseViewModel
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Body { get; set; }
        public string TypeIcon { get; set; }
        public string PastTime { get; set; }
        public int NotificationType { get; set; }
        /// <summary>
        /// These nullable values are copied from the content and passed on unchanged, null
        /// included, in the push payload.
        /// </summary>
        public int? SourceType { get; set; }
        public int? SubType { get; set; }
        public int? SourceId { get; set; }

        private bool _seen;
        public bool Seen
        {
            get
            {
                return _seen;
            }
            set
            {
                // Setting Seen also raises BackColor, because the tint is computed from it.
                _seen = value;
                OnPropertyChanged("Seen");
                OnPropertyChanged("BackColor");
            }
        }

        /// <summary>
        /// Unread rows are tinted.
        /// </summary>
        public Color BackColor
        {
            get
            {
                return Seen ? Color.White : Color.FromHex("#E8F1FB");
            }
        }

        public NotificationBindingDTO(NotificationContentsViewDTO content)
        {
            Id = content.id;
            Title = content.title;
            Body = content.body;
            NotificationType = content.notificationType;
            SourceType = content.sourceType;
            SubType = content.subType;
            SourceId = content.sourceId;
            Seen = content.seen;
            // The creation time is converted to the device's local time and then formatted as
            // day/month/year with a 24-hour clock.
            PastTime = content.createdTime.ToLocalTime().ToString("dd/MM/yyyy HH:mm");

            // GetHashCode on an enum value returns its underlying integer, which is compared with
            // the nullable sourceType; a null or unmatched source type falls through to the bell
            // icon.
            if (content.sourceType == NotificationSourceType.Announcement.GetHashCode())
                TypeIcon = "fas-bullhorn";
            else if (content.sourceType == NotificationSourceType.ClockingTransaction.GetHashCode())
                TypeIcon = "fas-clock";
            else if (content.sourceType == NotificationSourceType.FlowAction.GetHashCode())
                TypeIcon = "fas-file-alt";
            else
                TypeIcon = "fas-bell";
        }

        /// <summary>
        /// The same data a push notice carries, so a row opens the page its push would open.
        /// </summary>
        public FCMViewDTO ToFCMViewDTO()
        {
            // A null title or body becomes an empty string, while the numeric values go in as they
            // are, null included.
            return new FCMViewDTO(new Dictionary<string, object>
            {
                { "title", Title ?? string.Empty },
                { "body", Body ?? string.Empty },
                { "sourceType", SourceType },
                { "sourceId", SourceId },
                { "subTypeId", SubType },
                { "notificationType", NotificationType }
            });
        }
    }

    public class NotificationPageViewModel : BaseViewModel
    {
        int _pageIndex = 1;
        int _pageSize = 20;
        /// <summary>
        /// Becomes false when a page returns fewer than _pageSize rows or a load fails; while it is
        /// false, no further page is requested.
        /// </summary>
        bool _hasMore = true;
        /// <summary>
        /// The last row that already started a page load, so the same row appearing again does not
        /// load the page twice.
        /// </summary>
        NotificationBindingDTO _lastCheck;

        public NotificationPageViewModel()
        {
            LoadNotificationAsync();
        }

        #region Events
        public event EventHandler<Page> Navigated;
        public event EventHandler<ToggleMenuEventArgs> ToggledMenu;
        public event EventHandler<string> Alert;
        #endregion

        #region Properties
        private ObservableCollection<NotificationBindingDTO> _notificationContents = new ObservableCollection<NotificationBindingDTO>();
        public ObservableCollection<NotificationBindingDTO> NotificationContents
        {
            get
            {
                return _notificationContents;
            }
            set
            {
                _notificationContents = value;
                OnPropertyChanged("NotificationContents");
            }
        }

        private bool _isRefreshing;
        public bool IsRefreshing
        {
            get
            {
                return _isRefreshing;
            }
            set
            {
                _isRefreshing = value;
                OnPropertyChanged("IsRefreshing");
            }
        }

        private NotificationBindingDTO _notificationParam;
        /// <summary>
        /// The row whose menu is open.
        /// </summary>
        public NotificationBindingDTO NotificationParam
        {
            get
            {
                return _notificationParam;
            }
            set
            {
                _notificationParam = value;
                OnPropertyChanged("NotificationParam");
            }
        }
        #endregion

        #region Commands
        public ICommand RefreshCommand
        {
            get
            {
                return new Command(() =>
                {
                    // The pull indicator stops at once; a refresh during a running load is
                    // ignored.
                    IsRefreshing = false;
                    if (!IsLoading)
                    {
                        InitialNotification();
                    }
                });
            }
        }

        public ICommand MenuCommand
        {
            get
            {
                return new Command((object param) =>
                {
                    if (param is NotificationBindingDTO item)
                    {
                        // The chosen row is kept so the menu can bind its actions to it.
                        NotificationParam = item;
                        ToggledMenu?.Invoke(this, new ToggleMenuEventArgs(true, true));
                    }
                });
            }
        }

        public ICommand DetailCommand
        {
            get
            {
                return new Command((object param) =>
                {
                    if (param is NotificationBindingDTO item)
                    {
                        ToggledMenu?.Invoke(this, new ToggleMenuEventArgs(false, false));
                        // Only an unseen row is sent to the API, and navigation goes ahead without
                        // waiting for that request.
                        if (!item.Seen)
                        {
                            SeenNotificationContent(item);
                        }
                        // Opens the row's page through the root page, using the payload rebuilt
                        // from the row.
                        App.RootPage?.NavigateToViewDetialPage(item.ToFCMViewDTO());
                    }
                });
            }
        }

        public ICommand DeleteCommand
        {
            get
            {
                return new Command(async (object param) =>
                {
                    if (param is NotificationBindingDTO item)
                    {
                        ToggledMenu?.Invoke(this, new ToggleMenuEventArgs(false, false));
                        // Deletion waits for the user's choice; Cancel leaves the row in place.
                        if (await Application.Current.MainPage.DisplayAlert(AppResource.Confirmation, AppResource.ConfirmDeleteNotification, AppResource.OK, AppResource.Cancel))
                        {
                            // Not awaited: the delete runs on its own and reports failure through
                            // Alert.
                            DeleteNotificationAsync(new[] { item.Id });
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Deletes every notification of the inbox, not only the loaded page.
        /// </summary>
        public ICommand ClearCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsLoading)
                        return;
                    if (await Application.Current.MainPage.DisplayAlert(AppResource.Confirmation, AppResource.ClearAllNotiConfirm, AppResource.OK, AppResource.Cancel))
                    {
                        IsLoading = true;
                        // Fetched without page arguments so that ids beyond the loaded pages are
                        // collected. IsLoading is cleared here, and the delete call then sets it
                        // again.
                        var all = await APIv4.GetNotificationContents();
                        IsLoading = false;
                        if (all.IsSuccess)
                        {
                            // An empty inbox sends no delete request.
                            if (all.ResultDatas != null && all.ResultDatas.Count > 0)
                                DeleteNotificationAsync(all.ResultDatas.Select(x => x.id).ToArray());
                        }
                        else
                        {
                            Alert?.Invoke(this, all.ResultMessage);
                        }
                    }
                });
            }
        }
        #endregion

        public void InitialNotification()
        {
            _lastCheck = null;
            _pageIndex = 1;
            _hasMore = true;
            NotificationContents = new ObservableCollection<NotificationBindingDTO>();
            LoadNotificationAsync();
        }

        /// <summary>
        /// Loads the next page when the last row comes into view, once per last row.
        /// </summary>
        public void CheckLastItemAndLoadMore(NotificationBindingDTO item)
        {
            // This also checks IsLoading, so a last row that appears during a load does not start
            // another page. For example, with 40 rows loaded, the 40th appearing moves _pageIndex
            // from 2 to 3.
            if (_hasMore && !IsLoading && NotificationContents != null && NotificationContents.Count > 0 && NotificationContents.Last() == item && item != _lastCheck)
            {
                _lastCheck = item;
                _pageIndex++;
                LoadNotificationAsync();
            }
        }

        private async void LoadNotificationAsync()
        {
            IsLoading = true;
            var r = await APIv4.GetNotificationContents(_pageIndex, _pageSize);
            IsLoading = false;
            if (r.IsSuccess)
            {
                var datas = r.ResultDatas ?? new List<NotificationContentsViewDTO>();
                // For example, 20 rows back keeps paging, while 12 ends it.
                _hasMore = datas.Count >= _pageSize;
                foreach (var item in datas)
                {
                    // Rows already present by id are skipped, so overlap between pages adds no
                    // duplicates.
                    if (!NotificationContents.Any(x => x.Id == item.id))
                        NotificationContents.Add(new NotificationBindingDTO(item));
                }
            }
            else
            {
                _hasMore = false;
                Alert?.Invoke(this, r.ResultMessage);
            }
        }

        public async void SeenNotificationContent(NotificationBindingDTO item)
        {
            // Marked at once so that the row is not sent again while the request runs.
            item.Seen = true;
            var r = await APIv4.SeenNotification(new[] { item.Id });
            if (r.IsSuccess)
            {
                // The unread badge is refreshed only after the server accepts the change.
                App.RootPage?.UpdateBadgeAsync();
            }
            else
            {
                // On failure the row goes back to unseen and its tint returns.
                item.Seen = false;
            }
        }

        private async void DeleteNotificationAsync(int[] ids)
        {
            IsLoading = true;
            var r = await APIv4.DeleteNotification(ids);
            IsLoading = false;
            if (r.IsSuccess)
            {
                // ToList copies the matches before any removal, since removing from the collection
                // while enumerating it would throw. Ids that are not among the loaded rows are
                // simply not found.
                foreach (var row in NotificationContents.Where(x => ids.Contains(x.Id)).ToList())
                {
                    NotificationContents.Remove(row);
                }
                // The badge is refreshed only after a successful delete.
                App.RootPage?.UpdateBadgeAsync();
            }
            else
            {
                Alert?.Invoke(this, r.ResultMessage);
            }
        }
    }
}
